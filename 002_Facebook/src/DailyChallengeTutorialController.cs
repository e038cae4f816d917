/*
 * Each time the object is enabled, it fills its UI text with the localized challenge tutorial,
 * upper-cased, inserting the stamp slot count and the last slot's hint count.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeTutorialController : MonoBehaviour {

    private Text text;

    // Use this for initialization
    void Awake () {
        // Awake runs before OnEnable, so text is cached before its first use.
        text = GetComponent<Text>();
    }

    void OnEnable(){
        int numSlots = MasterCommander.Instance.ChallengeDataManager.GetNumStampSlots();
        int numHints = MasterCommander.Instance.ChallengeDataManager.GetNumHintsForStampSlot(numSlots - 1);

        string str = string.Format(MasterCommander.Instance.Localization.GetString("challenge_tutorial"), numSlots, numHints);
        text.text = str.ToUpper();
    }
}
