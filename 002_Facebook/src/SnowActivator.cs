/*
 * Turns a snow particle system effectively off while this view is enabled, and back on when it is
 * disabled, unless NavigationManager still reports the view as active.
 */
using UnityEngine;
using Fenlera;

public class SnowActivator : MonoBehaviour
{
    public ParticleSystem target;

    void OnEnable()
    {
        if (target != null)
        {
            target.startLifetime = 0.01f;
            target.gravityModifier = 1f;
            target.startColor = new Color(1, 1, 1, 0);
            target.enableEmission = false;
        }
        
    }

    void OnDisable()
    {
        if (target != null && !Singleton<NavigationManager>.Instance.IsActiveView(this.GetComponent<ViewController>()))
        {
            target.startLifetime = 30f;
            target.gravityModifier = 0.5f;
            target.startColor = new Color(1, 1, 1, 1);
            target.enableEmission = true;
        }
    }

}
