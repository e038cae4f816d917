/*
 * Exposes the base response's dailyBoards payload through read-only properties.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TorroVel;

[JsonObject(MemberSerialization.OptIn)]
public class DailyBoardsResponse : SyrezaResponse
{
  /// <summary>
  /// Every getter reads through m_dailyBoards, so each one throws NullReferenceException when the
  /// reply had no dailyBoards key.
  /// </summary>
  public string Language
  {
    get
    {
      return m_dailyBoards.Language;
    }
  }
  
  public int Day
  {
    get
    {
      return m_dailyBoards.Day;
    }
  }

  public List<ServerBoardModel> Boards
  {
    get
    {
      return m_dailyBoards.Boards;
    }
  }
  
  public List<int> HintsGivenByStamps
  {
    get
    {
      return m_dailyBoards.HintsGivenByStamps;
    }
  }
  
  public List<int> StampsGivenByLevel
  {
    get
    {
      return m_dailyBoards.StampsGivenByLevel;
    }
  }
}
