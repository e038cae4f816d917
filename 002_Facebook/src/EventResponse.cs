/*
 * Holds the serverTime and status the server returns for an event request, and exposes both
 * read-only.
 */
using Newtonsoft.Json;
using TorroVel;

[JsonObject(MemberSerialization.OptIn)]
public class EventResponse : SyrezaResponse
{
  [JsonProperty("serverTime")]
  protected long m_serverTime;

  [JsonProperty("status")]
  protected string m_status;

  public long ServerTime
  {
    get
    {
      return m_serverTime;
    }
  }

  public string Status
  {
    get
    {
      return m_status;
    }
  }
}
