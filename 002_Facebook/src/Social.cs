using System.Collections.Generic;
using Syreza;
using Fenlera;
using Spitfire;
using UnityEngine;

/// <summary>
/// Call these functions to provide common functionality like sharing a score and opening the Wordbrain page on the chosen platform
/// This additional layer of abstraction would make it easier to change platforms later on
/// </summary>
public class Social : SocialManager
{
    public override void OpenAppStorePage()
    {
        var environment = Environment.Instance;
        var url = string.Empty;
        // Amazon installs open the Amazon store scheme; everything else opens the market scheme.
        if (environment.AndroidInstalledFrom == AndroidStore.Amazon)
        {
            url = "amzn://apps/android?p=se.meldenix.wordbrain";
        }
        else
        {
            url = "market://details?id=se.meldenix.wordbrain";
        }
        Debug.Log("Opening url " + url);
        Application.OpenURL(url);
    }
    
    protected override List<string> GetFacebookPermissions()
    {
        // Only this permission is requested.
        return new List<string> {"publish_actions"};
    }
}
