using DG.Tweening;
using Fenlera;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One letter tile on the board. A press starts a word; moving over a tile while pressed adds it
/// (the board decides whether it may). Found tiles fly to their answer slot and go back to the
/// pool; tiles above a gap drop.
/// </summary>
public class TileController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    public static readonly float shakeEffectDuration = 0.3f;
    public static readonly float animateToAnswerDuration = 0.4f;

    [SerializeField] private Image m_background;

    private ThemeModel m_theme;

    public BoardController board { get; set; }
    public int row { get; set; }
    public int column { get; set; }
    public int origRow { get; set; }
    public int origColumn { get; set; }
    public float size { get; set; }
    public float origScale { get; set; }
    public string letter { get; set; }
    public bool found { get; set; }
    public bool selected { get; private set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        board.TrySelect(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Input.GetMouseButton(0))
        {
            board.TrySelect(this);
        }
    }

    /// <summary>
    /// A selected tile grows a little; a wrong word's tiles shake as they are let go.
    /// </summary>
    public void SetSelected(bool isSelected, bool shake = false)
    {
        selected = isSelected;
        transform.localScale = Vector3.one * (isSelected ? origScale * 1.1f : origScale);
        if (m_theme != null)
        {
            m_background.color = m_theme.GetColorForType(isSelected ? ThemeModel.ColorType.TileSelectedBackground : ThemeModel.ColorType.TileBackground);
        }
        if (shake)
        {
            transform.DOShakePosition(shakeEffectDuration, 10f);
        }
    }

    public void ApplyTheme(ThemeModel themeModel)
    {
        m_theme = themeModel;
        m_background.color = themeModel.GetColorForType(ThemeModel.ColorType.TileBackground);
        GetComponentInChildren<Text>().color = themeModel.GetColorForType(ThemeModel.ColorType.TileForeground);
    }

    public void AnimateInit(float delay)
    {
        transform.DOScale(origScale, 0.3f).SetDelay(delay).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Flies onto the answer slot, shows the letter there and goes back to the pool.
    /// </summary>
    public void AnimateToAnswerTile(float delay, Transform answerTile, float wordDelay)
    {
        transform.DOKill();
        transform.DOMove(answerTile.position, animateToAnswerDuration).SetDelay(delay).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            answerTile.GetComponent<AnswerTileController>().ShowAnswerHintTile(wordDelay);
            Singleton<PoolHelper>.Instance.TryDespawnTile(gameObject);
        });
    }

    /// <summary>
    /// Falls the given number of rows into the gap below.
    /// </summary>
    public void AnimateDrop(int rows)
    {
        row += rows;
        Vector3 position = transform.localPosition;
        transform.DOLocalMove(new Vector3(position.x, position.y - rows * size, position.z), 0.3f).SetEase(Ease.InSine);
    }
}
