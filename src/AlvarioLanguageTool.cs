/*
 * Converts between locale-style codes such as "de-at" and English language names, and works out
 * the device language as a name. One static table serves both directions: GetCodeByLanguage scans
 * its values and GetLanguageByCode scans its keys, and both fall back to English.
 * GetSystemLanguage prefers Unity's Application.systemLanguage and asks the Android default locale
 * only when that is Unknown, passing the locale's code through GetLanguageByCode.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlvarioLanguageTool : MonoBehaviour
{
	/// <summary>
	/// The value is recomputed on every read, so it follows the current system language.
	/// </summary>
	public static string systemLanguage => GetSystemLanguage();

	/// <summary>
	/// Keys are lowercase and hyphenated; many keys share one language name, and a few have three
	/// parts.
	/// </summary>
	private static Dictionary<string, string> languages = new Dictionary<string, string>
	{
		{ "af-za", "Afrikaans" },
		{ "sq-al", "Albanian" },
		{ "ar-dz", "Arabic" },
		{ "ar-bh", "Arabic" },
		{ "ar-eg", "Arabic" },
		{ "ar-iq", "Arabic" },
		{ "ar-jo", "Arabic" },
		{ "ar-kw", "Arabic" },
		{ "ar-lb", "Arabic" },
		{ "ar-ly", "Arabic" },
		{ "ar-ma", "Arabic" },
		{ "ar-om", "Arabic" },
		{ "ar-qa", "Arabic" },
		{ "ar-sa", "Arabic" },
		{ "ar-sy", "Arabic" },
		{ "ar-tn", "Arabic" },
		{ "ar-ae", "Arabic" },
		{ "ar-ye", "Arabic" },
		{ "hy-am", "Armenian" },
		{ "cy-az-az", "Azeri" },
		{ "lt-az-az", "Azeri" },
		{ "eu-es", "Basque" },
		{ "be-by", "Belarusian" },
		{ "bg-bg", "Bulgarian" },
		{ "ca-es", "Catalan" },
		{ "zh-cn", "Chinese" },
		{ "zh-hk", "Chinese" },
		{ "zh-mo", "Chinese" },
		{ "zh-sg", "Chinese" },
		{ "zh-tw", "Chinese" },
		{ "zh-chs", "Chinese" },
		{ "zh-cht", "Chinese" },
		{ "hr-hr", "Croatian" },
		{ "cs-cz", "Czech" },
		{ "da-dk", "Danish" },
		{ "div-mv", "Dhivehi" },
		{ "nl-be", "Dutch" },
		{ "nl-nl", "Dutch" },
		{ "en-au", "English" },
		{ "en-bz", "English" },
		{ "en-ca", "English" },
		{ "en-cb", "English" },
		{ "en-ie", "English" },
		{ "en-jm", "English" },
		{ "en-nz", "English" },
		{ "en-ph", "English" },
		{ "en-za", "English" },
		{ "en-tt", "English" },
		{ "en-gb", "English" },
		{ "en-us", "English" },
		{ "en-zw", "English" },
		{ "et-ee", "Estonian" },
		{ "fo-fo", "Faroese" },
		{ "fa-ir", "Farsi" },
		{ "fi-fi", "Finnish" },
		{ "fr-be", "French" },
		{ "fr-ca", "French" },
		{ "fr-fr", "French" },
		{ "fr-lu", "French" },
		{ "fr-mc", "French" },
		{ "fr-ch", "French" },
		{ "gl-es", "Galician" },
		{ "ka-ge", "Georgian" },
		{ "de-at", "German" },
		{ "de-de", "German" },
		{ "de-li", "German" },
		{ "de-lu", "German" },
		{ "de-ch", "German" },
		{ "el-gr", "Greek" },
		{ "gu-in", "Gujarati" },
		{ "he-il", "Hebrew" },
		{ "hi-in", "Hindi" },
		{ "hu-hu", "Hungarian" },
		{ "is-is", "Icelandic" },
		{ "id-id", "Indonesian" },
		{ "it-it", "Italian" },
		{ "it-ch", "Italian" },
		{ "ja-jp", "Japanese" },
		{ "kn-in", "Kannada" },
		{ "kk-kz", "Kazakh" },
		{ "ko-kr", "Korean" },
		{ "ky-kz", "Kyrgyz" },
		{ "lv-lv", "Latvian" },
		{ "lt-lt", "Lithuanian" },
		{ "mk-mk", "Macedonian" },
		{ "ms-bn", "Malay" },
		{ "ms-my", "Malay" },
		{ "mr-in", "Marathi" },
		{ "mn-mn", "Mongolian" },
		{ "nb-no", "Norwegian" },
		{ "nn-no", "Norwegian" },
		{ "pl-pl", "Polish" },
		{ "pt-br", "Portuguese" },
		{ "pt-pt", "Portuguese" },
		{ "pa-in", "Punjabi" },
		{ "ro-ro", "Romanian" },
		{ "ru-ru", "Russian" },
		{ "sa-in", "Sanskrit" },
		{ "cy-sr-sp", "Serbian" },
		{ "lt-sr-sp", "Serbian" },
		{ "sk-sk", "Slovak" },
		{ "sl-si", "Slovenian" },
		{ "es-ar", "Spanish" },
		{ "es-bo", "Spanish" },
		{ "es-cl", "Spanish" },
		{ "es-co", "Spanish" },
		{ "es-cr", "Spanish" },
		{ "es-do", "Spanish" },
		{ "es-ec", "Spanish" },
		{ "es-sv", "Spanish" },
		{ "es-gt", "Spanish" },
		{ "es-hn", "Spanish" },
		{ "es-mx", "Spanish" },
		{ "es-ni", "Spanish" },
		{ "es-pa", "Spanish" },
		{ "es-py", "Spanish" },
		{ "es-pe", "Spanish" },
		{ "es-pr", "Spanish" },
		{ "es-es", "Spanish" },
		{ "es-uy", "Spanish" },
		{ "es-ve", "Spanish" },
		{ "sw-ke", "Swahili" },
		{ "sv-fi", "Swedish" },
		{ "sv-se", "Swedish" },
		{ "syr-sy", "Syriac" },
		{ "ta-in", "Tamil" },
		{ "tt-ru", "Tatar" },
		{ "te-in", "Telugu" },
		{ "th-th", "Thai" },
		{ "tr-tr", "Turkish" },
		{ "uk-ua", "Ukrainian" },
		{ "ur-pk", "Urdu" },
		{ "cy-uz-uz", "Uzbek" },
		{ "lt-uz-uz", "Uzbek" },
		{ "vi-vn", "Vietnamese" }
	};

	public static string GetCodeByLanguage(string language)
	{
		// Matches the name without regard to case and returns the first two letters of the first
		// matching key, uppercased; for example "spanish" gives "ES" whichever Spanish key is
		// found first. A name with no match gives "EN".
		foreach (string key in languages.Keys)
		{
			if (languages[key].ToLower().Equals(language.ToLower()))
			{
				return key.Substring(0, 2).ToUpper();
			}
		}
		return "EN";
	}

	public static string GetLanguageByCode(string code)
	{
		// Only the leading two characters are kept, so "pt-BR" becomes "pt".
		if (code.Length > 2)
		{
			code = code.Substring(0, 2);
		}
		if (languages.ContainsKey(code.ToLower()))
		{
			return languages[code.ToLower()];
		}
		// Returns the name for the first key that equals or starts with the code, so "pt" reaches
		// a Portuguese key and yields "Portuguese"; with no match the result is "English".
		foreach (string key in languages.Keys)
		{
			if (key.ToLower().Equals(code.ToLower()) || key.ToLower().StartsWith(code.ToLower()))
			{
				return languages[key];
			}
		}
		return "English";
	}

	public static string GetSystemLanguage()
	{
		if (Application.systemLanguage != SystemLanguage.Unknown)
		{
			// Keeps only the text before the first space of the enum name; a name with no space,
			// such as German, is returned whole.
			if (Application.systemLanguage.ToString().Contains(" "))
			{
				return Application.systemLanguage.ToString().Split(' ')[0];
			}
			return Application.systemLanguage.ToString();
		}
		try
		{
			// Reads java.util.Locale.getDefault().getLanguage(), a short code such as "de" that
			// GetLanguageByCode turns into "German".
			AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale");
			AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault", new object[0]);
			return GetLanguageByCode(defaultLocale.Call<string>("getLanguage"));
		}
		catch
		{
			return "English";
		}
	}
}
