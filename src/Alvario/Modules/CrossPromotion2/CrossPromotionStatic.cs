/*
 * Holds the endpoint, storage key and platform values shared by the cross-promotion module, plus
 * the hash that signs install records.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Alvario.Helper;
using Alvario.Languages;

namespace Alvario.Modules.Crosspromotion2
{
    public class CrossPromotionStatic
    {
        public const string ApiUrl = "https://m.promo-api.example/";
        public const string ApiController = "crosspromo";
        public const string WebViewPath = "promo/index.html";
        public const string Secret = "YOUR_CROSSPROMO_SECRET";
        public const string UserAgent = "alvario-crosspromo";
        /// <summary>
        /// Key under which the module stores its pending-install JSON.
        /// </summary>
        public const string PlayerPrefsKey = "CrosspromoInstalls";

        public static string Language
        {
            get
            {
                // Lowercased, so the same code is sent regardless of the helper's casing.
                return AlvarioLanguageHelper.GetLanguageCode(UnityEngine.Application.systemLanguage).ToLower();
            }
        }

        public static string OS
        {
            get
            {
                return OsAndStoreHelper.OS;
            }
        }

        public static AppStoreObject AppStore
        {
            get { return OsAndStoreHelper.AppStore; }
        }

        /// <summary>
        /// SHA-1 over the ASCII bytes, rendered as 40 lowercase hex characters without dashes;
        /// non-ASCII characters are encoded as '?' before hashing.
        /// </summary>
        public static string CalculateHash(string input)
        {
            SHA1 sha1 = new SHA1Managed();
            byte[] hashedBytes = sha1.ComputeHash(Encoding.ASCII.GetBytes(input));
            string hashedText = BitConverter.ToString(hashedBytes).Replace("-", string.Empty).ToLower();
            return hashedText;
        }
    }
}
