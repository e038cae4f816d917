using System;
using Newtonsoft.Json;

namespace Fenlera
{
    /// <summary>
    /// A badge from the client settings: a literal label or a string key, an image by name or URL
    /// and a background colour as hex ("#FF4D99").
    /// </summary>
    [Serializable]
    public class BadgeConfig
    {
        [JsonProperty("Label")]
        private string m_label;

        [JsonProperty("LabelKey")]
        private string m_labelKey;

        [JsonProperty("Image")]
        private string m_image;

        [JsonProperty("ImageUrl")]
        private string m_imageUrl;

        [JsonProperty("BackgroundColor")]
        private string m_backgroundColor;

        [JsonIgnore]
        public string Label
        {
            get { return m_label; }
        }

        [JsonIgnore]
        public string LabelKey
        {
            get { return m_labelKey; }
        }

        [JsonIgnore]
        public string Image
        {
            get { return m_image; }
        }

        [JsonIgnore]
        public string ImageUrl
        {
            get { return m_imageUrl; }
        }

        [JsonIgnore]
        public string BackgroundColor
        {
            get { return m_backgroundColor; }
        }
    }
}
