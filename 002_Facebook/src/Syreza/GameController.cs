/*
 * Base game-view controller that ties the board, answer grid, typed-word display, hints and level
 * progression together. The static Open methods push the shared view and start one of three kinds
 * of level: a pack level, a daily challenge, or a user-made puzzle. A user-made puzzle is marked
 * by currentPack -1 and a challenge by the flag plus -10. Pack and puzzle setup runs through
 * DoInit, which spreads InitLevel and DisplayBoard over frames. Typed letters build currentWord,
 * and CheckWord either ends the level or schedules a delayed check for an unsolvable board.
 * Subclasses supply what happens on word, level and pack completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;
using UnityEngine.Events;

namespace Syreza
{
	public abstract class GameController : MonoBehaviour
	{
		[SerializeField]
		protected BoardController boardController;

		[SerializeField]
		public AnswerController answerController;

		[SerializeField]
		protected WordDisplayController wordDisplayController;

		[SerializeField, Tooltip("'Solved By' widget to show how many players have solved this level.")]
		protected SolvedByController solvedBy;

		[SerializeField, Tooltip ("The back button to leave the board")]
		protected GameObject backButton;

		[SerializeField, Tooltip ("Optional audio file to play when hint used.")]
		private AudioClip hintUsedAudio;

		[SerializeField, Tooltip ("The controller for the hint button")]
		private HintAmountController hintController;

		[SerializeField, Tooltip ("'Word To Find' tutorial text above answer grid")]
		protected Text wordToFind;

		[SerializeField, Tooltip ("The controller showing previously found words")]
		DiscoveredWordsController discoveredWordsController;

		[SerializeField]
		protected CanvasGroup gameViewCanvasGroup;

		[SerializeField, Tooltip("Triggered when the board is in an unsolvable state")]
		UnityEvent OnBoardBroken;

		/// <summary>
		/// Seconds CheckIfBoardBroken waits after a found word before testing the board.
		/// </summary>
		[SerializeField]
		float solutionCheckDelay = 2f;
		
		/// <summary>
		/// -1 for a user-made puzzle and -10 for a challenge; otherwise the index within
		/// currentPack.
		/// </summary>
		[HideInInspector]
		public int currentLevel;

		[HideInInspector]
		public int currentPack;

		protected LevelData currentLevelData;
		/// <summary>
		/// Reset in InitLevel and raised once per hint that was actually applied.
		/// </summary>
		protected int usedHintsForSession = 0;

		[HideInInspector]
		public string currentWord;

		protected bool currentLevelIsChallengeLevel;

		/// <summary>
		/// The board of the puzzle being played, when it is a user-made one.
		/// </summary>
		Level puzzleLevel;

		protected int currentChallengeId;

		protected int currentChallengeLevel;

		/// <summary>
		/// Static and set in Awake from this object, so the static Open methods work only after an
		/// instance has awoken; with several instances the last Awake decides.
		/// </summary>
		protected static ViewController viewController;

		UserProperties userProperties;
		Localization localisation;
		LevelManager levelManager;

		int originalCanvasSortingOrder;

		/// <summary>
		/// The pending broken-board check, stopped whenever another word is found so that only the
		/// latest one runs.
		/// </summary>
		Coroutine checkBoardBroken;

		protected abstract IEnumerator ShowPackCompleted();

		protected abstract void WordCompleted();

		public abstract void LevelCompleted();

	

		protected virtual void Awake ()
		{
			viewController = GetComponent<ViewController> ();
		}

		// Use this for initialization
		protected virtual void Start()
		{
			// Caches the singletons used by the level, hint and progress code, and wires the
			// view's show and hide events to the handlers below.
			userProperties = UserProperties.Instance;
			localisation = MasterCommander.Instance.Localization;
			levelManager = MasterCommander.Instance.LevelManager;
			viewController.OnWillShow += OnWillShow;
			viewController.OnWillHide += OnWillHide;
			viewController.OnShown += OnShow;
			viewController.OnHidden += OnHide;
		}

		/// <summary>
		/// Pushes the view first, then initializes the controller found on the same object.
		/// </summary>
		public static void Open(int packId, int levelId) {
			NavigationManager.Instance.Push(viewController);
			GameController gameController = viewController.GetComponent<GameController>();
			gameController.Initialize (packId, levelId);
		}

		public static void OpenChallengeLevel(int levelId) {
			NavigationManager.Instance.Push(viewController);
			GameController gameController = viewController.GetComponent<GameController>();
			gameController.InitWithDailyChallenge (levelId);
		}

		/// <summary>
		/// puzzleLevel is set before InitUserCreatedLevel because InitLevel builds a user-made
		/// board from that field, not from the LevelData.
		/// </summary>
		public static void OpenPuzzleLevel(ServerPuzzleModel puzzle) {
			NavigationManager.Instance.Push(viewController);
			GameController gameController = viewController.GetComponent<GameController>();
			LevelData levelData = new LevelData();
			levelData.board = puzzle.Board;
			levelData.words = puzzle.Words.ToArray();
			gameController.puzzleLevel = PuzzleLevel(puzzle);
			gameController.InitUserCreatedLevel (levelData);
		}

		/// <summary>
		/// A puzzle's board is as wide and high as its size says ("3x5").
		/// </summary>
		static Level PuzzleLevel(ServerPuzzleModel puzzle) {
			// A size with no 'x' fails on size[1], and a non-numeric part makes int.Parse throw.
			string[] size = puzzle.Size.Split('x');
			Level level = ScriptableObject.CreateInstance<Level>();
			level.BoardString = puzzle.Board;
			level.Width = int.Parse(size[0]);
			level.Height = int.Parse(size[1]);
			level.SetWords(puzzle.Words);
			return level;
		}

		/// <summary>
		/// Starting from null, += yields just the letter.
		/// </summary>
		public virtual void AddLetterToWord(string letter)
		{
			currentWord += letter;
			wordDisplayController.Display (currentWord);
		}

		/// <summary>
		/// wordToFind.enabled always comes out false here, since currentPack was just set to -1.
		/// </summary>
		public void InitUserCreatedLevel(LevelData levelData) {
			currentPack = -1;
			currentLevel = -1;
			currentLevelData = levelData;
			currentLevelIsChallengeLevel = false;
			wordToFind.enabled = (currentPack == 0 && !currentLevelIsChallengeLevel && !IsCurrentLevelUserCreated ());
			StartCoroutine (DoInit ());
		}

		/// <summary>
		/// DoInit hands InitLevel whatever currentLevelData holds, so the pack branch runs only
		/// when it is null, as OnHide leaves it.
		/// </summary>
		public virtual void Initialize(int packNumber, int levelNumber)
		{	
			currentLevelIsChallengeLevel = false;
			currentPack = packNumber;
			currentLevel = levelNumber;
			StartCoroutine (DoInit ());
		}

		/// <summary>
		/// InitLevel waits for the end of one frame and the board display for the end of the next.
		/// </summary>
		IEnumerator DoInit() {
			yield return new WaitForEndOfFrame();
			InitLevel(currentLevel, currentLevelData);
			yield return new WaitForEndOfFrame ();
			DisplayBoard();
		}

		/// <summary>
		/// A null userCreatedLevel loads the level from currentPack, reports its start using the
		/// level's original index, and fills currentLevelData. It then replays stored hints per
		/// word and, if enabled, shows already discovered words. A non-null value only selects the
		/// puzzle branch, which builds from puzzleLevel.
		/// </summary>
		public virtual void InitLevel(int levelNumber, LevelData userCreatedLevel = null)
		{
			usedHintsForSession = 0;
			if (!IsCurrentLevelUserCreated() && !IsChallengeLevel()) {
				solvedBy.Init(levelNumber, currentPack);
			}
			if(userCreatedLevel == null) {
                var level = MasterCommander.Instance.LevelManager.GetLevelInPack(currentPack, currentLevel);
                Debug.Log("Started level - " + currentLevel + " but original id was - "  + level.originalLevelIndex);
                UserMethods.LevelStarted (currentPack, level.originalLevelIndex, userProperties.playerProgress.hints, localisation.language.value);
				Level newLevel = levelManager.GetLevelInPack(currentPack, levelNumber);
				currentLevelData = new LevelData();
				currentLevelData.levelNumber = levelNumber;
				currentLevelData.words = newLevel.Words.ToStringArray();
				currentLevelData.board = newLevel.BoardString;
				currentLevelData.solvedCount = newLevel.SolvedCount;

				boardController.InitBoard(newLevel);
				answerController.Init(newLevel);

				// Stored hints are looked up by pack, level and word count, then applied word by
				// word so hints used earlier are shown again.
				ParsedUsedHints parsedUsedHints = userProperties.playerProgress.ParsedUsedHintsOnLevel(currentPack, levelNumber, currentLevelData.words.Length);
				for (int i = 0; i < answerController.WordCount; i++){
					int hintCount = parsedUsedHints.GetHintsForWordIndex(i);
					answerController.UseHints(i, hintCount);
				}
				if(discoveredWordsController.featureEnabled){
					answerController.showDiscoveredWords = true;
					List<int> discoveredIds = discoveredWordsController.GetDiscoveredWordsForLevel(levelNumber, currentPack);
					foreach(int wordIndex in discoveredIds){
						answerController.DisplayDiscoveredWord(wordIndex);
					}
				}
				else{
					answerController.showDiscoveredWords = false;
				}
				
			}
			else{
				boardController.InitBoard(puzzleLevel);
				answerController.Init(puzzleLevel);
			}
		}

		/// <summary>
		/// Runs InitChallengeLevel directly rather than through DoInit; InitChallengeLevel displays
		/// the board itself.
		/// </summary>
		public void InitWithDailyChallenge(int levelIndex) {
			ChallengeLevelData levelData = MasterCommander.Instance.ChallengeDataManager.GetDataForLevel (levelIndex);
			MasterCommander.Instance.ChallengeDataManager.StartLevel (levelData.challengeId, levelIndex);
			currentLevelIsChallengeLevel = true;
			currentChallengeId = levelData.challengeId;
			currentChallengeLevel = levelIndex;
			currentPack = -10;
			currentLevel = -10;
			currentLevelData = levelData;
			wordToFind.enabled = (currentPack == 0 && !currentLevelIsChallengeLevel && !IsCurrentLevelUserCreated ());
			InitChallengeLevel ();
		}

		/// <summary>
		/// Only the -1 marker is tested; challenges are detected by the flag instead.
		/// </summary>
		protected bool IsCurrentLevelUserCreated() {
			return currentPack == -1;
		}

		bool IsChallengeLevel() {
			return currentLevelIsChallengeLevel;
		}

		public void InitChallengeLevel() {
			// The challenge's own level carries the stamps hidden on the board.
			Level level = ChallengeManager.Instance.GetLevel(null, currentChallengeLevel);
			boardController.InitBoard(level);
			answerController.Init(level);
			// The cast holds because only InitWithDailyChallenge sets currentLevelData for
			// challenge play.
			ParsedUsedHints parsedUsedHints = new ParsedUsedHints(((ChallengeLevelData)currentLevelData).usedHint.usedHints);
			for (int i = 0; i < answerController.WordCount; i++){
				int hintCount = parsedUsedHints.GetHintsForWordIndex(i);
				answerController.UseHints(i, hintCount);
			}
			DisplayBoard ();
		}

		/// <summary>
		/// Unlocks only when moving past the player's saved level in the saved pack. With saved
		/// level 4 in pack 2, going to level 5 unlocks it, while going from 1 to 2 does not.
		/// </summary>
		public virtual void InitNextLevel()
		{
            currentLevel++;
            if (currentPack == userProperties.playerProgress.GetCurrentPack() && currentLevel > userProperties.playerProgress.GetCurrentLevelInPack()) {
                levelManager.UnlockLevel(currentPack, currentLevel);
            }
            InitLevel (currentLevel);
		}

		/// <summary>
		/// Leaves the level itself unloaded; the caller runs InitLevel(0) afterwards.
		/// </summary>
		public virtual void InitNextPack() {
			currentLevel = 0;
			currentPack++;
            levelManager.UnlockPack(currentPack);
		}

		public void DisplayBoard()
		{
			boardController.DisplayBoard();
		}

		/// <summary>
		/// Records the discovery, cancels any pending broken check, then either completes the level
		/// or starts a new check. WordCompleted runs in both cases.
		/// </summary>
		public bool CheckWord()
		{
			if (answerController.HasWord(currentWord)) {
				discoveredWordsController.DiscoverWord(currentWord, currentLevelData.words, currentPack, currentLevel);
				if (checkBoardBroken != null)
					StopCoroutine (checkBoardBroken);
				
				if (answerController.HasCompletedLevel()) {
					LevelCompleted();
				} else {
					checkBoardBroken = StartCoroutine(CheckIfBoardBroken());
				}
                WordCompleted();
				return true;
			}
			return false;
		}

		IEnumerator CheckIfBoardBroken() {
			yield return new WaitForSeconds(solutionCheckDelay);
			// The test runs only after the delay, against the board as it is then.
			if (IsBoardBroken()) {
				OnBoardBroken.Invoke();
				Debug.LogWarning("Board is broken");
			}
		}

		public void ClearWord()
		{
			currentWord = string.Empty;
			wordDisplayController.FadeOut();
		}

		public Transform GetAnswerTileTransformForLetter (string letter) {
			return answerController.GetAnswerTileTransform (currentWord, letter);
		}

		public bool HasCompletedLevel()
		{
			return answerController.HasCompletedLevel ();
		}

		/// <summary>
		/// Uses the level passed in rather than currentLevel.
		/// </summary>
		public bool HasCompletedGame (int currentLevelInPack){
			Debug.Log("Pack - " + currentPack);
			Debug.Log("Level - " + currentLevelInPack);
			return levelManager.IsLastLevelInLastPack(currentPack, currentLevelInPack);
		}

		protected bool HasCompletedPack() {
			Debug.Log ("*** completed pack " + levelManager.IsLastLevelInPack(currentPack, currentLevel) );
			return levelManager.IsLastLevelInPack (currentPack, currentLevel);
		}

		/// <summary>
		/// In the development environment every pack completion counts as the first one.
		/// </summary>
		protected bool IsFirstTimePackCompleted() {
			if (Environment.CurrentEnvironmentType == EnvironmentType.Development) {
				return true;
			}
			
			int globalCurrentPack = userProperties.playerProgress.GetCurrentPack ();
			if (globalCurrentPack > currentPack)
				return false;
			else
				return true;
		}

		/// <summary>
		/// With saved progress at pack 2 level 3, finishing pack 2 level 3 is a first, and pack 2
		/// level 2 is not.
		/// </summary>
		protected bool IsFirstTimeLevelCompleted() {
			int globalCurrentPack = userProperties.playerProgress.GetCurrentPack ();
			int globalCurrentLevel = userProperties.playerProgress.GetCurrentLevelInPack ();

			// Compares pack and level as one position in order: an earlier pack, or this pack at
			// this level or before.
			if (globalCurrentPack < currentPack || (globalCurrentPack == currentPack && globalCurrentLevel <= currentLevel))
				return true;
			else
				return false;
		}

		/// <summary>
		/// A completed level is never broken; otherwise the board is asked whether the level's full
		/// word list can still be solved.
		/// </summary>
		protected bool IsBoardBroken() {
			if (HasCompletedLevel ()) {
				return false;
			}
			return !boardController.HasPossibleSolution (currentLevelData.words);
		}

		/// <summary>
		/// Adds the reward and saves each time it is called, so two calls award twice.
		/// </summary>
		protected int CalculateNewBrainSize() {
			PlayerProgress progress = userProperties.playerProgress;
			int rewardedBrainSize = CalculateRewardedBrainSize ();
			progress.brainSize += rewardedBrainSize;
			userProperties.Save ();
			return progress.brainSize;
		}

		protected int CalculateRewardedBrainSize() {
			// Mathf.Floor(1) is 1, so the reward is (currentPack + 1) × AverageBoardSize
			// truncated; pack 2 with average size 4 gives 12.
			int rewardedBrainSize = (int)((currentPack + 1) * boardController.AverageBoardSize * Mathf.Floor(1));
			return rewardedBrainSize;
		}

		/// <summary>
		/// The level is advanced after one delay and the board shown after a second. With time 1,
		/// the next level loads at 1s and is displayed at 2s. After the last level of the last pack
		/// nothing is loaded.
		/// </summary>
		protected IEnumerator ReInitBoardInBackGroundWithDelay(float time) {
			yield return new WaitForSeconds(time);
			StartCoroutine(ReInitDisplayBoardWithDelay(time));
			if(HasCompletedPack()) {
				if (levelManager.IsLastPack(currentPack) == false) {
                    Debug.Log("Pack already completed. Loading next level.");
                    InitNextPack();
					InitLevel (0);
				}
			}
			else {
				InitNextLevel ();
			}
		}

		IEnumerator ReInitDisplayBoardWithDelay(float time) {
			yield return new WaitForSeconds(time);
			boardController.DisplayBoard ();
		}

		protected IEnumerator CloseGameView(float time) {
			yield return new WaitForSeconds (time);
			NavigationManager.Instance.Pop ();
		}

		/// <summary>
		/// The user-made path redisplays through DoInit and the challenge path through
		/// InitChallengeLevel, so only the pack path needs the explicit DisplayBoard.
		/// </summary>
		public virtual void ResetBoard() {
			boardController.levelTimer.Stop ();
			if (IsCurrentLevelUserCreated ()) {
				InitUserCreatedLevel (currentLevelData);
			} else if (IsChallengeLevel ()) {
				InitChallengeLevel ();
			} else {
				InitLevel (currentLevel);
				boardController.DisplayBoard ();
			}
		}
		
		public void UseHint(){
			PlayerProgress progress = userProperties.playerProgress;
			if (progress.hints > 0) {
				int wordIndex = answerController.UseHint ();
				Debug.Log("Use hint on word index " + wordIndex);
				// A negative index means no hint could be applied, so nothing is charged, counted
				// or reported.
				if (wordIndex >= 0) {
					usedHintsForSession++;
					// Only this challenge path decrements progress.hints within this method.
					if (currentLevelIsChallengeLevel) {
						MasterCommander.Instance.ChallengeDataManager.ReportHintUsed(currentChallengeId, currentChallengeLevel, wordIndex, answerController.WordCount);
						progress.hints--;
						userProperties.Save ();
					}
					else {
						UserMethods.UseHints (1, currentPack, currentLevel, localisation.language.value);
						progress.UseHintOnLevel (currentPack, currentLevel, wordIndex, answerController.WordCount);
						userProperties.Save ();
						
					}
                    hintController.UpdateHintText ();
					PlayHintUsedAudio ();
				}
			
			}
			else if (progress.hints == 0) {
				// A combined number for logging, e.g. pack 3 level 7 gives 307.
				int globalLevel = currentPack * 100 + currentLevel;
				Debug.Log("GLOBAL LEVEL " + globalLevel);
                // The same id goes to the store and to the logged event.
                string storeSessionId = DateTime.Now.ToString();
                StoreController.StoreSessionId = storeSessionId;
                StoreController.currentLevel = currentLevel;
				StoreController.currentPack = currentPack;
                StoreController.OpenFrom ("store_level");

                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, "store_level",globalLevel.ToString(), storeSessionId);
			}
		}

		void PlayHintUsedAudio() {
			AudioSource audioSource = GetComponent<AudioSource> ();
			// Plays only when both an AudioSource and a clip are present.
			if (audioSource != null) {
				if (hintUsedAudio != null) {
					audioSource.clip = hintUsedAudio;
					audioSource.Play ();
				}
			}
		}

		public void RemoveLastLetter()
		{
			try {
				// On an empty word, Substring(0, -1) throws; the catch below logs it and leaves
				// the word unchanged.
				currentWord = currentWord.Substring(0, currentWord.Length - 1);
				wordDisplayController.Display(currentWord);
			} catch (ArgumentOutOfRangeException e) {
				Debug.LogError(e.Message);
			}
		}

		protected virtual void OnShow()
		{
			if (!IsCurrentLevelUserCreated () && ! IsChallengeLevel()) {
				// The solved-by widget is shown only for pack levels, matching InitLevel.
				solvedBy.gameObject.CustomActivate (true);
			}
			ThemeManager themeManager = GameObject.Find ("ThemeManager").GetComponent<ThemeManager> ();
			themeManager.MainParticlesEnabled (false);
			backButton.CustomActivate (true);
		}

		protected virtual void OnHide()
		{
			// Clearing this lets the next Initialize take InitLevel's pack branch.
			this.currentLevelData = null;
			boardController.RemoveExistingTiles();
			gameViewCanvasGroup.alpha = 1f;
			// The theme's main particles are off while the game view is shown and back on when it
			// hides.
			ThemeManager themeManager = GameObject.Find ("ThemeManager").GetComponent<ThemeManager> ();
			themeManager.MainParticlesEnabled (true);
		}

		protected virtual void OnWillShow (){
			ThemeManager themeManager = GameObject.Find ("ThemeManager").GetComponent<ThemeManager> ();
			themeManager.MainParticlesEnabled (false);
		}

		protected virtual void OnWillHide (){
			// Hidden for every level kind, while it is shown only for pack levels.
			solvedBy.gameObject.CustomActivate (false);
			ThemeManager themeManager = GameObject.Find ("ThemeManager").GetComponent<ThemeManager> ();
			themeManager.MainParticlesEnabled (true);
		}
	}
}
