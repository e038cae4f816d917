using System;
using System.Reflection;
using JalveLix;
using Syreza;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notifications (the opt-in popup, the push token, local reminders), the load-time tracker, the
/// debug console and the main menu's help-center and terms buttons.
/// </summary>
public static partial class GameScenes
{
    private static void BuildServices(WBViewController mainMenu, GameObject header)
    {
        var notifications = new GameObject("Notifications").AddComponent<NotificationController>();
        new GameObject("Firebase", typeof(FirebaseMessaging), typeof(FirebaseMessagingInitializer), typeof(FirebaseMessagingTokenUpdater));
        Build<AskForNotificationController>("AskForNotifications", ask =>
            Wire(ask, "m_askForNotificationAlertPrefab", Prefab<MessageChoiceAlertView>("AskForNotificationAlert")));
        new GameObject("LoadTimeTracker").AddComponent<LoadTimeTracker>();
        Build<WBConsoleWindow>("ConsoleWindow", console => Wire(console, "_notificationScheduler", notifications));

        // While the help center is open, its button hides the header and the article button the stats.
        var support = new GameObject("Support").transform;
        support.SetParent(mainMenu.transform, false);
        Build<HelpCenterButton>("HelpCenterButton", button =>
        {
            Wire(button, "_disableGameObjects", true);
            Wire(button, "_gameObjectsToBeDisabled", new[] { header });
        }, support, typeof(Button));
        Type privacyView = typeof(TermsAndDataButton).GetNestedType("PrivacyView", BindingFlags.NonPublic);
        foreach (string view in Enum.GetNames(privacyView))
        {
            Build<TermsAndDataButton>(view + "Button", button => Wire(button, "_privacyView", Enum.Parse(privacyView, view)), support, typeof(Button));
        }
        var article = Build<SelnoDexButton>("HelpArticleButton", button =>
        {
            Wire(button, "_disableGameObjects", true);
            Wire(button, "_gameObjectsToBeDisabled", new[] { mainMenu.transform.Find("Stats").gameObject });
        }, support, typeof(Button));
        article.GetComponent<Button>().onClick.AddListener(article.OnClick);
    }
}
