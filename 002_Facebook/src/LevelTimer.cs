using UnityEngine;

/// <summary>
/// Counts the seconds a level has been played, from when the board is shown until Stop.
/// </summary>
public class LevelTimer : MonoBehaviour
{
    private bool m_running;

    public float Duration { get; private set; }

    private void OnEnable()
    {
        Duration = 0f;
        m_running = true;
    }

    private void Update()
    {
        if (m_running)
        {
            Duration += Time.deltaTime;
        }
    }

    public void Stop()
    {
        m_running = false;
    }
}
