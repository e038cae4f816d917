/*
 * Draws a debug console overlay with Unity's immediate-mode GUI. It shows a grid of buttons for
 * granting hints, switching the environment type, showing ads, scheduling a test notification,
 * toggling server date validation, solving the current level and sharing, with user and device
 * labels below. OnStart sizes the grid from the screen and hides the window, and each settings
 * message it receives starts an ad-preloading coroutine. DrawGui runs on every GUI pass, places
 * buttons through layoutForButtonNumber, and finds the game controller and Firebase messaging
 * objects through cached lookups.
 */
using UnityEngine;
using System;
using Spitfire;
using UniRx;
using Fenlera;
using ObvoTec;
using Syreza;
using TorroVel;
using System.Collections;
using System.Collections.Generic;
using Alexandria;
using Environment = Syreza.Environment;
using UserMethods = Spitfire.UserMethods;
using WordBrainMethods = Spitfire.WordBrainMethods;

public class WBConsoleWindow : ConsoleWindow {

	[SerializeField]
	private NotificationScheduler _notificationScheduler;

    const int BoardSize = 3;
    const double NotificationTriggerTimeSec = 30.0;
    const int NumButtonsPerRow = 3;
    const int NumRows = 4;

    private float _buttonWidth;
    private float _buttonHeight;
    private WBGameController _controller;
    private FirebaseMessaging _firebaseMessaging;

    // Use this for initialization
    protected override void OnStart() {
        // Screen.width and NumButtonsPerRow are both integers, so the width is truncated before it
        // becomes a float; for example, 1000 pixels wide gives 333 per button.
        _buttonWidth = Screen.width / NumButtonsPerRow;
        // The top 100 pixels are kept free and the rest is split into NumRows + 1 bands; for
        // example, 1100 pixels high gives 200 per row.
        _buttonHeight = (Screen.height - 100f) / (NumRows + 1);
        // I don't think we wan't to show this in production even by default...
        ShowConsoleWindow(false);

		// Every settings message starts a new CheckAds coroutine, and AddTo ties the subscription
		// to this component's lifetime.
		MessageBroker.Default.Receive<TorroVel.Settings>().Subscribe(settings => {
			StartCoroutine(CheckAds());
        }).AddTo(this);
	}

	/// <summary>
	/// Waits 2 seconds and goes on only if ad support is initialized by then, otherwise it ends
	/// without loading anything. It then requests a start interstitial, waits 10 seconds, and
	/// checks every 20 seconds, reloading whenever the ad is not ready, until the game object stops
	/// being active in the hierarchy.
	/// </summary>
	private IEnumerator CheckAds() {
		yield return new WaitForSeconds (2);
		if (AdSupport.IsInitialized) {
			AdManager.Instance.LoadInterstitial (StartPriority.START);
			yield return new WaitForSeconds (10);
			while (gameObject.activeInHierarchy) {
				if (!AdManager.Instance.IsInterstitialReady (StartPriority.START)) {
					AdManager.Instance.LoadInterstitial (StartPriority.START);
				}
				yield return new WaitForSeconds (20);
			}
		}
	}
		
