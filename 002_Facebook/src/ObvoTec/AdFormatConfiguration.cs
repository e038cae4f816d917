/*
 * Settings for one ad format: its placements and the intervals they refer to by id. The Has
 * properties treat null and empty arrays alike.
 */
using Newtonsoft.Json;

using System;

namespace ObvoTec
{
  [Serializable]
  public class AdFormatConfiguration
  {
    public AdPlacementConfiguration[] placements;
    public AdIntervalConfiguration[] intervals;

    public AdFormatConfiguration()
    {

    }

    public bool HasPlacements
    {
      get { return placements != null && placements.Length > 0; }
    }

    public bool HasIntervals
    {
      get { return intervals != null && intervals.Length > 0; }
    }
  }
}
