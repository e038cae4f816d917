/*
 * Adds header behaviour when a screen is pushed. Once the base push has run, the main screen
 * restores the default header theme. For non-modal screens, the back button is shown or hidden as
 * the screen asks, and the reward button is pointed at that screen. Modal screens and screens of
 * other types leave the header buttons as they were.
 */
using UnityEngine;
using Fenlera;

public class WBNavigationManager : NavigationManager
{
    public ThemedGroup headerThemedGroup { get { return m_headerViewThemedGroup; } }

    [SerializeField]
    GameObject m_backButton;
    [SerializeField]
    GameObject m_rightButton;

    [SerializeField]
    ThemedGroup m_headerViewThemedGroup;

    protected override void InvokePushOnViewController(ViewController pushedViewController)
    {
        base.InvokePushOnViewController(pushedViewController);

        // Screens that are not `WBViewController`s get only the base push handling.
        var wordbrainVC = pushedViewController as Syreza.WBViewController;
        if (wordbrainVC != null)
        {
            if (wordbrainVC.Screen == Syreza.WBViewController.ScreenName.Main)
            {
                m_headerViewThemedGroup.ApplyTheme(CampaignManager.Instance.DefaultTheme());
            }
            if (!pushedViewController.isModal)
            {
                this.m_backButton.CustomActivate(wordbrainVC.ShowBackButton);

                // Update the reward button with the current view
                RewardedVideoButton rewardButton = this.m_rightButton.GetComponent<RewardedVideoButton>();
                if (rewardButton != null)
                    rewardButton.SetCurrentViewAndUpdate(wordbrainVC);
            }
        }
    }
}
