/*
 * Theme contract: set up, tear down, and toggle main-scene particles.
 */
using UnityEngine;

public interface IAssignThemeEvent
{
    void Execute();
    void Deactivate();
    void MainSceneParticlesEnabled(bool enabled);
}
