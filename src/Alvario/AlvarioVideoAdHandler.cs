/*
 * Shows a localized notice offering video ads, with texts parsed from one of two JSON TextAssets
 * into the static languageRepository and picked by the device language. Awake makes the first
 * instance a static singleton and fills the labels, and Initialize refreshes them and opens or
 * closes the panel depending on a stored PlayerPrefs flag. Activating stores that flag, closes
 * popups, shows an ad, opens GUIVideoAds and raises Activated. NonPersonalizedAdsTranslation
 * reuses the same repository so another panel can label its toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Alvario
{
    public class AlvarioVideoAdHandler : GUIBase
    {
        [SerializeField]
        private UIButton buttonActivate;

        [SerializeField]
        private UIButton buttonClose;

        [SerializeField]
        private UILabel labelDescription;

        [SerializeField]
        private UILabel labelNotice;

        [SerializeField]
        private TextAsset languageAdmob;

        [SerializeField]
        private TextAsset languageUnityAds;

        public delegate void AlvarioVideoAdEvent();

        private static AlvarioVideoAdHandler instance;

        public const string PlayerPrefsKeyActivated = "Alvario.AdsActivated";

        public const string PlayerPrefsKeyNonPersonalized = "Alvario.AdmobAdsNonPersonalized";

        /// <summary>
        /// Only German maps to "DE"; every other language, Unknown included, ends up as "EN"
        /// through this table or the fallback in GetLanguageCode.
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> supportedLanguages = new Dictionary<SystemLanguage, string>
        {
            {
                SystemLanguage.German,
                "DE"
            },
            {
                SystemLanguage.English,
                "EN"
            },
            {
                SystemLanguage.Unknown,
                "EN"
            }
        };

        /// <summary>
        /// Chooses which TextAsset GetSystemLanguage parses: languageAdmob when true,
        /// languageUnityAds when false.
        /// </summary>
        private bool isUsingAdmob = true;

        /// <summary>
        /// Shared by all callers: GetSystemLanguage replaces its contents, while
        /// NonPersonalizedAdsTranslation fills it only when it is empty.
        /// </summary>
        private static List<LanguageEntry> languageRepository = new List<LanguageEntry>();

        private LanguageEntry current;

        public static AlvarioVideoAdHandler Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns an empty string when isUsingAdmob is false; otherwise it parses languageAdmob on
        /// first use and returns the text of the entry whose Langcode matches the device language,
        /// so German picks the "DE" entry.
        /// </summary>
        public static string NonPersonalizedAdsTranslation
        {
            get
            {
                if (!instance.isUsingAdmob)
                {
                    return string.Empty;
                }
                if (languageRepository.Count == 0)
                {
                    var text = instance.languageAdmob.text;
                    var languages = JArray.Parse(text);
                    foreach (JObject l in languages)
                    {
                        languageRepository.Add(l.ToObject<LanguageEntry>());
                    }
                }
                return languageRepository.Where(le => le.Langcode == GetLanguageCode(Application.systemLanguage)).FirstOrDefault().NonPersonalizedAds;
            }
        }

        public event AlvarioVideoAdEvent Activated;

        public event AlvarioVideoAdEvent Closed;

        private void Awake()
        {
            // The first instance to wake becomes the singleton; any later one destroys its own
            // game object and skips Setup.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            Setup();
        }

        public void Initialize()
        {
            Setup();
            isUsingAdmob = true;
            // Only the exact string "true", as written by OnClickedActivate, counts as activated;
            // any other stored value opens the notice again.
            if (PlayerPrefs.GetString(PlayerPrefsKeyActivated, "false") == "true")
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        private void SetInteractables()
        {
        }

        private void Setup()
        {
            // This call must come first, because it sets current, which the three label
            // assignments below read.
            GetSystemLanguage();
            buttonActivate.GetComponentInChildren<UILabel>().text = current.Activate;
            labelDescription.text = current.Notification;
            // Angle brackets become square brackets, so a hint containing "<b>" is shown as "[b]".
            labelNotice.text = current.Hint.Replace('<', '[').Replace('>', ']');
        }

        public static string GetLanguageCode(SystemLanguage language)
        {
            return supportedLanguages.ContainsKey(language) ? supportedLanguages[language] : "EN";
        }

        private void GetSystemLanguage()
        {
            // Clearing first keeps repeated calls from piling up duplicate entries.
            languageRepository.Clear();
            var dataAsset = isUsingAdmob ? languageAdmob.text : languageUnityAds.text;
            // The asset must hold a JSON array of objects whose fields map onto LanguageEntry.
            var languages = JArray.Parse(dataAsset);
            foreach (JObject l in languages)
            {
                languageRepository.Add(l.ToObject<LanguageEntry>());
            }
            var lang = GetLanguageCode(Application.systemLanguage);
            current = languageRepository.Where(le => le.Langcode == lang).FirstOrDefault();
        }

        public void OnClickedActivate()
        {
            // The flag is saved before the panel closes, so the next Initialize call closes it
            // straight away.
            PlayerPrefs.SetString(PlayerPrefsKeyActivated, "true");
            PlayerPrefs.Save();
            Close();
            GameManager.ForceCloseAllPopups();
            VideoAdsManager.ShowAd();
            GameManager.GetGUIElement<GUIVideoAds>().Open();
            // The event is null when nothing has subscribed to Activated.
            if (this.Activated != null)
            {
                this.Activated();
            }
        }

        public void OnClickedClose()
        {
            Close();
            // Nothing is stored here, so the next Initialize opens the notice again.
            GameManager.GetGUIElement<GUIVideoAds>().Open();
        }

        /// <summary>
        /// This parameterless overload removes the handler's whole game object; the inherited
        /// Destroy(Object) call inside takes an argument and so does not recurse.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        public void OnClickedHint()
        {
            OpenURLHelper.OpenURL("https://company.example/privacy");
        }

        private class LanguageEntry
        {
            public string Langcode;
            public string Notification;
            public string Activate;
            public string Hint;
            /// <summary>
            /// The value stays empty when a JSON entry lacks this field.
            /// </summary>
            public string NonPersonalizedAds = string.Empty;
        }
    }
}
