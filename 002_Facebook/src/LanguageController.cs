/*
 * Shows the current localization language's flag by loading the sprite at Sprites/flags/ plus the
 * language value from Resources. It refreshes on enable and after FlagItem's flight, when the
 * language is set first so SetFlag reads the new value.
 */
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Fenlera;

public class LanguageController : MonoBehaviour
{
    [SerializeField] Image flag;

    void Awake()
    {
        
    }

    void OnEnable()
    {
        SetFlag();
    }

    public void SetFlag()
    {
        string flagName = Singleton<Localization>.Instance.language.value;

        var resourcePath = "Sprites/flags/";
        var flagSprite = Resources.Load<Sprite>(resourcePath + flagName);

        flag.sprite = flagSprite;    
    }
        
    public void FlagAnimationDone(string locale)
    {
        Singleton<Localization>.Instance.SetLanguage(locale);

        SetFlag();
    }
}
