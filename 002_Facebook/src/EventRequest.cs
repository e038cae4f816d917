using Newtonsoft.Json;
using System.Collections.Generic;
using TorroVel;

/// <summary>
/// Does not derive from SyrezaRequest, so only header and events are sent.
/// </summary>
[API("game/syreza/events", description = "Register gui events. [GuiStartup, GuiShown, GuiInteraction, GuiLeft, GuiError]", persisted = true)]
public class EventRequest : Request<EventResponse>
{
  [JsonProperty("header")]
  public string Header;

  [JsonProperty("events")]
  public List<string> Events;
}
