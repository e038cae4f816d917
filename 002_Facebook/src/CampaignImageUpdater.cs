using Fenlera;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps an Image's sprite in step with the current campaign's asset of the given id.
/// </summary>
public class CampaignImageUpdater : MonoBehaviour
{
    [SerializeField]
    private string spriteIdentifier;

    private Image m_imageComponent = null;
    private string m_campaignIdentifier = string.Empty;

    private void Start()
    {
        ForceSpriteRefresh();
    }

    private void Update()
    {
        // A disabled image is retried every frame, so it appears once its campaign asset can load.
        if (!m_imageComponent.enabled)
        {
            ForceSpriteRefresh();
            return;
        }

        bool campaignUnchanged = string.Equals(m_campaignIdentifier, CampaignManager.CampaignIdentifier);
        if (campaignUnchanged)
            return;

        ForceSpriteRefresh();
    }

    public void ForceSpriteRefresh()
    {
        // Looked up lazily, because SetSpriteIdentifier may be called before Start.
        if (m_imageComponent == null)
            m_imageComponent = GetComponent<Image>();

        m_campaignIdentifier = CampaignManager.CampaignIdentifier;

        // With no campaign the image is faded out at once and disabled.
        if (string.IsNullOrEmpty(m_campaignIdentifier))
        {
            m_imageComponent.CrossFadeAlpha(0f, 0f, false);
            m_imageComponent.enabled = false;
            return;
        }

        Sprite sprite = CampaignAssetLoader.GetSprite(spriteIdentifier);
        // A missing sprite hides the image instead of leaving the previous campaign's sprite
        // showing.
        bool shouldUpdateTextures = (m_imageComponent != null 
            && sprite != null);
        if (!shouldUpdateTextures)
        {
            m_imageComponent.enabled = false;
            m_imageComponent.CrossFadeAlpha(0f, 0f, false);
        }
        else
        {
            m_imageComponent.sprite = sprite;
            m_imageComponent.enabled = true;
            // Enabled before fading, so the new sprite fades in over half a second.
            m_imageComponent.CrossFadeAlpha(1f, 0.5f, false);
        }
    }

    public void SetSpriteIdentifier(string newSpriteIdentifier)
    {
        spriteIdentifier = newSpriteIdentifier;
        ForceSpriteRefresh();
    }
}
