/*
 * Two persisted calls for stamps: a deposit, and a conversion to hints. They derive from Request
 * directly, not from SyrezaRequest, so Newtonsoft sends each public property under its own
 * lowercase name, and the reply is read as SyrezaResponse.
 */
using Newtonsoft.Json;
using TorroVel;

[API("game/syreza/stampsDeposit", description = "Called to give away some stamps.", persisted = true)]
public class StampDepositRequest : Request<SyrezaResponse>
{
  public string language { get; set; }
  public int pack { get; set; }
  public int levelInPack { get; set; }
  public int stamps { get; set; }
  public string details { get; set; }
}

[API("game/syreza/stampsConvert", description = "Called to convert stamps to hints.", persisted = true)]
public class StampConvertRequest : Request<SyrezaResponse>
{
  public string language { get; set; }
  public int stamps { get; set; }
  public int hints { get; set; }
}
