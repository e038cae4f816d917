/*
 * Payload for ClickedCell: the entered cell's Image and the board's total cell count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alexandria.GameGlue
{
  public class GameScreenDataExample :EventData
  {
    public Image ImageReference;
    public int TotalCells;
  }
}
