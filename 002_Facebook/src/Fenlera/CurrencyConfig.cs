using System;
using Newtonsoft.Json;

namespace Fenlera
{
    /// <summary>
    /// An amount of the game's currency (hints) in a remote config, e.g. {"Value": 5}.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class CurrencyConfig
    {
        [JsonProperty("Value")]
        private int m_value;

        [JsonIgnore]
        public int Value
        {
            get { return m_value; }
        }
    }
}
