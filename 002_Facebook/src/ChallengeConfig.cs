/*
 * Holds campaign challenge settings read from JSON by Newtonsoft, exposed through read-only
 * properties. IsEnabled combines the flag with the campaign name, so a missing name turns the
 * challenge off.
 */
using System;

using Fenlera;
using Newtonsoft.Json;


/// <summary>
/// With OptIn, only the private fields tagged JsonProperty are read or written, under the keys
/// given in their attributes. The public getters are ignored.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class ChallengeConfig {
	/// <summary>
	/// Returns false when the campaign name is null or empty, even if the JSON flag is true.
	/// </summary>
	public bool IsEnabled {
		get {
			return m_enabled && !m_campaignName.IsNullOrEmpty();
		}
	}

	public int TotalCollectables {
		get {
			return m_totalCollectables;
		}
	}

    public DateTime CollectionDate {
        get
        {
            return m_collectionDate;
        }
    }

    public DateTime StartDate
    {
        get
        {
            return m_startDate;
        }
    }

    public int ShareReward {
		get {
			return m_shareReward;
		}
	}

	public float CollectableToHintModifier {
		get {
			return m_collectableToHintModifier;
		}
	}

	public string CampaignName {
		get {
			return m_campaignName;
		}
	}

	[JsonProperty("IsEnabled")]
	private bool m_enabled;

	[JsonProperty("TotalCollectables")]
	private int m_totalCollectables;

	[JsonProperty("ShareReward")]
	private int m_shareReward;

	[JsonProperty("CollectableToHintModifier")]
	private float m_collectableToHintModifier;

    [JsonProperty("StartDate")]
    private DateTime m_startDate;

	[JsonProperty("CampaignName")]
	private string m_campaignName;

    [JsonProperty("CollectionDate")]
    private DateTime m_collectionDate;

}
