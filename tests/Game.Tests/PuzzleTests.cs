using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Fenlera;
using GameServer;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PuzzleTests : GameStart
{
    /// <summary>
    /// Set by OpenCreate and null until the first call.
    /// </summary>
    private CreatePuzzleController Create;

    private static string Screenshot
    {
        get { return Application.persistentDataPath + "/" + CreatePuzzleController.PuzzleScreenshotFilename; }
    }

    /// <summary>
    /// A returning player, so that no first level opens over the puzzle screens.
    /// </summary>
    private void StartReturningPlayer()
    {
        StartGame();
        // Not saved, because the callers never restart, so only the in-memory value matters.
        UserProperties.Instance.playerProgress.currentLevelInPack = 1;
    }

    /// <summary>
    /// A 2x2 puzzle that another player made, by its code.
    /// </summary>
    private static string MadePuzzle(string letters, params string[] words)
    {
        string code = null;
        // The callback receives the code that the server gave the new puzzle.
        WordBrainMethods.CreatePuzzle("", letters, new System.Collections.Generic.List<string>(words), "2x2", "en", "", id => code = id);
        // Fails if the server does not answer within 0.5 s.
        Assert.True(Engine.RunUntil(() => code != null, 0.5f));
        return code;
    }

    private void Type(string text)
    {
        // The step lets the status and the preview follow the new text before the caller checks
        // them.
        Create.wordInputField.Append(text);
        Engine.Step();
    }

    private string Status
    {
        get { return Create.statusText.text; }
    }

    private static Button ShareButton(string name)
    {
        return Object.FindObjectOfType<PuzzleCreatedController>().GetComponentsInChildren<Button>(true).Single(button => button.name == name);
    }

    private static string Upper(string key)
    {
        return Localization.Instance.GetString(key).ToUpper();
    }

    /// <summary>
    /// A snackbar with the text of the key, shown (in capitals) or waiting for the one on screen to go.
    /// </summary>
    private static bool Showing(string key, params object[] args)
    {
        string message = string.Format(Localization.Instance.GetString(key), args);
        // Inactive snackbars are included so that one waiting its turn also counts; the case is
        // ignored because snackbars show capitals.
        return Syreza.SnackbarManager.Instance.GetComponentsInChildren<Syreza.Snackbar>(true)
            .Any(snackbar => string.Equals(snackbar.GetMessage(), message, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Types the words on the create screen and creates the puzzle; the code it was given.
    /// </summary>
    private string CreatePuzzle(string words)
    {
        OpenCreate();
        Type(words);
        Create.Advance();
        Assert.True(Engine.RunUntil(() => CurrentView == "PuzzleCreated", 1f));
        return Object.FindObjectOfType<PuzzleCreatedController>().puzzleCode.text;
    }

    private void OpenCreate()
    {
        CreatePuzzleController.Open();
        Engine.Step();
        // Looked up again after every open so that it always refers to the screen now shown.
        Create = Object.FindObjectOfType<CreatePuzzleController>();
    }

    [Fact]
    public void TypedWordsArePreviewedUploadedAndTheCodeShownWithAScreenshot()
    {
        StartReturningPlayer();
        OpenCreate();
        Type("cat dog");
        string[] rows = Create.preview.GetComponentInChildren<Text>().text.Split('\n');
        // Six letters give a preview 2 wide and 3 high.
        Assert.Equal(new[] { 2, 2, 2 }, rows.Select(row => row.Length));
        Type(" sun horse");
        rows = Create.preview.GetComponentInChildren<Text>().text.Split('\n');
        // 14 letters: 3 wide, 5 high, one cell blank.
        Assert.Equal(new[] { 3, 3, 3, 3, 3 }, rows.Select(row => row.Length));
        Assert.Equal("ACDEGHNOORSSTU", string.Concat(string.Concat(rows).Where(char.IsLetter).OrderBy(c => c)));

        // A second tap while the upload runs sends nothing more.
        Create.Advance();
        Create.Advance();
        Assert.True(Engine.RunUntil(() => CurrentView == "PuzzleCreated", 1f));
        ReceivedRequest upload = Server.Received.Single(request => request.Path == "game/syreza/createPuzzle");
        Assert.Contains("[\"CAT\",\"DOG\",\"SUN\",\"HORSE\"]", upload.Json);
        // The size sent is the preview's size, 3 wide and 5 high.
        Assert.Contains("\"3x5\"", upload.Json);
        string code = Object.FindObjectOfType<PuzzleCreatedController>().puzzleCode.text;
        // The new puzzle's code is stored in the game server file under the data path.
        Assert.Contains("\"puzzleId\":\"" + code + "\"", File.ReadAllText(Path.Combine(DataPath, "game-server.json")));
        Assert.True(File.Exists(Screenshot));
        // The field is emptied once the puzzle is created.
        Assert.Equal("", Create.wordInputField.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BricksSwipedOffTheGeneratorsBoardLeaveTheirCellsFree()
    {
        // AB stacked in the first column, C in the second; A and C are swiped away.
        var board = new Board(2, 2);
        board.AddBrick(new Brick("a", 0, new Point(0, 0)));
        board.AddBrick(new Brick("b", 0, new Point(0, 1)));
        board.AddBrick(new Brick("c", 1, new Point(1, 0)));
        board.Swipe(new System.Collections.Generic.List<Point> { new Point(0, 0), new Point(1, 0) });

        Assert.Equal("??b?", board.GetKernal());
        // Four cells minus the one brick left give 3 free cells.
        Assert.Equal(3, board.GetFreeSize());
    }

    [Fact]
    public void TheWordFieldTakesOnlyLettersAndKeepsWordsAndPuzzlesWithinTheirLimits()
    {
        StartReturningPlayer();
        OpenCreate();
        Type(" c4a-t  sun");
        // Digits and punctuation are dropped, doubled and leading spaces go away, and letters
        // become capitals.
        Assert.Equal("CAT SUN", Create.wordInputField.text);
        Type(" abcdefghijk");
        // A word stops at 10 letters, so the eleventh is refused and the status says the word is
        // too long.
        Assert.Equal("CAT SUN ABCDEFGHIJ", Create.wordInputField.text);
        Assert.Equal(Upper("too_long_word"), Status);

        Create.wordInputField.text = "";
        Type("abcdefg hijklmn opqrstu vwxyzab cdefghi jklmnop qrstuvwx");
        // The seven words hold 50 letters, but the field stops at 49, which fills the 7 rows of
        // the largest grid.
        Assert.Equal(49, Create.wordInputField.text.Count(char.IsLetter));
        Assert.Equal(Upper("too_large_grid"), Status);
        Assert.Equal(7, Create.preview.GetComponentInChildren<Text>().text.Split('\n').Length);

        // Creation is refused for too few letters, a one-letter word or a word used twice.
        foreach (var (words, status) in new[] { ("abc", "too_small_grid"), ("cat a", "too_short_word"), ("cat sun cat", "duplicate_word") })
        {
            Create.wordInputField.text = "";
            Type(words);
            Create.Advance();
            // The step lets the refusal show in the status before it is checked.
            Engine.Step();
            Assert.Equal(Upper(status), Status);
        }
        Assert.DoesNotContain(Server.Received, request => request.Path == "game/syreza/createPuzzle");
        Assert.Equal("CreatePuzzle", CurrentView);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWordNoLongerRepeatedAfterAnEditIsCreated()
    {
        StartReturningPlayer();
        OpenCreate();
        Type("cats cats");
        Assert.Equal(Upper("duplicate_word"), Status);

        Create.wordInputField.text = "CATS";
        // Setting the text directly needs a step before the duplicate status is checked again.
        Engine.Step();
        Create.Advance();
        Assert.True(Engine.RunUntil(() => CurrentView == "PuzzleCreated", 1f));
        Assert.Contains("[\"CATS\"]", Server.Received.Single(request => request.Path == "game/syreza/createPuzzle").Json);
    }

    [Fact]
    public void AFailedUploadKeepsTheWordsAndSaysSo()
    {
        StartReturningPlayer();
        OpenCreate();
        Type("cat dog");
        // The server no longer knows the session.
        Server.Reset();
        Create.Advance();
        // The field is hidden as soon as the upload starts.
        Assert.Equal(0f, Create.wordInputField.GetComponent<CanvasGroup>().alpha);
        Engine.Step();
        // Two steps let the failed answer arrive and be handled.
        Engine.Step();

        Assert.True(Showing("no_network_message"));
        Assert.Equal("CreatePuzzle", CurrentView);
        Assert.Equal("CAT DOG", Create.wordInputField.text);
        Assert.Equal(1f, Create.wordInputField.GetComponent<CanvasGroup>().alpha);
        // On failure the loading layout goes away and the field comes back with its words.
        Assert.False(Create.loadLayout.activeSelf);
    }

    [Fact]
    public void SharingOnFacebookPostsTheScreenshotAndLocksTheButtonsUntilItEnds()
    {
        StartReturningPlayer();
        string code = CreatePuzzle("cat dog");
        var created = Object.FindObjectOfType<PuzzleCreatedController>();
        Button facebook = ShareButton("facebookButton");
        // Earlier posts are cleared so that only this test's post is counted.
        FacebookStandIn.Posts.Clear();

        created.FacebookShare();
        // All share buttons lock as soon as a share starts.
        Assert.False(facebook.interactable);
        Engine.Run(0.2f);
        Assert.True(facebook.interactable);
        Assert.True(Showing("social_facebook_share_success"));
        var post = Assert.Single(FacebookStandIn.Posts);
        Assert.Equal("me/photos", post.Key);
        // The post's source is the screenshot's bytes in Base64.
        Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(Screenshot)), post.Value["source"]);
        // The event names the channel and the puzzle code.
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/events" && request.Json.Contains("PuzzleCreatedShared,Facebook," + code));

        // Without the screenshot nothing is posted, and the buttons come back for another try.
        File.Delete(Screenshot);
        created.FacebookShare();
        Engine.Step();
        Assert.Single(FacebookStandIn.Posts);
        Assert.True(Showing("social_facebook_share_failed"));
        Assert.True(facebook.interactable);
    }

    [Fact]
    public void OtherChannelsKeepTheButtonsLockedUntilTheNativeSideAnswers()
    {
        StartReturningPlayer();
        string code = CreatePuzzle("cat dog");
        var created = Object.FindObjectOfType<PuzzleCreatedController>();
        Button facebook = ShareButton("facebookButton");
        // Neither e-mail nor SMS can be sent from this platform.
        Assert.False(ShareButton("emailButton").gameObject.activeSelf);
        Assert.False(ShareButton("smsButton").gameObject.activeSelf);

        created.TwitterShare();
        Engine.Run(0.2f);
        // Still locked after 0.2 s, because only the native answer unlocks the buttons.
        Assert.False(facebook.interactable);
        // The native side answers with the text True or False.
        SocialManager.Instance.SocialShareDone("True");
        Assert.True(facebook.interactable);
        // Lets the share event reach the server.
        Engine.Step();
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/events" && request.Json.Contains("PuzzleCreatedShared,Twitter," + code));

        // A share that did not go out unlocks them too.
        created.TwitterShare();
        Assert.False(facebook.interactable);
        SocialManager.Instance.SocialShareDone("False");
        Assert.True(facebook.interactable);
    }

    [Fact]
    public void AFetchedPuzzleIsPlayedWithoutRewardsAndClosesWhenSolved()
    {
        StartReturningPlayer();
        string code = MadePuzzle("GOUP", "GO", "UP");
        int brainSize = UserProperties.Instance.playerProgress.brainSize;

        FetchPuzzleController.Open();
        Engine.Step();
        var fetch = Object.FindObjectOfType<FetchPuzzleController>();
        fetch.puzzleCodeInputField.text = code.ToLower();
        // The code field turns typed letters into capitals.
        Assert.Equal(code, fetch.puzzleCodeInputField.text);
        fetch.FetchPuzzle();
        // A second fetch while the first is running sends no second request.
        fetch.FetchPuzzle();
        Assert.True(Engine.RunUntil(() => CurrentView == "Board" && Object.FindObjectsOfType<TileController>().Length == 4, 1f));
        Assert.Single(Server.Received, request => request.Path == "game/syreza/readPuzzle");

        Swipe(Tile(0, 0), Tile(1, 0));
        Swipe(Tile(0, 1), Tile(1, 1));
        // Solving a fetched puzzle returns to the fetch screen.
        Assert.True(Engine.RunUntil(() => CurrentView == "FetchPuzzle", 3f));
        Assert.Equal(brainSize, UserProperties.Instance.playerProgress.brainSize);
        Assert.Equal(1, UserProperties.Instance.playerProgress.GetCurrentLevelInPack());
        // A fetched puzzle leaves the brain size and the level progress unchanged and sends no
        // level reports.
        Assert.DoesNotContain(Server.Received, request => request.Path == "game/syreza/levelCompleted" || request.Path == "game/syreza/levelStarted");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWordFoundAgainInAFetchedPuzzleIsNotCountedTwice()
    {
        StartReturningPlayer();
        // The rows read GO and OG.
        string code = MadePuzzle("GOOG", "GO", "OG");
        FetchPuzzleController.Open();
        Engine.Step();
        var fetch = Object.FindObjectOfType<FetchPuzzleController>();
        fetch.puzzleCodeInputField.text = code;
        fetch.FetchPuzzle();
        Assert.True(Engine.RunUntil(() => CurrentView == "Board" && Object.FindObjectsOfType<TileController>().Length == 4, 1f));

        Swipe(Tile(0, 0), Tile(1, 0));
        Engine.Run(1f);
        // The second row read backwards spells the word just found.
        Swipe(Tile(1, 1), Tile(0, 1));
        Engine.Run(1f);
        Assert.Equal("Board", CurrentView);
        Assert.Equal(2, Object.FindObjectsOfType<TileController>().Count(t => !t.found));

        Swipe(Tile(0, 1), Tile(1, 1));
        Assert.True(Engine.RunUntil(() => CurrentView == "FetchPuzzle", 3f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnUnknownCodeShakesAndTintsTheFieldAndSaysSo()
    {
        StartReturningPlayer();
        FetchPuzzleController.Open();
        Engine.Step();
        var fetch = Object.FindObjectOfType<FetchPuzzleController>();
        InputField field = fetch.puzzleCodeInputField;
        // With an empty field nothing is sent.
        fetch.FetchPuzzle();
        Engine.Step();
        Assert.DoesNotContain(Server.Received, request => request.Path == "game/syreza/readPuzzle");

        field.text = "NOPE1";
        fetch.FetchPuzzle();
        Engine.Run(0.2f);
        Assert.True(Showing("could_not_find_puzzle", "NOPE1"));
        // The shake moves the field away from its resting position.
        Assert.NotEqual(Vector3.zero, field.transform.localPosition);
        Assert.True(field.image.color.g < 0.9f);
        Assert.True(field.isFocused);
        Assert.Equal("FetchPuzzle", CurrentView);
        // The tint fades back to white within 1.5 s.
        Assert.True(Engine.RunUntil(() => field.image.color == Color.white, 1.5f));

        // The failed fetch no longer blocks the next one.
        fetch.FetchPuzzle();
        Engine.Step();
        Assert.Equal(2, Server.Received.Count(request => request.Path == "game/syreza/readPuzzle"));
    }

    [Fact]
    public void SignInGetsAShareLinkAndAFriendsInstallShowsTheInviteAlertOnce()
    {
        StartGame();
        // After sign-in a share link arrives within 0.5 s.
        Assert.True(Engine.RunUntil(() => ShareTheLove.HasShareLink, 0.5f));
        Assert.StartsWith("https://share.example/puzzle/", ShareTheLove.ShareLink);
        Engine.Run(0.2f);
        // No alert is shown before any friend has installed.
        Assert.Null(Object.FindObjectOfType<InviteFriendsAlertView>());

        // Records an install for this player, which the next start reports.
        Server.RecordInstall(UserMethods.Player.userId);
        Restart();
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<InviteFriendsAlertView>() != null, 0.5f));
        var alert = Object.FindObjectOfType<InviteFriendsAlertView>();
        Text[] texts = alert.GetComponentsInChildren<Text>();
        Assert.Contains(texts, text => text.text == Localization.Instance.GetUpperCaseString("invite_friends_body_more"));
        Assert.False(alert.transform.Find("_body2Item").gameObject.activeSelf);
        alert.Confirm();
        Engine.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<InviteFriendsAlertView>());
        // Confirming closes the alert and opens the sharing screen.
        Assert.NotNull(Object.FindObjectOfType<Sharing>());

        Restart();
        Engine.Run(0.5f);
        // Once confirmed, the alert is not shown again after another restart.
        Assert.Null(Object.FindObjectOfType<InviteFriendsAlertView>());
        Assert.Empty(Engine.Exceptions);
    }
}
