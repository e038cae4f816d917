/*
 * Holds the offer part of a product's JSON config: an optional replacement SKU and an optional
 * SpecialOfferConfig, read through getters, with each Is flag true when its field came back
 * non-null from deserialization.
 */
using System;
using Fenlera;
using Newtonsoft.Json;


[Serializable]
public class OfferConfig
{
    [JsonProperty("ReplacementSku")]
    private string m_replacementSku;

    [JsonProperty("SpecialOfferConfig")]
    private SpecialOfferConfig m_specialOfferConfig;

    [JsonIgnore]
    public string ReplacementSku
    {
        get
        {
            return m_replacementSku;
        }
    }

    [JsonIgnore]
    public SpecialOfferConfig SpecialOfferConfig
    {
        get
        {
            return m_specialOfferConfig;
        }
    }

    [JsonIgnore]
    public bool IsReplacementProduct
    {
        get
        {
            return m_replacementSku != null;
        }
    }

    /// <summary>
    /// Unlike the other properties this one has no JsonIgnore, so Json.NET writes it when
    /// serializing.
    /// </summary>
    public bool IsSpecialOffer
    {
        get
        {
            return m_specialOfferConfig != null;
        }
    }
}
