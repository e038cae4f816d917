using Fenlera;
using PathologicalGames;
using Tacticsoft;
using UnityEngine;

/// <summary>
/// Lists the packs; a pack is locked until the player reaches its first level, and a row opens the
/// pack's level list.
/// </summary>
public class LevelPackDataSource : MonoBehaviour, ITableViewDataSource, ITableViewRecycler
{
    [SerializeField] private TableView m_tableView;
    [SerializeField] private LevelCell m_packCellPrefab;

    /// <summary>
    /// Static so the static Open can reach the screen.
    /// </summary>
    private static ViewController s_viewController;

    private LevelManager m_levelManager;

    private void Awake()
    {
        m_tableView.dataSource = this;
        s_viewController = GetComponent<ViewController>();
    }

    public static void Open(LevelManager levelManager)
    {
        NavigationManager.Instance.Push(s_viewController);
        LevelPackDataSource data = s_viewController.GetComponent<LevelPackDataSource>();
        data.m_levelManager = levelManager;
        data.m_tableView.ReloadData();
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return m_levelManager != null ? m_levelManager.GetPackCount() : 0;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return (m_packCellPrefab.transform as RectTransform).sizeDelta.y + 5;
    }

    public Tacticsoft.TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        LevelCell cell = PoolManager.Pools["TableCells"].Spawn(m_packCellPrefab.transform).GetComponent<LevelCell>();
        cell.Init(m_levelManager.GetLevel(row, 0), row, OnClick);
        return cell;
    }

    public void Recycle(Tacticsoft.TableViewCell cell)
    {
        PoolManager.Pools["TableCells"].Despawn(cell.transform);
    }

    private void OnClick(int row)
    {
        LevelDataSource.Open(m_levelManager, row);
    }
}
