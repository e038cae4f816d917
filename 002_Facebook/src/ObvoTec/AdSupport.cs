/*
 * Holds one manager per ad format, each created lazily on first access. Initialize parses the JSON
 * into AdConfiguration and initializes only the formats present. It skips empty input and a string
 * identical to the last one applied. Clear terminates the current managers, replaces them with new
 * ones and forgets the applied string, so IsInitialized becomes false.
 */
using Newtonsoft.Json;

namespace ObvoTec
{
  using UnityEngine;

  public static class AdSupport
  {
    private static BannerManager m_bannerManager;
    private static InterstitialManager m_interstitialManager;
    private static RewardedVideoManager m_rewardedVideoManager;

    private static string m_initializedJsonConfig = null;


    public static BannerManager Banner
    {
      get
      {
        if (m_bannerManager==null)
        {
          m_bannerManager = new BannerManager();
        }

        return m_bannerManager;
      }
    }

    public static InterstitialManager Interstitial
    {
      get
      {
        if (m_interstitialManager==null)
        {
          m_interstitialManager = new InterstitialManager();
        }

        return m_interstitialManager;
      }
    }

    public static RewardedVideoManager RewardedVideo
    {
      get
      {
        if (m_rewardedVideoManager == null)
        {
          m_rewardedVideoManager = new RewardedVideoManager();
        }

        return m_rewardedVideoManager;
      }
    }

    public static void Log(string message)
    {
      Debug.Log("(ObvoTec) => " + message);
    }

    public static void Initialize(string jsonConfig)
    {
      if (string.IsNullOrEmpty(jsonConfig))
      {
        Log("Provided configuration is empty, will not initialize ObvoTec");
        return;
      }
      else if (jsonConfig == m_initializedJsonConfig)
      {
        Log("Already initialized with provided configuration");
        return;
      }

      Log("Initializing ObvoTec with configuration <" + jsonConfig + ">");

      // Clear runs before parsing, so if JsonConvert throws on bad JSON, the previous managers are
      // already terminated and IsInitialized stays false.
      Clear();

      AdConfiguration configuration = Newtonsoft.Json.JsonConvert.DeserializeObject<AdConfiguration>(jsonConfig);
      if (configuration.HasBanner)
      {
        Banner.Initialize(configuration.banner);
      }
      if (configuration.HasInterstitial)
      {
        Interstitial.Initialize(configuration.interstitial);
      }
      if (configuration.HasRewardedVideo)
      {
        RewardedVideo.Initialize(configuration.rewardedVideo);
      }

      // The string is recorded only after every format has initialized, so an exception above
      // leaves IsInitialized false.
      m_initializedJsonConfig = jsonConfig;
    }

    public static void Clear()
    {
      // The getters run here, so a manager that was never accessed is first created and then
      // terminated.
      Interstitial.Terminate();
      Banner.Terminate();
      RewardedVideo.Terminate();

      m_interstitialManager = new InterstitialManager();
      m_bannerManager = new BannerManager();
      m_rewardedVideoManager = new RewardedVideoManager();

      m_initializedJsonConfig = null;
    }

    public static bool IsInitialized
    {
      get { return m_initializedJsonConfig != null; }
    }
  }
}
