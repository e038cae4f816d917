/*
 * Shows one daily challenge board as a table row, with a size title, a board preview, a completion
 * tick and a row of pooled stamp icons. Init reads the board from ChallengeDataManager, and a
 * click passes through CellOnClick. That registers the cell as the manager's active level cell
 * before forwarding the row to the table's handler, so the manager can later call UpdateState on
 * this same cell. When the manager's rewardedLevelData matches this row, UpdateState gives the
 * stamp objects to the manager's animation receiver instead of keeping them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;
using DG.Tweening;
using Syreza;
using PathologicalGames;

public class ChallengeLevelCell : Tacticsoft.TableViewCell
{

	public Text title;
	public LevelPreview preview;
	public Image tickImage;

	private GameObject boardView;
	private GameController gameController;
	private List<GameObject> stamps;
	private Button button;
	private CanvasGroup canvasGroup;

	public GameObject stampPrefab;

	private Action<int> dataSourceOnClick;

	private int row;
	private Action<int> onClick;

	void Awake ()
	{
		button = GetComponent<Button>();
		canvasGroup = GetComponent<CanvasGroup>();
	}

	public void SetTitle(string title)
	{
		this.title.text = title.ToUpper();
	}

	public void InitializePreview(ChallengeLevelData level)
	{
		preview.InitializeLevelPreview(level.board);
	}

	public void Init(int row, Action<int> onClick)
	{
		this.row = row;
		// The button calls onClick (set up in EnableRow), which is CellOnClick; the caller's
		// callback is kept apart in dataSourceOnClick.
		this.onClick = CellOnClick;
		dataSourceOnClick = onClick;

		// Init expects the data to be ready and row below GetNumLevels, since levelData is used
		// without a null check.
		ChallengeLevelData levelData = Fenlera.Singleton<MasterCommanderBase>.Instance.ChallengeDataManager.GetDataForLevel(row);
		
		int boardLength = levelData.board.Length;
		// The side comes from the letter count: 16 letters give 4 and a "4X4" title, and a
		// non-square 20 also rounds down to 4.
		int sizeX = (int)Mathf.Sqrt (boardLength);
		int sizeY = sizeX;

		SetTitle(String.Empty + sizeX + "X" + sizeY + " "+Fenlera.Singleton<MasterCommanderBase>.Instance.Localization.GetString("challenge_level_cell_title"));
		InitializePreview(levelData);

		UpdateState();

		EnableRow();
	}

	private void CellOnClick(int row) 
	{
		// This must come before forwarding so the manager's StartStampAnimation can update this
		// cell once the level is completed.
		Fenlera.Singleton<MasterCommanderBase>.Instance.ChallengeDataManager.SetActiveLevelCell(this);

		// send event to TableView
		dataSourceOnClick(row);
	}
    
    public void UpdateState()
    {  
		ChallengeDataManager challengeDataMgr = Fenlera.Singleton<MasterCommanderBase>.Instance.ChallengeDataManager;
		Fenlera.Singleton<SpriteManager>.Instance.SetSpriteOnImage(tickImage);
		// see if we just got this level complete
		ChallengeLevelData level = challengeDataMgr.rewardedLevelData;
		// Only the level index is compared; rewardedLevelData is set by CompleteLevel and cleared
		// by StampAnimationCompleted or StartStampAnimation.
		bool justCompletedLevel = level != null && level.challengeLevel == row;
        
		if (justCompletedLevel) 
		{
			// animate tick and stamps if needed
			tickImage.enabled = false;
			SetNumberOfStamps(level.numStamps);

			// we add stamps to the scroll view right to left and animate left to right
			stamps.Reverse();

			//animate stamps to user
			challengeDataMgr.AnimateStampsToUser(stamps);

			// The handed-off objects now belong to the animation receiver; a new list keeps the
			// next SetNumberOfStamps from despawning them.
			stamps = new List<GameObject>();

		} else {

			bool isCompleted = challengeDataMgr.IsLevelCompleted(row);
			// A completed board shows the tick and no stamps; otherwise it shows the stamps it
			// still awards.
			int numStamps = isCompleted ? 0 : challengeDataMgr.GetNumStampsForLevel(row);

			tickImage.enabled = isCompleted;
			SetNumberOfStamps(numStamps);
		}

		// update list of stamps on the card
		UpdateStamps();
    }

	/// <summary>
	/// Grows or shrinks the list to the requested count, spawning from and despawning to the
	/// "Stamps" pool at the end of the list; from 3 down to 1, indices 2 then 1 are despawned.
	/// </summary>
	private void SetNumberOfStamps(int numStampsReward)
	{
		if (stamps == null)
			stamps = new List<GameObject>();

		// add new stamps
		for (int i = stamps.Count; i < numStampsReward; i++)
			stamps.Add (CreateStamp(i));

		//remove existing
		for (int i = stamps.Count - 1; i > numStampsReward - 1; i--)
		{
			GameObject stamp = stamps[i];
			PathologicalGames.PoolManager.Pools["Stamps"].Despawn(stamp.transform);
			stamps.RemoveAt(i);
		}
	}

	public void StampAnimationComplete()
	{
		if (Fenlera.Singleton<MasterCommanderBase>.Instance.ChallengeDataManager.IsLevelCompleted(row)) 
			ShowTick(0.05f);
	}

	private void ShowTick(float delay = 0)
	{
		Fenlera.Singleton<SpriteManager>.Instance.SetSpriteOnImage(tickImage);
		tickImage.enabled = true;
		// Alpha is set to zero first so the tick fades in from invisible over 0.4 seconds after
		// the delay.
		tickImage.color = new Color(tickImage.color.r, tickImage.color.g, tickImage.color.b, 0);

		tickImage.DOFade(1, 0.4f).SetDelay(delay);
	}

	private GameObject CreateStamp(int stampIndex)
	{
		GameObject stampGO = PathologicalGames.PoolManager.Pools["Stamps"].Spawn(stampPrefab).gameObject;
		stampGO.transform.SetParent(tickImage.transform, false);

		return stampGO;
	}

	private void UpdateStamps()
	{
		for (int i = 0; i < stamps.Count; i++)
		{
			GameObject stampGO = stamps[i];
			UpdateStamp(stampGO, i);
		}
	}

	private void UpdateStamp(GameObject stampGO, int stampIndex)
	{
		Image image = stampGO.GetComponent<Image>();
		// Each stamp moves left by half its width per index, so 40-wide stamps sit at 0, -20 and
		// -40 and overlap.
		image.rectTransform.localPosition = new Vector2(-stampIndex*image.rectTransform.sizeDelta.x*0.5f, 0);
	}

	void OnDespawned()
	{
		preview.ClearMesh();
	}

	private void DisableRow()
	{
		canvasGroup.alpha = 0.5f;
		preview.alpha = 0.5f;
		// Clearing first keeps repeated Enable and Disable calls from stacking click handlers.
		button.onClick.RemoveAllListeners();
	}

	private void EnableRow()
	{
		canvasGroup.alpha = 1.0f;
		preview.alpha = 1.0f;
		button.onClick.RemoveAllListeners();

		button.onClick.AddListener(() => {
			onClick(row);
		});
	}

	public void AnimatePreviewAlphaTo(float alpha)
	{
		StartCoroutine(FadePreview(alpha));
	}

	IEnumerator FadePreview(float alpha)
	{
		float startVal = preview.alpha;
		float time = 0f;
		float duration = 0.2f;

		// The curve runs from the current alpha to the target over 0.2 seconds and is sampled once
		// per frame.
		AnimationCurve animationCurvle = AnimationCurve.EaseInOut(0f, startVal, duration, alpha);
		
		while(time < duration)
		{
			time += Time.deltaTime;
			preview.alpha = animationCurvle.Evaluate(time);
			yield return null;
		} 
	}
}
