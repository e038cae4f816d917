/*
 * Plays a one-shot purchase celebration: a shade fades in, an icon pops and shakes, then a burst
 * of hint copies scatters and each one flies along a curved path to a final position. Animate sets
 * the particle count from the number of hints and starts the CreateAnimation coroutine, which
 * waits in AnimateAllHints until every hint has landed, then calls the callback and destroys this
 * whole object. DOTween drives all of the motion.
 */
using System.Collections;
using DG.Tweening;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

public class HintsPurchasedAnimation : MonoBehaviour
{
    [SerializeField]
    private Image _shadeImage;

    [SerializeField]
    private Image _iconImage;

    [SerializeField]
    private PulseAnimation _pulseAnimation;

    [SerializeField]
    private GameObject _hintPrefab;

    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private Transform _target;

    private const int MinHintParticlesAmount = 10;
    private const int MaxHintParticlesAmount = 50;
    /// <summary>
    /// Overwritten by Animate before each run; the formula there keeps it between 10 and 50.
    /// </summary>
    private int _hintParticlesAmount = MinHintParticlesAmount;

    void Awake()
    {
        // Starts hidden and at zero scale so the pop in CreateAnimation grows the icon from
        // nothing to full size.
        _iconImage.transform.localScale = Vector3.zero;
        _shadeImage.SetAlpha(0f);
        _shadeImage.enabled = false;
        _iconImage.enabled = false;

        //Get the particle effect and set it's sorting layer to the right one!
        _particleSystem.GetComponent<Renderer>().sortingLayerName = "Particles";
        _particleSystem.GetComponent<Renderer>().sortingOrder = 70;
    }

    void OnDestroy()
    {
        // Stops running image fades if the object is destroyed mid-animation.
        _iconImage.DOKill();
        _shadeImage.DOKill();
    }

    public void Animate(System.Action onComplete)
    {
        // Shortcut that flies to _target, or to the world origin when none is set, and reuses the
        // current sprite; passing 10 as the amount gives 10/200 = 0.05, so 10 + (int)2.5 = 12
        // hints.
        Animate(
            (_target != null)? _target.position : Vector3.zero,
            _iconImage.sprite, MinHintParticlesAmount, onComplete);
    }

    public void Animate(Vector3 finalPosition, Sprite iconSprite, int hintsAmount, System.Action onComplete)
    {
        _iconImage.sprite = iconSprite;
        // Scales the amount against 200, e.g. 80 hints give 0.4, so 10 + 20 = 30 particles; 200 or
        // more hit the cap of 50.
        float normalizedHintsAmount = Mathf.Clamp01(hintsAmount/200f);
        _hintParticlesAmount = Mathf.Max(
                MinHintParticlesAmount,
                Mathf.Min(MinHintParticlesAmount + (int)(normalizedHintsAmount*MaxHintParticlesAmount), MaxHintParticlesAmount));
        StartCoroutine(CreateAnimation(finalPosition, onComplete));
    }

    private IEnumerator CreateAnimation(Vector3 finalPosition, System.Action onComplete)
    {
        _shadeImage.enabled = true;
        _iconImage.enabled = true;
        // Not awaited, so the shade fade runs alongside the icon pop.
        _shadeImage.DOFade(0.8f, 1f);
        // Each yielded WaitForCompletion holds the coroutine until that tween ends, so pop, pause
        // and shake play in sequence.
        yield return _iconImage.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.3f);
        yield return _iconImage.transform.DOShakeScale(0.5f, 0.3f, 30, 90, true).WaitForCompletion();

        // The grow and fade-out are not awaited; they play while the particles and hint burst
        // start.
        _iconImage.transform.DOScale(Vector3.one*1.5f, 0.7f).SetEase(Ease.OutExpo);
        _iconImage.DOFade(0f, 0.7f).SetEase(Ease.OutExpo);

        //Play the particle effect
        _particleSystem.Play();
        //Play the pulse animation
        _pulseAnimation.Play();

        yield return AnimateAllHints(finalPosition);
        if (onComplete != null)
        {
            onComplete();
        }
        // Destroys the whole object, including every hint parented to it, right after the callback
        // returns.
        Destroy(gameObject);
    }

    private IEnumerator AnimateAllHints(Vector3 finalPosition)
    {
        // Captured by each hint's completion lambda and decremented as each flight ends; the loop
        // below waits for it to reach zero.
        int activeHints = _hintParticlesAmount;
        for (int i = 0; i < _hintParticlesAmount; ++i)
        {
            GameObject hint = Instantiate(_hintPrefab);
            hint.name = string.Format("Hint_{0}", i);
            // worldPositionStays false keeps the prefab's local position, rotation and scale under
            // this parent.
            hint.transform.SetParent(transform, false);
            hint.transform.localEulerAngles = new Vector3(0f, 0f, -20f);
            hint.GetComponent<RectTransform>().SetAsLastSibling();

            // Random polar offset: a radius of 60 to 300 units in a random direction.
            float radius = Random.Range(60f, 300f);
            float angle = Random.value * Mathf.PI * 2;
            float posx = Mathf.Cos(angle) * radius;
            float posy = Mathf.Sin(angle) * radius;

            // DOMove takes a world position, so the burst point is posx, posy measured from the
            // world origin.
            hint.transform.DOMove(new Vector3(posx, posy, 0f), 0.5f).SetEase(Ease.OutExpo);
            // The flight starts when the burst ends, so the two never move the hint at once.
            hint.transform.DORotate(new Vector3(0f, 0f, Random.Range(-60f, 20f)), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                AnimateHint(hint.transform, finalPosition, () => {
                    --activeHints;
                });
            });
        }

        // Polls every 0.2 seconds instead of every frame until the last hint reports its landing.
        while (activeHints > 0)
        {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Flies one hint after a random 0.2 to 0.7 second delay; onComplete runs before the hint is
    /// destroyed.
    /// </summary>
    public void AnimateHint(Transform hint, Vector3 finalPosition, System.Action onComplete)
    {
        // Takes 0.3 of the sum of both positions, e.g. hint at (100,0) and target at (300,0) give
        // (120,0) before the random jitter of up to 150 in x and 50 in y.
        var middle = (hint.position + finalPosition) * 0.3f;
        middle.x += Random.Range(-150f, 150);
        middle.y += Random.Range(-50f, 50f);

        Vector3[] path = { middle, finalPosition };
        float delay = Random.Range(0.2f, 0.7f);
        float duration = 1f;

        // The rotation takes 80% of the flight, so it settles before the hint arrives.
        hint.DORotate(new Vector3(0f, 0f, -20f), duration * 0.8f).SetDelay(delay).SetEase(Ease.InExpo);
        hint.DOScale(Vector3.one * 0.5f, duration).SetDelay(delay).SetEase(Ease.InBack);
        // Catmull-Rom through the jittered point gives a curve; PathMode.Ignore leaves rotation to
        // the separate tween and 5 is the path resolution.
        hint.DOPath(path, duration, PathType.CatmullRom, PathMode.Ignore, 5).SetDelay(delay).SetEase(Ease.InExpo)
            .OnComplete(() => {
                onComplete();
                Destroy(hint.gameObject);
            });
    }
}
