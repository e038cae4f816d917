using Fenlera;
using JalveLix;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A utility class for Terms of Service and Terms of Data, that shows correct text and opens the respective part of SelnoDex when clicking.
/// </summary>
[RequireComponent(typeof(Button))]
public class TermsAndDataButton : MonoBehaviour
{
    private enum PrivacyView
    {
        TermsOfService,
        DataManagement
    }

    [SerializeField] private PrivacyView _privacyView;

    [SerializeField] Text _buttonText;

    private Button _button;
    /// <summary>
    /// Set only when this button opened a help-center view, so shared static events from other
    /// buttons are ignored.
    /// </summary>
    private bool _openedSelnoDex;

    /// <summary>
    /// Refreshes on every enable, since a language change while disabled misses the event.
    /// </summary>
    private void OnEnable()
    {
        SetTexts();
    }

    void Start()
    {
        // Cache button component.
        _button = GetComponent<Button>();

        // Add click listeners for button.
        _button.onClick.AddListener(OnButtonClick);

        // Update text when language is changed in-game.
        Singleton<Localization>.Instance.LocalizationChanged += OnGameLanguageChanged;
        
        // Static event; removed again in OnDestroy, as is the language listener.
        SelnoDex.OnInteraction += OnSelnoDexInteraction;
    }

    private void OnDestroy()
    {
        // Localization may be gone already when the scene closes (it then drops its listeners);
        // Instance would make a new one.
        var localization = FindObjectOfType<Localization>();
        if (localization != null)
        {
            localization.LocalizationChanged -= OnGameLanguageChanged;
        }

        SelnoDex.OnInteraction -= OnSelnoDexInteraction;
    }

    private void OnGameLanguageChanged(Language language)
    {
        // Update text when game language is changed.
        SetTexts();
    }

    private void OnSelnoDexInteraction(object sender, SelnoDexEventArgs args)
    {
        if (_openedSelnoDex)
        {
            VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, args.Screen, args.Element, args.Value);
            
            // Close ends tracking; events before it are logged, the close event included.
            if (args.Type == SelnoDexEventType.SelnoDexClose)
            {
                _openedSelnoDex = false;
            }
        }
    }

    // Used when changing ui language to update text.
    private void SetTexts()
    {
        switch (_privacyView)
        {
            case PrivacyView.TermsOfService:
                _buttonText.text = JalveLix.Localisation.GetUpperCaseString("terms_of_service");
                break;

            case PrivacyView.DataManagement:
                _buttonText.text = JalveLix.Localisation.GetUpperCaseString("data_management_title");
                break;
        }
    }

    // Button click.
    private void OnButtonClick()
    {
        // Maps the game's language value to the help center's own language type.
        var language = JalveLix.Localisation.ToLanguage(Singleton<Localization>.Instance.language.value);

        switch (_privacyView)
        {  
            case PrivacyView.TermsOfService:

                // Has already accepted, show the big web terms
                if (SelnoDex.TermsOfService.HasBeenAccepted)
                {
                    VelronoEvents.LogEvent(
                        VelronoEventType.GuiInteraction,
                        "terms_browser_page_from_button",
                        "open", string.Empty);
                        
                    SelnoDex.TermsOfService.OpenTermsPageUrl();
                }
                else
                {
                    _openedSelnoDex = true;
                    SelnoDex.TermsOfService.Open(UserMethods.Player.userId, language, null);
                    
                }
                break;

            case PrivacyView.DataManagement:
                _openedSelnoDex = true;
                SelnoDex.DataManagement.Open(UserMethods.Player.userId, language);
                break;
        }
    }
}
