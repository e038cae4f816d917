using System;
using Fenlera;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: the boot scene, then frames until the main menu is up
/// with the player signed in.
/// </summary>
public static class Program
{
    public static int Main()
    {
        GameScenes.BuildBoot();
        bool started = Engine.RunUntil(() => GameObject.Find("InitialLoader") == null
            && UnityEngine.Object.FindObjectOfType<NavigationManager>() != null
            && NavigationManager.Instance.CurrentView != null
            && Spitfire.UserMethods.IsLoggedIn
            && Syreza.MasterCommanderBase.Instance.ServerLocalTime != default(DateTime), 30f);
        Engine.Run(1f);
        Debug.Log(started
            ? "[Host] Main menu is the active view: " + NavigationManager.Instance.CurrentView.name
                + "; signed in as user " + Spitfire.UserMethods.Player.userId
                + "; server time " + Syreza.MasterCommanderBase.Instance.ServerLocalTime
            : "[Host] The start did not reach the main menu");
        return started && Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}
