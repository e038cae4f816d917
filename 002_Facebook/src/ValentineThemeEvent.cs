/*
 * Heart-particle theme: Execute spawns the particle prefab, parents it under ScreenSpaceViews and
 * keeps its ParticleSystem; deactivation stops it, and the toggle plays or stops it.
 */
using UnityEngine;

public class ValentineThemeEvent : IAssignThemeEvent
{
    ParticleSystem mainParticles;

    public void Execute()
    {
        GameObject particlesObject = (GameObject.Instantiate(Resources.Load("Prefabs/Particles/Themes/HeartParticles")) as GameObject);
        // Set before parenting; SetParent with false then keeps it as the local offset, for
        // example orthographicSize 5 gives (0, -5) under ScreenSpaceViews.
        particlesObject.transform.position = new Vector2(0, -Camera.main.orthographicSize);

        GameObject screenSpaceViewsObj = GameObject.Find("ScreenSpaceViews");
        particlesObject.transform.SetParent(screenSpaceViewsObj.transform, false);
        
        mainParticles = particlesObject.GetComponent<ParticleSystem>();
    }

    public void Deactivate()
    {
        MainSceneParticlesEnabled(false);
    }

    public void MainSceneParticlesEnabled(bool enabled)
    {
        // Returns early when Execute has not run, so Deactivate does nothing in that case.
        if (mainParticles == null)
            return;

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
