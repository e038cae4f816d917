/*
 * Runs the create-puzzle screen: the player types space-separated words, and each edit is
 * filtered, checked and turned into a live board preview. Typed characters pass through
 * ValidateInput, then ValueChanged runs CheckIsValid, which sets isValid, hasShortWord and
 * hasRepeatedWord and may cut the text back; GenerateBoard then sizes and builds a board from the
 * letters. Advance re-checks the text, sends board and words to the server, and on success
 * TakeScreenshot saves part of the screen and opens the created-puzzle view. On Android a native
 * keyboard drives the field through ShowKeyboard and the TextUpdated and Advance callbacks.
 */
using System.Collections;
using Syreza;
using Fenlera;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spitfire;

public class CreatePuzzleController : MonoBehaviour
{
	public static readonly string PuzzleScreenshotFilename = "wb_screenshot.png";

	public Text tutorialText;
	public Text tutorialText2;

	public GameObject loadLayout;

	[SerializeField]
	private GameObject backButton;
	[SerializeField]
	private Text puzzleIdText;

	public LevelPreview preview;

	public InputField wordInputField;
	public Text statusText;

	/// <summary>
	/// Latest split of the input on single spaces, shared by CheckIsValid, GenerateBoard,
	/// GetMaxCharsWithSpace and Advance; a trailing space yields an empty last entry.
	/// </summary>
	[SerializeField]
	private string[] wordArray;
	/// <summary>
	/// Set only through SetIsValid; Advance re-runs CheckIsValid and reads this together with
	/// hasShortWord and hasRepeatedWord.
	/// </summary>
	[SerializeField]
	private bool isValid;
	[SerializeField]
	private bool hasShortWord;
	[SerializeField]
	private bool hasRepeatedWord;
	/// <summary>
	/// Last character accepted by ValidateInput, used to reject a second consecutive space;
	/// ValueChanged resets it when the text no longer ends with it.
	/// </summary>
	[SerializeField]
	private char lastAddedChar;
	/// <summary>
	/// True from submission until the server callback, so Advance cannot send a second request
	/// meanwhile.
	/// </summary>
	[SerializeField]
	private bool isGenerating;

	private const int MAX_WORD_SIZE = 10;
	private const int MIN_WORD_SIZE = 2;

	private const string SPACE_STR = " ";
	private const string DOUBLE_SPACE_STR = "  ";

	private const char SPACE_CHAR = ' ';
	private const char EMPTY_CHAR = '\0';
	
	private string localizedWordString;

	private bool textLocked;

	/// <summary>
	/// Board kernel string from the last GenerateBoard, sent as the encoded board in Advance and
	/// cleared after a puzzle is created.
	/// </summary>
	private string currentBoard;
	private int boardWidth;
	private int boardHeight;
	/// <summary>
	/// Text the preview was last generated from; ValueChanged regenerates only when the field
	/// differs, and RemoveLastChar updates it so the trimmed text does not count as a change.
	/// </summary>
	private string currentInputText = string.Empty;

	/// <summary>
	/// Makes Update regenerate the empty board once per transition to empty text instead of every
	/// frame.
	/// </summary>
	private bool emptyInputChecked = false;

	private bool isActive;

	/// <summary>
	/// Set by RemoveLastChar just before it rewrites the text, so the ValueChanged call that
	/// follows skips validation and board generation once.
	/// </summary>
	private bool blockOnValueChangeCall = false;

	/// <summary>
	/// Cached only on Android; ShowKeyboard returns before touching it on other platforms, where it
	/// stays null.
	/// </summary>
	AndroidJavaObject activity;

	/// <summary>
	/// Static so the static Open can push this view; it holds the instance found by the most recent
	/// Awake.
	/// </summary>
	private static ViewController viewController;

	private void Awake()
	{
		viewController = GetComponent<ViewController>();
		if (Application.platform == RuntimePlatform.Android)
			activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
	}

	private void Start()
	{
		viewController.OnWillShow += OnWillShow;
		viewController.OnWillHide += OnWillHide;
		viewController.OnShown += OnShow;
		viewController.OnHidden += OnHide;

		wordInputField.onValueChanged.AddListener(ValueChanged);
		wordInputField.onValidateInput += ValidateInput;
	}

	private void OnDestroy()
	{
		if(viewController != null)
		{
			viewController.OnWillShow -= OnWillShow;
			viewController.OnWillHide -= OnWillHide;
			viewController.OnShown -= OnShow;
			viewController.OnHidden -= OnHide;
		}

		wordInputField.onValidateInput -= ValidateInput;
	}

