using System;
using Fenlera;
using UnityEngine;

/// <summary>
/// Tells the listener when the device is shaken: a reading of its acceleration far from the
/// recent average, as a tilt never is. One shake is told once.
/// </summary>
public class ShakeDetector : Singleton<ShakeDetector>
{
    /// <summary>
    /// In g, away from the average.
    /// </summary>
    private const float ShakeThreshold = 2f;
    /// <summary>
    /// How far the average follows each reading.
    /// </summary>
    private const float AverageFactor = 0.1f;
    /// <summary>
    /// Seconds in which the same motion is not told again.
    /// </summary>
    private const float ShakeInterval = 1f;

    private Action m_onShake;
    private Vector3 m_averageAcceleration;
    private float m_nextShakeTime;

    public void StartPollingForShake(Action onShake)
    {
        m_onShake = onShake;
        m_averageAcceleration = Input.acceleration;
    }

    private void Update()
    {
        if (m_onShake == null)
        {
            return;
        }
        Vector3 acceleration = Input.acceleration;
        m_averageAcceleration = Vector3.Lerp(m_averageAcceleration, acceleration, AverageFactor);
        if ((acceleration - m_averageAcceleration).magnitude >= ShakeThreshold && Time.time >= m_nextShakeTime)
        {
            m_nextShakeTime = Time.time + ShakeInterval;
            m_onShake();
        }
    }
}
