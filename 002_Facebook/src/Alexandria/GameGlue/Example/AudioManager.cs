/*
 * Plays the game's sounds and music in reaction to screen and game events, after registering for
 * all five event enums in Awake. Start-screen music plays from startup until any start-screen
 * button is pressed. The ticker sounds when the countdown starts and on each tick. In-game music
 * runs from the end of the countdown until exit or a won level, and Continue on the win screen
 * brings the start-screen music back. Every AudioSource is assigned in the inspector.
 */
using UnityEngine;

namespace Alexandria.GameGlue.Example
{
  public class AudioManager : MonoBehaviour ,IGameEventReceiver<
    EventTypes.eStartScreenEvent>,
    IGameEventReceiver<EventTypes.eCountdownScreenEvent>,
    IGameEventReceiver<EventTypes.eWinScreenEvent>,
    IGameEventReceiver<EventTypes.eGameScreenEvent>,
    IGameEventReceiver<EventTypes.eGameEvent>
  {
    [SerializeField]
    private AudioSource m_buttonClick;
    [SerializeField]
    private AudioSource m_countDownTicker;
    [SerializeField]
    private AudioSource m_levelStarted;
    [SerializeField]
    private AudioSource m_clickedCell;
    [SerializeField]
    private AudioSource m_levelWon;
    [SerializeField]
    private AudioSource m_inGameMusic;
    [SerializeField]
    private AudioSource m_startScreenMusic;

    private void Awake()
    {
      // Registration must happen before any of these events is sent, or this component misses it.
      GameEvents.RegisterForEvents(this);
      m_startScreenMusic.Play();
    }

    private void PlayButtonClick()
    {
      m_buttonClick.Play();
    }

    public void OnEventReceived(EventTypes.eStartScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eStartScreenEvent.StartButtonClicked:
        case EventTypes.eStartScreenEvent.AboutButtonClicked:
        // All three start buttons stop the start-screen music, although UIManager changes screen
        // only for Start.
        case EventTypes.eStartScreenEvent.OptionsButtonClicked:
          m_startScreenMusic.Stop();
          PlayButtonClick();
          break;
      }
    }

    public void OnEventReceived(EventTypes.eCountdownScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eCountdownScreenEvent.CountDownStarted:
          m_countDownTicker.Play();
          break;
        case EventTypes.eCountdownScreenEvent.CountDownTicked:
          m_countDownTicker.Play();
          break;
        // The end of the countdown is the start of the level, so the start sound and the in-game
        // music play together.
        case EventTypes.eCountdownScreenEvent.CountDownFinished:
          m_levelStarted.Play();
          m_inGameMusic.Play();
          break;
      }
    }

    public void OnEventReceived(EventTypes.eWinScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eWinScreenEvent.Continue:
          m_startScreenMusic.Play();
          PlayButtonClick();
          break;
      }
    }

    public void OnEventReceived(EventTypes.eGameScreenEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eGameScreenEvent.ClickedCell:
          m_clickedCell.Play();
          break;
        case EventTypes.eGameScreenEvent.ExitClicked:
          m_inGameMusic.Stop();
          PlayButtonClick();
          break;
      }
    }

    public void OnEventReceived(EventTypes.eGameEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eGameEvent.LevelWon:
          m_inGameMusic.Stop();
          m_levelWon.Play();
          break;
      }
    }
  }
}
