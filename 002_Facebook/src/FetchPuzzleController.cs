/*
 * Runs the screen where a player enters a puzzle code to load a shared puzzle from the server.
 * FetchPuzzle checks connectivity, a non-empty code and the fetching flag, then shows an info
 * snackbar and requests the puzzle. On success the words are lower-cased and the level opened. On
 * failure the field shakes and tints, an error snackbar names the code, and the field is
 * refocused. On Android a native keyboard limited to maxCodeLength characters calls back
 * TextUpdated and FetchPuzzle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fenlera;
using Spitfire;
using Syreza;

public class FetchPuzzleController : MonoBehaviour
{
	public InputField puzzleCodeInputField;
	public Color inputFieldErrorColor;

	/// <summary>
	/// Static so the static Open can push this view; it is set by the most recent Awake.
	/// </summary>
	private static ViewController viewController;
	static int maxCodeLength = 6;

	private ServerPuzzleModel puzzle;

	/// <summary>
	/// Blocks repeat requests while one is pending; cleared by either callback branch and when the
	/// view hides.
	/// </summary>
	private bool fetching = false;

	private TouchScreenKeyboard keyboard;

	#region View LifeCycle

	private void Awake()
	{
		viewController = GetComponent<ViewController>();
	}

	private void Start()
	{
		viewController.OnWillShow += OnWillShow;
		viewController.OnWillHide += OnWillHide;
		viewController.OnShown += OnShow;

		// Every edit upper-cases the field's text.
		puzzleCodeInputField.onValueChanged.AddListener(a=>InputFieldValueChange(puzzleCodeInputField));
	}
	
	private void OnDestroy()
	{
		if(viewController != null)
		{
			viewController.OnWillShow -= OnWillShow;
			viewController.OnWillHide -= OnWillHide;
			viewController.OnShown -= OnShow;
		}
	}

	#endregion View LifeCycle

	private void Update()
	{
	}

	/// <summary>
	/// Connectivity is checked first, so an empty code with no connection still shows the network
	/// error.
	/// </summary>
	public void FetchPuzzle()
	{
		if (!ConnectivityHelper.HasInternetConnection)
		{
			ShowNoInternetError();
			return;
		}

		string puzzleCode = puzzleCodeInputField.text;

		if (puzzleCode.Length == 0 || fetching)
			return;

		fetching = true;

		HideKeyboard();

		var snackbarData = new SnackbarData()
		{
			message = Singleton<Localization>.Instance.GetUpperCaseString("fetch_puzzle_fetching"),
			type = SnackbarType.Info
		};
		
		Singleton<SnackbarManager>.Instance.Show(snackbarData);

        WordBrainMethods.GetPuzzle(
            puzzleCode,
            puzzle =>
            {
                // A null puzzle is treated as not found rather than as a network failure.
                if (puzzle != null)
                {
                    fetching = false;
                    // words from server should always be lower case for challenge logic to work
                    for (var i = 0; i < puzzle.Words.Count; i++)
                    {
                        puzzle.Words[i] = puzzle.Words[i].ToLowerInvariant();
                    }

                    this.puzzle = puzzle;

                    VelronoEvents.LogEvent(
                        VelronoEventType.GuiInteraction,
                        "UserPuzzle",
                        "Fetched",
                        puzzle.PuzzleId);

                    WBGameController.OpenPuzzleLevel(puzzle);
                }
                else
                {
                    fetching = false;

                    string message = string.Format(Singleton<Localization>.Instance.GetUpperCaseString("could_not_find_puzzle"), puzzleCode);

                    float duration = 1.5f;
                    float strengh = 10;

                    puzzleCodeInputField.transform.DOShakePosition(duration, strengh);
                    // The field fades to the error colour over the shake's 1.5 seconds and snaps
                    // back to white when the tween completes.
                    puzzleCodeInputField.image.DOColor(inputFieldErrorColor, duration).OnComplete(() => 
                        {
                            puzzleCodeInputField.image.color = Color.white; 
                        });

                    var errorSnackbarData = new SnackbarData()
                    {
                        message = message,
                        type = SnackbarType.Error
                    };
                    Singleton<SnackbarManager>.Instance.Show(errorSnackbarData);

                    puzzleCodeInputField.ActivateInputField();
                    puzzleCodeInputField.Select();
                }
            });
	}

	#region Android Keyboard

	public void ShowKeyboard()
	{
		// Only Android has the native keyboard.
		if (Application.platform != RuntimePlatform.Android) return;
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		// Passes the maximum code length and current text, and the strings name this view and its
		// public TextUpdated and FetchPuzzle methods.
		activity.Call("showKeyboard", "text", maxCodeLength, puzzleCodeInputField.text, "FetchPuzzleView", "TextUpdated","FetchPuzzle");
	}

	public void HideKeyboard()
	{
		if (Application.platform != RuntimePlatform.Android) return;
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("hideKeyboard");
		Debug.Log("Unity-HideKeyboard()");
	}

	/// <summary>
	/// Moves the caret to the end so the next characters from the keyboard are appended.
	/// </summary>
	public void TextUpdated(string text)
	{
		puzzleCodeInputField.text = text.ToUpper();
		puzzleCodeInputField.caretPosition = puzzleCodeInputField.text.Length;
	}

	#endregion

	#region View LifeCycle

	/// <summary>
	/// Resets fetching and clears the code, so a reopened view starts empty and can submit again.
	/// </summary>
	private void OnWillHide()
	{
		fetching = false;
		
		HideKeyboard();

		puzzleCodeInputField.text = string.Empty;
	}
	
	private void OnWillShow()
	{
		puzzleCodeInputField.text = string.Empty;
		ShowKeyboard();
	}
	
	private void OnShow()
	{
	}

	#endregion View LifeCycle

	#region Actions

	public void InputFieldValueChange(InputField field)
	{
		field.text = field.text.ToUpper();
	}

	#endregion Actions

	public static void Open()
	{
		Singleton<NavigationManager>.Instance.Push(viewController);
	}
	
	void ShowNoInternetError()
	{
		var snackbarData = new SnackbarData()
		{
			message = Singleton<Localization>.Instance.GetString ("no_network_message"),
			type = SnackbarType.Error
		};
		
		Singleton<SnackbarManager>.Instance.Show(snackbarData);
	}
}
