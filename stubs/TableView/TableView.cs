// Stand-in for Tacticsoft TableView: a vertical list that asks its data source for every row's cell on
// ReloadData and stacks them top-down under the scroll content (no virtualisation, no rendering).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tacticsoft
{
    public interface ITableViewDataSource
    {
        int GetNumberOfRowsForTableView(TableView tableView);
        float GetHeightForRowInTableView(TableView tableView, int row);
        TableViewCell GetCellForRowInTableView(TableView tableView, int row);
    }

    // A data source that also takes cells back when they leave the table (instead of the reuse queue).
    public interface ITableViewRecycler
    {
        void Recycle(TableViewCell cell);
    }

    public class TableViewCell : MonoBehaviour
    {
        public virtual string reuseIdentifier { get { return GetType().Name; } }
    }

    public class TableView : MonoBehaviour
    {
        ITableViewDataSource source;
        bool requiresReload;
        float scroll, contentHeight;
        readonly List<TableViewCell> visibleCells = new List<TableViewCell>();
        readonly List<TableViewCell> reusableCells = new List<TableViewCell>();

        // Setting it reloads the table on its next Update unless ReloadData runs first.
        public ITableViewDataSource dataSource
        {
            get { return source; }
            set { source = value; requiresReload = true; }
        }

        // Vertical scroll offset of the content from the top, clamped to the content height.
        public float scrollY
        {
            get { return scroll; }
            set
            {
                scroll = Mathf.Clamp(value, 0f, Mathf.Max(0f, contentHeight - Viewport().rect.height));
                RectTransform content = Content();
                if (content != Viewport()) content.anchoredPosition = new Vector2(content.anchoredPosition.x, scroll);
            }
        }

        // Stand-in only: the cells of every row, in row order.
        public List<TableViewCell> GetVisibleCells() { return new List<TableViewCell>(visibleCells); }

        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            for (int i = 0; i < reusableCells.Count; i++)
            {
                TableViewCell cell = reusableCells[i];
                if (cell == null || cell.reuseIdentifier != reuseIdentifier) continue;
                reusableCells.RemoveAt(i);
                return cell;
            }
            return null;
        }

        public void ReloadData()
        {
            requiresReload = false;
            ITableViewRecycler recycler = source as ITableViewRecycler;
            foreach (TableViewCell old in visibleCells)
            {
                if (old == null) continue;
                if (recycler != null) recycler.Recycle(old);
                else { old.gameObject.SetActive(false); reusableCells.Add(old); }
            }
            visibleCells.Clear();
            reusableCells.RemoveAll(c => c == null);
            if (source == null) return;

            RectTransform content = Content();
            float y = 0f;
            int rows = source.GetNumberOfRowsForTableView(this);
            for (int row = 0; row < rows; row++)
            {
                float height = source.GetHeightForRowInTableView(this, row);
                TableViewCell cell = source.GetCellForRowInTableView(this, row);
                if (cell == null) { y += height; continue; }
                reusableCells.Remove(cell);
                cell.transform.SetParent(content, false);
                cell.transform.localPosition = new Vector3(0f, -y, 0f);
                cell.gameObject.SetActive(true);
                visibleCells.Add(cell);
                y += height;
            }
            contentHeight = y;
            if (content != Viewport()) content.sizeDelta = new Vector2(content.sizeDelta.x, y);
            scrollY = scroll;
        }

        void Update()
        {
            if (requiresReload) ReloadData();
        }

        RectTransform Viewport() { return (RectTransform)transform; }

        RectTransform Content()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            return scrollRect != null && scrollRect.content != null ? scrollRect.content : Viewport();
        }
    }
}
