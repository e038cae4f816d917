/*
 * Hooks the three start-screen buttons to events: each click fires its matching eStartScreenEvent
 * through the action from GameEvents.FireEventAction. Only StartButtonClicked changes the screen
 * in UIManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Alexandria.GameGlue.Example
{
  public class StartScreenUI : MonoBehaviour
  {
    [SerializeField]
    private Button m_startButton;
    [SerializeField]
    private Button m_optionsButton;
    [SerializeField]
    private Button m_aboutButton;

    private void Awake()
    {
      m_startButton.onClick.AddListener(GameEvents.FireEventAction(EventTypes.eStartScreenEvent.StartButtonClicked));
      m_optionsButton.onClick.AddListener(GameEvents.FireEventAction(EventTypes.eStartScreenEvent.OptionsButtonClicked));
      m_aboutButton.onClick.AddListener(GameEvents.FireEventAction(EventTypes.eStartScreenEvent.AboutButtonClicked));
    }
  }
}
