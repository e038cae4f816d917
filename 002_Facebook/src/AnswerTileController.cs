/*
 * Shows one answer tile: it holds the letter, shows the tile hidden as an empty bordered slot, and
 * reveals it by tweening the fill image from zero to full scale, after which the border is turned
 * off. Colours come from a theme, with the campaign default used when none is given.
 */
using DG.Tweening;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class AnswerTileController : MonoBehaviour
{
    [SerializeField] private Text m_tileText;
    [SerializeField] private Image m_tileBorder;
    [SerializeField] private Image m_tile;

    private ThemeModel m_themeModel;

    /// <summary>
    /// Every reused tile starts hidden.
    /// </summary>
    private void OnSpawned()
    {
        HideHintTile();
    }

	public void SetText(string letter) {
        m_tileText.text = letter;
        m_tileText.fontSize = 52;
    }
    
    public void ShowAnswerHintTile(float delay)
    {
        m_tile.transform.DOScale(Vector3.one, 0.5f).SetDelay(delay).SetEase(Ease.OutExpo)
            .OnComplete(() => { m_tileBorder.gameObject.SetActive(false); });
    }

    public void HideHintTile()
    {
        // Stops a running reveal so that it cannot grow the fill back after this reset to zero
        // scale.
        m_tile.transform.DOKill();
        m_tile.transform.localScale = Vector3.zero;
        m_tileBorder.gameObject.SetActive(true);
    }

    public void ApplyTheme(ThemeModel themeModel)
    {
        m_themeModel = themeModel != null 
            ? themeModel 
            : CampaignManager.Instance.DefaultTheme();

        m_tileText.color = m_themeModel.GetColorForType(ThemeModel.ColorType.TileForeground);
        m_tile.color = m_themeModel.GetColorForType(ThemeModel.ColorType.TileBackground);
        m_tileBorder.color = m_themeModel.GetColorForType(ThemeModel.ColorType.TileStroke);
    }
}
