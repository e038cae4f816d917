using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pie that fills to the share of the game completed, from 0 to 1, running up to a new value
/// when asked to animate.
/// </summary>
public class ProgressPieChart : MonoBehaviour
{
    private const float FillPerSecond = 0.5f;

    [SerializeField] private Text m_percentText;

    private float m_targetValue;

    public float currentValue { get; private set; }

    public bool animating
    {
        get { return !Mathf.Approximately(currentValue, m_targetValue); }
    }

    public void SetValue(float value, bool animate)
    {
        m_targetValue = value;
        if (!animate)
        {
            currentValue = value;
        }
        Show();
    }

    private void Update()
    {
        if (animating)
        {
            currentValue = Mathf.MoveTowards(currentValue, m_targetValue, FillPerSecond * Time.deltaTime);
            Show();
        }
    }

    private void Show()
    {
        m_percentText.text = Mathf.FloorToInt(currentValue * 100f) + "%";
    }
}
