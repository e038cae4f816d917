using System.Linq;
using Fenlera;
using GameServer;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game through the engine started by GameStart, and most end by checking that
/// no exception was raised along the way.
/// </summary>
public class PlayTests : GameStart
{
    /// <summary>
    /// Looked up on every use instead of cached, so it always reads whichever controller is present
    /// after a level change or a restart.
    /// </summary>
    private static WBGameController Game
    {
        get { return Object.FindObjectOfType<WBGameController>(); }
    }

    [Fact]
    public void ANewPlayerGetsTheFirstLevelThenPlaysItFromTheListsAndMovesOn()
    {
        // With the saved properties removed, the game starts as for a new player.
        PlayerPrefs.DeleteKey("UserProperties");
        StartGame();
        CloseTutorialPart("tutorial_welcome");
        // Leaves the first level's board for the main menu, so the level is reopened through the
        // pack and level lists.
        Object.FindObjectOfType<HeaderController>().BackButtonPressed();
        Object.FindObjectOfType<MainController>().PlayGame();
        Engine.Step();
        // The first tap opens the top pack and the second opens its top level, since Cells is
        // ordered top to bottom.
        Tap(Cells()[0]);
        Tap(Cells()[0]);
        CloseTutorialPart("tutorial_multiple_words");
        // Tile takes the column first and then the row, so this reads the top row from left to
        // right.
        Assert.Equal("GO", Tile(0, 0).letter + Tile(1, 0).letter);

        Swipe(Tile(0, 0), Tile(1, 0));
        Engine.Run(1f);
        // Finding GO leaves two of the four tiles unfound.
        Assert.Equal(2, Object.FindObjectsOfType<TileController>().Count(t => !t.found));

        // The second row swiped right to left is not a word, so nothing more is found.
        Swipe(Tile(1, 1), Tile(0, 1));
        Assert.Equal(2, Object.FindObjectsOfType<TileController>().Count(t => !t.found));

        Swipe(Tile(0, 1), Tile(1, 1));
        // The win moves on to level id 1, whose board has nine tiles; the wait allows up to 6 s
        // for the end of level and the next board.
        Assert.True(Engine.RunUntil(() => Game.CurrentLevelId == 1 && Object.FindObjectsOfType<TileController>().Length == 9, 6f));
        Assert.Equal(1, UserProperties.Instance.playerProgress.GetCurrentLevelInPack());
        Assert.True(UserProperties.Instance.playerProgress.brainSize > 0);
        // Gives the level reports time to reach the server before the checks below.
        Engine.Run(0.5f);
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/levelStarted");
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/levelCompleted");
        Assert.Empty(Engine.Exceptions);

        Restart();
        // The advanced level survives the restart, so the win was saved.
        Assert.Equal(1, UserProperties.Instance.playerProgress.GetCurrentLevelInPack());
    }

    /// <summary>
    /// The part opens over the level's board and closes back to it, with every tile still there.
    /// </summary>
    private static void CloseTutorialPart(string page)
    {
        // The tutorial shows exactly one localized text, the one for this page.
        Assert.True(Engine.RunUntil(() => CurrentView == "Tutorial", 5f));
        Assert.Equal(page, Object.FindObjectsOfType<LocalizedString>().Single().key);
        Object.FindObjectOfType<TutorialController>().Next();
        Assert.Equal("Board", CurrentView);
        Assert.Equal(4, Object.FindObjectsOfType<TileController>().Length);
    }

    /// <summary>
    /// A returning player, at the second level of the first pack.
    /// </summary>
    private void StartAtSecondLevel()
    {
        StartGame();
        // Saved before the restart so that the reloaded progress holds this level.
        UserProperties.Instance.playerProgress.currentLevelInPack = 1;
        UserProperties.Instance.Save();
        Restart();
    }

    private static LevelCell[] Cells()
    {
        // Sorted by descending local y, so index 0 is the topmost cell.
        return Object.FindObjectsOfType<LevelCell>().OrderByDescending(cell => cell.transform.localPosition.y).ToArray();
    }

    private static bool Unlocked(LevelCell cell)
    {
        return cell.GetComponentInChildren<Button>().interactable;
    }

