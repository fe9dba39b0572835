using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Alvario.Languages
{
    /// <summary>
    /// Translates a UnitySystemLanguage value to its ISO 639-1 language code and to the culture
    /// that formats numbers for that language.
    /// </summary>
    public static class LanguageHelper
    {
        /// <summary>
        /// Language codes in upper case. A language not listed here counts as English.
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> languageCodes = new Dictionary<SystemLanguage, string>
        {
            { SystemLanguage.Afrikaans, "AF" },
            { SystemLanguage.Arabic, "AR" },
            { SystemLanguage.Basque, "EU" },
            { SystemLanguage.Belarusian, "BE" },
            { SystemLanguage.Bulgarian, "BG" },
            { SystemLanguage.Catalan, "CA" },
            { SystemLanguage.Chinese, "ZH" },
            { SystemLanguage.ChineseSimplified, "ZH" },
            { SystemLanguage.ChineseTraditional, "ZH" },
            { SystemLanguage.Czech, "CS" },
            { SystemLanguage.Danish, "DA" },
            { SystemLanguage.Dutch, "NL" },
            { SystemLanguage.English, "EN" },
            { SystemLanguage.Estonian, "ET" },
            { SystemLanguage.Faroese, "FO" },
            { SystemLanguage.Finnish, "FI" },
            { SystemLanguage.French, "FR" },
            { SystemLanguage.German, "DE" },
            { SystemLanguage.Greek, "EL" },
            { SystemLanguage.Hebrew, "HE" },
            { SystemLanguage.Hungarian, "HU" },
            { SystemLanguage.Icelandic, "IS" },
            { SystemLanguage.Indonesian, "ID" },
            { SystemLanguage.Italian, "IT" },
            { SystemLanguage.Japanese, "JA" },
            { SystemLanguage.Korean, "KO" },
            { SystemLanguage.Latvian, "LV" },
            { SystemLanguage.Lithuanian, "LT" },
            { SystemLanguage.Norwegian, "NO" },
            { SystemLanguage.Polish, "PL" },
            { SystemLanguage.Portuguese, "PT" },
            { SystemLanguage.Romanian, "RO" },
            { SystemLanguage.Russian, "RU" },
            { SystemLanguage.Slovak, "SK" },
            { SystemLanguage.Slovenian, "SL" },
            { SystemLanguage.Spanish, "ES" },
            { SystemLanguage.Swedish, "SV" },
            { SystemLanguage.Thai, "TH" },
            { SystemLanguage.Turkish, "TR" },
            { SystemLanguage.Ukrainian, "UK" },
            { SystemLanguage.Vietnamese, "VI" },
        };

        /// <summary>
        /// Gets an ISO 639-1 code in upper case, e.g. "DE" for German and "CS" for Czech.
        /// </summary>
        public static string GetLanguageCode(SystemLanguage language)
        {
            string code;
            return languageCodes.TryGetValue(language, out code) ? code : "EN";
        }

        /// <summary>
        /// The default culture of the language, e.g. de-DE for German, so "N0" groups 12000 as
        /// "12.000" in German and "12,000" in English.
        /// </summary>
        public static CultureInfo GetDefaultCultureInfo(this SystemLanguage language)
        {
            return CultureInfo.CreateSpecificCulture(GetLanguageCode(language).ToLower());
        }
    }
}
