/*
 * Defines the JSON data shapes for the game's server calls: each request class pairs, through
 * Request<T>, with the response type it expects, and its API attribute gives the endpoint path, a
 * description and, on most, a persisted flag. Request properties carry the call's arguments, such
 * as pack, level in pack, language and hint counts, while response classes carry parsed results
 * such as ServerState, a Puzzle or solved-by lists. Newtonsoft.Json attributes route some list
 * properties through converters. A JSONBinaryTag enum in the SimpleJSON namespace closes the file.
 */
using System;
using System.Collections.Generic;
using TorroVel;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// No properties are sent; the only payload comes back in UserStateResponse.state.
/// </summary>
[API("game/genius/state", description="Read users state. I.e. which pack/level he is on. (for a language) as well as used hints on various levels.")]
public class ReadStateRequest : Request<UserStateResponse>
{
    public ReadStateRequest() : base() {
    }
}

[API("game/genius/weekly", description="Update the progress of the weekly challanges.", persisted=true)]
public class UpdateUserWeeklyProgessRequest : Request<GeniusResponse> {
  public UpdateUserWeeklyProgessRequest() : base() {
  }

  public WeeklyProgress weekly  { get; set; }
}

/// <summary>
/// Unlike the other requests here, this endpoint sits under the game/syreza path and answers with
/// SyrezaResponse.
/// </summary>
[API("game/syreza/useHint", description="Called to indicate that a hint has been used.",  persisted=true)]
public class UseHintsRequest : Request<SyrezaResponse> {
  public UseHintsRequest() : base() {
  }

  public int hints { get; set; }
  public string details { get; set; }
  public int packInChapter { get; set; }
  public int levelInPack { get; set; }
  public string language { get; set; }
  /// <summary>
  /// Per-word hint usage travels as a single string, not as a list.
  /// </summary>
  public string usedHintsPerWord { get; set; }
}

[API("game/genius/levelStarted", description = "pack, level, hintsBalance", persisted = true)]
public class LevelStartEventRequest : Request<GeniusResponse> {

  public LevelStartEventRequest() : base() {
  }

  public int pack { get; set; }
  public int levelInPack { get; set; }
  public int hintsBalance { get; set; }
  public string language { get; set; }

}

[API("game/genius/levelCompleted", description = "pack, level, hintsUsed, hintsBalance", persisted = true)]
public class LevelCompletedEventRequest : Request<GeniusResponse> {

  public LevelCompletedEventRequest() : base() {
  }

  public int pack { get; set; }
  public int levelInPack { get; set; }
  public int hintsUsed { get; set; }
  public int hintsBalance { get; set; }
  public string language { get; set; }
  public int duration { get; set; }

}

[API("game/genius/levelSolvedBy", description="Get solved by for all levels in 'pack'", persisted=false)]
public class LevelSolvedByRequest : Request<LevelSolvedByResponse> {

  public LevelSolvedByRequest() : base() {
  }
  public string language { get; set; }
  public int pack { get; set; }
  /// <summary>
  /// Sent together with pack and language; the answer comes back as
  /// LevelSolvedByResponse.levelSolvedBy, a list of ints.
  /// </summary>
  public int numberOfLevels { get; set; }
}

[API("game/genius/getPuzzle", description="Get a puzzle", persisted=false)]
public class GetPuzzleRequest : Request<GetPuzzleResponse> {

  public GetPuzzleRequest() : base() {
  }

  public string puzzleId { get; set; }
}

/// <summary>
/// Named subclasses of the generic SingleOrArrayConverter, one per element type, with no members of
/// their own.
/// </summary>
public class ServerWeeklySingleOrArrayConverter : SingleOrArrayConverter<WeeklyProgress> { }
public class ServerUsedHintSingleOrArrayConverter : SingleOrArrayConverter<ServerUsedHint> { }
public class DailyBoardSingleOrArrayConverter: SingleOrArrayConverter<DailyBoard> { }

public class GeniusResponse : Response {
  public GeniusResponse() : base() {

  }
}

public class UserStateResponse : Response {
  public UserStateResponse() : base() {

  }

  public ServerState state { get; set; }
}

/// <summary>
/// Used both as the body of UpdateUserWeeklyProgessRequest and as the element type of
/// ServerWeeklySingleOrArrayConverter.
/// </summary>
public class WeeklyProgress {
  public WeeklyProgress() {
  }

  public string language { get; set; }
  public int week { get; set; }
  public int currentLevelInWeek { get; set; }
}

public class ServerUsedHint {

  /// <summary>
  /// A public field rather than a property; Newtonsoft.Json serializes public fields by default, so
  /// it travels with the other members.
  /// </summary>
  public string language;

  public ServerUsedHint() {
  }

  public int pack { get; set; }
  public int levelInPack { get; set; }
  public string usedHints { get; set; }
}

public class LevelSolvedByResponse : Response {
  public LevelSolvedByResponse() : base() {

  }

  public string language { get; set; }
  public int pack { get; set; }

  /// <summary>
  /// Read through IntegerSingleOrArrayConverter instead of Newtonsoft.Json's default list handling.
  /// </summary>
  [JsonConverter(typeof(IntegerSingleOrArrayConverter))]
  public List<int> levelSolvedBy { get; set; }
}

/// <summary>
/// Derives from GeniusResponse rather than Response directly, so it can be handled wherever a
/// GeniusResponse is expected.
/// </summary>
public class GetPuzzleResponse : GeniusResponse {
  public GetPuzzleResponse() : base() {

  }

  public Puzzle puzzle { get; set; }
}

public class Puzzle {
  public Puzzle() {

  }

  public long createdByUserId { get; set; }
  public string lang { get; set; }
  public string puzzleId { get; set; }
  public string board { get; set; }
  [JsonConverter(typeof(SingleOrArrayConverter<string>))]
  public List<string> words { get; set; }
  public string size { get; set; }
  public string name { get; set; }
  public string creator { get; set; }
  public string created { get; set; }

  /// <summary>
  /// created and words must be non-null because both are dereferenced, while null in the other
  /// fields concatenates as empty; for example, words ["CAT","DOG"] is written as words='CAT,DOG'.
  /// </summary>
  public override string ToString() {
    return "[puzzleId='" + puzzleId + "' name='" + name + "' creator='" + creator + "' created='" + created.ToString() +"' lang='" + lang + "' size='" + size
           + "' board='" + board + "' words='" + string.Join(",", words.ToArray()) + "']";
  }
}

public class DailyBoard {
  public DailyBoard() {
  }

  public string board {get; set;}

  [JsonConverter(typeof(SingleOrArrayConverter<string>))]
  public List<string> words { get; set; }
}

namespace SimpleJSON {
  /// <summary>
  /// Explicit values fix each tag's number regardless of member order, and no member equals 0, so
  /// default(JSONBinaryTag) matches none of them.
  /// </summary>
  public enum JSONBinaryTag
  {
    Array         = 1,
    Class         = 2,
    Value         = 3,
    IntValue      = 4,
    DoubleValue   = 5,
    BoolValue     = 6,
    FloatValue    = 7,
  }
}
