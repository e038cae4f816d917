using System;
using System.IO;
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

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
