/*
 * Drives one flag button in a language picker. Start records the flag's original parent and
 * positions, so AnimateOut needs Start to have run first. AnimateIn hides the flag, waits the
 * given delay, then eases its CanvasGroup alpha up to full. AnimateOut moves the flag under the
 * target's parent and eases it across to the target's world position. It then puts the flag back
 * under its recorded parent and position, and only after that tells LanguageController to apply
 * `value` as the language. Both animations are coroutines that advance by each frame's deltaTime.
 */
using UnityEngine;
using System.Collections;

public class FlagItem : MonoBehaviour
{
    public string value;

    /// <summary>
    /// Also used by SettingsLanguageController as the stagger step between flags, so item i starts
    /// fading in after i * 0.1 seconds.
    /// </summary>
    public static float animationDuration = .1f;
    public static float animateToFlagDuration = .4f;

    private Transform origParent;
    private Vector3 origPosition;
    private Vector3 origLocalPosition;

    [SerializeField] LanguageController languageController;

    void Start ()
    {  
        origParent = transform.parent;
        origPosition = transform.position;
        origLocalPosition = transform.localPosition;
    }

    public void AnimateIn(float delay)
    {
        StartCoroutine(AnimateInWithDelay(delay));
    }

    public void AnimateOut(Transform transform)
    {
        StartCoroutine(AnimateToFlagTransform(transform));
    }

    IEnumerator AnimateInWithDelay(float delay)
    {
        var canvasGroup = GetComponent<CanvasGroup>();

        // invisible
        canvasGroup.alpha = 0;

        // wait waypoint delay
        yield return new WaitForSeconds(delay);

        // animate alpha
        var animationCurve = AnimationCurve.EaseInOut(0, 0, animationDuration, 1);
        var time = 0f;
        // The loop stops on the first frame where time passes the duration. A curve evaluated past
        // its last key holds its end value, so the last alpha written is 1.
        while (time < animationDuration)
        {
            time += Time.deltaTime;
            var alpha = animationCurve.Evaluate(time);
            canvasGroup.alpha = alpha; 
            yield return null;
        }
    }

    IEnumerator AnimateToFlagTransform(Transform flagTransform)
    {
        float duration = .4f;

        // move flag to same level as flag target
        transform.SetParent(flagTransform.parent, false);

        var animationCurveX = AnimationCurve.EaseInOut(0, transform.position.x, duration, flagTransform.position.x);
        var animationCurveY = AnimationCurve.EaseInOut(0, transform.position.y, duration, flagTransform.position.y);
        var time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            var posX = animationCurveX.Evaluate(time);
            var posY = animationCurveY.Evaluate(time);
            // The X and Y curves run separately on world coordinates, and Z is forced to 0 on
            // every frame of the flight.
            transform.position = new Vector3(posX, posY, 0);
            yield return null;
        }
       
        // move back on main canvas so it is immediately visible when switching language

        // move transform back to it's original position
        transform.SetParent(origParent, false);

        transform.position = origPosition;
        transform.localPosition = origLocalPosition;

        // done
        languageController.FlagAnimationDone(value);
    }
}
