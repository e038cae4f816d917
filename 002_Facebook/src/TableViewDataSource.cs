/*
 * Base for table data: subclasses supply the row count and a cell for each row, and may override
 * highlight, selection and reload behaviour; by default, existing cells are destroyed on every
 * reload.
 */
using UnityEngine;

public abstract class TableViewDataSource : MonoBehaviour
{
    public virtual bool DestroyCellsOnReload()
    {
        return true;
    }

    /// <summary>
    /// Must return a cell object; the table parents it under its content and reads its
    /// RectTransform height.
    /// </summary>
    public abstract GameObject GetCellForRow(int row);
    public abstract int GetNumberOfRows();

    /// <summary>
    /// Called on OnShow() of TableViewController.
    /// </summary>
    public abstract void UpdateData();

    public virtual void HighlightEnable(int row)
    {
    }

    public virtual void HighlightDisable(int row)
    {
    }

    public virtual void DidSelectCellAtRow(int row)
    {
    }

    public GameObject cellObject;
    public TableViewController tableViewController;
}
