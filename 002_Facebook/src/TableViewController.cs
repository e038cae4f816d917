/*
 * Lays out rows from a TableViewDataSource as a vertical stack inside a scrolled content rect and
 * turns pointer presses into row highlights and selections. Reload asks the source for each row's
 * cell and stacks them downward by height. Update reads the content's local y each frame to get
 * the scroll offset and to tell whether it is moving. While a press or scroll is active, it asks
 * the camera controller for frame updates, and releases them half a second after motion stops.
 */
using UnityEngine;
using System.Collections.Generic;
using Fenlera;

public class TableViewController : MonoBehaviour, IDisplayCycle
{
    public RectTransform content;
    public TableViewDataSource dataSource;
    public float cellHeight;

    Vector3 lastPosition;
    Vector3 initialPosition;
    float scrollPositionY;
    bool scrolling;
    float pointerDownScrollPositionY;
    int lastSelection;
    private float scrollTime;

    void Awake()
    {
    }

    void Start()
    {
        initialPosition = content.localPosition;
        lastPosition = initialPosition;
        scrollPositionY = 0;
        Reload();
    }

    public void Reload()
    {
        lastSelection = -1;

        if (dataSource.DestroyCellsOnReload())
        {
            // destroy all rows
            List<GameObject> cellsDestroy = new List<GameObject>();
            foreach (Transform childRow in content.transform)
            {
                cellsDestroy.Add(childRow.gameObject);
            }
            foreach (GameObject cell in cellsDestroy)
            {
                // Cells are detached first because Destroy only takes effect at the end of the
                // frame; this empties content at once, so old cells don't sit among the new ones.
                cell.transform.SetParent(null, false);
            }
            cellsDestroy.ForEach(Destroy);
        }

        if (dataSource && dataSource.GetNumberOfRows() > 0)
        {
            float y = 0;
            for (int i = 0; i < dataSource.GetNumberOfRows(); i++)
            {
                GameObject cell = dataSource.GetCellForRow(i);
                cell.transform.SetParent(content, false);
                // Each row sits below the previous one by that row's height: with heights 100 and
                // 150, rows land at y0 and y0−100, and the content height becomes 250.
                cell.transform.localPosition = new Vector3(0, initialPosition.y - y, 0);
                RectTransform rect = (RectTransform)cell.transform;
                y += rect.sizeDelta.y;
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, y);
        }
    }

    public void OnPointerDown()
    {
        Camera.main.GetComponent<CameraController>().NeedUpdates("TableViewController");
        // Scales from a 640-wide layout to the screen; on a screen 1080 pixels wide the
        // coefficient is 1.6875.
        float deviceCoefficient = ((float)Screen.width) / 640;
        float zeroPoint = (Input.mousePosition.y - base.transform.position.y * deviceCoefficient) * -1;
        // Row index is the distance below the table's position plus the scroll offset, divided by
        // the scaled cell height: 300 below, coefficient 1, no scroll, cellHeight 120 gives row 2.
        int selection = (int)((zeroPoint + scrollPositionY * deviceCoefficient) / (cellHeight * deviceCoefficient));
        // The scroll offset at press is kept, so release and Update can measure how far the list
        // moved since.
        pointerDownScrollPositionY = scrollPositionY;
        dataSource.HighlightEnable(selection);
        lastSelection = selection;
    }

    public void OnPointerUp()
    {
        // A release during a scroll selects nothing and keeps the update request; Update drops it
        // after the countdown.
        if (!scrolling)
        {
            Camera.main.GetComponent<CameraController>().NoUpdates("TableViewController");
            float deviceCoefficient = ((float)Screen.width) / 640;
            float zeroPoint = (Input.mousePosition.y - base.transform.position.y * deviceCoefficient) * -1;
            int selection = (int)((zeroPoint + scrollPositionY * deviceCoefficient) / (cellHeight * deviceCoefficient));
            // Movement under 30 units between press and release still counts as a tap.
            if (Mathf.Abs(pointerDownScrollPositionY - scrollPositionY) < 30)
            {
                dataSource.DidSelectCellAtRow(selection);
            }
        }
        // The highlight set on press is cleared on every release, whether or not a row was
        // selected.
        if (lastSelection >= 0)
        {
            dataSource.HighlightDisable(lastSelection);
            lastSelection = -1;
        }
    }

    void Update()
    {
        Vector3 currentPosition = content.localPosition;
        // Offset of the content from its starting local y, used to map taps to rows.
        scrollPositionY = currentPosition.y - initialPosition.y;
        if (!Mathf.Approximately(currentPosition.y, lastPosition.y))
        {
            Camera.main.GetComponent<CameraController>().NeedUpdates("TableViewController");
            scrolling = true;
            scrollTime = Time.time;
            // When movement begins close to the press offset, the pressed row's highlight is
            // dropped so a drag does not leave it lit.
            if (Mathf.Abs(pointerDownScrollPositionY - scrollPositionY) < 30 && lastSelection >= 0)
            {
                dataSource.HighlightDisable(lastSelection);
                lastSelection = -1;
            }
        }
        else if (scrolling)
        {
            // The first still frame after movement restarts the 0.5 second countdown.
            scrollTime = Time.time;
            scrolling = false;
        }

        // Stop screen rendering when this touch was a while ago.
        if (scrollTime > 0 && Time.time - scrollTime > 0.5f)
        {
            Camera.main.GetComponent<CameraController>().NoUpdates("TableViewController");
            // −1 marks the countdown as finished, so NoUpdates is sent only once.
            scrollTime = -1;
        }

        lastPosition = currentPosition;
    }

    public void OnShow()
    {
        // Only the source's data is refreshed on show; rows are not rebuilt here.
        dataSource.UpdateData();
    }

    public void OnHide()
    {
    }

    public void OnWillShow()
    {
    }

    public void OnWillHide()
    {
    }
}
