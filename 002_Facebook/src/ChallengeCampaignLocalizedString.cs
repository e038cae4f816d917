/*
 * An empty component whose only effect is to require a LocalizedString on its object.
 */
using UnityEngine;
using Syreza;

[RequireComponent(typeof(LocalizedString))]
public class ChallengeCampaignLocalizedString : MonoBehaviour {

}
