// Stand-in for the SelnoDex help-center SDK (JalveLix): no web view. Opening a view (help center,
// terms of service, data management, an article) raises its open and then its close interaction
// events, as if the player looked and closed it. Its own strings come from a small English table.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace JalveLix
{
    public enum SelnoDexEventType
    {
        SelnoDexOpen,
        SelnoDexClose,
        ToggleOn,
        ToggleOff,
        Interaction
    }

    public class SelnoDexEventArgs : EventArgs
    {
        public SelnoDexEventArgs(SelnoDexEventType type, string screen, string element, string value)
        {
            Type = type;
            Screen = screen;
            Element = element;
            Value = value;
        }

        public SelnoDexEventType Type { get; private set; }
        public string Screen { get; private set; }
        public string Element { get; private set; }
        public string Value { get; private set; }
    }

    public enum Language
    {
        EN_US, DA_DK, DE_DE, ES_ES, FI_FI, FR_FR, NB_NO, IT_IT, PT_BR, PL_PL, NL_NL, RU_RU, SV_SE, TR_TR, EL_GR
    }

    public static class Localisation
    {
        static readonly Dictionary<string, string> english = new Dictionary<string, string>
        {
            { "terms_of_service", "Terms of Service" },
            { "data_management_title", "Data Management" },
        };

        public static Language CurrentLanguage { get; private set; }

        public static void SetLanguage(Language language)
        {
            CurrentLanguage = language;
        }

        // From a two-letter code ("de") to the SDK's language; unknown codes give EN_US.
        public static Language ToLanguage(string code)
        {
            foreach (Language language in Enum.GetValues(typeof(Language)))
            {
                if (language.ToString().StartsWith((code ?? "").ToUpperInvariant() + "_")) return language;
            }
            return Language.EN_US;
        }

        // Only English strings are held; unknown keys come back as the key.
        public static string GetUpperCaseString(string key)
        {
            string text;
            return (english.TryGetValue(key, out text) ? text : key).ToUpperInvariant();
        }

        internal static string Locale
        {
            get { return CurrentLanguage.ToString().ToLowerInvariant().Replace('_', '-'); }
        }
    }

    public class SelnoDexView
    {
        readonly string screen;

        internal SelnoDexView(string screen)
        {
            this.screen = screen;
        }

        public void Open(long userId, Language language, IDictionary<string, string> customFields = null)
        {
            Localisation.SetLanguage(language);
            SelnoDex.Show(screen, userId.ToString());
        }
    }

    public class TermsOfServiceView : SelnoDexView
    {
        internal TermsOfServiceView() : base("terms_of_service")
        {
        }

        public bool HasBeenAccepted { get; set; }

        public void OpenTermsPageUrl()
        {
            Application.OpenURL(SelnoDexSettings.GetTermsPageUrl());
        }
    }

    public class SelnoDex
    {
        public static event EventHandler<SelnoDexEventArgs> OnInteraction;

        public static readonly SelnoDexView HelpCenter = new SelnoDexView("help_center");
        public static readonly TermsOfServiceView TermsOfService = new TermsOfServiceView();
        public static readonly SelnoDexView DataManagement = new SelnoDexView("data_management");

        // Opens one article of the help center.
        public static void Open(long articleId)
        {
            Show("article", articleId.ToString());
        }

        internal static void Show(string screen, string element)
        {
            Debug.Log("SelnoDex: open " + screen + " " + element);
            Raise(new SelnoDexEventArgs(SelnoDexEventType.SelnoDexOpen, screen, element, "open"));
            Raise(new SelnoDexEventArgs(SelnoDexEventType.SelnoDexClose, screen, element, "close"));
        }

        static void Raise(SelnoDexEventArgs args)
        {
            if (OnInteraction != null) OnInteraction(null, args);
        }
    }

    public static class SelnoDexSettings
    {
        public static string BaseUrl = "https://help.selnodex.example/";

        public static string GetZendeskApiUrl()
        {
            return BaseUrl + "api/v2/help_center/" + Localisation.Locale + "/";
        }

        internal static string GetTermsPageUrl()
        {
            return BaseUrl + "hc/" + Localisation.Locale + "/terms";
        }
    }

    public interface IFuture<T>
    {
        bool IsDone { get; }
        T Value { get; }
        Exception Error { get; }
    }

    // Runs its work on a pool thread; IsDone turns true once Value or Error is set.
    public class Future<T> : IFuture<T>
    {
        volatile bool isDone;

        public bool IsDone { get { return isDone; } }
        public T Value { get; private set; }
        public Exception Error { get; private set; }

        public void Process(Func<T> work)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    Value = work();
                }
                catch (Exception e)
                {
                    Error = e;
                }
                isDone = true;
            });
        }
    }

    [Serializable]
    public class GetCategoriesResponse
    {
    }

    [Serializable]
    public class GetSectionsResponse
    {
    }

    [Serializable]
    public class GetArticlesResponse
    {
    }
}
