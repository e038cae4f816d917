/*
 * Holds the active language's string table and keeps registered labels in step with it. On first
 * use it loads through `StartLoad` or `GetString`: the stored language setting, or else the device
 * locale, is resolved to a `Language`. Its XML file from Resources then fills the key-to-text
 * table. `SetLanguage` does the same work whenever the language changes: it reloads the table,
 * rewrites every registered `LocalizedString` and then notifies listeners, so they all read the
 * new strings. Lookups for missing keys return the key itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using Fenlera;
using System.Text.RegularExpressions;

/// <summary>
/// Because of `ExecuteInEditMode`, `Awake` also runs in the editor, so labels can show localized
/// text outside play mode.
/// </summary>
[ExecuteInEditMode]
public class Localization : Singleton<Localization>, ILoadableSystem {

    public delegate void LocalizationListener(Language newLanguage);
    public event LocalizationListener LocalizationChanged;

    static string LINE_BREAK = "{BR}";

    private bool m_loaded;

    // locale
    ArrayList localizedStrings = new ArrayList();
	public Language language = Language.ENGLISH;
    private Dictionary<string, string> lookUp = new Dictionary<string, string>();

    private void Awake()
    {
        // Registration with the system loader happens only in play mode; in the editor the table
        // loads lazily through `GetString`.
        if (Application.isPlaying)
        {
            // Register with System Loader
            SystemLoader.Instance.RegisterLoadable(this, "Localization");
        }
    }

    void OnDestroy()
    {
        // Drops every subscriber so listeners added elsewhere do not keep running after this
        // instance is gone.
        LocalizationChanged = null;
    }

    public void registerForUpdates(LocalizedString localizedString)
    {
        localizedStrings.Add(localizedString);
    }

    public bool ContainsKey(string key)
    {
        // Null or empty keys count as absent, so `GetString` hands them straight back.
        if (key.IsNullOrEmpty())
            return false;

        if (lookUp == null)
            return false;

        if (lookUp.ContainsKey(key))
            return true;

        return lookUp.ContainsKey(key);
    }

    /// <summary>
    /// Gets a localized string, or the key itself when no entry exists: for example,
    /// `GetString("play")` with no "play" entry returns "play".
    /// </summary>
    public string GetString(string key)
    {
        // If we haven't loaded, do so now.
        if (!this.IsLoaded())
        {
            StartLoad();
        }

        if (ContainsKey(key))
            return lookUp[key];
        else
            return key;
    }

    public string GetUpperCaseString(string key)
    {
        if (key.IsNullOrEmpty())
        {
            Debug.LogError("[Localization] Empty key");
            return string.Empty;
        }

        return this.GetString(key).ToUpper();
    }

    /// <summary>
    /// Builds the Resources path from the language's `value`, for example
    /// "lang/&lt;value&gt;/strings".
    /// </summary>
    private void LoadXml()
    {
        string filename = "lang/" + language.value + "/strings";
        Debug.Log(string.Format("[Localisation] Loading XML at {0}", filename));

        //load xml document
        TextAsset xmlFile = (TextAsset)Resources.Load(filename, typeof(TextAsset));
        // On a missing or empty asset this returns before `lookUp.Clear()`, so the previous
        // language's table stays in use.
        if (xmlFile == null || xmlFile.text.IsNullOrEmpty())
        {
            VelronoEvents.LogEvent(VelronoEventType.GuiError, string.Format("localisation_null_textasset_{0}", filename));
            Debug.LogError(string.Format("[Localisation] Loading XML at {0} FAILED", filename));
            return;
        }

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the file are not fetched
        // while parsing.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlFile.text);
        XmlNode nodeList = xmlDoc.DocumentElement;
        lookUp.Clear();

        // Reads only the root element's direct children; each needs a "name" attribute to become
        // an entry.
        foreach (XmlNode node in nodeList)
        {
            if (node.Attributes == null || node.Attributes["name"] == null)
                continue;

            // For duplicate names the first entry in the file wins and later ones are skipped.
            if (lookUp.ContainsKey(node.Attributes["name"].Value))
                continue;

            string s = node.InnerText;
            // "{BR}" becomes a platform newline, then `Regex.Unescape` turns escape sequences such
            // as "\t" into real characters; for example, "Hi{BR}there" ends up on two lines.
            s = s.Replace(LINE_BREAK, Environment.NewLine);
            s = Regex.Unescape(s);
            lookUp.Add(node.Attributes["name"].Value, s);
        }
    }

    void UpdateUI()
    {
        // Labels stay in the list after they are destroyed; the Unity null check on the typed
        // variable skips destroyed ones.
        foreach (LocalizedString localizedString in localizedStrings)
        {
            if (localizedString != null)
            {
                if (GetString(localizedString.key) != null)
                {
                    localizedString.SetText(GetString(localizedString.key));
                }
                else
                {
                    localizedString.SetText(localizedString.key);
                }
            }
        }
    }

    Language GetLanguageFromLocale()
    {
        // Device languages not listed here fall back to English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.German:
                return Language.GERMAN;
            case SystemLanguage.Spanish:
                return Language.SPANISH;
            case SystemLanguage.Finnish:
                return Language.FINISH;
            case SystemLanguage.French:
                return Language.FRENCH;
            case SystemLanguage.Italian:
                return Language.ITALIAN;
            case SystemLanguage.Dutch:
                return Language.DUTCH;
            case SystemLanguage.Polish:
                return Language.POLISH;
            case SystemLanguage.Swedish:
                return Language.SWEDISH;
            case SystemLanguage.Turkish:
                return Language.TURKISH;
            case SystemLanguage.Danish:
                return Language.DANISH;
            case SystemLanguage.English:
                return Language.ENGLISH;
            case SystemLanguage.Norwegian:
                return Language.NORWEIGAN;
            case SystemLanguage.Portuguese:
                return Language.PORTUGUESE;
            case SystemLanguage.Greek:
                return Language.GREEK;
            case SystemLanguage.Russian:
                return Language.RUSSIAN;
            default:
                return Language.ENGLISH;
        }
    }

    /// <summary>
    /// Matches `lang` against each language in turn; a string no language accepts falls back to the
    /// device locale. The table is loaded before the UI refresh and before the event fires, so both
    /// see the new strings.
    /// </summary>
    public void SetLanguage(string lang, bool shouldSave = true)
    {
        //switch language
        if (Language.GERMAN.isLanguage(lang))
            language = Language.GERMAN;
        else if (Language.SPANISH.isLanguage(lang))
            language = Language.SPANISH;
        else if (Language.FINISH.isLanguage(lang))
            language = Language.FINISH;
        else if (Language.FRENCH.isLanguage(lang))
            language = Language.FRENCH;
        else if (Language.ITALIAN.isLanguage(lang))
            language = Language.ITALIAN;
        else if (Language.DUTCH.isLanguage(lang))
            language = Language.DUTCH;
        else if (Language.POLISH.isLanguage(lang))
            language = Language.POLISH;
        else if (Language.SWEDISH.isLanguage(lang))
            language = Language.SWEDISH;
        else if (Language.TURKISH.isLanguage(lang))
            language = Language.TURKISH;
        else if (Language.DANISH.isLanguage(lang))
            language = Language.DANISH;
        else if (Language.ENGLISH.isLanguage(lang))
            language = Language.ENGLISH;
        else if (Language.NORWEIGAN.isLanguage(lang))
            language = Language.NORWEIGAN;
        else if (Language.PORTUGUESE.isLanguage(lang))
            language = Language.PORTUGUESE;
        else if (Language.GREEK.isLanguage(lang))
            language = Language.GREEK;
        else if (Language.RUSSIAN.isLanguage(lang))
            language = Language.RUSSIAN;
        else
            language = GetLanguageFromLocale();

        //load the xml
        LoadXml();

        //update the localized text objects
        UpdateUI();

        // Loading at startup passes `false`, so restoring a setting does not write it back.
        if (shouldSave)
        {
            // save the language setting
            SaveLanguageSetting();
        }

        // Keeps the `JalveLix` localisation in the same language as this table.
        JalveLix.Localisation.SetLanguage(JalveLix.Localisation.ToLanguage(language.value));

        if (LocalizationChanged != null)
        {
            LocalizationChanged(language);
        }
    }

    void LoadLanguageSetting()
    {
        // This read needs `UserProperties` loaded first, which `GetDependencies` declares to the
        // loader.
        string lang = Singleton<UserProperties>.Instance.settings.language;
        if (lang.IsNullOrEmpty())
        {
            lang = GetLanguageFromLocale().Chars;
        }
        SetLanguage(lang, false);
    }

    void SaveLanguageSetting()
    {
        Singleton<UserProperties>.Instance.settings.language = language.value;
        Singleton<UserProperties>.Instance.Save();
    }
    
    #region Loading Method

    public bool IsLoaded()
    {
        return m_loaded;
    }

    public void StartLoad()
    {
        // Set first, so the labels that the load refreshes read the table instead of loading again.
        m_loaded = true;

        // Load Settings from storage
        LoadLanguageSetting();
    }

    public ILoadableSystem[] GetDependencies()
    {
        // `UserProperties` is the only dependency, because the saved language setting is read from
        // it.
        return new ILoadableSystem[1] { Singleton<UserProperties>.Instance };
    }

    #endregion
}
