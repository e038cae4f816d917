/*
 * Default theme: logs a fixed message on Execute and otherwise does nothing.
 */
using UnityEngine;

public class NoThemeEvent : IAssignThemeEvent
{
    public void Execute()
    {
        Debug.Log("NO Theme");
    }

    public void Deactivate()
    {
    }

    public void MainSceneParticlesEnabled(bool enabled)
    {
    }
}
