/*
 * Shows the target only while the challenge campaign's active state equals
 * enabledForChallengeCampaign, rechecked on Start and on every enable, then has the sprite manager
 * set the sprite on the target's Image if it has one.
 */
#region Using Statements


using Syreza;

using Fenlera;

using UnityEngine;
using UnityEngine.UI;


#endregion // Using Statements
public class ChallengeCampaignActivator : MonoBehaviour {

	public GameObject target;
	public bool enabledForChallengeCampaign;

	void Start() {
		UpdateState();
	}
	
	void OnEnable() {
		UpdateState();
	}
	
	void UpdateState() {
		if (target != null) {
			target.CustomActivate( (enabledForChallengeCampaign == ChallengeCampaign.IsChallengeActive()));
			Image targetImage = target.GetComponent<Image>();
			if (targetImage != null) {
				Singleton<SpriteManager>.Instance.SetSpriteOnImage(targetImage);
			}
		}
	}
}
