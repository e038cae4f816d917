/*
 * Applies the loaded campaign's look to a particle system on the same object. Until the campaign
 * identifier is set and both particle components are found, each frame retries. Once they are, it
 * tints the start colour with the theme's particle colour, puts the campaign texture named by
 * spriteIdentifier on the renderer's material if one exists, and then disables itself.
 */
using UnityEngine;
using Fenlera;
using DG.Tweening;
using System.Xml.Serialization;
using Newtonsoft.Json;

public class CampaignTextureUpdater : MonoBehaviour {

    [SerializeField] private string spriteIdentifier;

    private ParticleSystemRenderer m_pSysRendered;
    private ParticleSystem m_pSys;

    /// <summary>
    /// Starts true so Update keeps retrying until the first successful application.
    /// </summary>
    private bool stillToSet = true;

    // Use this for initialization
    void Start () {
        UpdateParticleSystem();
    }

    // Update is called once per frame
    void Update () {
        if( stillToSet ) {
            UpdateParticleSystem();
        } else {
            this.enabled = false;
        }
    }

    private void UpdateParticleSystem() {
        if( string.IsNullOrEmpty(CampaignManager.CampaignIdentifier) ) {
            stillToSet = true;
            return;
        }
        if( GetParticleSystem() == null || GetParticleSystemRenderer() == null ) {
            stillToSet = true;
            return;
        }
        // Cleared before applying, so a missing texture does not cause another retry. The colour
        // is still applied once.
        stillToSet = false;

        Color color = Singleton<CampaignManager>.Instance.CampaignTheme().GetColorForType(ThemeModel.ColorType.Particles);
        var main = m_pSys.main;
        main.startColor = color;

        Texture tex = CampaignAssetLoader.GetTexture(spriteIdentifier);
        if( tex != null ) {
            // Renderer.material gives this renderer its own material instance, so other systems
            // sharing the material keep their texture.
            m_pSysRendered.material.SetTexture("_MainTex", tex);
        }
    }

    /// <summary>
    /// Looks the component up once and caches it. The getter below does the same for the renderer.
    /// </summary>
    private ParticleSystem GetParticleSystem() {
        if( m_pSys == null ) {
            m_pSys = GetComponent<ParticleSystem>();
        }
        return m_pSys;
    }

    private ParticleSystemRenderer GetParticleSystemRenderer() {
        if( m_pSysRendered == null ) {
            m_pSysRendered = GetComponent<ParticleSystemRenderer>();
        }
        return m_pSysRendered;
    }
}
