using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A stamp found under a tile, flying to the stamp button; the callback runs on arrival and the
/// item then removes itself.
/// </summary>
public class CollectableItem : MonoBehaviour
{
    [SerializeField]
    private float m_duration = 0.6f;

    public void Animate(Vector3 target, Action onArrived)
    {
        transform.DOMove(target, m_duration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            if (onArrived != null)
                onArrived();
            Destroy(gameObject);
        });
    }
}
