/*
 * Builds the JSON bodies for the game's server calls. SyrezaRequest holds every field any call may
 * send as protected, mostly nullable fields. Each subclass is bound to an endpoint by its API
 * attribute and exposes only the fields that call needs, through properties marked JsonIgnore. The
 * JSON therefore carries the field names, not the property names. Nullable fields left unset are
 * dropped from the body, while the three plain int fields are sent on every call.
 */
using Newtonsoft.Json;
using TorroVel;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The type argument names the class the reply is read as, and must derive from Response.
/// </summary>
public class SyrezaRequest<T> : Request<T> where T : Response
{
  /// <summary>
  /// Ignore drops a field from the JSON only while it is null, so each call sends just the values
  /// its properties have set.
  /// </summary>
  [JsonProperty("language", NullValueHandling = NullValueHandling.Ignore)]
  protected string m_language;

  [JsonProperty("chapter", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_chapter;

  [JsonProperty("packInChapter", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_packInChapter;

  [JsonProperty("levelInPack", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_levelInPack;

  [JsonProperty("numberOfLevels", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_numberOfLevels;

  [JsonProperty("hintsBalance", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_hintsBalance;

  [JsonProperty("hints", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_hints;

  [JsonProperty("stamps", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_stamps;

  [JsonProperty("duration", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_duration;

  [JsonProperty("puzzle", NullValueHandling = NullValueHandling.Ignore)]
  protected ServerPuzzleModel m_puzzle;

  [JsonProperty("puzzleId", NullValueHandling = NullValueHandling.Ignore)]
  protected string m_puzzleId;

  [JsonProperty("brainSize", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_brainSize;

  [JsonProperty("clientTime", NullValueHandling = NullValueHandling.Ignore)]
  protected long? m_clientTime;

  [JsonProperty("usedHintsPerWord", NullValueHandling = NullValueHandling.Ignore)]
  protected string m_usedHintsPerWord;

  [JsonProperty("details", NullValueHandling = NullValueHandling.Ignore)]
  protected string m_details;

  [JsonProperty("userState", NullValueHandling = NullValueHandling.Ignore)]
  protected ServerUserStateModel m_userState;

  /// <summary>
  /// In the shown code, only SyncUserStateRequest.SyncSourceUserId reads and writes this field.
  /// </summary>
  [JsonProperty("syncSourceUserId", NullValueHandling = NullValueHandling.Ignore)]
  protected long? _syncSourceUserId;

  [JsonProperty("ranking", NullValueHandling = NullValueHandling.Ignore)]
  protected int? m_ranking;

  [JsonProperty("difficulty", NullValueHandling = NullValueHandling.Ignore)]
  protected float? m_difficulty;

  [JsonProperty("levelHash", NullValueHandling = NullValueHandling.Ignore)]
  protected string m_levelHash;

  [JsonProperty("namespace", NullValueHandling = NullValueHandling.Ignore)]
  protected string m_namespace;

  /// <summary>
  /// Unlike the fields above, this is a plain int, so it is never null and Ignore has no effect.
  /// boardSize, numWords and numWrongSwipes are therefore sent, as 0 unless set, with every request
  /// deriving from this class, StateRequest included.
  /// </summary>
  [JsonProperty("boardSize", NullValueHandling = NullValueHandling.Ignore)]
  protected int m_boardSize;

  [JsonProperty("numWords", NullValueHandling = NullValueHandling.Ignore)]
  protected int m_numWords;

  [JsonProperty("numWrongSwipes", NullValueHandling = NullValueHandling.Ignore)]
  protected int m_numWrongSwipes;

}

/// <summary>
/// Adds no fields of its own; of this class's fields, only the three plain ints reach its body,
/// each as 0.
/// </summary>
[API("game/syreza/state", description = "Read users state. I.e. which pack/level he is on. (for a language) as well as used hints on various levels.")]
public class StateRequest : SyrezaRequest<StateResponse>
{
}

/// <summary>
/// Reports that a level has started; Pack, LevelInPack, HintsBalance and Language map onto the
/// shared fields packInChapter, levelInPack, hintsBalance and language.
/// </summary>
[API("game/syreza/levelStarted", description = "pack, level, hintsBalance", persisted = true)]
public class LevelStartedRequest : SyrezaRequest<LevelStartedResponse>
{
  /// <summary>
  /// Pack is stored in packInChapter. Reading it while unset gives 0, but that 0 is not sent,
  /// because the field stays null until the setter runs; after Pack = 0 the body holds
  /// "packInChapter": 0.
  /// </summary>
  [JsonIgnore]
  public int Pack
  {
    get
    {
      return m_packInChapter == null ? 0 : (int) m_packInChapter;
    }
    set
    {
      m_packInChapter = value;
    }
  }

  [JsonIgnore]
  public int LevelInPack
  {
    get
    {
      return m_levelInPack == null ? 0 : (int) m_levelInPack;
    }
    set
    {
      m_levelInPack = value;
    }
  }

  [JsonIgnore]
  public int HintsBalance
  {
    get
    {
      return m_hintsBalance == null ? 0 : (int) m_hintsBalance;
    }
    set 
    {
      m_hintsBalance = value;
    }
  }

  [JsonIgnore]
  public string Language
  {
    get
    {
      return m_language;
    }
    set
    {
      m_language = value;
    }
  }
}

/// <summary>
/// Reports a finished level with its stats. Every setter call makes its field appear in the JSON,
/// even when the value is 0, while properties never set stay out of the body.
/// </summary>
[API("game/syreza/levelCompleted", description = "pack, level, hintsUsed, hintsBalance", persisted = true)]
public class LevelCompletedRequest : SyrezaRequest<LevelCompletedResponse>
{
  [JsonIgnore]
  public int Pack
  {
    get
    {
      return m_packInChapter == null ? 0 : (int) m_packInChapter;
    }
    set
    {
      m_packInChapter = value;
    }
  }

  [JsonIgnore]
  public int LevelInPack
  {
    get
    {
      return m_levelInPack == null ? 0 : (int) m_levelInPack;
    }
    set
    {
      m_levelInPack = value;
    }
  }

  /// <summary>
  /// Hints goes out under the hints key, separate from hintsBalance below.
  /// </summary>
  [JsonIgnore]
  public int Hints
  {
    get
    {
      return m_hints == null ? 0 : (int) m_hints;
    }
    set
    {
      m_hints = value;
    }
  }

  [JsonIgnore]
  public int HintsBalance
  {
    get
    {
      return m_hintsBalance == null ? 0 : (int) m_hintsBalance;
    }
    set
    {
      m_hintsBalance = value;
    }
  }

  [JsonIgnore]
  public string Language
  {
    get
    {
      return m_language;
    }
    set
    {
      m_language = value;
    }
  }

  [JsonIgnore]
  public int Duration
  {
    get
    {
      return m_duration == null ? 0 : (int) m_duration;
    }
    set
    {
      m_duration = value;
    }
  }

  [JsonIgnore]
  public int BrainSize
  {
    get
    {
      return m_brainSize == null ? 0 : (int) m_brainSize;
    }
    set
    {
      m_brainSize = value;
    }
  }

  [JsonIgnore]
  public int Ranking
  {
    get
    {
      return m_ranking == null ? 0 : (int) m_ranking;
    }
    set
    {
      m_ranking = value;
    }
  }

  /// <summary>
  /// Same null-to-default rule for a float: an unset difficulty reads back as 0f.
  /// </summary>
  [JsonIgnore]
  public float Difficulty
  {
    get
    {
      return m_difficulty == null ? 0f : (float) m_difficulty;
    }
    set
    {
      m_difficulty = value;
    }
  }

  /// <summary>
  /// LevelHash and Namespace are plain strings, so they are omitted while null and sent as is once
  /// set.
  /// </summary>
  [JsonIgnore]
  public string LevelHash
  {
    get
    {
      return m_levelHash;
    }
    set
    {
      m_levelHash = value;
    }
  }

  [JsonIgnore]
  public string Namespace
  {
    get
    {
      return m_namespace;
    }
    set
    {
      m_namespace = value;
    }
  }

  /// <summary>
  /// BoardSize, NumWords and NumWrongSwipes write the plain int fields, which are sent whether or
  /// not they were set.
  /// </summary>
  [JsonIgnore]
  public int BoardSize
  {
    get
    {
      return m_boardSize;
    }
    set
    {
      m_boardSize = value;
    }
  }
  [JsonIgnore]
  public int NumWords
  {
    get
    {
      return m_numWords;
    }
    set
    {
      m_numWords = value;
    }
  }
  [JsonIgnore]
  public int NumWrongSwipes
  {
    get
    {
      return m_numWrongSwipes;
    }
    set
    {
      m_numWrongSwipes = value;
    }
  }
}

/// <summary>
/// Sends only a language of its own, alongside the plain int fields at 0.
/// </summary>
[API("game/syreza/readDynamicLevelDatabase", description = "language", persisted = false)]
public class ReadDynamicLevelsRequest : SyrezaRequest<ReadDynamicLevelsResponse>
{
  [JsonIgnore]
  public string Language
  {
    get
    {
      return m_language;
    }
    set
    {
      m_language = value;
    }
  }
}

/// <summary>
/// Pack goes out as packInChapter and NumberOfLevels as numberOfLevels, next to the language.
/// </summary>
[API("game/syreza/readLevelStats", description = "Get solved by for all levels in 'pack'", persisted = false)]
public class ReadLevelStatsRequest : SyrezaRequest<ReadLevelStatsResponse>
{
  [JsonIgnore]
  public string Language
  {
    get
    {
      return m_language;
    }
    set
    {
      m_language = value;
    }
  }

  [JsonIgnore]
  public int Pack
  {
    get
    {
      return m_packInChapter == null ? 0 : (int) m_packInChapter;
    }
    set
    {
      m_packInChapter = value;
    }
  }

  [JsonIgnore]
  public int NumberOfLevels
  {
    get
    {
      return m_numberOfLevels == null ? 0 : (int) m_numberOfLevels;
    }
    set
    {
      m_numberOfLevels = value;
    }
  }
}

/// <summary>
/// Reports hint use on a level; UsedHintsPerWord is a string that is sent exactly as given.
/// </summary>
[API("game/syreza/useHint", description = "Report that user have used a hint on a level.", persisted = true)]
public class UseHintRequest : SyrezaRequest<UseHintResponse>
{
  [JsonIgnore]
  public int Hints
  {
    get
    {
      return m_hints == null ? 0 : (int) m_hints;
    }
    set
    {
      m_hints = value;
    }
  }
  
  [JsonIgnore]
  public int Pack
  {
    get
    {
      return m_packInChapter == null ? 0 : (int) m_packInChapter;
    }
    set
    {
      m_packInChapter = value;
    }
  }

  [JsonIgnore]
  public int LevelInPack
  {
    get
    {
      return m_levelInPack == null ? 0 : (int) m_levelInPack;
    }
    set
    {
      m_levelInPack = value;
    }
  }

  [JsonIgnore]
  public string Language
  {
    get
    {
      return m_language;
    }
    set
    {
      m_language = value;
    }
  }

  [JsonIgnore]
  public string UsedHintsPerWord
  {
    get
    {
      return m_usedHintsPerWord;
    }
    set
    {
      m_usedHintsPerWord = value;
    }
  }
}

/// <summary>
/// Sends a hint count under the hints key, with a details string.
/// </summary>
[API("game/syreza/depositHints", description = "Called to give away some hints.", persisted = true)]
public class DepositHintsRequest : SyrezaRequest<DepositHintsResponse>
{
  [JsonIgnore]
  public int Hints
  {
    get
    {
      return m_hints == null ? 0 : (int) m_hints;
    }
    set
    {
      m_hints = value;
    }
  }

  [JsonIgnore]
  public string Details
  {
    get
    {
      return m_details;
    }
    set
    {
      m_details = value;
    }
  }

  /// <summary>
  /// Named string values declared on the request; as static fields, Newtonsoft leaves them out of
  /// the JSON body.
  /// </summary>
  public static string INIT = "init";
  public static string PACK_COMPLETE = "pack";
  public static string PACK_COMPLETE_SHARE = "packCompleteShare";
  public static string TWITTER_SHARE = "twitter";
  public static string FACEBOOK_SHARE = "facebook";
  public static string RATE_APP = "rate";
  public static string CROSS_PROMO_COMPLETE = "crossPromotion";
  public static string SHAKE_IN_ANGER = "shake";
  public static string GENERIC_SHARE = "genericShare";
  public static string SHARE_THE_LOVE = "shareTheLove";
  public static string TEST = "test";
  public static string STAMPS_CONVERTION = "stampsConvertion";
}

/// <summary>
/// Sends a whole ServerPuzzleModel under the puzzle key; a null puzzle leaves the key out.
/// </summary>
[API("game/syreza/createPuzzle", description = "Create a new puzzle", persisted = false)]
public class CreatePuzzleRequest : SyrezaRequest<CreatePuzzleResponse>
{
  [JsonIgnore]
  public ServerPuzzleModel Puzzle
  {
    get
    {
      return m_puzzle;
    }
    set
    {
      m_puzzle = value;
    }
  }
}

/// <summary>
/// Sends just a puzzleId string; left null, the key is omitted.
/// </summary>
[API("game/syreza/readPuzzle", description = "Get a puzzle", persisted = false)]
public class ReadPuzzleRequest : SyrezaRequest<ReadPuzzleResponse>
{
  [JsonIgnore]
  public string PuzzleId
  {
    get
    {
      return m_puzzleId;
    }
    set
    {
      m_puzzleId = value;
    }
  }
}
