using System;
using Newtonsoft.Json;

namespace Fenlera
{
    /// <summary>
    /// A whole number in a remote config, e.g. {"Value": 3}; reads as 0 when absent.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class IntConfig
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