	/// <summary>
	/// Returning '\0' makes the InputField drop the character. Three rules apply: no space as the
	/// first character, no space right after an accepted space, and nothing but letters or
	/// whitespace. Accepted characters are upper-cased, so typing "a" after "CAT" adds "A".
	/// </summary>
	private char ValidateInput(string input, int charIndex, char addedChar)
	{
		if (charIndex == 0 && addedChar == SPACE_CHAR)
		{
			addedChar = EMPTY_CHAR;
		}
	
		if (lastAddedChar == SPACE_CHAR && addedChar == SPACE_CHAR)
		{
			addedChar = EMPTY_CHAR;
		}

		if (!char.IsLetter(addedChar) && !char.IsWhiteSpace(addedChar))
		{
			addedChar = EMPTY_CHAR;
		}

		if(addedChar != EMPTY_CHAR)
			lastAddedChar = addedChar;

		return char.ToUpper(addedChar);
	}

	private void ValueChanged(string newValue)
	{
		// After a deletion, e.g. "AB " back to "AB", the remembered space no longer ends the text,
		// so it is forgotten and a new space can be typed.
		if (!wordInputField.text.EndsWith(lastAddedChar.ToString().ToUpper()))
		{
			lastAddedChar = EMPTY_CHAR;
		}

		if (blockOnValueChangeCall)
		{
			blockOnValueChangeCall = false;
			return;
		}

		// The two tutorial hints are shown only while the field is empty.
		tutorialText.gameObject.SetActive(wordInputField.text.Length == 0);
		tutorialText2.gameObject.SetActive(wordInputField.text.Length == 0);

		statusText.CrossFadeAlpha(1.0f, 0.35f, false);

		CheckIsValid();

		if (!wordInputField.text.Equals(currentInputText))
		{
			GenerateBoard();
		}
	}

	/// <summary>
	/// While the view is shown, regenerates the preview once when the text becomes empty, which
	/// clears it because GenerateBoard builds no level for zero letters.
	/// </summary>
	void Update()
	{
		if (isActive)
		{
			if (wordInputField.text.Length == 0)
			{
				if (!emptyInputChecked)
				{
					emptyInputChecked = true;
					currentInputText = string.Empty;
					GenerateBoard();
				}
			}
			else if (wordInputField.text.Length > 0)
			{
				emptyInputChecked = false;
			}
		}
	}

	private void SetStatusText(string key, bool correct)
	{
		// An empty key clears the message and leaves its colour as it was; otherwise the key is
		// localised, upper-cased and shown green for correct or red for an error.
		if(key.Equals(string.Empty))
		{
			statusText.text = string.Empty;
		}
		else
		{
			statusText.color = correct ? new Color (0.2f, 1f, 0.2f) : new Color (1f, 0.2f, 0.2f);
			statusText.text = Singleton<Localization>.Instance.GetString (key).ToUpper ();
		}
	}

	/// <summary>
	/// Allows 49 letters plus one space between each pair of words from the previous split; with
	/// three words the limit is 49 + 3 - 1 = 51 characters.
	/// </summary>
	private int GetMaxCharsWithSpace()
	{
		if(wordArray != null)
		{
			return 49 + wordArray.Length - 1;
		}
		else
		{
			return 49;
		}
	}

	/// <summary>
	/// Builds the preview from the letters with spaces removed. The generator gets the board size,
	/// a seed from the hash of those letters and the word list, and its kernel string becomes both
	/// the level's board and currentBoard. With no letters the preview is given a null level.
	/// </summary>
	public void GenerateBoard()
	{
		currentInputText = wordInputField.text;
		wordArray = currentInputText.Split(SPACE_CHAR);

		string wordsWithoutSpace = currentInputText.Replace(SPACE_STR, string.Empty);
		int letterCount = wordsWithoutSpace.Length;
		if(letterCount > 0)
		{
			Vector2 boardSize = GetBestBoardSize(letterCount);
			boardWidth = (int)boardSize.x;
			boardHeight = (int)boardSize.y;

			var level = ScriptableObject.CreateInstance<Level>();
			level.Width = boardWidth;
			level.Height = boardHeight;

			level.BoardString = currentBoard = BoardGenerator.Generate(boardWidth, boardHeight, wordsWithoutSpace.GetHashCode(), wordArray).GetKernal();

			preview.InitializeLevelPreview(level, false);
		}
		else
		{
			preview.InitializeLevelPreview(null, false);
		}
	}
	
