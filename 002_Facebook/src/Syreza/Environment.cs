using UnityEngine;

namespace Syreza
{
    public enum EnvironmentType
    {
        Development,
        Config,
        Production
    }

    public enum AndroidStore
    {
        Google,
        Amazon,
        Samsung
    }

    public enum DebugLog
    {
        Off,
        On
    }

    /// <summary>
    /// The build's environment, from the asset Resources/Environment. The date-check bypass is a
    /// device setting kept in PlayerPrefs.
    /// </summary>
    public class Environment : ScriptableObject
    {
        private const string BypassServerDateValidationKey = "BypassServerDateValidation";

        private static Environment s_instance;

        [SerializeField] private EnvironmentType m_type;
        [SerializeField] private AndroidStore m_androidInstalledFrom;
        [SerializeField] private DebugLog m_logging;
        [SerializeField] private string m_downloadUrl;
        [SerializeField] private string m_supportEmail;

        public static Environment Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = Resources.Load<Environment>("Environment");
                }
                return s_instance;
            }
        }

        public static EnvironmentType CurrentEnvironmentType
        {
            get { return Instance.Type; }
        }

        public EnvironmentType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public AndroidStore AndroidInstalledFrom
        {
            get { return m_androidInstalledFrom; }
        }

        public DebugLog Logging
        {
            get { return m_logging; }
        }

        public string DownloadUrl
        {
            get { return m_downloadUrl; }
        }

        /// <summary>
        /// Where the settings screen's mail support writes to.
        /// </summary>
        public string SupportEmail
        {
            get { return m_supportEmail; }
        }

        public static bool GetBypassServerDateValidation()
        {
            return PlayerPrefs.GetInt(BypassServerDateValidationKey, 0) == 1;
        }

        public static void SetBypassServerDateValidation(bool bypass)
        {
            PlayerPrefs.SetInt(BypassServerDateValidationKey, bypass ? 1 : 0);
        }
    }
}
