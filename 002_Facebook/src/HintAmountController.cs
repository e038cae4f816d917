using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hint button's count: the player's hint balance.
/// </summary>
public class HintAmountController : MonoBehaviour
{
    [SerializeField] private Text m_amountText;

    private void OnEnable()
    {
        UpdateHintText();
    }

    /// <summary>
    /// The balance changes in many places (shake, purchases, rewards, stamps, the console), so the
    /// label follows it.
    /// </summary>
    private void Update()
    {
        UpdateHintText();
    }

    public void UpdateHintText()
    {
        m_amountText.text = UserProperties.Instance.playerProgress.hints.ToString();
    }
}