    protected override void DrawGui() {
        if (Minimized) {
            return;
        }

        // Buttons are numbered left to right and top to bottom, three per row. Slot six is drawn
        // before slot five, and slot five appears only in development.
        Rect Button1Rect = layoutForButtonNumber(1);
        Rect Button2Rect = layoutForButtonNumber(2);
        Rect Button3Rect = layoutForButtonNumber(3);
        Rect Button4Rect = layoutForButtonNumber(4);
        Rect Button5Rect = layoutForButtonNumber(5);
        Rect Button6Rect = layoutForButtonNumber(6);
        Rect Button7Rect = layoutForButtonNumber(7);
        Rect Button8Rect = layoutForButtonNumber(8);

        // +10 hints
        if (GUI.Button(Button1Rect, "+10 HINTS")) {
            WordBrainMethods.GiveHints (10, "CONSOLE", null);
        }

        // unlock all levels
        if (Environment.Instance.Type == EnvironmentType.Production) {
            if (GUI.Button(Button2Rect, "UNLOCK\nALL\nLEVELS")) {
                Environment.Instance.Type = EnvironmentType.Development;
            }
        } else {
            if (GUI.Button(Button2Rect, "LOCK\nALL\nLEVELS")) {
                Environment.Instance.Type = EnvironmentType.Production;
            }
        }

        // show interstitial AD
        GUI.enabled = AdSupport.IsInitialized && AdManager.Instance.IsInterstitialReady(StartPriority.START);
        if (GUI.Button(Button3Rect, "SHOW\nINTERSTITIAL\nAD")) {
            AdManager.Instance.TryToShowInterstitial(StartPriority.START);
        }
        GUI.enabled = AdSupport.IsInitialized && AdManager.Instance.IsRewardedVideoReady();
        if (GUI.Button(Button4Rect, "SHOW\nVIDEO\nAD")) {
            AdManager.Instance.TryToShowRewardedVideo();
        }
        GUI.enabled = true; // Re-enable!

        // local notification
        string notificationText = String.Format("({0}s)\nLOCAL\nNOTIFICATION", NotificationTriggerTimeSec.ToString());
        if (GUI.Button(Button6Rect, notificationText)) {
            DateTime triggerTime = DateTime.Now.AddSeconds(NotificationTriggerTimeSec);
            _notificationScheduler.ScheduleLocalNotification(triggerTime, "WordBrain", "I came from the console!");
        }

        //date time check
        if (Environment.Instance.Type == EnvironmentType.Development) {
            string buttonString = Environment.GetBypassServerDateValidation() ? "DateTime Check\nDISABLED" : "DateTime Check\nENABLED";
	        if (GUI.Button(Button5Rect, buttonString)) {
				Debug.Log("Button pressed : " + Environment.GetBypassServerDateValidation());
				Environment.SetBypassServerDateValidation (!Environment.GetBypassServerDateValidation());
	        }
        }
        // solve level
        var controller = this.GetGameController();
        if (null != controller && controller.isActiveAndEnabled) {
            if (GUI.Button(Button7Rect, "SOLVE LEVEL")) {
                _controller.LevelCompleted();
            }
        }

        // share
        if (GUI.Button(Button8Rect, "Share")) {
            
            // The share link is requested asynchronously for the current player's id, and the text
            // is shared only after the response arrives.
            ShareTheLove.CreateShareLink(UserMethods.Player.userId).Subscribe ((response) => {
                SingletonManager.Get<Sharing>().ShareText("Shared from the console: " + response.link, result => Debug.Log("Result of share is " + result));

            });
        }

		// Labels start directly below the third button row, keep the button height, and step down
		// 15 pixels each.
		Rect LabelRect = new Rect(0f, Button8Rect.y + Button8Rect.height, Screen.width, Button8Rect.height);
        GUI.Label (LabelRect, string.Format ("Gross Spend USD: {0}", Singleton<UserProperties>.Instance.GrossSpendUsd));
        LabelRect.y += 15;
        GUI.Label (LabelRect, string.Format ("Is Payer: {0}", Singleton<UserProperties>.Instance.IsPayer));
        LabelRect.y += 15;
        GUI.Label(LabelRect, string.Format("Is Organic: {0}", Singleton<UserProperties>.Instance.IsOrganicInstall));
        LabelRect.y += 15;
        GUI.Label(LabelRect, string.Format("Pack: {0}", Singleton<UserProperties>.Instance.playerProgress.GetCurrentPack()));
        LabelRect.y += 15;
        GUI.Label(LabelRect, string.Format("Skill: {0}", Singleton<DynamicLevelDatabase>.Instance.GetSkillLevel()));
        LabelRect.y += 15;
        GUI.Label(LabelRect, string.Format("DeviceId: {0}", AppUtils.GetDeviceId()));
        LabelRect.y += 15;
        GUI.Label(LabelRect, string.Format("AdvertisingId: {0}", AppUtils.GetAdvertisingIdentifier()));

        var firebaseMessaging = GetFirebaseMessaging();
        if (firebaseMessaging != null && firebaseMessaging.HasToken) {
            LabelRect.y += 15;
            GUI.Label(LabelRect, "Firebase Token:");
            LabelRect.y += 15;
            GUI.TextField(LabelRect, firebaseMessaging.Token);
        }
    }

    private WBGameController GetGameController() {
        // Caches the lookup. While nothing is found, or the cached one was destroyed, FindObjectOfType
        // runs again on every GUI pass.
        return _controller != null ? _controller : (_controller = FindObjectOfType<WBGameController>());
    }

    private FirebaseMessaging GetFirebaseMessaging() {
        // ?? tests the cached reference as a plain C# null, so unlike the != test in
        // GetGameController it does not search again after the cached object is destroyed.
        return _firebaseMessaging ?? (_firebaseMessaging = FindObjectOfType<FirebaseMessaging>());
    }

    /// <summary>
    /// Maps a 1-based button number to a grid cell. For example, button 5 gives row 4 / 3 = 1 and
    /// column 4 - 3 = 1, so x is one button width and y is 100 plus one row height.
    /// </summary>
    private Rect layoutForButtonNumber(int buttonNumber) {
        int row = (buttonNumber - 1) / NumButtonsPerRow;
        int column = (buttonNumber - 1) - (row * NumButtonsPerRow);

        Rect r = new Rect(_buttonWidth * column, 100 + (row * _buttonHeight), _buttonWidth, _buttonHeight);

        return r;
    }

    /// <summary>
    /// Returns the row height set in OnStart, which is zero until OnStart runs.
    /// </summary>
    protected override float GetChildButtonHeight() {
        return _buttonHeight;
    }

    protected override int GetChildButtonRowCount() {
        return NumRows;
    }
}
