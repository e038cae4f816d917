using Fenlera;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Puzzles and sharing: the puzzle screens are in GameScenes.cs; this adds the listener for
/// friends who start playing through the player's share link, with the invite alert it shows,
/// whose confirm button shares the invite text with that link.
/// </summary>
public static partial class GameScenes
{
    static void BuildPuzzle()
    {
        var share = ScriptableObject.CreateInstance<ShareData>();
        Wire(share, "_shareString", InviteText("invite_friends_share"));
        var sharingHelper = ScriptableObject.CreateInstance<SharingHelper>();

        var invite = ScriptableObject.CreateInstance<AlertData>();
        Wire(invite, "_alertPrefab", Prefab<InviteFriendsAlertView>("InviteFriendsAlert").gameObject);
        Wire(invite, "_titleText", InviteText("invite_friends_title"));
        Wire(invite, "_bodyText1", InviteText("invite_friends_body"));
        Wire(invite, "_bodyText3", InviteText("invite_friends_body_more"));
        Wire(invite, "_confirmButtonText", InviteText("share"));
        Wire(invite, "_cancelButtonText", InviteText("ok"));
        Wire(invite, "_primaryConfirmEvent", InviteEvent(() => sharingHelper.ShareTextWithReferralLink(share)));

        Build<FriendReferralListener>("FriendReferralListener", listener => Wire(listener, "_onFriendStartedPlaying",
            InviteEvent(() => AlertViewManagerNew.Instance.Show(invite.AlertPrefab, invite.ToInviteFriendAlertData()))));
    }

    private static LocalizedStringValue InviteText(string key)
    {
        var text = ScriptableObject.CreateInstance<LocalizedStringValue>();
        text.SetKey(key);
        return text;
    }

    private static UnityEvent InviteEvent(UnityAction action)
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(action);
        return unityEvent;
    }
}
