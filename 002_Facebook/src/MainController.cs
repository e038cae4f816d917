/*
 * Drives the main menu. It turns off multi-touch and routes the back button to the quit alert.
 * After a delay, it opens the first level for new players. Its public methods open the play,
 * fetch, create, tutorial and store screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fenlera;

public class MainController : MonoBehaviour {

    private ViewController viewController;

    [SerializeField] AlertViewHelper _alertViewManager;
    [SerializeField, Tooltip("The time in seconds to wait before immediately opening the first level (for new players only)")]
    private float _firstLevelOpenDelay = 2.5f;

    void Awake()
    {
        Input.multiTouchEnabled = false;

        this.viewController = GetComponent<ViewController>();
    }

    IEnumerator Start () {

        this.viewController.OnBackPressed += OnBackButtonPressed;

        // The delay runs before the new-player check, so a new player sees the menu for
        // `_firstLevelOpenDelay` seconds (2.5 by default).
        yield return new WaitForSeconds(_firstLevelOpenDelay);
        if (UserProperties.Instance.IsNewPlayer)
        {
            // immediately start the first level
            OpenFirstLevel();
        }
    }
    
    void OnBackButtonPressed()
    {
        this._alertViewManager.ShowQuitAlert();
    }

    private void OpenFirstLevel()
    {
        // Opens the level at indexes 0, 0 in the level manager, which is taken as the first level.
        WBGameController.Open(LevelManager.Instance, 0, 0);
    }

    public void PlayGame()
    {
        LevelPackDataSource.Open(LevelManager.Instance);
    }

    public void FetchPuzzle()
    {
        FetchPuzzleController.Open ();
    }

    public void CreatePuzzle()
    {
        CreatePuzzleController.Open();
    }

    public void ShowInstructions()
    {
        TutorialController.OpenEntireTutorial();
    }

    /// <summary>
    /// The same time string is sent with the "store_main" event and stored on `StoreController`, so
    /// later store events can be tied to this visit.
    /// </summary>
    public void ShowStore()
    {
        // generate a temporary session id for analytics tracking
        string sessionId = DateTime.Now.ToString();
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, "store_main", value: sessionId);
        StoreController.StoreSessionId = sessionId;
        StoreController.Open(StoreController.StoreType.All);
    }
}
