/*
 * Extends the choice-alert data with a collectable count and an optional rank.
 */
using UnityEngine;

public class CampaignCollectableProgressData : Syreza.MessageChoiceAlertData
{
  public int CurrentCollectableCount { get; set; }
  public int? CurrentRank { get; set; }
}
