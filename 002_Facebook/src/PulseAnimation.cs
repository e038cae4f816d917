using UnityEngine;

/// <summary>
/// Grows the object's scale and back, over and over, from Play until StopAndReset.
/// </summary>
public class PulseAnimation : MonoBehaviour
{
    [SerializeField]
    private float m_scale = 1.1f;

    [SerializeField]
    [Tooltip("Seconds for one pulse")]
    private float m_duration = 1f;

    private bool m_playing;
    private float m_time;
    private Vector3 m_startScale;

    public void Play()
    {
        if (!m_playing)
        {
            m_startScale = transform.localScale;
            m_playing = true;
        }
        m_time = 0f;
    }

    public void StopAndReset()
    {
        if (m_playing)
        {
            transform.localScale = m_startScale;
            m_playing = false;
        }
    }

    private void Update()
    {
        if (m_playing)
        {
            m_time += Time.deltaTime;
            float pulse = (1f - Mathf.Cos(m_time / m_duration * 2f * Mathf.PI)) / 2f;
            transform.localScale = m_startScale * Mathf.LerpUnclamped(1f, m_scale, pulse);
        }
    }
}
