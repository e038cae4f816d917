using Fenlera;
using TorroVel;

namespace Spitfire
{
    /// <summary>
    /// The signed-in player and the game's player requests.
    /// </summary>
    public static class UserMethods
    {
        private static TorroVel.UserMethods Methods
        {
            get { return Singleton<SpitfireProvider>.Instance.UserMethods; }
        }

        public static bool IsLoggedIn
        {
            get { return Methods != null && Methods.IsLoggedIn; }
        }

        public static User Player
        {
            get { return Methods.Player; }
        }
    }
}
