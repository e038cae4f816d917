/*
 * Runs the startup sequence. After DOTween is initialised and one end of frame passes, the splash
 * is shown, and once that activation completes the systems are loaded. An Rx chain then waits
 * until they report initialised, loads MainScene additively, waits an optional delay, and fades
 * the splash out. When the fade ends, the listed objects and this loader are destroyed. The
 * subscription is tied to this object with AddTo.
 */
#pragma warning disable
using System;
using System.Collections;
using DG.Tweening;
using Fenlera;
using UniRx;
using UnityEngine.SceneManagement;
using UnityEngine;

public class InitialLoader : MonoBehaviour
{
    [SerializeField] GameObject[] m_objectsToDestroy;
    [SerializeField] GameObject m_splashView;
    [Tooltip("Only useful for the real game so the splash doesn't flicker weirdly.")]
    [SerializeField] bool m_shouldArtificallyDelay;
    [SerializeField] float m_artificalDelayDuration = 1f;

    private IEnumerator Start()
    {
        DOTween.Init();

        // wait for the first frame for things to be set properly (orientation, camera size, zoom, etc.)
        yield return new WaitForEndOfFrame();

        m_splashView.CustomActivate(true, null, () =>
        {
            SystemLoader.Instance.LoadSystems();
            // Last() emits only when the scene-load observable completes, so the delay and fade
            // start after loading has finished.
            Observable.FromCoroutine(WaitForSystemsToLoad).SelectMany(_ => LoadMainSceneAsync()).Last().SelectMany(_ => Delay()).Do(_ =>
            {
                FadeOutSplash();
            }).Subscribe().AddTo(this);
        });
    }
    
    private IEnumerator WaitForSystemsToLoad()
    {
        while (!SystemLoader.Instance.IsInitialised())
        {
            yield return null;
        }
    }

    private IObservable<long> Delay()
    {
        // With the flag off, the timer is zero seconds but still emits once, so the fade still
        // runs.
        return Observable.Timer(TimeSpan.FromSeconds(m_shouldArtificallyDelay ? m_artificalDelayDuration : 0f));
    }
    
    private IObservable<AsyncOperation> LoadMainSceneAsync()
    {
        return SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive).AsObservable(); // additive scene
    }
    
    private void FadeOutSplash()
    {
        m_splashView.CustomActivate(false, 0.1f, () => { Cleanup(); });
    }

    private void Cleanup()
    {
        foreach (var objectToDestroy in m_objectsToDestroy)
        {
            Destroy(objectToDestroy);
        }

        // destroy self
        Destroy(gameObject);
    }
}
