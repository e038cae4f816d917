/*
 * Shows a challenge screen made of a level table and a stamp card, and fades each one in or out
 * depending on whether ChallengeDataManager reports its data as ready. Start wires the
 * ViewController show and hide events, the manager's stamp callbacks and its ChallengeUpdated
 * event to this component. CheckState decides what to show, and it runs on will-show and on every
 * app resume after the first. While the manager holds rewardedLevelData, data updates are held
 * back. dataWasUpdatedWhenInactive remembers an update that arrived while the object was inactive,
 * so the stamp-completed callback can apply it later.
 */
using DG.Tweening;
using Fenlera;
using System;
using System.Collections.Generic;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.iOS;

public class ChallengeViewController : MonoBehaviour
{
	public TableView tableView;
	public RectTransform scrollView;
	public RectTransform scrollViewContent;

	public StampCard stampCard;

	public Text loadingText;
	public CanvasGroup levelsCanvasGroup;
	public CanvasGroup cardCanvasGroup;

	[SerializeField] AlertView tutorialAlert;

	List<GameObject> stampsToAnimate;

	/// <summary>
	/// Static so the static Open can reach it; it holds the ViewController stored by whichever
	/// instance ran Awake most recently.
	/// </summary>
	static ViewController viewController;

	CameraController cameraController;

	/// <summary>
	/// The first resume only sets this flag, and each later resume calls CheckState.
	/// </summary>
	bool pauseFirstRun;
	/// <summary>
	/// Set when ChallengeUpdated arrives while the object is inactive, and cleared once CheckState
	/// or StampAninationCompletedCallback refreshes the levels.
	/// </summary>
	bool dataWasUpdatedWhenInactive;

	[SerializeField] GameObject candyCane;


	void Awake()
	{
		viewController = GetComponent<ViewController>();
		// Both canvases start hidden, so nothing is visible until CheckState or a data update
		// decides what to show.
		HideLevelCanvas();
		HideCardCanvas();

		cameraController = Camera.main.GetComponent<CameraController>();
	}


	void Start()
	{
		viewController.OnWillShow += OnWillShow;
		viewController.OnWillHide += OnWillHide;
		viewController.OnShown += OnShow;
		viewController.OnHidden += OnHide;

		MasterCommander.Instance.ChallengeDataManager.SetStampAninationReceiver(AnimateStamps);
		MasterCommander.Instance.ChallengeDataManager.SetStampAninationCompletedReceiver(StampAninationCompletedCallback);
		MasterCommander.Instance.ChallengeDataManager.ChallengeUpdated += ChallangeDataUpdated;

		// A response to TorroVel.RequestSettings reloads both the table and the card. Unity's
		// overloaded null test reports destroyed components as null, so the checks skip views that
		// no longer exist.
		Singleton<SpitfireProvider>.Instance.QueueExecutor.ListenToRequests((Type request, TorroVel.Response response) =>
		{
			if (this.tableView != null)
			{
				this.tableView.ReloadData();
			}

			if (this.stampCard != null)
			{
				this.stampCard.UpdateCard();
			}
		}, new Type[] { typeof(TorroVel.RequestSettings) });
	}


	void OnDestroy()
	{
		// The manager may be gone already when the scene closes; Instance would make a new one.
		var challengeDataManager = FindObjectOfType<ChallengeDataManager>();
		if (challengeDataManager != null)
		{
			challengeDataManager.ChallengeUpdated -= ChallangeDataUpdated;
		}
	}


	void UpdateLevelView()
	{
		tableView.ReloadData();
	}


