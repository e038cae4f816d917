/*
 * Runs one word-puzzle level on screen. It loads a board and its word list either from the level
 * data source by pack and level index or from a user-supplied LevelData. Typed letters are
 * gathered into currentWord and checked against the answer controller. When the level is complete
 * it rewards brain size, reports the result and schedules chained, delayed coroutines. For regular
 * levels these play the brain swipe and then either show the pack-completed screen or load the
 * next level behind the scenes and redisplay the board. Pack and level both set to -1 mark a
 * user-created puzzle, which skips progress, rewards and reporting and closes the view after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using WordGenius;

[AddComponentMenu("WordGenius/GameController")]
public class GameController : MonoBehaviour, IDisplayCycle
{
	/// <summary>
	/// Fetched in Start; ShowSolvedBy parents the solved-by label under its leftNavItem.
	/// </summary>
	private HeaderController header;
	
	public WordDisplayController wordDisplayController;
	public BoardController boardController;
	public AnswerController answerController;
	public Button hintButton;
	
	public LevelPackDataSource levelPackDataSource;
	public LevelDataSource levelDataSource;
	
	/// <summary>
	/// Zero-based indexes into the pack list and the loaded level list, or -1 for a user-created
	/// puzzle; they are shifted by one before being passed to GetSolvedBy.
	/// </summary>
	public int currentLevel;
	public int currentPack;
	
	/// <summary>
	/// Kept so that ResetBoard can rebuild a user-created puzzle from the same data.
	/// </summary>
	private LevelData customPuzzleData;

	public ViewController storeViewController;
	public ViewController tutorialViewController;
	
	public Object solvedByInfoPrefab;
	private GameObject solvedBy;
	private SolvedByController solvedByController;

	private float startTime;
	private string currentWord;
	/// <summary>
	/// Counts only hints that actually landed on a word since the last InitLevel, and is sent with
	/// the level-completed report.
	/// </summary>
	private int usedHintsForSession = 0;
	/// <summary>
	/// Grows every frame in Update, is zeroed by InitLevel and is rounded to whole seconds in the
	/// level-completed report.
	/// </summary>
	private float duration;

	void Start()
	{
		UpdateHintText ();
		// The label is created once here and reused by every ShowSolvedBy and HideSolvedBy call,
		// so those coroutines need Start to have run.
		solvedBy = (GameObject)Instantiate (solvedByInfoPrefab, Vector3.zero, Quaternion.identity);
		solvedByController = solvedBy.GetComponent<SolvedByController> ();
		header = HeaderController.GetHeaderController ();
	}

	void Update()
	{
		duration += Time.deltaTime;
	}

	public void OnShow ()
	{
		UpdateHintText ();

		// User-created puzzles have no solved-by count, so the label is not faded in for them.
		if(!IsCurrentLevelUserCreated()) {
			StartCoroutine(ShowSolvedBy());
		} 

		// The flag is saved right away, so the tutorial is presented on the first show only.
		if (!UserProperties.Instance.playerProgress.tutorialShown) {
			ViewController.activeViewController.PresentModal(tutorialViewController);
			UserProperties.Instance.playerProgress.tutorialShown = true;
			UserProperties.Instance.Save();
		}
	}
	
	public void OnHide ()
	{
		StartCoroutine (HideSolvedBy());
	}

	public void OnWillShow()
	{
		// Disable the "Pack completed screen", so that input to this won't stop us from
		// interacting with the game.
		GameObject packCompletedViewHolder = GameObject.FindGameObjectWithTag("PackCompletedView");
		// FindGameObjectWithTag returns null when no active object carries the tag, so this object
		// must exist in the scene for this step to succeed.
		CanvasGroup packCompletedViewCanvasGroup = packCompletedViewHolder.GetComponent<CanvasGroup>();
		packCompletedViewCanvasGroup.alpha = 0;
		packCompletedViewCanvasGroup.blocksRaycasts = false;
		packCompletedViewCanvasGroup.interactable = false;
	}

	public void OnWillHide ()
	{
	}
	
	private IEnumerator ShowSolvedBy() {
		float duration = 0.25f;
		CanvasGroup canvasGroup = solvedBy.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0;
		// Passing false keeps the label's local layout values, so it takes its position from the
		// header slot rather than from its world position.
		solvedBy.transform.SetParent (header.leftNavItem, false);
		AnimationCurve animationCurvle = AnimationCurve.EaseInOut (0, canvasGroup.alpha, duration, 1);
		float time = 0;
		while(time < duration) {
			time += Time.deltaTime;
			canvasGroup.alpha = animationCurvle.Evaluate(time);
			yield return null;
		}
		yield break;
	}
	
	private IEnumerator HideSolvedBy() {
		float duration = 0.25f;
		CanvasGroup canvasGroup = solvedBy.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 1;
		AnimationCurve animationCurvle = AnimationCurve.EaseInOut (0, canvasGroup.alpha, duration, 0);
		float time = 0;
		while(time < duration) {
			time += Time.deltaTime;
			canvasGroup.alpha = animationCurvle.Evaluate(time);
			yield return null;
		}
		// Detaching happens only after the fade has finished, so the label stays visible in the
		// header while it fades out.
		solvedBy.transform.SetParent (null, false);
		yield break;
	}
	
	/// <summary>
	/// Expects levelDataSource to already hold this pack's levels, because InitLevel indexes
	/// levelDataSource.levels directly.
	/// </summary>
	public void Initialize(int packNumber, int levelNumber)
	{
		currentPack = packNumber;
		currentLevel = levelNumber;
		
		InitLevel(currentLevel);
		DisplayBoard();
	}
	
	public void InitUserCreatedLevel(LevelData levelData) 
	{
		currentPack = -1;
		currentLevel = -1;
		customPuzzleData = levelData;
		
		boardController.InitBoard(customPuzzleData.board);
		answerController.InitWithWords(customPuzzleData.words);
		// Unlike InitLevel, this keeps duration and usedHintsForSession and sends no level-started
		// report.
		startTime = Time.realtimeSinceStartup;
		DisplayBoard();
	}
	
	private bool IsCurrentLevelUserCreated()
	{
		return currentPack == -1;
	}
	
	public void InitLevel(int levelNumber)
	{
		usedHintsForSession = 0;
		duration = 0;

		Spitfire.UserMethods.LevelStarted (currentPack, currentLevel, UserProperties.Instance.playerProgress.hints, Localization.Instance.language.value);

		boardController.InitBoard (levelDataSource.levels [levelNumber].board);
		answerController.InitWithWords (levelDataSource.levels [levelNumber].words);

		// Saved per-word hint counts are reapplied so revealed letters come back after a reload;
		// this goes through answerController.UseHints, not UseHint below, so no progress is
		// written and the session counter stays at 0.
		ParsedUsedHints usedHints = UserProperties.Instance.playerProgress.ParsedUsedHintsOnLevel(currentPack, currentLevel, answerController.WordCount);
		for(int wordIndex = 0; wordIndex < answerController.WordCount; wordIndex++) {
			int numberOfHintsForWord = usedHints.GetHintsForWordIndex(wordIndex);
			answerController.UseHints(wordIndex, numberOfHintsForWord);
		}

		UpdateHintText ();

		solvedByController.solvedByLabel.text = "" + WordGenius.Vanity.Instance.GetSolvedBy(currentPack+1, currentLevel+1);
		startTime = Time.realtimeSinceStartup;
	}

	public void InitCustomLevel (string levelJson)
	{
	}
	
	public void InitNextLevel()
	{
		// Stays inside the current pack; ReInitBoardInBackGroundWithDelay checks CompletedPack
		// before choosing this path.
		currentLevel++;
		
		InitLevel(currentLevel);
		levelDataSource.UnlockLevel(currentLevel);
	}
	
	public void InitNextPack()
	{
		// Does not initialize a level itself, so callers follow it with InitLevel(0). When the
		// last pack is passed, currentPack equals the pack count, which HasCompletedGame tests.
		currentLevel = 0;
		currentPack++;
		
		if(currentPack < levelPackDataSource.levelPacks.Length)
		{
			levelDataSource.InitializeWithData(levelPackDataSource.levelPacks[currentPack].levelData.text, currentPack);
			levelPackDataSource.UnlockPack(currentPack);
		}
	}
	
	public void DisplayBoard()
	{
		boardController.DisplayBoard ();
	}
	
	public void addLetterToWord(string letter)
	{
		// currentWord starts as null, and C# string concatenation treats null as empty, so the
		// first letter yields just that letter.
		currentWord += letter;
		wordDisplayController.Display (currentWord);
	}
	
	public bool checkWord ()
	{
		// currentWord is not cleared here; callers reset it through clearWord.
		if(answerController.hasWord (currentWord)) {

			boardController.AnimateSelectedTilesToAnswer();

			if(answerController.hasCompletedLevel()) {
				LevelCompleted ();
			}
			
			return true;
		}
		
		return false;
	}
	
	public void clearWord()
	{
		currentWord = string.Empty;
		wordDisplayController.FadeOut();
	}
	
	public Transform GetAnswerTileTransformForLetter(string letter)
	{
		return answerController.GetAnswerTileTransform(currentWord, letter);
	}
	
	private void LevelCompleted()
	{
		// The timelines are measured from this call. For a regular level, the swipe starts at 1.0
		// s, then either the pack screen appears at 3.8 s or the level is swapped at 2.3 s and the
		// board is redisplayed at 4.3 s. For a user-created puzzle, the swipe starts at 1.0 s and
		// the view is popped at 6.0 s. Coroutines are started by name, so these strings must match
		// the method names.
		if(IsCurrentLevelUserCreated())
		{
			StartCoroutine("StartBrainSwipeWithDelay", 1.0F);
			StartCoroutine("CloseGameView", 6.0F);
		}
		else
		{
			int currentBrainSize = UserProperties.Instance.playerProgress.brainSize;
			if(FirstTimeLevelCompleted())
			{
				// The reward is added here only for the report; it is stored later by
				// CalculateNewBrainSize inside StartBrainSwipeWithDelay.
				currentBrainSize += CalculateRewardedBrainSize();
			}
			
			Spitfire.UserMethods.ReportLevelCompleted (currentPack, currentLevel, Localization.Instance.language.value, currentBrainSize);
			Spitfire.UserMethods.LevelCompleted (currentPack, currentLevel, UserProperties.Instance.playerProgress.hints, Localization.Instance.language.value, usedHintsForSession, Mathf.RoundToInt(duration));
		
			StartCoroutine("StartBrainSwipeWithDelay", 1.0F);
			
			if(CompletedPack() && FirstTimePackCompleted())
			{
				StartCoroutine("ShowPackCompletedWithDelay", 3.8F); // delay until brainSwipe has finished visibly
			}
			else
			{
				StartCoroutine("ReInitBoardInBackGroundWithDelay", 2.3F); // delay until brainSwipe has finished behind the packViewController
			}
		}
	}
	
	public bool HasCompletedLevel()
	{
		return answerController.hasCompletedLevel();
	}
	
	public bool HasCompletedGame()
	{
		return currentPack == levelPackDataSource.levelPacks.Length;
	}
	
	private bool CompletedPack()
	{		
		// True on the last level index, e.g. index 5 of a six-level pack.
		return currentLevel == levelDataSource.levels.Length-1;
	}
	
	private bool FirstTimePackCompleted()
	{
		// In the playtest environment the pack-completed screen shows on every completion of a
		// pack.
		if(WordGenius.Environment.CurrentEnvironmentType == WordGenius.EnvironmentType.Playtest) {
			return true;
		}
				
		int gottenPackProgress = UserProperties.Instance.playerProgress.currentPack;
		// Example: saved pack 2 and current pack 2 give true; saved pack 3 while replaying pack 2
		// gives false.
		if(gottenPackProgress <= currentPack)
		{
			return true;
		}
		
		return false;
	}
	
	private bool FirstTimeLevelCompleted()
	{
		int gottenPackProgress = UserProperties.Instance.playerProgress.currentPack;
		int gottenLevelProgress = UserProperties.Instance.playerProgress.currentLevelInPack;
		
		// The level counts as first completed only if saved progress is not past it: in an earlier
		// pack, or in this pack at this level or before.
		if(gottenPackProgress < currentPack || (gottenPackProgress == currentPack && gottenLevelProgress <= currentLevel))
		{
			return true;
		}
		
		return false;
	}
	
	private IEnumerator StartBrainSwipeWithDelay(float time)
	{
		yield return new WaitForSeconds(time);
		
		int currentBrainSize = UserProperties.Instance.playerProgress.brainSize;
		int newBrainSize = currentBrainSize;
		
		// First completion is checked again at swipe time; only then is the reward persisted,
		// otherwise the header animates from the current size to the same size.
		if(FirstTimeLevelCompleted())
		{
			newBrainSize = CalculateNewBrainSize();
		}
		
		WordGenius.HeaderController.GetHeaderController().ShowBrainSwipe(currentBrainSize, newBrainSize);
	}
	
	private int CalculateNewBrainSize()
	{
		PlayerProgress playerProgress = UserProperties.Instance.playerProgress;
		
		int totalRewardedBrainSize = CalculateRewardedBrainSize();
		
		// Adds and saves the reward; this is the only place in this class that stores brain size.
		playerProgress.brainSize += totalRewardedBrainSize;
		UserProperties.Instance.Save ();
		
		return playerProgress.brainSize;
	}
	
	private int CalculateRewardedBrainSize()
	{
		PlayerProgress playerProgress = UserProperties.Instance.playerProgress;
		
		int baseBrainSize = 20;
		// baseBrainSize / levels.Length is integer division. Example: pack index 1, gridSize 4,
		// six levels gives 20/6 = 3, then 2 * 4 * 3 = 24. Packs with more than 20 levels yield 0.
		int rewardedBrainSize = (int)((currentPack+1) * boardController.gridSize * Mathf.Floor(baseBrainSize / levelDataSource.levels.Length));
		
		return rewardedBrainSize;
	}
	
	private IEnumerator ReInitBoardInBackGroundWithDelay(float time) // delay until brainSwipe has finished behind the packViewController 
	{
		// Started before the wait, so both timers count from the same moment and the board
		// reappears 2 s after the level swap.
		StartCoroutine("ReInitDisplayBoardWithDelay", 4.3F); // delay until the game screen should show again
		yield return new WaitForSeconds(time);
		
		// Tested before advancing: on the last level it moves to the next pack and loads its first
		// level; otherwise it loads and unlocks the next level.
		if(CompletedPack())
		{
			InitNextPack();
			InitLevel(0);
		}
		else
		{
			InitNextLevel();
		}
	}
	
	private IEnumerator ReInitDisplayBoardWithDelay(float time)
	{
		yield return new WaitForSeconds(time);
		boardController.DisplayBoard();
	}
	
	private IEnumerator ShowPackCompletedWithDelay(float time)
	{
		yield return new WaitForSeconds(time);
		
		GameObject go = GameObject.FindGameObjectWithTag("PackCompletedView");
		
		// The controller sits under the same tagged holder that OnWillShow makes invisible and
		// non-interactive.
		PackCompletedController packCompletedController = go.GetComponentInChildren<PackCompletedController>();
		packCompletedController.Init(currentPack);
	}
	
	private IEnumerator CloseGameView(float time)
	{
		yield return new WaitForSeconds(time);
		
		ViewController.activeViewController.PopActiveView();
	}
	
	public void ResetBoard()
	{
		// InitUserCreatedLevel already displays the board. The regular path reinitializes, which
		// also resets the session counters and re-sends the level-started report, and then
		// displays the board.
		if(IsCurrentLevelUserCreated())
		{
			InitUserCreatedLevel(customPuzzleData);
		}
		else
		{
			InitLevel (currentLevel);
			boardController.DisplayBoard();
		}
	}
	
	public void UseHint()
	{
		PlayerProgress playerProgress = UserProperties.Instance.playerProgress;		
		// With hints left, answerController picks the word. With exactly zero, the store opens. A
		// negative count does nothing.
		if (playerProgress.hints > 0) {
			int indexOfWordThatHintWasUsedOn = answerController.UseHint();
			Debug.Log("Use hint on word index " + indexOfWordThatHintWasUsedOn);

			// A negative index means no word took the hint. Then nothing is charged, counted or
			// saved.
			if(indexOfWordThatHintWasUsedOn >= 0) {
				usedHintsForSession++;
				Spitfire.UserMethods.UseHints(1, currentPack, currentLevel, Localization.Instance.language.value);
				playerProgress.UseHintOnLevel (currentPack, currentLevel, indexOfWordThatHintWasUsedOn, answerController.WordCount);
				UserProperties.Instance.Save ();
				UpdateHintText();
			}
		} else if(playerProgress.hints == 0) {
			StoreController storeController = storeViewController.GetComponent<StoreController>();
			storeController.ShowStore();
		}
	}

	public void UpdateHintText() {
		// The localized "hint_n" template has its %d replaced by the current hint count.
		hintButton.GetComponentInChildren<Text> ().text = Localization.String ("hint_n").Replace ("%d", "" + UserProperties.Instance.playerProgress.hints);
	}
}
