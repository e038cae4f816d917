using System.Collections.Generic;
using Spitfire;
using UnityEngine;

/// <summary>
/// The store's product configs (label, badge, offer) by SKU, from the client settings'
/// "ProductConfigs".
/// </summary>
public class ProductConfigManager : MonoBehaviour
{
    private const string ConfigsKey = "ProductConfigs";

    public bool HasConfig(string sku)
    {
        return GetConfig(sku) != null;
    }

    /// <summary>
    /// Null for a SKU without a config.
    /// </summary>
    public ProductConfig GetConfig(string sku)
    {
        ProductConfig config;
        Common.GetClientProperty(ConfigsKey, new Dictionary<string, ProductConfig>()).TryGetValue(sku, out config);
        return config;
    }
}
