using System.Collections.Generic;
using Fenlera;
using TorroVel;

namespace Spitfire
{
    /// <summary>
    /// The client settings that the server sends after sign-in.
    /// </summary>
    public static class Common
    {
        private static CommonMethods Methods
        {
            get { return Singleton<SpitfireProvider>.Instance.Common; }
        }

        public static T GetClientProperty<T>(string key, T defaultValue)
        {
            return Methods == null ? defaultValue : Methods.GetClientProperty(key, defaultValue);
        }

        public static bool HasProperty(string key)
        {
            return Methods != null && Methods.HasProperty(key);
        }

        /// <summary>
        /// The property as the server sent it; null when missing.
        /// </summary>
        public static object GetProperty(string key)
        {
            return Methods == null ? null : Methods.GetProperty(key);
        }

        /// <summary>
        /// Null until the first settings reply.
        /// </summary>
        public static Dictionary<string, object> ClientProperties
        {
            get { return Methods == null ? null : Methods.ClientProperties; }
        }

        public static void ReadClientSettings()
        {
            Methods.ReadClientSettings();
        }
    }
}
