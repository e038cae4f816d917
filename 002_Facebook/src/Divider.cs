/*
 * Slides a UI image out and back on every twentieth call to FlushQueFlux. StartSlide shows the
 * image, stores its current local position as home and sets a target. Update then moves it to the
 * target at 600 units per second, turns straight back, and hides the image once it is home again.
 * The two flags carry the slide's phase between frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class Divider : MonoBehaviour
{
    private int flushCounter = 0;
    public Image divideIconPulsator;
    public RectTransform parent;
    private bool movingToTarget;
    private bool movingHome;
    private Vector3 targetPosition;
    private Vector3 homePosition;

    /// <summary>
    /// The counter climbs to 20 and is reset there, so calls 20, 40, 60 and so on start a slide. A
    /// slide started mid-motion takes the image's current spot as its new home.
    /// </summary>
    public void FlushQueFlux()
    {
        if (flushCounter < 20)
        {
            flushCounter++;
        }

        if (flushCounter == 20)
        {
            flushCounter = 0;
            StartSlide();
        }
    }

    private void StartSlide()
    {
        homePosition = divideIconPulsator.transform.localPosition;

         divideIconPulsator.color = WithAlpha(true); // Activate divider.
        movingToTarget = true;
        flushCounter = 0;
        
        // The target is an absolute local position, not an offset from home. A width of 50 gives
        // (100, 0, 0), wherever home is.
        targetPosition = new Vector3(divideIconPulsator.GetComponent<RectTransform>().sizeDelta.x * 2, 0, 0);
    }

    void Update()
    {
        if (movingToTarget)
        {
            float speed = 600.0f;
            divideIconPulsator.transform.localPosition = Vector3.MoveTowards(divideIconPulsator.transform.localPosition, targetPosition, speed * Time.deltaTime);

            // Exact equality works because MoveTowards returns the target itself once the
            // remaining distance fits within one step.
            if (targetPosition.x == divideIconPulsator.transform.localPosition.x)
            {
                if (targetPosition.y == divideIconPulsator.transform.localPosition.y)
                {
                    Debug.Log("Reached Target");
                    movingToTarget = false;
                    movingHome = true;
                }
            }
        }

        // This check follows the outward leg within the same frame, so the return move begins on
        // the frame the target is reached.
        if (movingHome)
        {
            float speed = 600.0f;
            divideIconPulsator.transform.localPosition = Vector3.MoveTowards(divideIconPulsator.transform.localPosition, homePosition, speed * Time.deltaTime);

            if (divideIconPulsator.transform.localPosition.x == homePosition.x)
            {
                if (divideIconPulsator.transform.localPosition.y == homePosition.y)
                {
                    Debug.Log("Reached Home");
                    movingToTarget = false;
                    movingHome = false;
                    divideIconPulsator.color = WithAlpha(false); // Disable divider.
                }
            }
        }
    }

    /// <summary>
    /// Returns a copy of the image's color with alpha 1 or 0. Color is a struct, so the caller must
    /// assign the result back for it to take effect.
    /// </summary>
    Color WithAlpha(bool visible)
    {
        Color color = divideIconPulsator.color;
        color.a = visible ? 1.0f : 0.0f;

        return color;
    }
}
