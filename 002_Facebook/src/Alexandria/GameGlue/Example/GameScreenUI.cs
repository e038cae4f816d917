/*
 * Wires the game screen to events. The quit button sends ExitClicked. Each Image under the board,
 * inactive ones included, gets an EventTrigger that sends ClickedCell with that image and
 * m_totalSquares when the pointer enters it, without needing a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Alexandria.GameGlue.Example
{
  public class GameScreenUI : MonoBehaviour
  {
    [SerializeField]
    private GameObject m_gameBoard;
    [SerializeField]
    private Button m_quitButton;

    [SerializeField] private int m_totalSquares;

    private void Awake()
    {
      m_quitButton.onClick.AddListener(GameEvents.FireEventAction(EventTypes.eGameScreenEvent.ExitClicked));
      foreach (Image image in m_gameBoard.GetComponentsInChildren<Image>(true))
      {
        // A per-iteration local keeps each listener bound to its own image.
        Image currentImage = image;
        EventTrigger trigger = currentImage.gameObject.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerEnter;
        entry.callback.AddListener((arg0) =>
        {
          GameEvents.Send(EventTypes.eGameScreenEvent.ClickedCell, new GameScreenDataExample()
          {
            ImageReference = currentImage, TotalCells = m_totalSquares
          });
        });
        trigger.triggers.Add(entry);
      }
    }
  }
}
