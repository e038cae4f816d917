/*
 * Top-level ad settings that AdSupport.Initialize deserializes from JSON. Each format is optional;
 * the Has properties report which ones the JSON supplied, so only those managers get initialized.
 */
using Newtonsoft.Json;

using System;

namespace ObvoTec
{
  [Serializable]
  public class AdConfiguration
  {
    public bool testMode = false;
    public StartupNetworkConfiguration[] startupNetworks;
    public AdFormatConfiguration banner;
    public AdFormatConfiguration interstitial;
    public AdFormatConfiguration rewardedVideo;

    public AdConfiguration()
    {

    }

    public bool HasBanner
    {
      get { return banner != null; }
    }

    public bool HasInterstitial
    {
      get { return interstitial != null; }
    }

    public bool HasRewardedVideo
    {
      get { return rewardedVideo != null; }
    }

    /// <summary>
    /// The arrays and nested objects print their type names, since none of them overrides ToString.
    /// </summary>
    public override string ToString()
    {
      return
        "testMode: " + testMode +
        "\nstartupNetworks: " + startupNetworks +
        "\nbanner: " + banner +
        "\ninterstitial: " + interstitial +
        "\nrewardedVideo: " + rewardedVideo;
    }
  }
}
