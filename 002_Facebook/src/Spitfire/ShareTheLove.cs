using System;
using Fenlera;
using TorroVel;

namespace Spitfire
{
    /// <summary>
    /// The player's share link and the friends who started playing through it, for callers that
    /// have no reference to the backend component.
    /// </summary>
    public static class ShareTheLove
    {
        private static ShareTheLoveMethods Methods
        {
            get { return Singleton<SpitfireProvider>.Instance.ShareTheLove; }
        }

        public static event Action OnFriendStartedPlaying
        {
            add { Methods.OnFriendStartedPlaying += value; }
            remove { Methods.OnFriendStartedPlaying -= value; }
        }

        public static bool HasShareLink
        {
            get { return Methods.HasShareLink; }
        }

        public static string ShareLink
        {
            get { return Methods.ShareLink; }
        }

        public static IObservable<ShareTheLoveResponse> CreateShareLink(long userId)
        {
            return Methods.CreateShareLink(userId);
        }
    }
}
