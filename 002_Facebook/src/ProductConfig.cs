/*
 * Read-only model of one product's JSON config, filled by Json.NET from the named keys and exposed
 * through getters. The title is stored as a localization key and is only turned into upper-case
 * text by GetTitle. HasOffer and HasBadge report whether the optional sub-configs were present in
 * the JSON.
 */
using Fenlera;
using System;
using Newtonsoft.Json;

[Serializable]
public class ProductConfig
{
    [JsonProperty("Title")]
    private string _titleKey;

    [JsonProperty("Label")]
    private string _label;

    [JsonProperty("OfferConfig")]
    private OfferConfig _offerConfig;

    [JsonProperty("BadgeConfig")]
    private BadgeConfig _badgeConfig;

    /// <summary>
    /// Defaults to false when the key is missing.
    /// </summary>
    [JsonProperty("ShowNoAdsBadge")]
    private bool _showNoAdsBadge;

    [JsonProperty("ValueBadgeType")]
    private string _valueBadgeType;

    [JsonProperty("Icon")]
    private string _icon;

    [JsonIgnore]
    public string TitleKey
    {
        get
        {
            return _titleKey;
        }
    }

    [JsonIgnore]
    public string Label
    {
        get
        {
            return _label;
        }
    }

    [JsonIgnore]
    public OfferConfig OfferConfig
    {
        get
        {
            return _offerConfig;
        }
    }

    [JsonIgnore]
    public BadgeConfig BadgeConfig
    {
        get
        {
            return _badgeConfig;
        }
    }

    [JsonIgnore]
    public bool ShowNoAdsBadge
    {
        get
        {
            return _showNoAdsBadge;
        }
    }

    [JsonIgnore]
    public string ValueBadgeType
    {
        get
        {
            return _valueBadgeType;
        }
    }

    [JsonIgnore]
    public string Icon
    {
        get
        {
            return _icon;
        }
    }

    public string GetTitle()
    {
        // Looked up on every call, so the text follows the current localization.
        return Singleton<Localization>.Instance.GetUpperCaseString(TitleKey);
    }

    public bool HasOffer()
    {
        return OfferConfig != null;
    }

    public bool HasBadge()
    {
        return BadgeConfig != null;
    }

    public override string ToString()
    {
        // Prints only the label, the title key and the two sub-configs, with NULL for each
        // sub-config that is missing.
        return string.Format(
            "[ProductConfig] Label: {0} TitleKey: {1} HasOffer: {2} HasBadge: {3}",
            Label, TitleKey, HasOffer() ? OfferConfig.ToString() : "NULL", HasBadge() ? BadgeConfig.ToString() : "NULL");
    }
}
