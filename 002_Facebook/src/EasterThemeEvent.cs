/*
 * Theme event that places an egg prefab under the scene object named PlayButton and destroys it on
 * deactivation; it has no particles to toggle.
 */
using UnityEngine;

public class EasterThemeEvent : IAssignThemeEvent
{
    GameObject easterEgg;

    public void Execute()
    {
        GameObject playButton = GameObject.Find("PlayButton");

        easterEgg = (GameObject.Instantiate(Resources.Load("Prefabs/Themes/easterEgg")) as GameObject);
        // Passing false keeps the prefab's own local position under the button.
        easterEgg.transform.SetParent(playButton.transform, false);        
    }

    public void Deactivate()
    {
        if (easterEgg != null)
            GameObject.Destroy(easterEgg);
    }

    public void MainSceneParticlesEnabled(bool enabled)
    {
    }
}
