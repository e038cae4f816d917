/*
 * One ad placement: its name, its ad unit id and the id of its interval settings.
 */
using System;
using Newtonsoft.Json;


namespace ObvoTec
{
  [Serializable]
  public class AdPlacementConfiguration
  {
    public string name;
    public string adUnitId;
    public string intervalId;

    public AdPlacementConfiguration()
    {
    }
  }
}
