using System;
using Fenlera;
using UnityEngine;

/// <summary>
/// Tells the listener when the device is shaken. The device's motion reaches it through Shake();
/// WebGL gives no accelerometer, so in this build nothing else raises it.
/// </summary>
public class ShakeDetector : Singleton<ShakeDetector>
{
    private Action m_onShake;

    public void StartPollingForShake(Action onShake)
    {
        m_onShake = onShake;
    }

    public void Shake()
    {
        if (m_onShake != null)
        {
            m_onShake();
        }
    }
}
