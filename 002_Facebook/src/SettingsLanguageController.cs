/*
 * Runs the language picker view. On show and hide, a CanvasGroup turns input on and off. Picking a
 * different language applies it at once and spawns a temporary copy of the chosen flag, which pops
 * in scale and then closes the view. When the view hides, that copy flies to
 * `flagDestinationTransform`, and the destination takes the flag's sprite. `candidateFlag` and
 * `tempFlag` carry this state from SetLanguage to OnWillHide. AnimateOpen and AnimateClose do the
 * same job with FlagItem's own fade and flight.
 */
using Syreza;
using DG.Tweening;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;


public class SettingsLanguageController : MonoBehaviour
{
    [SerializeField] CanvasGroup canvasGroup;
    
    [HideInInspector]
    public Transform flagDestinationTransform;

    LanguageFlag candidateFlag;
    GameObject tempFlag;

    ViewController viewController;

    void Awake()
    {      
        viewController = GetComponent<ViewController>();
    }

    void Start()
    {     
        viewController.OnWillShow += OnWillShow;
        viewController.OnWillHide += OnWillHide;
    }

    void OnWillShow()
    {
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1.0f;
    }

    public void SetLanguage(LanguageFlag flag)
    {
		// Block if we're animating a flag out already
		if (GetComponent<Animation>().isPlaying)
			return;

        string languageTexture = flag.language.ToString();

        // Same language is not changed
        if (languageTexture != Singleton<Localization>.Instance.language.value) 
        {
            Singleton<Localization>.Instance.SetLanguage(languageTexture);
            candidateFlag = flag;
            
            // temporary replacement-flag
            tempFlag = new GameObject("TempFlag");
            // Adding an Image swaps the plain Transform for a RectTransform, which is why the next
            // line can find one.
            tempFlag.AddComponent<Image>();
            tempFlag.GetComponent<Image>().sprite = flag.GetComponent<Image>().sprite;
            tempFlag.GetComponent<RectTransform>().sizeDelta = flag.GetComponent<Image>().rectTransform.sizeDelta;
            tempFlag.transform.position = flag.transform.position;

            // The pops last 0.2 + 0.15 + 0.2 = 0.55 s and end at scale 1.3. Close then pops the
            // view, which fires OnWillHide and starts the flight.
            Sequence popUpFlag = DOTween.Sequence();
            popUpFlag.Append(tempFlag.transform.DOScale(new Vector2(1.3f, 1.3f), 200.0f / 1000.0f));
            popUpFlag.Append(tempFlag.transform.DOScale(new Vector2(1.0f, 1.0f), 150.0f / 1000.0f));
            popUpFlag.Append(tempFlag.transform.DOScale(new Vector2(1.3f, 1.3f), 200.0f / 1000.0f));
            popUpFlag.Play();
            popUpFlag.OnComplete(() =>
            {
                Close();                
            });        
            // World position is kept, and the copy sits under this view's parent, so it stays
            // visible after the view hides.
            tempFlag.transform.SetParent(transform.parent.gameObject.transform, true);
        }
        else
        {
            Close();
        }
    }

    public void Close()
    {
        Singleton<NavigationManager>.Instance.Pop();
    }

    /// <summary>
    /// Opens the language view; its flag items fade in one after another.
    /// </summary>
    public void AnimateOpen()
    {
        Singleton<NavigationManager>.Instance.Push(viewController);
        FlagItem[] flagItems = GetComponentsInChildren<FlagItem>();
        for (int i = 0; i < flagItems.Length; i++)
        {
            flagItems[i].AnimateIn(i * FlagItem.animationDuration);
        }
    }

    /// <summary>
    /// Closes the language view; the chosen flag flies to the settings flag and sets its language
    /// when it lands.
    /// </summary>
    public void AnimateClose(FlagItem chosenFlag)
    {
        chosenFlag.AnimateOut(flagDestinationTransform);
        Close();
    }

    void OnWillHide()
    {
        canvasGroup.blocksRaycasts = false;

        // Only a pick that spawned a temporary flag gets the flight.
        if(candidateFlag != null && tempFlag != null)
            FlagAnimation(candidateFlag);
    }

    void FlagAnimation(LanguageFlag flag)
    {
        // set animation duration depending on distance between flags
        float width = 0.65f;
        // Both positions are normalized to unit directions first, so the distance ranges from 0 to
        // 2. For example, a distance of 0.65 gives 0.65 / 0.65 * 1.4 + 0.55 = 1.95 s, and 0 gives
        // 0.55 s.
        float distance = Vector2.Distance(tempFlag.transform.position.normalized, flag.transform.position.normalized);
        float duration = (distance / width) * 1.4f + 0.55f;

        // resize tempFlag
        tempFlag.transform.DOScale(new Vector2(1f, 1f), duration * 0.8f);      

        // move tempFlag and destroy it after animation
        tempFlag.transform.DOMove(flagDestinationTransform.position, duration, false).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            // The sprite swaps on landing. Clearing tempFlag stops a later hide from flying it
            // again.
            flagDestinationTransform.GetComponent<Image>().sprite = flag.GetComponent<Image>().sprite;
            Destroy(tempFlag);
            tempFlag = null;           
        });
    }
}