	/// <summary>
	/// Starts from a square of side sqrt(letters), at least 2. If that side is not whole and there
	/// are more than 4 letters, it searches for the fewest extra cells (0 to 6) that fill a grid
	/// whose width is the floored side. Example: 10 letters gives side 3.16 and width 3; 10/3 and
	/// 11/3 are not whole, 12/3 is, so the board is 3 wide and 4 high. 4 letters gives 2x2, and 3
	/// letters is raised to 2x2.
	/// </summary>
	public Vector2 GetBestBoardSize(int letterCount)
	{
		float minSize = Mathf.Max(Mathf.Sqrt(letterCount), 2f);

		Vector2 boardSize = new Vector2(minSize, minSize);

		if (minSize % 1 != 0 && letterCount > 4)
		{
			for(int offset = 0; offset < 7; offset++)
			{
				var height = (letterCount + offset) / Mathf.Floor(minSize);
				if(height % 1 == 0)
				{
					boardSize.y = height;
					boardSize.x = (letterCount + offset) / boardSize.y;
					break;
				}
			}
		}

		return boardSize;
	}

	public void Advance()
	{
		// The text may have been cut back since it was last checked.
		CheckIsValid();
		// Submission needs valid text of at least 4 characters, no request in progress, and no
		// short or repeated word.
		if (isValid && wordInputField.text.Length >= 4 && !isGenerating && !hasShortWord && !hasRepeatedWord)
		{
			if(wordInputField.text.EndsWith(SPACE_STR))
			{
				int lengthWithoutLastSpace = wordInputField.text.Length - 1;
				// Setting the text fires ValueChanged, which re-splits and regenerates the board
				// from the trimmed text before wordArray and currentBoard are read below.
				wordInputField.text = wordInputField.text.Remove(lengthWithoutLastSpace);
			}

			if(ConnectivityHelper.HasInternetConnection)
			{
				isGenerating = true;

				loadLayout.SetActive(true);
				// The field is hidden and the loading layout shown until the server answers; both
				// branches of the callback undo this.
				SetGameObjectVisible(wordInputField.gameObject, false);

				statusText.CrossFadeAlpha(0.0f, 0.2f, false);

				string userNick = string.Empty;
				string puzzleName = string.Empty;

				string boardSize = boardWidth + "x" + boardHeight;

				string encodedBoard = currentBoard;
			
				var words = new System.Collections.Generic.List<string>(wordArray);
				string language = Singleton<Localization>.Instance.language.value;

				WordBrainMethods.CreatePuzzle(
					userNick,
					encodedBoard,
					words, 
					boardSize, 
					language, 
					puzzleName,
					puzzleId =>
					{
						// A null id is treated as failure: the input is restored, the status text
						// faded back in and a network error shown.
						if(puzzleId != null)
						{
							isGenerating = false;
							
							if(loadLayout != null)
							{
								loadLayout.SetActive(false);
							}

							VelronoEvents.LogEvent(
								VelronoEventType.GuiInteraction, 
								"PuzzleCreated", 
								string.Empty,
								puzzleId);

							GotoPuzzleCreatedView(puzzleId);
						}
						else
						{
							isGenerating = false;
							
							if(loadLayout != null)
							{
								loadLayout.SetActive(false);
							}
							
							SetGameObjectVisible(wordInputField.gameObject, true);
							statusText.CrossFadeAlpha(1.0f, 0.25f, false);
							
							ShowNoInternetError();
						}
					}
				);
			}
			else
			{
				ShowKeyboard();
				ShowNoInternetError();
			}
		}
		else
		{
			// Texts under 4 characters get the grid-too-small message; otherwise the message names
			// the short or duplicate word, and in each case the keyboard is reopened for
			// correction.
			if(wordInputField.text.Length < 4)
			{
				SetStatusText("too_small_grid", false);
				SetIsValid(false);
				ShowKeyboard();
			}
			else
			{
				if(hasShortWord)
				{
					SetStatusText("too_short_word", false);
				}
				else if(hasRepeatedWord)
				{
					SetStatusText("duplicate_word", false);
				}
				SetIsValid(false);

				ShowKeyboard();
			}
		}
	}

	private void ShowNoInternetError()
	{
		var snackbarData = new SnackbarData()
		{
			message = Singleton<Localization>.Instance.GetString ("no_network_message"),
			type = SnackbarType.Error
		};
		
		Singleton<SnackbarManager>.Instance.Show(snackbarData);
	}
	
