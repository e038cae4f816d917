/*
 * Deactivates its own GameObject when StoreController.AB_TEST_ENABLED is false, but only once
 * Spitfire.Common.ClientProperties is non-null. If the properties are missing on enable,
 * WaitForABTest polls until they arrive, and OnDisable cancels the polling.
 */
using UnityEngine;

public class StoreABTestGameObjectDisabler : MonoBehaviour
{
    bool HasReceivedClientProperties()
    {
        return Spitfire.Common.ClientProperties != null;
    }

    void OnEnable()
    {
        if (!HasReceivedClientProperties())
        {
            // A delay of 0 checks at once, then repeats every 1 second.
            InvokeRepeating("WaitForABTest", 0, 1);
        }
        else
        {
            TryDisableGameObject();
        }
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void WaitForABTest()
    {
        if (HasReceivedClientProperties())
        {
            CancelInvoke();
            TryDisableGameObject();
        }
    }

    void TryDisableGameObject()
    {
        if (!StoreController.AB_TEST_ENABLED)
        {
            gameObject.SetActive(false);
        }
    }
}
