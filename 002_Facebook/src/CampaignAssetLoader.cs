using Fenlera;
using UnityEngine;

/// <summary>
/// Loads campaign assets from Resources, falling back to the "Default" folder.
/// </summary>
public class CampaignAssetLoader
{
    public static Sprite GetSprite(string spriteID)
    {
        Sprite sprite = GetObjectOfType<Sprite>(spriteID);
        return sprite;
    }

    public static Texture GetTexture(string textureID)
    {
        Texture texture = GetObjectOfType<Texture>(textureID);
        return texture;
    }

    public static ThemeModel GetTheme()
    {
        // Falls back to the manager's default theme when neither the campaign nor the Default
        // folder has "ColorTheme".
        ThemeModel theme = GetObjectOfType<ThemeModel>("ColorTheme");
        if (theme == null)
            return Singleton<CampaignManager>.Instance.DefaultTheme();

        return theme;
    }

    public static string GetLocalisedCampaignString(string key, bool upperCase = true)
    {
        string campaignKeyName = string.Format("{0}_{1}", CampaignManager.CampaignIdentifier, key);
        string localizedString = Singleton<Localization>.Instance.GetString(campaignKeyName);
        
        // A missing key is taken to come back unchanged; then "Default_" plus the key is used,
        // e.g. "Default_title".
        if (string.Equals(campaignKeyName, localizedString))
        {
            campaignKeyName = string.Format("Default_{0}", key);
            localizedString = Singleton<Localization>.Instance.GetString(campaignKeyName);
        }

        return (upperCase) ? localizedString.ToUpper() : localizedString;
    }

    private static string FilePathFor(string campaignID, string contentID)
    {
        // For example campaign "X" and content "logo" give "Campaigns/X/logo" in Resources.
        string path = string.Format("Campaigns/{0}/{1}", campaignID, contentID);
        return path;
    }

    private static T GetObjectOfType<T>(string contentID) where T : class
    {
        string path = FilePathFor(CampaignManager.CampaignIdentifier, contentID);
        T asset = Resources.Load(path, typeof(T)) as T;
        if (asset == null)
        {
            path = FilePathFor("Default", contentID);
            asset = Resources.Load(path, typeof(T)) as T;
        }
        // Warns only when both the campaign path and the Default path give nothing; null is then
        // returned.
        if (asset == null)
            Debug.LogWarning(string.Format("Failed to load asset for\ncontentID:{0}\nCampaignName:{1}",
                contentID, CampaignManager.CampaignIdentifier));
        return asset;
    }
}
