using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup under the header telling how much the brain grew; -1 sizes mean only the current
/// size is shown.
/// </summary>
public class BrainSizeInfo : MonoBehaviour
{
    [SerializeField] private Text m_brainSizeText;

    public void ShowBrainSizeInfo(int previousBrainSize, int newBrainSize)
    {
        if (previousBrainSize < 0 || newBrainSize < 0)
        {
            m_brainSizeText.text = UserProperties.Instance.playerProgress.brainSize.ToString();
        }
        else
        {
            m_brainSizeText.text = previousBrainSize + " + " + (newBrainSize - previousBrainSize);
        }
    }
}
