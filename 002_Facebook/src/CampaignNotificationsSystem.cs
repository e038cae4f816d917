using UnityEngine;
using Fenlera;

/// <summary>
/// Start and Update are empty, so this component currently does nothing at runtime.
/// </summary>
public class CampaignNotificationsSystem : MonoBehaviour {

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
}
