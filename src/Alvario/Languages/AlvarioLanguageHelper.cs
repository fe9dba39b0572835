using UnityEngine;

namespace Alvario.Languages
{
    /// <summary>
    /// Represents a language helper that can translate an UnitySystemLanguage value
    /// to an ISO3166-1 alpha2 string code. 
    /// The list of supported languages is somewhat subjective. You can simply add one
    /// if you want as long as you're familiar with the cultures and languages your
    /// game will support.
    /// </summary>
    public class AlvarioLanguageHelper
    {
        /// <summary>
        /// Gets an ISO3166-1 alpha2 string code from a UnitySystemLanguage enum value.
        /// The list of supported languages is somewhat subjective. You can simply add one
        /// if you want as long as you're familiar with the cultures and languages your
        /// game will support.
        /// </summary>
        /// <returns>An ISO3166-1 alpha2 string code</returns>
        public static string GetLanguageCode(SystemLanguage language)
        {
            // The returned codes are country codes, so Portuguese gives BR. Only these six
            // languages differ from LanguageHelper.
            switch (language)
            {
                case SystemLanguage.Czech:
                    return "CZ";
                case SystemLanguage.Danish:
                    return "DK";
                case SystemLanguage.Greek:
                    return "GR";
                case SystemLanguage.Portuguese:
                    return "BR";
                case SystemLanguage.Swedish:
                    return "SE";
                case SystemLanguage.Vietnamese:
                    return "VN";

                // Any language not listed here uses LanguageHelper's mapping unchanged.
                default:
                    return LanguageHelper.GetLanguageCode(language);
            }
        }
    }
}
