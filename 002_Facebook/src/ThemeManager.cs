/*
 * Picks the active theme from the ActiveTheme client property and keeps one matching
 * IAssignThemeEvent alive. Start applies the theme once and again whenever QueueExecutor reports a
 * RequestSettings request. ApplyTheme replaces the event only when the theme type changes: it
 * deactivates the old event before executing the new one, so repeated settings responses do not
 * respawn effects. The static currentLayoutType and suffix let ThemeImage and other readers see
 * the result.
 */
using UnityEngine;
using TorroVel;

/// <summary>
/// Names must equal the ActiveTheme strings exactly, including case, because matching compares the
/// ToString() output.
/// </summary>
public enum ThemeLayoutType
{
    None,
    Valentine,
    Easter,
    Christmas,
    Halloween
}

public class ThemeManager : MonoBehaviour
{
    // Methods Properties    
    IAssignThemeEvent currentThemeEvent = new NoThemeEvent();

    /// <summary>
    /// Static, so readers need no ThemeManager reference; it stays None until the first ApplyTheme.
    /// </summary>
    public static ThemeLayoutType currentLayoutType { get; private set; }

    /// <summary>
    /// A hyphen plus the theme name, for example "-Easter"; empty when no theme is active.
    /// </summary>
    public static string suffix = string.Empty;

    // Unity Methods ----------------------------------------
    void Start()
    {
        ApplyTheme();
        Spitfire.QueueExecutor.ListenToRequests((request, response) =>
        {
            ApplyTheme();

        }, typeof(RequestSettings));
    }

    ThemeLayoutType GetActiveThemeType()
    {
        // A missing property yields "None", which the loop skips, so it also gives None.
        string theme = Spitfire.Common.GetClientProperty("ActiveTheme", "None");
        if (string.IsNullOrEmpty(theme))
        {
            suffix = string.Empty;
            return ThemeLayoutType.None;
        }

        ThemeLayoutType type = ThemeLayoutType.None;
        // Reset before the loop, so an unrecognised name leaves suffix empty instead of keeping
        // the previous theme's value.
        suffix = string.Empty;
        // Example: ActiveTheme "Easter" gives Easter and suffix "-Easter"; "easter" in lowercase
        // matches nothing and gives None.
        foreach (ThemeLayoutType layoutType in System.Enum.GetValues(typeof(ThemeLayoutType)))
        {
            if (layoutType != ThemeLayoutType.None && layoutType.ToString() == theme)
            {
                type = layoutType;
                suffix = "-" + layoutType.ToString();
            }
        }

        return type; 
    }
    // Methods ----------------------------------------
    void ApplyTheme()
    {
        currentLayoutType = GetActiveThemeType();

        // Each case compares runtime types, so reapplying the same theme is a no-op and its
        // existing effects stay untouched.
        switch (currentLayoutType)
        {
            case ThemeLayoutType.Valentine:
                if (currentThemeEvent.GetType() != typeof(ValentineThemeEvent))
                {
                    currentThemeEvent.Deactivate();
                    currentThemeEvent = new ValentineThemeEvent();
                    currentThemeEvent.Execute();
                }
                break;
            case ThemeLayoutType.Easter:
                if (currentThemeEvent.GetType() != typeof(EasterThemeEvent))
                {
                    currentThemeEvent.Deactivate();
                    currentThemeEvent = new EasterThemeEvent();
                    currentThemeEvent.Execute();
                }
                break;
            case ThemeLayoutType.Christmas:
                if (currentThemeEvent.GetType() != typeof(ChristmasThemeEvent))
                {
                    currentThemeEvent.Deactivate();
                    currentThemeEvent = new ChristmasThemeEvent();
                    currentThemeEvent.Execute();
                }
                break;
            case ThemeLayoutType.Halloween:
                if (currentThemeEvent.GetType() != typeof(HalloweenThemeEvent))
                {
                    currentThemeEvent.Deactivate();
                    currentThemeEvent = new HalloweenThemeEvent();
                    currentThemeEvent.Execute();
                }
                break;
            default:
                if (currentThemeEvent.GetType() != typeof(NoThemeEvent))
                {
                    currentThemeEvent.Deactivate();
                    currentThemeEvent = new NoThemeEvent();
                    currentThemeEvent.Execute();
                }
                break;
        }

        Debug.Log(">>>>>>> Active Theme: " + currentLayoutType);
    }

    /// <summary>
    /// Forwards to whichever theme event is current; themes without particles ignore the call.
    /// </summary>
    public void MainParticlesEnabled(bool enabled)
    {
        currentThemeEvent.MainSceneParticlesEnabled(enabled);
    }
}
