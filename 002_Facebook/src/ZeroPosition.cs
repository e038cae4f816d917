/*
 * Moves the object to the world origin whenever it is disabled.
 */
using UnityEngine;

public class ZeroPosition : MonoBehaviour
{
    void OnDisable()
    {
        gameObject.transform.position = new Vector3(0,0,0);
    }
}
