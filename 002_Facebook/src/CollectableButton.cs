using DG.Tweening;
using UnityEngine;

/// <summary>
/// The stamp counter on a challenge board, where the stamps found on the board fly to.
/// </summary>
public class CollectableButton : MonoBehaviour
{
    [SerializeField]
    private CollectableTextController m_textController;

    [SerializeField]
    private ParticleSystem m_collectEffect;

    public CollectableTextController TextController
    {
        get { return m_textController; }
    }

    public void ShowCollectEffect()
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
        transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0f), 0.3f, 10, 1f);
        m_collectEffect.Play();
    }
}
