/*
 * Swaps an Image's sprite for the active theme's variant each time the object is enabled, and puts
 * the unthemed sprite back when no theme is active. It reads ThemeManager.currentLayoutType and
 * loads that theme's LayoutConfig from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ThemeImage : MonoBehaviour {

    /// <summary>
    /// The sprite seen before the first swap; later name matches and the restore use it, so they
    /// always start from the unthemed name.
    /// </summary>
    private Sprite originalSprite;

    void OnEnable()
    {
        ApplyTheme();
    }

    void ApplyTheme()
    {
        GameObject theManager = GameObject.Find("ThemeManager");
        if (theManager != null)
        {
            if (ThemeManager.currentLayoutType != ThemeLayoutType.None)
            {
                Image image = GetComponent<Image>();
                // The path is the theme name under the folder, for example
                // ConfigurationFiles/Themes/Easter.
                LayoutConfig config = Resources.Load("ConfigurationFiles/Themes/" + ThemeManager.currentLayoutType.ToString()) as LayoutConfig;

                foreach (Sprite sprite in config.sprites)
                {
                    // A variant name is the unthemed sprite name plus the theme name with no
                    // separator: "Button" under Christmas must be "ButtonChristmas" in the config.
                    if (sprite.name == (originalSprite != null ? originalSprite : image.sprite).name + ThemeManager.currentLayoutType.ToString())
                    {
                        if (originalSprite == null)
                            originalSprite = image.sprite;

                        image.sprite = sprite;
                        break;
                    }
                }
            }
            else if (originalSprite != null)
            {
                Image image = GetComponent<Image>();
                image.sprite = originalSprite;
            }
        }
    }
}