	/// <summary>
	/// Hides or shows through the object's CanvasGroup rather than deactivating it, so the field
	/// stays active while invisible and ignores input.
	/// </summary>
	private void SetGameObjectVisible(GameObject go, bool active)
	{
		CanvasGroup cg = go.GetComponent<CanvasGroup> ();
		
		if (active)
		{
			cg.alpha = 1f;
			cg.blocksRaycasts = true;
			cg.interactable = true;
		}
		else
		{
			cg.alpha = 0f;
			cg.blocksRaycasts = false;
			cg.interactable = false;
		}
	}
	
	private void GotoPuzzleCreatedView(string puzzleId)
	{
		StartCoroutine(TakeScreenshot(puzzleId));
	}
	
	/// <summary>
	/// Shows the puzzle id and hides the back button, then waits for the end of the frame so the
	/// captured pixels include the label.
	/// </summary>
	private IEnumerator TakeScreenshot(string puzzleId)
	{
		backButton.SetActive(false);
		puzzleIdText.transform.parent.gameObject.SetActive(true);
		
		puzzleIdText.text = puzzleId;
		
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		
		Texture2D tex = new Texture2D(width, (int)(height * 0.65f), TextureFormat.RGB24, false);

		// Screen-space y starts at the bottom, so this reads the top 65% of the screen; on a
		// 1920-pixel-high screen that is rows 672 to 1920, into a 1248-row texture.
		tex.ReadPixels(new Rect(0, height * 0.35f, width, height * 0.65f), 0, 0);
		
		tex.Apply();
		
		byte[] screenshot = tex.EncodeToPNG();
		Destroy(tex);
		
		// The PNG is written under the persistent data path with the public
		// PuzzleScreenshotFilename, overwriting the previous capture.
		string path = Application.persistentDataPath + "/" + PuzzleScreenshotFilename;
		
		System.IO.File.WriteAllBytes(path, screenshot);
		
		yield return new WaitForEndOfFrame();
		
		// After opening the created-puzzle view, the form is reset (inactive, empty preview, empty
		// text and board) and the back button and id label are returned to their usual state.
		PuzzleCreatedController.Open(puzzleId);
		
		isActive = false;

		preview.InitializeLevelPreview(null, false);
		wordInputField.text = string.Empty;
		currentBoard = string.Empty;

		puzzleIdText.transform.parent.gameObject.SetActive(false);
		backButton.SetActive(true);
	}

	private void SetIsValid(bool isValid)
	{
		this.isValid = isValid;
	}

	/// <summary>
	/// Checks run in order and the first failure returns. Too many characters, an over-long last
	/// word, or a double space (two empty trailing entries) each remove the last character. With
	/// more than one word, any one-letter word sets hasShortWord. A case-insensitive pairwise scan
	/// catches duplicates, so "CAT DOG cat" fails on "CAT". A single one-letter word sets
	/// hasShortWord while leaving isValid true. Exceptions are caught and ignored, leaving whatever
	/// flags were already set.
	/// </summary>
	private void CheckIsValid()
	{
		try
		{
			if (wordInputField.text.Length > GetMaxCharsWithSpace())
			{
				RemoveLastChar(true);
				SetIsValid(false);
				SetStatusText("too_large_grid", false);
				return;
			}

			wordArray = wordInputField.text.Split(SPACE_CHAR);

			int wordCount = wordArray.Length;

			string lastWord = (wordCount > 0) ? wordArray[wordCount - 1] : string.Empty;
			string preLastWord = (wordCount > 1) ? wordArray[wordCount - 2] : string.Empty;

			if (WordIsTooLong(lastWord))
			{
				RemoveLastChar(true);
				SetStatusText("too_long_word", false);
				SetIsValid(false);
				return;
			}
			else if (WordIsEmpty(lastWord) && WordIsEmpty(preLastWord) && wordCount > 1)
			{
				RemoveLastChar(true);
				SetIsValid(false);
				return;
			}
			else
			{
				if (wordCount > 1)
				{
					for(int i = 0; i < wordCount; i++)
					{
						string theWord = wordArray[i];
						if(theWord.Length == 1)
						{
							SetStatusText("too_short_word", false);
							hasShortWord = true;
							SetIsValid(false);
							return;
						}
					}
				}

				if (preLastWord.Length == 1)
				{
					if (WordHasSpace(lastWord) || WordIsEmpty(lastWord))
					{
						SetStatusText("too_short_word", false);
						hasShortWord = true;
						SetIsValid(true);
						return;
					}
				}

				if (!WordIsEmpty(lastWord) && WordIsTooShort(lastWord) && !WordHasSpace(lastWord))
				{
					hasShortWord = true;
				}
				else
				{
					hasShortWord = false;
				}

				hasRepeatedWord = false;
				if (wordCount > 1 && !WordIsEmpty(wordArray[0]))
				{
					for (int i = 0; i < wordCount; i++)
					{
						string outerWord = wordArray[i].ToUpper();
						for (int j = i; j < wordCount; j++)
						{
							if (i != j)
							{
								string innerWord = wordArray[j].ToUpper();
								if (outerWord == innerWord)
								{
									hasRepeatedWord = true;
									SetStatusText("duplicate_word", false);
									SetIsValid(false);
									return;
								}
							}
						}
					}
				}
				
				SetStatusText(string.Empty, true);
				SetIsValid(true);
			}
		}
		catch
		{
		}
	}

