/*
 * Shows the player's brain size, hint count and progress pie, and keeps them in step with
 * UserProperties by polling once per interval instead of every frame. The two labels are checked
 * by parsing their own text back to an int, so they must always hold plain integers.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsController : MonoBehaviour
{
    public RectTransform brainSize;
    public Text brainText;
    public RectTransform progress;
    public ProgressPieChart progressPie;
    public RectTransform hints;
    public Text hintText;

    private float lastUpdate;
    public float updateInterval = 1f;

    void Start()
    {
        brainText.text = UserProperties.Instance.playerProgress.brainSize.ToString();
        UpdateHintText();
        progressPie.SetValue(UserProperties.Instance.playerProgress.totalProgress, true);
        lastUpdate = Time.time;
    }

    void Update()
    {
        // With updateInterval 1, a check at time 3.2 sets lastUpdate to 3.2, and the next check
        // waits until time passes 4.2.
        if (Time.time > lastUpdate + updateInterval)
        {
            lastUpdate = Time.time;

            // Hint Watcher
            if (int.Parse(hintText.text) != UserProperties.Instance.playerProgress.hints)
            {
                hintText.text = UserProperties.Instance.playerProgress.hints.ToString();
            }

            // Brain Watcher
            if (int.Parse(brainText.text) != UserProperties.Instance.playerProgress.brainSize)
            {
                brainText.text = UserProperties.Instance.playerProgress.brainSize.ToString();
            }

            // Progress Watcher
            if (!progressPie.animating && !Mathf.Approximately(progressPie.currentValue, UserProperties.Instance.playerProgress.totalProgress))
            {
                progressPie.SetValue(UserProperties.Instance.playerProgress.totalProgress, true);
            }
        }
    }

    public void UpdateHintText()
    {
        hintText.text = UserProperties.Instance.playerProgress.hints.ToString();
    }
}
