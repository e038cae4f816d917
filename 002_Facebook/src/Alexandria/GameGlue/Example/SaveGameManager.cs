using UnityEngine;

namespace Alexandria.GameGlue.Example
{
  public class SaveGameManager : MonoBehaviour  ,IGameEventReceiver<EventTypes.eGameEvent>
  {
    public int CurrentLevel;

    private void Awake()
    {
      GameEvents.RegisterForEvents(this);
    }

    public void OnEventReceived(EventTypes.eGameEvent flag)
    {
      switch (flag)
      {
        case EventTypes.eGameEvent.LevelWon:
          // Pre-increment raises the level before storing it, so the next level is saved.
          PlayerPrefs.SetInt("Level", ++CurrentLevel);
          break;
      }
    }
  }
}
