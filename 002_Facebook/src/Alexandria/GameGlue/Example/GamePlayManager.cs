/*
 * Tracks which board cells the player has marked and sends LevelWon with the elapsed time once
 * every cell is filled. CountDownFinished clears the marked list and the counter and records the
 * start time. Each ClickedCell payload toggles its Image between marked (fading to green, counted)
 * and unmarked (fading to white, uncounted).
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Alexandria.GameGlue.Example
{
  public class GamePlayManager : MonoBehaviour ,IGameEventReceiver<EventTypes.eGameScreenEvent , GameScreenDataExample> ,IGameEventReceiver<EventTypes.eCountdownScreenEvent>
  {
    private List<Image> m_clicked =new List<Image>();
    private int? m_cellsToFill;
    private float m_startTime;

    private void Awake()
    {
      GameEvents.RegisterForEvents(this);
    }

    public void OnEventReceived(EventTypes.eGameScreenEvent flag, GameScreenDataExample payload)
    {
      switch (flag)
      {
        case EventTypes.eGameScreenEvent.ClickedCell:
        {
          if (!m_clicked.Contains(payload.ImageReference))
          {
            payload.ImageReference.CrossFadeColor(Color.green, 0.5f, true, false);
            m_clicked.Add(payload.ImageReference);

            // The counter is set on the first mark, because TotalCells only arrives with a
            // payload. For example, with TotalCells 4 the first mark sets 3, and later marks give
            // 2, 1, then 0. At 0, LevelWon is sent with a FloatType BoxedValue holding the seconds
            // since CountDownFinished.
            if (!m_cellsToFill.HasValue)
              m_cellsToFill = payload.TotalCells-1;
            else if ((--m_cellsToFill) <=0)
              GameEvents.Send(EventTypes.eGameEvent.LevelWon,
                              new EventData.BoxedValue()
                              {
                                FloatValue = Time.time - m_startTime,
                                Type = EventData.eBoxedValueType.FloatType,
                              });
          }
          else
          {
            payload.ImageReference.CrossFadeColor(Color.white, 0.5f, true, false);
            m_clicked.Remove(payload.ImageReference);
            m_cellsToFill++;
          }

          break;
        }
      }
    }

    public void OnEventReceived(EventTypes.eCountdownScreenEvent flag)
    {
      switch (flag) {
        case EventTypes.eCountdownScreenEvent.CountDownFinished:
          m_clicked.Clear();
          m_cellsToFill = null;
          m_startTime = Time.time;
          break;
      }
    }
  }
}
