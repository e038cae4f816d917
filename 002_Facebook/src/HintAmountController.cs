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

    public void UpdateHintText()
    {
        m_amountText.text = UserProperties.Instance.playerProgress.hints.ToString();
    }
}
