/*
 * Moves this UI element horizontally to sit beside a neighbour, once in Start and again whenever
 * DoAlignment is called. SetAlignmentRelation registers this component on the neighbour's
 * ResizeWidthToText, so a change in the neighbour's width re-runs the placement.
 */
using UnityEngine;

public class Align : MonoBehaviour {

	public GameObject rightOf;
    public GameObject leftOf;
    public GameObject above;
    public GameObject below;

    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;

    public bool compensateCenterPivot;


    void Start ()
    {
        DoAlignment();
	}

    public void DoAlignment()
    {
        // If both neighbours are set, the left placement runs second and its x position replaces
        // the right one.
        if(rightOf != null)
        {
            PlaceToRight();
        }
        if(leftOf != null)
        {
            PlaceToLeft();
        }
    }

    void PlaceToRight()
    {
        SetAlignmentRelation(rightOf);
        var neighbourRect = rightOf.transform as RectTransform;
        float positionX = neighbourRect.position.x;
        float neighbourWidth = neighbourRect.sizeDelta.x;

        if(compensateCenterPivot)
        {
            var ownRect = transform as RectTransform;
            positionX += ownRect.sizeDelta.x / 2;
        }

        positionX += paddingLeft;

        // Example: neighbour x 100, neighbour width 80, own width 40 with compensation, padding 5
        // gives 100 + 20 + 5 + 80 = 205; z is forced to 1.
        transform.position = new Vector3(positionX + neighbourWidth, transform.position.y, 1);
    }

    void PlaceToLeft()
    {
        SetAlignmentRelation(leftOf);
        var neighbourRect = leftOf.transform as RectTransform;
        float positionX = neighbourRect.position.x;

        if(compensateCenterPivot)
        {
            var ownRect = transform as RectTransform;
            // Half of this object's own width moves a centre pivot to its right edge.
            positionX -= ownRect.sizeDelta.x / 2;
        }

        positionX -= paddingRight;

        transform.position = new Vector3(positionX, transform.position.y, 1);
    }

    void PlaceAbove()
    {

    }

    void PlaceBelow()
    {
        
    }

    /// <summary>
    /// A neighbour holds one relation, so the last Align to call this is the only one it re-runs.
    /// </summary>
    void SetAlignmentRelation(GameObject go)
    {
        var rwt = go.GetComponent<ResizeWidthToText>();
        if(rwt != null)
        {
            rwt.alignmentRelation = this;
        }
    }
}
