/*
 * After a 0.3 second wait, sets the sibling Canvas's sorting layer to the configured name.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class ChangeSortingLayerOnStart : MonoBehaviour
{
    [SerializeField] string sortingLayer = "Default";

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.3f);
        GetComponent<Canvas>().sortingLayerName = sortingLayer;
    }
}
