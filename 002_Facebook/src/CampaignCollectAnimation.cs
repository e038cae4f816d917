using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The collected stamps flying to their target; the callback runs on arrival and the animation
/// then removes itself.
/// </summary>
public class CampaignCollectAnimation : MonoBehaviour
{
    [SerializeField]
    private float m_duration = 1f;

    public void Animate(Vector3 target, Action onArrived)
    {
        transform.DOMove(target, m_duration).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (onArrived != null)
                onArrived();
            Destroy(gameObject);
        });
    }
}
