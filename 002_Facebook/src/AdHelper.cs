/*
 * Forwards ad requests to the AdManager singleton from a ScriptableObject asset, so inspector
 * events can call them; interstitial methods pass the board height read from an IntValue.
 */
using UnityEngine;

/// <summary> 
/// Inspector readable wrapper for AdManager calls
/// </summary>
[CreateAssetMenu(menuName = "Systems/Ad Helper")]
public class AdHelper : ScriptableObject {
	public void TryShowRewardedVideo() {
		Fenlera.Singleton<AdManager>.Instance.TryToShowRewardedVideo();
	}

	public void LoadInterstitial(IntValue boardHeight) {
		Fenlera.Singleton<AdManager>.Instance.LoadInterstitial(boardHeight.Get());
	}

	public void TryShowInterstitial(IntValue boardHeight) {
		Fenlera.Singleton<AdManager>.Instance.TryToShowInterstitial(boardHeight.Get());
	}
}
