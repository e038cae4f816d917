/*
 * Clicking the button opens the SelnoDex help center for the current player in US English.
 * `_openedSelnoDex` marks that this button started the session; while it is set, each SelnoDex
 * interaction is logged and open and close events are handled. If enabled, open hides the listed
 * GameObjects after saving each one's active state, and close restores those states. Close clears
 * the flag, so later interactions started elsewhere are ignored.
 */
using Fenlera;
using JalveLix;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages showing the HelpPage
/// </summary>
[RequireComponent(typeof(Button))]
public class HelpCenterButton : MonoBehaviour
{
    private Button _helpCenterButton;

    [SerializeField]
    [Tooltip("Should we disable the GameObjects in the list below")]
    private bool _disableGameObjects;
    [Tooltip("GameObjects to be disabled when SelnoDex is open (they'll be automatically enabled again)")]
    [SerializeField] GameObject[] _gameObjectsToBeDisabled;
    /// <summary>
    /// Holds activeSelf for each entry of `_gameObjectsToBeDisabled`, by index. It is filled on
    /// open and read on close.
    /// </summary>
    private bool[] _enabledIndexes;
    private bool _openedSelnoDex;

    private void Start()
    {
        _helpCenterButton = GetComponent<Button>();
        _helpCenterButton.onClick.AddListener(OnSupportButtonClick);
        // A static event, so it is removed again in OnDestroy.
        SelnoDex.OnInteraction += OnInteractionHandler;
    }

    private void OnDestroy()
    {
        SelnoDex.OnInteraction -= OnInteractionHandler;
    }

    private void OnSupportButtonClick()
    {
        _openedSelnoDex = true;
        SelnoDex.HelpCenter.Open(UserMethods.Player.userId, JalveLix.Language.EN_US, null);
    }

    private void OnInteractionHandler(object sender, SelnoDexEventArgs args)
    {
        // SelnoDex raises interactions for any caller, so this flag filters them down to sessions
        // opened by this button.
        if (_openedSelnoDex)
        {
            VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, args.Screen, args.Element, args.Value);

            switch (args.Type)
            {
                case SelnoDexEventType.SelnoDexOpen:
                    OnSelnoDexOpen();
                    break;
                case SelnoDexEventType.SelnoDexClose:
                    OnSelnoDexClose();
                    break;
            }
        }         
    }

    private void OnSelnoDexOpen()
    {
        if (!_disableGameObjects || !_openedSelnoDex)
        {
            return;
        }
        
        var length = _gameObjectsToBeDisabled.Length;
        _enabledIndexes = new bool[length];
        
        for (var i = 0; i < length; i++)
        {
            // Null entries are skipped, and their saved slot stays false.
            if (_gameObjectsToBeDisabled[i] != null)
            {
                _enabledIndexes[i] = _gameObjectsToBeDisabled[i].activeSelf;
                _gameObjectsToBeDisabled[i].SetActive(false);
            }            
        }
    }

    private void OnSelnoDexClose()
    {
        if (!_disableGameObjects || !_openedSelnoDex)
        {
            // The flag is still cleared when hiding is turned off, so later interactions stop
            // being handled.
            _openedSelnoDex = false;
            return;
        }
        
        for (var i = 0; i < _gameObjectsToBeDisabled.Length; i++)
        {
            if (_gameObjectsToBeDisabled[i] != null)
            {
                _gameObjectsToBeDisabled[i].SetActive(_enabledIndexes[i]);
            }            
        }

        _openedSelnoDex = false;
    }
}
