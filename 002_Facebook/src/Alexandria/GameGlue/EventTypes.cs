/*
 * Groups the flag enums sent through GameEvents, one per screen or game stage. A receiver
 * implements IGameEventReceiver once for each enum it handles.
 */
namespace Alexandria.GameGlue
{
  public class EventTypes
  {
    public enum eStartScreenEvent
    {
      StartButtonClicked,
      OptionsButtonClicked,
      AboutButtonClicked
    }

    public enum eCountdownScreenEvent
    {
      CountDownStarted,
      CountDownTicked,
      CountDownFinished,
    }

    public enum eGameEvent
    {
      LevelWon
    }

    public enum eGameScreenEvent
    {
      ExitClicked,
      ClickedCell
    }

    public enum eWinScreenEvent
    {
      Continue,
    }
  }
}
