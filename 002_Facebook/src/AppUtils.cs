using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Facts about the device the game runs on.
/// </summary>
public static class AppUtils
{
    private const string DeviceIdKey = "AppUtils_DeviceId";

    public static RuntimePlatform Platform
    {
        get { return Application.platform; }
    }

    /// <summary>
    /// The device's locale in the form "en_US".
    /// </summary>
    public static string GetPhoneLocale()
    {
        return CultureInfo.CurrentCulture.Name.Replace('-', '_');
    }

    /// <summary>
    /// An id made on the first call and kept for this device.
    /// </summary>
    public static string GetDeviceId()
    {
        if (!PlayerPrefs.HasKey(DeviceIdKey))
        {
            PlayerPrefs.SetString(DeviceIdKey, Guid.NewGuid().ToString("N"));
        }
        return PlayerPrefs.GetString(DeviceIdKey);
    }

    /// <summary>
    /// A browser has no advertising id.
    /// </summary>
    public static string GetAdvertisingIdentifier()
    {
        return string.Empty;
    }

    /// <summary>
    /// Whether another app could be opened; a browser game opens none.
    /// </summary>
    public static bool OpenApp(string appId)
    {
        return false;
    }
}
