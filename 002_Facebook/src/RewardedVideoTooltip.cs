using UnityEngine;

/// <summary>
/// The bubble by the free-hint button that points out the video.
/// </summary>
public class RewardedVideoTooltip : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
