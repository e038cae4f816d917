using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh data folder, and runs frames.
/// </summary>
public abstract class GameStart : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameStart()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        GameServer.Server.Reset();
        // A player who has seen the tutorial parts that boards open during play (SettingsTests
        // starts without them).
        PlayerPrefs.SetString("UserProperties", "{\"tutorialWelcome\": true, \"tutorialMultipleWords\": true}");
    }

    /// <summary>
    /// Builds the boot scene and runs frames until the main menu shows with the player signed in.
    /// </summary>
    protected void StartGame()
    {
        GameScenes.BuildBoot();
        Assert.True(Engine.RunUntil(() => GameObject.Find("InitialLoader") == null
            && GameObject.Find("MainMenu") != null && Spitfire.UserMethods.IsLoggedIn
            && Syreza.MasterCommanderBase.Instance.ServerLocalTime != default(DateTime)));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Quits and starts again on the same saved data.
    /// </summary>
    protected void Restart()
    {
        Engine.Reset();
        StartGame();
    }

    /// <summary>
    /// The board's tiles still in play, found by column and row.
    /// </summary>
    protected static TileController Tile(int column, int row)
    {
        return UnityEngine.Object.FindObjectsOfType<TileController>().Single(tile => !tile.found && tile.column == column && tile.row == row);
    }

    /// <summary>
    /// Presses the first tile, moves over the others and lets go, as a finger would.
    /// </summary>
    protected static void Swipe(params TileController[] tiles)
    {
        Input.SetMouse(Vector3.zero, true);
        tiles[0].OnPointerDown(null);
        foreach (TileController tile in tiles.Skip(1))
        {
            tile.OnPointerEnter(null);
        }
        Engine.Step();
        Input.SetMouse(Vector3.zero, false);
        Engine.Step();
    }

    /// <summary>
    /// Plays a shipped level with another board (letters row by row) and words.
    /// </summary>
    protected static void SetBoard(int pack, int levelId, string board, int width, int height, params string[] words)
    {
        Level level = LevelManager.Instance.GetLevel(pack, levelId);
        level.BoardString = board;
        level.Width = width;
        level.Height = height;
        level.SetWords(words);
    }

    protected static string CurrentView
    {
        get { return Fenlera.NavigationManager.Instance.CurrentView.name; }
    }

    /// <summary>
    /// The game's log (the engine writes it to the console) while the action runs.
    /// </summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
