using UnityEngine;

/// <summary>
/// One ad offer: CanShow gates it, and the rest supplies its analytics name, prefab and text.
/// </summary>
public interface IGameAd
{
    bool CanShow(); // Check if the ad should show based on settings/connection/etc.
    string GetEventName(); // Get the event name for velrono analytics
    string GetAdPrefabName(); // Get prefab name
    string GetBodyText(); // Get the body text to be shown on the ad
}
