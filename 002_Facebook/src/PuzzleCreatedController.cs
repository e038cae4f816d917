/*
 * Shows the code of a newly created puzzle and lets the user share it through Facebook, Twitter,
 * email or SMS. Open pushes the view found in Awake and writes the puzzle id into the text field.
 * Each share method then builds text from a localized template holding that id and points at a
 * screenshot file in persistent storage. It disables the share buttons, and the platform's
 * completion callback re-enables them and logs an analytics event on success. Start caches the
 * download URL that email and SMS bodies append.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Fenlera;
using Syreza;
using Spitfire; // for analytics

public class PuzzleCreatedController : MonoBehaviour {
    private static readonly string SharedEvent = "PuzzleCreatedShared";
    /// <summary>
    /// Static, so it is shared by every instance; it is filled in Start and read by GetShareBody
    /// when a URL is requested.
    /// </summary>
    private static string DownloadUrl;

    public Text puzzleCode;

    [SerializeField]
    private GameObject facebookButton;

    [SerializeField]
    private GameObject smsButton;

    [SerializeField]
    private GameObject emailButton;

    [SerializeField, Tooltip("The widget that shows when posting a puzzle to Facebook so the user knows something is actually happening.")]
    private GameObject facebookSharingDialog;
    private CanvasGroup facebookSharingCanvasGroup;

    /// <summary>
    /// Static and assigned in Awake, so Open only works after some instance has woken; a later
    /// Awake replaces it.
    /// </summary>
    private static ViewController viewController;

    void Awake() {
        viewController = GetComponent<ViewController>();
        // The dialog must carry a CanvasGroup, because FacebookShare shows and hides it only by
        // fading that group's alpha.
        facebookSharingCanvasGroup = facebookSharingDialog.GetComponent<CanvasGroup>();
    }

    private void Start() {
        // The SMS button is optional and null-checked here and in both button toggles, while the
        // email and Facebook buttons are used without a check.
        if (smsButton != null)
            smsButton.SetActive(SocialManager.Instance.IsSMSAvailable());

        emailButton.SetActive(SocialManager.Instance.IsEmailAvailable());

        DownloadUrl = Syreza.Environment.Instance.DownloadUrl;

    }
    public static void Open(string puzzleId) {
        NavigationManager.Instance.Push(viewController);
        // The share methods later read this text both for the message body and as the analytics
        // label.
        viewController.GetComponentInChildren<PuzzleCreatedController>().puzzleCode.text = puzzleId;
    }

    public void FacebookShare() {
        // Need to make the whole image path
        string shareImagePath = GetImagePath();

        // Don't want to risk multiple posts, so disable buttons until we're done
        DisableShareButtons();

        // Indicate showing share dialog
        facebookSharingCanvasGroup.DOFade(1, 0.3f);

        // Share!
        FacebookHelper.PostImageToFeed(shareImagePath, (success) => {
            // The snackbar is filled in both branches, so the user gets feedback whether the post
            // worked or not.
            SnackbarData sbData = new SnackbarData();

            if (success) {
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, SharedEvent, "Facebook", puzzleCode.text);

                // Show success message
                sbData.message = Localization.Instance.GetString("social_facebook_share_success");
                sbData.type = SnackbarType.Info;
            }
            else {
                // Show failure message
                sbData.message = Localization.Instance.GetString("social_facebook_share_failed");
                sbData.type = SnackbarType.Error;
            }

            SnackbarManager.Instance.Show(sbData);
            // Buttons are re-enabled and the dialog faded out on both success and failure, undoing
            // the steps taken before the post.
            EnableShareButtons();
            // Indicate hiding share dialog
            facebookSharingCanvasGroup.DOFade(0, 0.3f);
        });
    }

    public void TwitterShare() {
        string bodyText = GetShareBody(false);
        string shareImagePath = GetImagePath();
        DisableShareButtons();
        // The Twitter body leaves out the download URL, unlike email and SMS; the image path is
        // passed after the callback.
        SocialManager.Instance.TwitterShare(bodyText, (success) => {
            if (success) {
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, SharedEvent, "Twitter", puzzleCode.text);
            }
            EnableShareButtons();
        }, shareImagePath, null);
    }

    public void EmailShare() {
        string subjectText = GetShareHeader();
        string bodyText = GetShareBody(true);
        string shareImagePath = GetImagePath();
        DisableShareButtons();
        SocialManager.Instance.EmailShare(subjectText, bodyText, null, shareImagePath, (success) => {
            if (success) {
                Debug.Log("Email share success");
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, SharedEvent, "Email", puzzleCode.text);
            }
            EnableShareButtons();
        });
    }

    public void SMSShare() {
        string bodyText = GetShareBody(true);
        string shareImagePath = GetImagePath();
        DisableShareButtons();
        SocialManager.Instance.SMSShare(bodyText, (success) => {
            if (success) {
                Debug.Log("SMS share success");
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, SharedEvent, "SMS", puzzleCode.text);
            }
            EnableShareButtons();
        },shareImagePath);
    }

    private string GetShareHeader() {
        return Localization.Instance.GetString("sharing_new_level_email_header");
    }

    private string GetShareBody(bool includeUrl = true) {
        string shareText = Localization.Instance.GetString("sharing_new_level_short");
        // Every "%s" is replaced, e.g. "Try %s" with code "AB12" becomes "Try AB12", then " " plus
        // DownloadUrl is appended when includeUrl is true.
        shareText = shareText.Replace("%s", puzzleCode.text);
        if (includeUrl) {
            shareText = shareText + " " + DownloadUrl;
        }
        return shareText;
    }

    private string GetImagePath() {
        // Joins the persistent data folder and the screenshot filename that CreatePuzzleController
        // defines, with a slash between them.
        return Application.persistentDataPath + "/" + CreatePuzzleController.PuzzleScreenshotFilename;
    }

    /// <summary>
    /// Produces the same text as GetShareBody(false).
    /// </summary>
    private string GetShareTwitter() {
        string shareText = Localization.Instance.GetString("sharing_new_level_short");
        shareText = shareText.Replace("%s", puzzleCode.text);
        return shareText;
    }

    private void DisableShareButtons() {
        // Only active buttons are touched, and EnableShareButtons applies the same checks, so a
        // button hidden in Start stays as it was.
        if (smsButton != null && smsButton.activeSelf) {
            smsButton.GetComponentInChildren<Button>().interactable = false;
        }

        if (emailButton.activeSelf) {
            emailButton.GetComponentInChildren<Button>().interactable = false;
        }

        if (facebookButton.activeSelf) {
            facebookButton.GetComponentInChildren<Button>().interactable = false;
        }
    }

    private void EnableShareButtons() {
        if (smsButton != null && smsButton.activeSelf) {
            smsButton.GetComponentInChildren<Button>().interactable = true;
        }

        if (emailButton.activeSelf) {
            emailButton.GetComponentInChildren<Button>().interactable = true;
        }

        if (facebookButton.activeSelf) {
            facebookButton.GetComponentInChildren<Button> ().interactable = true;
        }
    }
}
