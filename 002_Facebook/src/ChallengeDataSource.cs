/*
 * Supplies the challenge level list to a TableView: one row per challenge level plus a trailing
 * footer row, every row sized to the level cell prefab's height. Level cells are reused from the
 * table or instantiated, and bound to their row only once challenge data is ready; otherwise the
 * view controller is asked to recheck its state. A single footer cell is created on first use and
 * hidden when recycled. While the view is shown, the camera controller holds a full-rate update
 * request under the key DCList.
 */
using Fenlera;

using Syreza;

using Tacticsoft;

using TorroVel;

using UnityEngine;

public class ChallengeDataSource : MonoBehaviour, ITableViewDataSource {
	[SerializeField]
	private GameObject footerCellPrefab;

	private Tacticsoft.TableViewCell footerCell;
	[SerializeField]
	private TableView tableView;

	[SerializeField]
	private ChallengeViewController challengengeViewController;

	[SerializeField]
	private ChallengeLevelCell challengeCellPrefab;

	private CameraController cameraController;

	private ViewController viewController;
	
	void Awake() {
		viewController = GetComponent<ViewController>();
		tableView.dataSource = this;
		cameraController = Camera.main.GetComponent<CameraController>();
	}

	void Start () {
		viewController.OnWillShow += OnWillShow;
		viewController.OnWillHide += OnWillHide;
	}


	public int GetNumberOfRowsForTableView(TableView tableView) {
		// With 10 levels this returns 11, and row 10 is the footer.
		return MasterCommander.Instance.ChallengeDataManager.GetNumLevels () + 1;//footer
	}

	public float GetHeightForRowInTableView(TableView tableView, int row) {
		return (challengeCellPrefab.transform as RectTransform).sizeDelta.y;
	}

	public Tacticsoft.TableViewCell GetCellForRowInTableView(TableView tableView, int row) {
		if (row == GetNumberOfRowsForTableView (tableView) - 1) {
			if (footerCell == null) {
				footerCell = Instantiate(footerCellPrefab).GetComponent<Tacticsoft.TableViewCell> ();
			}
			footerCell.gameObject.SetActive(true);
			return footerCell;
		}

		ChallengeLevelCell cell = tableView.GetReusableCell(challengeCellPrefab.reuseIdentifier) as ChallengeLevelCell;
		if(cell == null) {
			cell = Instantiate(challengeCellPrefab);
			cell.name = "ChallengeCell" + row;
		}
		// Without ready data the cell is returned without Init, so it keeps whatever it showed
		// before.
		if (MasterCommander.Instance.ChallengeDataManager.IsDataReady() == false) {
			challengengeViewController.CheckState ();
		} else {
			cell.Init (row, OnClick);
		}
		return cell;
	}

	public void Recycle(Tacticsoft.TableViewCell cell) {
		// Only the footer is handled; level cells are not touched here.
		if (cell == footerCell) {
			cell.gameObject.SetActive(false);
			return;
		}
	}

	private void OnClick(int row) {
		if (MasterCommander.Instance.ChallengeDataManager.IsDataReady () == false) {
			challengengeViewController.CheckState ();
			return;
		}
		WBGameController.OpenChallengeLevel (row);
	}

	private void OnWillShow() {
		cameraController.NeedUpdates("DCList");
	}

	private void OnWillHide() {
		cameraController.NoUpdates("DCList");
	}
}