    private static void Tap(LevelCell cell)
    {
        cell.GetComponentInChildren<Button>().onClick.Invoke();
        // Gives the screen that the click opens time to appear before the caller looks at it.
        Engine.Run(0.2f);
    }

    [Fact]
    public void PlayListsPacksAndLevelsLockedByProgressAndOpensALevel()
    {
        StartAtSecondLevel();
        Object.FindObjectOfType<MainController>().PlayGame();
        Engine.Step();
        Assert.Equal("PackList", CurrentView);
        // Only the first pack is open, and in it the levels up to and including the current one.
        Assert.Equal(new[] { true, false, false }, Cells().Select(Unlocked));

        Tap(Cells()[0]);
        Assert.Equal("LevelList", CurrentView);
        Assert.Equal(new[] { true, true, false }, Cells().Select(Unlocked));
        // Lets the stats request opened with the level list reach the server.
        Engine.Run(0.5f);
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/readLevelStats");

        Tap(Cells()[1]);
        Assert.Equal("Board", CurrentView);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TileController>().Length == 9, 2f));
        Assert.Equal("CAT", Tile(0, 0).letter + Tile(1, 0).letter + Tile(2, 0).letter);
        Assert.Equal("0", Object.FindObjectOfType<SolvedByController>().solvedByLabel.text);

        Input.PressKey(KeyCode.Escape);
        Engine.Run(0.2f);
        Assert.Equal("LevelList", CurrentView);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SelectionTakesTouchingTilesUndoesByMovingBackAndTilesDropIntoGaps()
    {
        StartAtSecondLevel();
        // Opens pack 0, level 1 directly, without going through the lists.
        WBGameController.Open(LevelManager.Instance, 0, 1);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TileController>().Length == 9, 2f));

        // Holding the button down lets pointer-enter events extend the selection.
        Input.SetMouse(Vector3.zero, true);
        Tile(0, 0).OnPointerDown(null);
        // The tile two columns away does not touch the first one, so it is not taken.
        Tile(2, 0).OnPointerEnter(null);
        Assert.Equal("C", Game.wordSelectionString);
        // A diagonal step and then a step back up are both accepted, which gives COA.
        Tile(1, 1).OnPointerEnter(null);
        Tile(1, 0).OnPointerEnter(null);
        Assert.Equal("COA", Game.wordSelectionString);
        // Moving back onto the tile before the last one drops the last one.
        Tile(1, 1).OnPointerEnter(null);
        Assert.Equal("CO", Game.wordSelectionString);
        Input.SetMouse(Vector3.zero, false);
        Engine.Step();
        // Releasing the button clears the selection after one step.
        Assert.Equal("", Game.wordSelectionString);

        Swipe(Tile(0, 1), Tile(1, 1), Tile(2, 1));
        Engine.Run(2f);
        // Sorting by row * 10 + column gives row then column order while columns stay below 10;
        // the remaining unfound letters read CAT then SUN.
        Assert.Equal("CATSUN", string.Concat(Object.FindObjectsOfType<TileController>().Where(t => !t.found)
            .OrderBy(t => t.row * 10 + t.column).Select(t => t.letter)));
        // The found middle row leaves a gap that a tile from above now fills.
        Assert.Equal(1, Tile(0, 1).row);

        // Four taps on a single tile bring up the snackbar checked below.
        for (int tap = 0; tap < 4; tap++)
        {
            Swipe(Tile(0, 2));
        }
        Engine.Step();
        Assert.Contains(Object.FindObjectsOfType<Syreza.Snackbar>(), snackbar => snackbar.GetMessage() == Localization.Instance.GetUpperCaseString("intro_2h"));
        Assert.Empty(Engine.Exceptions);
    }

    private void StartOnFirstLevel()
    {
        StartGame();
        // Allows up to 5 s for the board of the first level, which has four tiles.
        Assert.True(Engine.RunUntil(() => CurrentView == "Board" && Object.FindObjectsOfType<TileController>().Length == 4, 5f));
    }

    private static void SolveRows(int rows, int width)
    {
        // Top row first, so nothing drops into the rows still to find.
        for (int row = 0; row < rows; row++)
        {
            Swipe(Enumerable.Range(0, width).Select(column => Tile(column, row)).ToArray());
            // Lets the found row clear and the tiles drop before the next swipe.
            Engine.Run(1.5f);
        }
    }

    [Fact]
    public void AFoundWordsParticlesGoBackToTheirPoolWhenTheyHaveFaded()
    {
        StartOnFirstLevel();
        Swipe(Tile(0, 0), Tile(1, 0));
        // Long enough for the word's particles to fade out completely.
        Engine.Run(7f);

        SpawnPool pool = PoolManager.Pools["WordParticles"];
        ParticleSystem[] particles = pool.GetComponentsInChildren<ParticleSystem>(true);
        Assert.Equal(2, particles.Length);
        // Each effect must be both inactive and no longer counted as spawned by the pool.
        Assert.All(particles, effect => Assert.False(effect.gameObject.activeSelf || pool.IsSpawned(effect.transform)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HintsUsedOnALevelAreChargedReportedAndShownAgainOnReentry()
    {
        StartOnFirstLevel();
        UserProperties.Instance.playerProgress.hints = 2;
        Game.UseHint();
        // Using a hint costs exactly one of the player's hints.
        Assert.Equal(1, UserProperties.Instance.playerProgress.hints);

        NavigationManager.Instance.Pop();
        WBGameController.Open(LevelManager.Instance, 0, 0);
        Engine.Run(1.5f);

        // On reentry, one hint is still recorded against the first word of the level.
        Assert.Equal(1, UserProperties.Instance.playerProgress.ParsedUsedHintsOnLevel(0, 0, 2).GetHintsForWordIndex(0));
        // Exactly one answer tile is shown at full scale, the one revealed by the hint.
        Assert.Single(Object.FindObjectsOfType<AnswerTileController>(), tile => tile.transform.Find("m_tile").localScale == Vector3.one);
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/useHint");
    }

    [Fact]
    public void TheLastLevelOfAPackUnlocksTheNextPackAndAReplayMovesNothingBack()
    {
        StartGame();
        // Level 2 is the last of the three levels in the first pack.
        UserProperties.Instance.playerProgress.currentLevelInPack = 2;
        UserProperties.Instance.Save();
        Restart();
        WBGameController.Open(LevelManager.Instance, 0, 2);
        Engine.Run(1f);
        SolveRows(3, 3);
        Assert.True(Engine.RunUntil(() => CurrentView == "PackComplete", 4f));
        Assert.Equal(1, UserProperties.Instance.playerProgress.GetCurrentPack());
        Assert.Equal(0, UserProperties.Instance.playerProgress.GetCurrentLevelInPack());
        int brainSize = UserProperties.Instance.playerProgress.brainSize;

        // Two pops leave the pack-complete screen and the board behind.
        NavigationManager.Instance.Pop();
        NavigationManager.Instance.Pop();
        WBGameController.Open(LevelManager.Instance, 0, 0);
        Engine.Run(1f);
        SolveRows(2, 2);
        Engine.Run(3f);
        Assert.Equal(1, UserProperties.Instance.playerProgress.GetCurrentPack());
        // Replaying an earlier level changes neither the pack nor the brain size.
        Assert.Equal(brainSize, UserProperties.Instance.playerProgress.brainSize);
    }

    [Fact]
    public void AFirstWinInALaterPackGrowsTheBrainThoughProgressIsFurtherOnInAnEarlierPack()
    {
        StartGame();
        UserProperties.Instance.playerProgress.currentLevelInPack = 2;
        UserProperties.Instance.Save();
        Restart();
        int brainSize = UserProperties.Instance.playerProgress.brainSize;
        // Pack 1's first level gets the board ABCD with the words AB and CD, so two row swipes
        // solve it.
        SetBoard(1, 0, "ABCD", 2, 2, "AB", "CD");
        WBGameController.Open(LevelManager.Instance, 1, 0);
        Engine.Run(1f);
        SolveRows(2, 2);
        Engine.Run(3f);
        Assert.True(UserProperties.Instance.playerProgress.brainSize > brainSize);
    }

    [Fact]
    public void ABoardThatCanNoLongerBeSolvedStartsTheLevelAgain()
    {
        StartGame();
        // With one row of A B C, finding B first leaves A and C unable to form AC.
        SetBoard(0, 0, "ABC", 3, 1, "B", "AC");
        Assert.True(Engine.RunUntil(() => CurrentView == "Board" && Object.FindObjectsOfType<TileController>().Length == 3, 5f));

        Swipe(Tile(1, 0));
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TileController>().Count(t => !t.found) == 2, 1f));
        // Allows up to 4 s for the level to restart with all three tiles unfound.
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TileController>().Count(t => !t.found) == 3, 4f));
    }

    [Fact]
    public void DynamicDifficultyPicksTheNextLevelBySkillAndNeverReusesIt()
    {
        StartGame();
        // From a skill of 5000, one win adds 25.
        PlayerPrefs.SetInt("dd_SkillLevel", 5000);
        DynamicLevelDatabase.Instance.LevelComplete(true, LevelManager.Instance.GetLevel(0, 0));

        Assert.Equal(5025, DynamicLevelDatabase.Instance.GetSkillLevel());
        Assert.Equal("SANDHCIWELEPTNAH", LevelManager.Instance.GetLevel(0, 1).BoardString);
        DynamicLevelDatabase.Instance.LevelComplete(true, LevelManager.Instance.GetLevel(0, 1));
        // The level picked for the slot before is not handed out again.
        Assert.NotEqual("SANDHCIWELEPTNAH", LevelManager.Instance.GetLevel(0, 2).BoardString);
        Assert.DoesNotContain("0_en", System.IO.File.ReadAllText(System.IO.Directory.GetFiles(DataPath + "/dd")[0]));

        // The slots up to the player's level get their mapped levels back on the next start.
        UserProperties.Instance.playerProgress.currentLevelInPack = 1;
        UserProperties.Instance.Save();
        Restart();
        Assert.Equal("SANDHCIWELEPTNAH", LevelManager.Instance.GetLevel(0, 1).BoardString);

        // The restored level reports as its slot, and its win places a level in the next slot only.
        string third = LevelManager.Instance.GetLevel(0, 2).BoardString;
        // Replaced with an easy 2x2 board so that the restored slot can be won quickly.
        SetBoard(0, 1, "ABCD", 2, 2, "AB", "CD");
        WBGameController.Open(LevelManager.Instance, 0, 1);
        Engine.Run(1f);
        SolveRows(2, 2);
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/levelCompleted" && request.Json.Contains("\"levelInPack\":1"));
        Assert.Equal(new[] { "GOUP", "ABCD" }, new[] { 0, 1 }.Select(level => LevelManager.Instance.GetLevel(0, level).BoardString));
        Assert.NotEqual(third, LevelManager.Instance.GetLevel(0, 2).BoardString);
    }

    [Fact]
    public void TheHeaderAndStatsFollowTheScreenAndTheBrainSize()
    {
        StartOnFirstLevel();
        GameObject backButton = GameObject.Find("BackButton");
        Assert.True(backButton.activeSelf);
        Swipe(Tile(0, 0), Tile(1, 0));
        Engine.Run(1f);
        Swipe(Tile(0, 1), Tile(1, 1));
        Engine.Run(3f);
        int brainSize = UserProperties.Instance.playerProgress.brainSize;

        Object.FindObjectOfType<HeaderController>().BackButtonPressed();
        Engine.Run(1.5f);
        Assert.Equal("MainMenu", CurrentView);
        Assert.False(backButton.activeSelf);
        StatsController stats = Object.FindObjectOfType<StatsController>();
        Assert.Equal(brainSize.ToString(), stats.brainText.text);
        Assert.Equal(brainSize.ToString(), GameObject.Find("BrainSize").GetComponent<Text>().text);
        // Compared to 2 decimal places.
        Assert.Equal(UserProperties.Instance.playerProgress.totalProgress, stats.progressPie.currentValue, 2);

        // The brain swipe comes in, tells the growth and goes out.
        HeaderController header = HeaderController.GetHeaderController();
        // The swipe reports growth from the current size to 5 more.
        header.ShowBrainSwipe(brainSize, brainSize + 5);
        header.ShowBrainSizeInfo();
        Assert.Equal(brainSize + " + 5", Object.FindObjectOfType<BrainSizeInfo>().GetComponentInChildren<Text>().text);
        // Lets the swipe finish going out before checking for exceptions.
        Engine.Run(3f);
        Assert.Empty(Engine.Exceptions);
    }
}
