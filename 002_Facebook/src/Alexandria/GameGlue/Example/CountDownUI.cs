/*
 * Each time the object is enabled, counts down m_countDownTime seconds on its Text. It sends
 * CountDownStarted, then CountDownTicked once per second, then CountDownFinished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Alexandria.GameGlue.Example
{
  public class CountDownUI : MonoBehaviour
  {
    private Text m_countDownText;
    [SerializeField] private int m_countDownTime;

    void Awake()
    {
      m_countDownText = GetComponentInChildren<Text>();
    }

    private void OnEnable()
    {
      GameEvents.Send(EventTypes.eCountdownScreenEvent.CountDownStarted);
      StartCoroutine(RunCountdown());
    }

    private IEnumerator RunCountdown()
    {
      // Example: a value of 3 shows 3, 2, 1, sends three ticks, then sends Finished. Zero or less
      // sends Finished at once.
      int target = m_countDownTime;
      while (target > 0)
      {
        m_countDownText.text = target.ToString();
        yield return new WaitForSeconds(1f);
        target--;

        GameEvents.Send(EventTypes.eCountdownScreenEvent.CountDownTicked);
      }

      GameEvents.Send(EventTypes.eCountdownScreenEvent.CountDownFinished);
    }

    public void OnEventReceived(EventTypes.eCountdownScreenEvent flag)
    {
      
    }
  }
}
