/*
 * One named set of ad timing and impression limits, deserialized from JSON and referred to by a
 * placement's intervalId.
 */
using System;
using Newtonsoft.Json;


namespace ObvoTec
{
  [Serializable]
  public class AdIntervalConfiguration
  {
    public string id;
    public int timeDelay;
    public int tickDelay;
    public int maxImpressions;
    public int sessionTickDelay;
    public int totalTickDelay;

    public AdIntervalConfiguration()
    {
    }
  }
}
