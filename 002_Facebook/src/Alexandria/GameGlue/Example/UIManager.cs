/*
 * Switches between the four screens in response to events. Start leads to the countdown,
 * CountDownFinished to the game, and LevelWon to the win screen showing the time taken. Exit or
 * Continue returns to the start screen. A screen is shown by activating its GameObject, so
 * enabling the countdown screen is what starts CountDownUI's timer.
 */
using UnityEngine;

namespace Alexandria.GameGlue.Example
{
  public class UIManager : MonoBehaviour
                           , IGameEventReceiver<EventTypes.eStartScreenEvent>
                           , IGameEventReceiver<EventTypes.eCountdownScreenEvent>
                           , IGameEventReceiver<EventTypes.eGameScreenEvent>
                           , IGameEventReceiver<EventTypes.eGameEvent, EventData.BoxedValue>
                           , IGameEventReceiver<EventTypes.eWinScreenEvent>
  {
    [SerializeField]
    private StartScreenUI m_startScreenUI;
    [SerializeField]
    private CountDownUI m_countDownUI;
    [SerializeField]
    private GameScreenUI m_gameScreenUI;
    [SerializeField]
    private WinScreenUI m_winScreenUI;

    private void Awake()
    {
      GameEvents.RegisterForEvents(this);
    }

    private enum eUIScreens
    {
      StartScreen,
      CountdownScreen,
      GameScreen,
      WinLevelScreen
    }

    /// <summary>
    /// Leaves exactly one screen active. Activating an already active screen does not run its
    /// OnEnable again, so the countdown restarts only after its screen was hidden.
    /// </summary>
    private void ShowScreen(eUIScreens screen)
    {
      m_startScreenUI.gameObject.SetActive(screen == eUIScreens.StartScreen);
      m_countDownUI.gameObject.SetActive(screen == eUIScreens.CountdownScreen);
      m_gameScreenUI.gameObject.SetActive(screen == eUIScreens.GameScreen);
      m_winScreenUI.gameObject.SetActive(screen == eUIScreens.WinLevelScreen);
    }


    /// <summary>
    /// Options and About are ignored here, so the start screen stays visible for them.
    /// </summary>
    public void OnEventReceived(EventTypes.eStartScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eStartScreenEvent.StartButtonClicked:
          ShowScreen(eUIScreens.CountdownScreen);
          break;
      }
    }

    public void OnEventReceived(EventTypes.eCountdownScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eCountdownScreenEvent.CountDownFinished:
          ShowScreen(eUIScreens.GameScreen);
          break;
      }
    }

    public void OnEventReceived(EventTypes.eGameScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eGameScreenEvent.ExitClicked:
        {
          ShowScreen(eUIScreens.StartScreen);
          break;
        }
      }
    }

    /// <summary>
    /// Reads only FloatValue from the BoxedValue sent by GamePlayManager, which holds the seconds
    /// since the countdown ended.
    /// </summary>
    public void OnEventReceived(EventTypes.eGameEvent flag, EventData.BoxedValue time)
    {
      switch (flag)
      {
        case EventTypes.eGameEvent.LevelWon:
        {
          m_winScreenUI.Setup(time.FloatValue);
          ShowScreen(eUIScreens.WinLevelScreen);
          break;
        }
      }
    }

    public void OnEventReceived(EventTypes.eWinScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eWinScreenEvent.Continue:
          ShowScreen(eUIScreens.StartScreen);
          break;
      }
    }
  }
}
