using Syreza;
using DG.Tweening;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

/*This script is attached to a shade image that is at the top of the image for which it is controlling
  It will fade in for any modals that have their UseModalShade set to true. These will fade out when after the modal has closed
  It will also fade in whenever a custom alert is showing. It does not fade in when a native alert is showing*/
public class ShadeController : MonoBehaviour
{
    [SerializeField] private Image shadeImage;
    //How long should the fade in/out take?
    [SerializeField] [Tooltip("How long should the fade in/out take?")] private float fadeDuration = 0.3f;

    private bool isAlertShowing;
    private bool isModalShowing;
    private Tween currentTween;
    /// <summary>
    /// Fade target alpha; the shade never becomes fully opaque.
    /// </summary>
    private float maxValue = 0.95f;

    void Start()
    {
        //Set the shade to transparent before it is to be shown
        shadeImage.SetAlpha(0);
        
        //Disable the image so it isn't blocking mouse clicks between alerts and views, and doesn't draw over other stuff beneath itself
        shadeImage.gameObject.SetActive(false);

        NavigationManager.Instance.OnModalWillShow += OnModalWillShow;
        NavigationManager.Instance.OnModalWillHide += OnModalWillHide;
        AlertViewManagerNew.Instance.OnAlertWillShow += OnAlertWillShow;
        AlertViewManagerNew.Instance.OnAlertWillHide += OnAlertWillHide;
    }

    void OnModalWillShow(ViewController viewController)
    {
        WBViewController wbVc = viewController as WBViewController;
        if (wbVc != null && wbVc.UseModalShade)
        {
            isModalShowing = true;
            FadeIn();
        }
    }

    void OnModalWillHide(ViewController viewController)
    {
        WBViewController wbVc = viewController as WBViewController;
        if (wbVc != null && wbVc.UseModalShade)
        {
            isModalShowing = false;
            // An alert still open above the modal keeps the shade up.
            if (!isAlertShowing)
            {
                FadeOut();
            }
        }
    }

    /// <summary>
    /// Cross-promo alerts get no shade.
    /// </summary>
    void OnAlertWillShow()
    {
        if(AlertViewManagerNew.Instance.IsShowingAlert && AlertViewManagerNew.Instance.CurrentAlert.GetType() != typeof(CrossPromoAlertView))
        {
            isAlertShowing = true;
			FadeIn();
        }
    }

    void OnAlertWillHide(AlertViewNew alert)
    {
		// The current alert is checked again, so a hiding cross-promo alert does not clear the
		// shade.
		if (AlertViewManagerNew.Instance.IsShowingAlert && AlertViewManagerNew.Instance.CurrentAlert.GetType() != typeof(CrossPromoAlertView))
		{
            isAlertShowing = false;

            // An open shaded modal keeps the shade up after its alert closes.
            if (!isModalShowing)
            {
                FadeOut();
            }
        }
    }

    /// <summary>
    /// Kills any running fade so a pending fade-out cannot deactivate the image after it reappears.
    /// </summary>
    void FadeIn ()
	{
        if(currentTween != null)
        {
            currentTween.Kill();
        }

        shadeImage.gameObject.SetActive(true);
		// Each fade-in restarts from transparent, even if it was partly visible.
		shadeImage.SetAlpha(0);
        currentTween = shadeImage.DOFade(maxValue, fadeDuration);
	}

	void FadeOut ()
	{
        if (currentTween != null)
        {
            currentTween.Kill();
        }

        // The image is disabled only once fully faded, so it stops blocking input.
        currentTween = shadeImage.DOFade(0, fadeDuration).OnComplete(() =>
        {
            shadeImage.gameObject.SetActive(false);
        });
	}

    /// <summary>
    /// A tap on the shade closes an alert first, then a modal, never both at once.
    /// </summary>
    public void OnClick()
    {
        if(isAlertShowing)
        {
            AlertViewManagerNew.Instance.DismissCurrentAlert();
        }
        else if(isModalShowing)
        {
            NavigationManager.Instance.Pop();
        }
    }
}
