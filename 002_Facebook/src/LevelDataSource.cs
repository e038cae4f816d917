/*
 * Feeds level cells to a TableView, either for one pack of a LevelManager or for a
 * ChallengeManager's whole list. The static Open pushes the view, stores the manager and pack id
 * on this component and reloads. Reloading themes the view and header, then scrolls toward the
 * player's current level. Cells are spawned from and despawned to the "TableCells" pool, and a
 * click opens the game with the same manager, pack and row.
 */
using Syreza;
using Fenlera;
using PathologicalGames;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;

public class LevelDataSource : MonoBehaviour, ITableViewDataSource, ITableViewRecycler {

	[SerializeField] TableView tableView = null;
	[SerializeField] LevelCell levelCellPrefab = null;
	/// <summary>
	/// Static and set in Awake, so Open only works once this component has awoken.
	/// </summary>
	static WBViewController viewController;

	/// <summary>
	/// Stays null for challenge lists; in LevelManager mode a null id yields zero rows.
	/// </summary>
	int? m_packId;
	ILevelManager m_levelManager;
	System.Action<Pack> m_levelSetUpdated;

	void Awake ()
	{
		tableView.dataSource = this;
		viewController = GetComponent<WBViewController> ();
	}

	void Start ()
	{
		m_levelSetUpdated = (pack) => {
			if (m_levelManager != null) {
				// Clamps to the last pack, e.g. pack 5 with 3 packs gives 2; only the field
				// changes, with no reload.
				m_packId = Mathf.Min (pack.Id, m_levelManager.GetPackCount () - 1);
			}
		};
		LevelManager.Instance.LevelSetUpdated += m_levelSetUpdated;
	}

	void OnDestroy ()
	{
		// The live LevelManager is looked up, as Instance would make a new one during shutdown.
		LevelManager levelManager = FindObjectOfType<LevelManager> ();
		if (levelManager != null) {
			levelManager.LevelSetUpdated -= m_levelSetUpdated;
		}
	}

	void OnEnable ()
	{
		// With no pack chosen, a LevelManager list defaults to the player's current pack.
		if (m_levelManager != null && m_levelManager is LevelManager && !m_packId.HasValue) {
			m_packId = Mathf.Min (UserProperties.Instance.playerProgress.GetCurrentPack (), m_levelManager.GetPackCount () - 1);
		}
		ReloadData ();
	}

	public void Init ()
	{
		ReloadData ();
	}

	void ReloadData ()
	{
		if (m_levelManager != null) {
			ThemeModel theme = GetActiveThemeModel ();
			viewController.ApplyTheme (theme);
			((WBNavigationManager)NavigationManager.Instance).headerThemedGroup.ApplyTheme (theme);
		}
		tableView.ReloadData ();
		if (m_levelManager != null && m_packId.HasValue) {
			var currentPack = UserProperties.Instance.playerProgress.GetCurrentPack ();
			// If the player is past this pack the list starts at the top; otherwise it scrolls to
			// the current level, e.g. 20 levels, level 18, row height 105 gives row 13 and scrollY
			// 1367.
			if (currentPack > m_packId.Value) {
				tableView.scrollY = 0;
			} else {
				var currentLevel = UserProperties.Instance.playerProgress.GetCurrentLevelInPack ();
				var levelsCount = m_levelManager.GetLevelCount (m_packId.Value);
				var row = Mathf.Clamp (currentLevel, 0, levelsCount - 7);
				// The table argument is unused by the height method, so null is passed.
				tableView.scrollY = GetHeightForRowInTableView (null, 0) * row + 2;
			}
		}
	}

	#region ITableViewDataSource
	public int GetNumberOfRowsForTableView (TableView tableView)
	{
		int count = 0;
		if (m_levelManager != null) {
			if (m_levelManager is ChallengeManager) {
				count = m_levelManager.GetLevelCount (null);
			} else if (m_levelManager is LevelManager) {
				count = m_packId.HasValue ? m_levelManager.GetLevelCount (m_packId) : 0;
			}
		}
		return count;
	}

	public float GetHeightForRowInTableView (TableView tableView, int row)
	{
		// Every row has the prefab's height plus 5 of spacing.
		return (levelCellPrefab.transform as RectTransform).sizeDelta.y + 5;
	}

	public Tacticsoft.TableViewCell GetCellForRowInTableView (TableView tableView, int row)
	{
		var cellTransform = PoolManager.Pools ["TableCells"].Spawn (levelCellPrefab.transform);
		var cell = cellTransform.GetComponent<LevelCell> ();
		var level = m_levelManager.GetLevel (m_packId, row);
		cell.Init (level, row, OnClick);
		ThemeModel theme = CampaignManager.Instance.DefaultTheme ();
		// Same theme rule as GetActiveThemeModel: the campaign theme only for challenges during an
		// active campaign.
		if (m_levelManager is ChallengeManager && CampaignManager.Instance.HasActiveCampaign ()) {
			theme = CampaignManager.Instance.CampaignTheme ();
		}
		ThemedGroup themedGroup = cell.GetComponent<ThemedGroup>();
		themedGroup.ApplyTheme (theme);
		return cell;
	}

	public void Recycle (Tacticsoft.TableViewCell cell)
	{
		PoolManager.Pools ["TableCells"].Despawn (cell.transform);
	}
	#endregion

	void OnClick (int row)
	{
		WBGameController.Open (m_levelManager, m_packId, row);
	}

	ThemeModel GetActiveThemeModel ()
	{
		ThemeModel theme = CampaignManager.Instance.DefaultTheme ();
		if (m_levelManager != null && (m_levelManager is ChallengeManager) && CampaignManager.Instance.HasActiveCampaign ()) {
			theme = CampaignManager.Instance.CampaignTheme ();
		}
		return theme;
	}

	public static void Open (ILevelManager levelManager, int? packId = null)
	{
		NavigationManager.Instance.Push (viewController);

		if (packId.HasValue) {
			var pack = levelManager.GetPack (packId);
			// Only the first level is checked; a zero count there triggers a refresh of the whole
			// pack's solved counts, and the pack needs at least one level.
			if (pack.Levels [0].SolvedCount == 0) {
				LevelManager.Instance.UpdateSolvedCountForPack (pack.Id, null);
			}
		}

		// The data is set on the component after the push, and Init then reloads the table with
		// it.
		LevelDataSource data = viewController.GetComponent<LevelDataSource> ();
		data.m_levelManager = levelManager;
		data.m_packId = packId;
		data.Init ();
	}
}
