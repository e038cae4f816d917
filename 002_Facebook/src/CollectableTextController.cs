using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stamp count on the stamp button: the player's stamps plus those found on the board being
/// played, which count once the level's stamps are deposited.
/// </summary>
public class CollectableTextController : MonoBehaviour
{
    [SerializeField]
    private Text m_text;

    private int m_cachedStamps;

    public void UpdateStampsFromProgress()
    {
        m_cachedStamps = 0;
        UpdateText();
    }

    public void AddCachedStampAndUpdate()
    {
        m_cachedStamps++;
        UpdateText();
    }

    private void UpdateText()
    {
        ChallengeManager challengeManager = ChallengeManager.Instance;
        m_text.text = Mathf.Min(challengeManager.CurrentStamps() + m_cachedStamps, challengeManager.StampsCap()).ToString();
    }
}
