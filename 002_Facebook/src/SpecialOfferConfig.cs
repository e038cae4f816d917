/*
 * Config for a time-limited special offer that stores its own end time locally. InitOffer saves
 * now plus Duration under _localCacheKey in PlayerPrefs when the offer is enabled and no end time
 * is stored yet, so a period starts once per key. Later calls parse that end time once, cache it
 * in _cachedSavedDuration, and report the time left. ConsumeOffer overwrites the end time with
 * DateTime.MinValue, so the offer then reads as expired.
 */
using System;
using UnityEngine;
using Fenlera;
using Newtonsoft.Json;

[Serializable]
public class SpecialOfferConfig
{
    [JsonProperty("Enabled")]
    private EnableConfig _enabled;

    [JsonProperty("Duration")]
    private TimeSpanConfig _duration;

    [JsonProperty("VisibleInPackCompleteView")]
    private bool _visibleInPackCompleteView;

    /// <summary>
    /// Null means the stored end time has not been read yet or was reset by SaveDuration.
    /// </summary>
    [JsonIgnore]
    private DateTime? _cachedSavedDuration;

    /// <summary>
    /// JSON can set this key, giving the offer a stored end time separate from other keys.
    /// </summary>
    [JsonProperty("LocalCacheKey")]
    private string _localCacheKey = "special_sale_2017";

    [JsonIgnore]
    public TimeSpanConfig Duration
    {
        get
        {
            // Creates a default on first access when the JSON omitted Duration, so callers never
            // get null.
            return _duration ?? (_duration = new TimeSpanConfig());
        }
    }

    [JsonIgnore]
    public bool VisibleInPackCompleteView
    {
        get
        {
            return _visibleInPackCompleteView;
        }
    }

    public bool IsEnabled()
    {
        return _enabled != null && _enabled.IsEnabledAndHasMetConditions;
    }

    public bool HasRemainingTime()
    {
        DateTime? savedDuration = GetSavedDuration();
        if (savedDuration != null)
        {
            // Strict comparison, e.g. an end of 12:00 read at exactly 12:00 already counts as
            // over.
            return savedDuration.Value > DateTime.Now;
        }

        return false;
    }

    public bool IsEnabledAndHasRemainingTime()
    {
        return IsEnabled() && HasRemainingTime();
    }

    public void InitOffer()
    {
        if (!IsEnabled() || HasSavedDuration())
        {
            return;
        }

        Debug.Log("Special Offer initialized. Local data saved: " + _localCacheKey);
        SaveDuration();
    }

    public void ConsumeOffer()
    {
        if (!IsEnabled())
        {
            return;
        }

        _cachedSavedDuration = DateTime.MinValue;
        // MinValue keeps a stored value, so HasSavedDuration stays true and InitOffer will not
        // restart the period, while HasRemainingTime turns false.
        PlayerPrefs.SetString(_localCacheKey, _cachedSavedDuration.ToString());
    }

    public TimeSpan? GetRemainingTime()
    {
        if (HasRemainingTime())
        {
            // Both reads come from the cache filled by the check above.
            return GetSavedDuration().Value - DateTime.Now;
        }

        return null;
    }

    private void SaveDuration()
    {
        if (!IsEnabled())
        {
            return;
        }

        // Clears the cache so the next read parses the newly written end time.
        _cachedSavedDuration = null;
        PlayerPrefs.SetString(_localCacheKey, DateTime.Now.Add(Duration.ToTimeSpan()).ToString());
        PlayerPrefs.Save();
    }

    private bool HasSavedDuration()
    {
        // True when a value is cached, or when the key exists with non-empty text.
        return _cachedSavedDuration != null ||
            (
                PlayerPrefs.HasKey(_localCacheKey) &&
                !PlayerPrefs.GetString(_localCacheKey, string.Empty).IsNullOrEmpty()
            );
    }

    private DateTime? GetSavedDuration()
    {
        if (HasSavedDuration())
        {
            if (_cachedSavedDuration != null)
            {
                return _cachedSavedDuration.Value;
            }

            string durationText = PlayerPrefs.GetString(_localCacheKey);
            // DateTime.Parse uses the current culture, matching the culture-dependent ToString
            // used when saving; unparseable text throws FormatException.
            _cachedSavedDuration = DateTime.Parse(durationText);
            return _cachedSavedDuration;
        }

        return null;
    }
}
