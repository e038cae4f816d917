/*
 * Shows the level time and sends Continue when the background is clicked. UIManager calls Setup
 * with the seconds before showing this screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Alexandria.GameGlue.Example
{
  public class WinScreenUI : MonoBehaviour
  {
    [SerializeField] private Text m_timeTaken;

    [SerializeField] private Image m_background;

    private void Awake()
    {
      EventTrigger trigger = m_background.gameObject.AddComponent<EventTrigger>();
      var entry = new EventTrigger.Entry();
      entry.eventID = EventTriggerType.PointerClick;
      entry.callback.AddListener((arg0) =>
      {
        GameEvents.Send(EventTypes.eWinScreenEvent.Continue);
      });
      trigger.triggers.Add(entry);
    }

    public void Setup(float timeTaken)
    {
      // F3 keeps three decimals, so 12.3456 shows as 12.346.
      m_timeTaken.text = timeTaken.ToString("F3");
    }
  }
}
