/*
 * Describes one network to start: its name, whether to start it, and extra data by key.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace ObvoTec
{
  public class StartupNetworkConfiguration
  {
    string name;
    bool shouldStart;
    IDictionary<string, object> data;

    public StartupNetworkConfiguration()
    {
    }
  }
}
