/*
 * Asset that pairs a localized share text with a UnityEvent. SharingHelper reads both and raises
 * the event after a successful share.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Data/Share", fileName = "NewShareData")]
public class ShareData : ScriptableObject
{
    [SerializeField] private LocalizedStringValue _shareString;
    [SerializeField] private UnityEvent _onShareSuccess;

    public string ShareText
    {
        get { return _shareString.Get(); }
    }

    public UnityEvent OnShareSuccess
    {
        get { return _onShareSuccess; }
    }

    public void RaiseShareSuccessEvent()
    {
        _onShareSuccess.Invoke();
    }
}
