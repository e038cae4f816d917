/*
 * Slides this UI element sideways with a DOTween move: Hide moves it right, off its remembered
 * spot, and Show moves it back. Both ease with InOutSine over duration, may start after a delay,
 * and call the callback when the tween finishes.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Fenlera;

public class CandyCaneActivator : CustomActivator {
    [SerializeField]
    RectTransform topRect;
    [SerializeField]
    float duration = 0.4f;

    /// <summary>
    /// Zero means "not yet captured". The first Hide or Show stores the current local position here
    /// as the on-screen spot.
    /// </summary>
    Vector2 onScreenPosition = Vector2.zero;

    public override void Hide(float? delay, Action callback) {
        if (onScreenPosition == Vector2.zero) {
            onScreenPosition = transform.localPosition;
        }

        // Target x is the on-screen x, plus topRect's scaled width, plus 1.1 times this element's
        // width. Example: x 100, topRect width 200 at scale 0.5, own width 300 gives 100 + 100 +
        // 330 = 530.
        var t = transform.DOLocalMove(new Vector2(
            onScreenPosition.x + topRect.sizeDelta.x * topRect.localScale.x + ((RectTransform)gameObject.transform).sizeDelta.x * 1.1f,
            onScreenPosition.y),
            duration).SetEase(Ease.InOutSine);

        if (delay.HasValue) {
            t.SetDelay(delay.Value);
        }

        t.OnComplete(() => {
            if (callback != null) { 
                callback();
            }
        });
    }

    public override void Show(float? delay, Action callback) {
        if (onScreenPosition == Vector2.zero) {
            onScreenPosition = transform.localPosition;
        }

        var t = transform.DOLocalMove(onScreenPosition, duration).SetEase(Ease.InOutSine);

        if (delay.HasValue) {
            t.SetDelay(delay.Value);
        }

        t.OnComplete(() => {
            if (callback != null) {
                callback();
            }
        });

    }
}
