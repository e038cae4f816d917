/*
 * Theme event that spawns a snow particle prefab on Execute and afterwards plays or stops its
 * ParticleSystem; deactivation simply stops the particles.
 */
using UnityEngine;

public class ChristmasThemeEvent : IAssignThemeEvent
{
    ParticleSystem mainParticles;

    public void Execute()
    {
        GameObject snowParticles = (GameObject.Instantiate(Resources.Load("Prefabs/ThemeParticles/SnowParticles")) as GameObject);
        mainParticles = snowParticles.GetComponent<ParticleSystem>();
    }

    public void Deactivate()
    {
        MainSceneParticlesEnabled(false);
    }

    public void MainSceneParticlesEnabled(bool enabled)
    {
        // Execute must have run first, because mainParticles is assigned only there.
        if (enabled)
        {
            mainParticles.Play();
        }
        else
        {
            mainParticles.Stop();
        }
    }
}
