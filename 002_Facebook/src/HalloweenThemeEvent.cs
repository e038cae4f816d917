/*
 * Theme event that only logs a fixed message on Execute; deactivation and the particle toggle do
 * nothing.
 */
using UnityEngine;

public class HalloweenThemeEvent : IAssignThemeEvent
{
    public void Execute()
    {
        Debug.Log(" *** **** *** *** ***** Christmas =)))))");
	}

    public void Deactivate()
    {
    }

    public void MainSceneParticlesEnabled(bool enabled)
    {
    }
}
