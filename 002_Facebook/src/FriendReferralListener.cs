/*
 * Lives across scene loads. Each frame it checks until the SpitfireProvider singleton reports
 * loaded, then subscribes to ShareTheLove's friend-started-playing notice and forwards it to an
 * Inspector-set UnityEvent.
 */
using System.Collections;
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.Events;

public class FriendReferralListener : MonoBehaviour
{
    [SerializeField] private UnityEvent _onFriendStartedPlaying;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        while (!Singleton<SpitfireProvider>.Instance.IsLoaded())
        {
            yield return null;
        }

        ShareTheLove.OnFriendStartedPlaying += OnFriendInstalled;
    }

    private void OnFriendInstalled()
    {
        _onFriendStartedPlaying.Invoke();
    }
}
