// Part of the stand-in for the Unity engine: Application, Screen, SystemInfo and the quality and render settings.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Raised by Quit; nothing ends the host's process.</summary>
		public static event Action quitting;

		public static string persistentDataPath
		{
			get { return Engine.PersistentDataPath; }
		}

		/// <summary>The language of the user's culture, as Unity reports the device language.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				if (culture.Equals(CultureInfo.InvariantCulture))
				{
					return SystemLanguage.English;
				}
				CultureInfo neutral = culture.IsNeutralCulture ? culture : culture.Parent;
				string english = culture.TwoLetterISOLanguageName == "zh" ? "Chinese" : neutral.EnglishName.Split(' ')[0];
				foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage)))
				{
					if (language.ToString() == english)
					{
						return language;
					}
				}
				return SystemLanguage.Unknown;
			}
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			quitting?.Invoke();
		}

		/// <summary>No browser here: the URL is logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
		Hungarian = 18
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;

		/// <summary>0 as on a device that does not report it.</summary>
		public static float dpi
		{
			get { return 0f; }
		}

		public static bool fullScreen { get; set; } = true;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.fullScreen = fullscreen;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }

		public int height { get; set; }

		public int refreshRate { get; set; }
	}

	public static class SystemInfo
	{
		/// <summary>Stable for this machine and user, like the device id Unity derives from the hardware.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }

		public static int vSyncCount { get; set; } = 1;

		public static bool realtimeReflectionProbes { get; set; } = true;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

		public static float ambientIntensity { get; set; } = 1f;
	}
}
