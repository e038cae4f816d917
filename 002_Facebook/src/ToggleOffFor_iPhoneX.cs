/*
 * A component whose Start is empty, so it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleOffFor_iPhoneX : MonoBehaviour
{

    void Start()
    {
    }
}