	private bool IsAValidWord(string word)
	{
		if (WordIsEmpty(word))
		{
			return false;
		}
		else if (WordHasSpace(word))
		{
			return false;
		}
		else if (WordHasIncorrectSize(word))
		{
			return false;
		}

		return true;
	}


	private bool WordIsEmpty(string word)
	{
		return string.IsNullOrEmpty(word);
	}
	
	private bool WordHasSpace(string word)
	{
		return word.Contains(SPACE_STR);
	}

	private bool WordIsTooLong(string word)
	{
		return word.Length > MAX_WORD_SIZE;
	}
	
	private bool WordIsTooShort(string word)
	{
		return word.Length < MIN_WORD_SIZE;
	}

	private bool WordHasIncorrectSize(string word)
	{
		return WordIsTooShort(word) || WordIsTooLong(word);
	}

	/// <summary>
	/// Drops one character and writes it back with ValueChanged blocked, then hides and reshows the
	/// native keyboard, which is opened with the field's current text.
	/// </summary>
	private void RemoveLastChar(bool blockOnValueChangeCall = true)
	{
		string currentText = wordInputField.text;
		int currentTextLength = currentText.Length;

		if (currentTextLength > 0)
		{
			currentInputText = currentText.Remove(currentTextLength - 1);

			this.blockOnValueChangeCall = blockOnValueChangeCall;
			wordInputField.text = currentInputText;

			HideKeyboard();
			ShowKeyboard();
		}
	}

	#region Android Keyboard

	public void ShowKeyboard()
	{
		// Only Android has the native keyboard.
		if (Application.platform != RuntimePlatform.Android) return;
		// The string arguments name this view and its public TextUpdated and Advance methods,
		// along with the current text and language.
		activity.Call("showKeyboard", 70, wordInputField.text, Singleton<Localization>.Instance.language.value, "CreatePuzzleView", "TextUpdated","Advance");
	}

	public void HideKeyboard()
	{
		if (Application.platform != RuntimePlatform.Android) return;
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("hideKeyboard");
	}

	public void InputTapped()
	{
		ShowKeyboard();
	}

	/// <summary>
	/// Text from the native keyboard is upper-cased; assigning it fires ValueChanged, which
	/// validates and regenerates.
	/// </summary>
	public void TextUpdated(string text)
	{
		wordInputField.text = text.ToUpper();
	}

	#endregion

	public void OnShow()
	{
		isActive = true;

		VelronoEvents.LogEvent(VelronoEventType.GuiShown, "CreatePuzzle", string.Empty, string.Empty);
	}

	public void OnHide()
	{
		Singleton<BoardPreview>.Instance.SetSize (false);
	}
	
	/// <summary>
	/// Binds the preview to the board camera's render texture and resets the form to empty before
	/// showing the keyboard; GenerateBoard with empty text clears the preview, and the status text
	/// is hidden instantly.
	/// </summary>
	public void OnWillShow()
	{
		Singleton<BoardPreview>.Instance.SetSize (true);
		
		preview.SetTexture (Singleton<BoardPreview>.Instance.PreviewCamera.targetTexture);

		SetGameObjectVisible(wordInputField.gameObject, true);
		loadLayout.SetActive(false);
		preview.gameObject.SetActive(true);
		
		currentInputText = string.Empty;
		wordInputField.text = string.Empty;

		GenerateBoard();

		ShowKeyboard();
		
		tutorialText.gameObject.SetActive(true);
		tutorialText2.gameObject.SetActive(true);
		statusText.CrossFadeAlpha(0.0f, 0.0f, false);
	}
	
	public void OnWillHide()
	{
		HideKeyboard();
		isActive = false;
	}

	/// <summary>
	/// Relies on Awake having stored the view controller; otherwise a null is pushed.
	/// </summary>
	public static void Open()
	{
		Singleton<NavigationManager>.Instance.Push(viewController);
	}
}
