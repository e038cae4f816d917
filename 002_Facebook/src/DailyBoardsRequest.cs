/*
 * Requests the daily boards for a language and client time; marked as not persisted.
 */
using Newtonsoft.Json;
using TorroVel;
using UnityEngine;

[API("game/syreza/getDailyBoards", description = "Get daily boards", persisted = false)]
public class DailyBoardsRequest : Request<DailyBoardsResponse>
{
  
    public string language { get; set; }
    public long clientTime { get; set; }
}
