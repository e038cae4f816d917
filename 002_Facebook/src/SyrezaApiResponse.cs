/*
 * Reads server replies. SyrezaResponse uses OptIn and declares, as protected fields named by
 * JsonProperty, every payload any reply may carry. Each subclass exposes only the payloads its
 * call returns, as read-only properties; these carry no JsonProperty, so they are not serialized.
 * Keys absent from a reply leave their field null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TorroVel;

/// <summary>
/// Closes the generic SingleOrArrayConverter over int, and below over ServerBoardModel; neither
/// adds members.
/// </summary>
public class IntegerSingleOrArrayConverter : SingleOrArrayConverter<int>
{
}
public class ServerDailyBoardSingleOrArrayConverter : SingleOrArrayConverter<ServerBoardModel>
{
}

[JsonObject(MemberSerialization.OptIn)]
public class SyrezaResponse : Response
{
  [JsonProperty("state")]
  protected ServerUserStateModel m_state;

  [JsonProperty("levelStats")]
  protected List<ServerLevelStatsModel> m_levelStats;

  [JsonProperty("puzzle")]
  protected ServerPuzzleModel m_puzzle;

  [JsonProperty("hintWallet")]
  protected CommerceWallet m_hintWallet;

  [JsonProperty("stampWallet")]
  protected CommerceWallet m_stampWallet;

  [JsonProperty("dailyBoards")]
  protected ServerDailyBoardModel m_dailyBoards;

  [JsonProperty("dynamicLevelSet")]
  protected ServerDynamicLevelSetModel m_dynamicLevelSet;
}

[JsonObject(MemberSerialization.OptIn)]
public class StateResponse : SyrezaResponse
{
  public ServerUserStateModel State
  {
    get
    {
      return m_state;
    }
  }
}

/// <summary>
/// Unlike its siblings, this class also carries the Serializable attribute.
/// </summary>
[System.Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class LevelStartedResponse : SyrezaResponse
{
  public ServerUserStateModel State
  {
    get
    {
      return m_state;
    }
  }
}

[JsonObject(MemberSerialization.OptIn)]
public class LevelCompletedResponse : SyrezaResponse
{
  public ServerUserStateModel State
  {
    get
    {
      return m_state;
    }
  }
}

[JsonObject(MemberSerialization.OptIn)]
public class ReadLevelStatsResponse : SyrezaResponse
{
  public List<ServerLevelStatsModel> LevelStats
  {
    get
    {
      return m_levelStats;
    }
  }
}

[JsonObject(MemberSerialization.OptIn)]
public class ReadDynamicLevelsResponse : SyrezaResponse
{
  public ServerDynamicLevelSetModel DynamicLevelSet
  {
    get
    {
      return m_dynamicLevelSet;
    }
  }
}

/// <summary>
/// UseHintResponse and DepositHintsResponse both return the user state and the hint wallet.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class UseHintResponse : SyrezaResponse
{
  public ServerUserStateModel State
  {
    get
    {
      return m_state;
    }
  }

  public CommerceWallet HintWallet
  {
    get
    {
      return m_hintWallet;
    }
  }
}

[JsonObject(MemberSerialization.OptIn)]
public class DepositHintsResponse : SyrezaResponse
{
  public ServerUserStateModel State
  {
    get
    {
      return m_state;
    }
  }

  public CommerceWallet HintWallet
  {
    get
    {
      return m_hintWallet;
    }
  }

}

[JsonObject(MemberSerialization.OptIn)]
public class CreatePuzzleResponse : SyrezaResponse
{
  public ServerPuzzleModel Puzzle
  {
    get
    {
      return m_puzzle;
    }
  }
}

[JsonObject(MemberSerialization.OptIn)]
public class ReadPuzzleResponse : SyrezaResponse
{
  public ServerPuzzleModel Puzzle
  {
    get
    {
      return m_puzzle;
    }
  }
}