	void UpdateCardView()
	{
		// The card is only rebuilt when no reward is pending and its data is ready. The value
		// UpdateCard returns becomes the scroll view's top offset.
		if (MasterCommander.Instance.ChallengeDataManager.rewardedLevelData == null && MasterCommander.Instance.ChallengeDataManager.IsStampCardDataReady())
		{
			int height = stampCard.UpdateCard();
			RectTransform rectTransform = (RectTransform)scrollView.transform;
			rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, height);
		}
	}


	void FadeCells(float alpha)
	{
		for (int i = 0; i < scrollViewContent.transform.childCount; i++)
		{
			GameObject cellObject = scrollViewContent.transform.GetChild(i).gameObject;
			ChallengeLevelCell cell = cellObject.GetComponent<ChallengeLevelCell>();

			// Only active children that carry a ChallengeLevelCell are faded; other children of
			// the content are left alone.
			if (cell != null && cellObject.IsActivated())
			{
				cell.AnimatePreviewAlphaTo(alpha);
			}
		}
	}


	void HideLevelCanvas()
	{
		// Running fades are killed first, so a hide right after a show does not end up fighting an
		// unfinished tween.
		levelsCanvasGroup.DOKill();
		loadingText.DOKill();

		// The text is re-enabled before it fades in, because ShowLevelCanvas disables it once its
		// fade-out completes.
		loadingText.enabled = true;
		loadingText.DOFade(1, 0.2f);
		levelsCanvasGroup.DOFade(0, 0.2f);

		FadeCells(0f);
	}


	void ShowLevelCanvas()
	{
		levelsCanvasGroup.DOKill();
		loadingText.DOKill();

		loadingText.DOFade(0, 0.2f).OnComplete(() => { loadingText.enabled = false; });
		levelsCanvasGroup.DOFade(1, 0.2f);

		FadeCells(1f);
	}


	void HideCardCanvas()
	{
		cardCanvasGroup.DOKill();
		cardCanvasGroup.DOFade(0, 0.2f);
	}


	void ShowCardCanvas()
	{
		cardCanvasGroup.DOKill();
		cardCanvasGroup.DOFade(1, 0.2f);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only resumes (pauseStatus false) are handled; pausing does nothing.
		if (!pauseStatus)
		{
			if (!pauseFirstRun)
			{
				pauseFirstRun = true;
			}
			else
			{
				CheckState();
			}
		}
	}

	public void OnWillShow()
	{
		CheckState();
		cameraController.NeedUpdates("ChallengeLevelList");

		// When a challenge is active the candy cane goes through CustomActivate; otherwise it is
		// switched off at once.
		if (ChallengeCampaign.IsChallengeActive())
		{
			candyCane.CustomActivate(true);
		}
		else
		{
			candyCane.SetActive(false);
		}
	}


	public void OnShow()
	{
		MasterCommander.Instance.ChallengeDataManager.ChallengePresentedForUser();

		// Stamps handed over by AnimateStamps while the view was hidden are played once here and
		// then dropped.
		if (stampsToAnimate != null)
		{
			stampCard.AnimateStampsToCard(stampsToAnimate);
			stampsToAnimate = null;
		}

		TryShowTutorial();
	}


	void TryShowTutorial()
	{
		// The tutorial shows at most once: all four conditions must hold, and
		// DailyChallengeVisited is then set to true.
		if (Singleton<NavigationManager>.Instance.IsActiveView(viewController) &&  gameObject.activeSelf && MasterCommander.Instance.ChallengeDataManager.IsDataReady() && MasterCommander.Instance.ChallengeDataManager.DailyChallengeVisited == false)
		{
			Singleton<AlertViewManager>.Instance.Show(tutorialAlert);
			MasterCommander.Instance.ChallengeDataManager.DailyChallengeVisited = true;
		}
	}

	public void OnWillHide()
	{
		Debug.Log(">>>>>> ON HIDE !!!!");

		// Clearing the reward here lets the next CheckState take the normal refresh path instead
		// of starting a stamp animation.
		MasterCommander.Instance.ChallengeDataManager.rewardedLevelData = null;
		if (ChallengeCampaign.IsChallengeActive())
		{
			candyCane.CustomActivate(false);
		}
		else
		{
			candyCane.SetActive(false);
		}
	}


	public void OnHide()
	{
		cameraController.NoUpdates("ChallengeLevelList");
	}

	public void CheckState()
	{
		// With a reward pending, the stamp animation is started, and the current views stay as
		// they are until the completion callback runs.
		if (MasterCommander.Instance.ChallengeDataManager.rewardedLevelData != null)
		{
			MasterCommander.Instance.ChallengeDataManager.StartStampAnimation();
			// A reward with no row to animate is dropped, and the views refresh below.
			if (MasterCommander.Instance.ChallengeDataManager.rewardedLevelData != null) return;
		}
		
		// The refresh below covers any update that arrived while the object was inactive.
		dataWasUpdatedWhenInactive = false;

		if (!MasterCommander.Instance.ChallengeDataManager.IsDataReady())
		{
			// While data is missing, the levels stay hidden and a refresh is requested; the
			// ChallengeUpdated handler shows them once data arrives.
			HideLevelCanvas();
			MasterCommander.Instance.ChallengeDataManager.RefreshChallenge();
		}
		else
		{
			UpdateLevelView();
			ShowLevelCanvas();
		}		

		if (!MasterCommander.Instance.ChallengeDataManager.IsStampCardDataReady())
		{
			HideCardCanvas();
		}
		else
		{
			UpdateCardView();
			ShowCardCanvas();
		}
	}


	void ChallangeDataUpdated(string language)
	{
		if (MasterCommander.Instance.ChallengeDataManager.rewardedLevelData != null)
		{
			// Wait with updating data until animation is complete
			return;
		}

		// When the object is inactive, the refresh is only recorded and is applied later by
		// StampAninationCompletedCallback.
		if (gameObject.activeSelf)
		{
			UpdateCardView();
			ShowCardCanvas();

			UpdateLevelView();
			ShowLevelCanvas();
		}
		else
		{
			dataWasUpdatedWhenInactive = true;
		}

		// Retried here because data readiness is one of the tutorial's conditions.
		TryShowTutorial();
	}


	void StampAninationCompletedCallback()
	{
		// Only the level list is handled here; the stamp card refreshes itself through UpdateCard
		// at the end of its own animation sequence.
		if (!MasterCommander.Instance.ChallengeDataManager.IsDataReady())
		{
			HideLevelCanvas();
			MasterCommander.Instance.ChallengeDataManager.RefreshChallenge();
		}
		else if (dataWasUpdatedWhenInactive)
		{
			UpdateLevelView();
			ShowLevelCanvas();
			dataWasUpdatedWhenInactive = false;
		}
	}


	void AnimateStamps(List<GameObject> stamps)
	{
		// This only stores the stamps; OnShow starts the animation.
		stampsToAnimate = stamps;
	}


	public static void Open()
	{
		Singleton<NavigationManager>.Instance.Push(viewController);
	}
}
