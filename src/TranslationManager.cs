/*
 * Holds translation strings in a JSON object set by Initialize. GetTranslation returns the text
 * for a key with literal backslash-n sequences turned into line breaks, or the key itself when it
 * is missing.
 */
using System;
using UnityEngine;

public class TranslationManager : MonoBehaviour
{
    #region Translation
    private static JsonObject dictionary = new JsonObject();

    public static bool IsInitialized
    {
        // An empty dictionary counts as not initialized.
        get { return dictionary != null && dictionary.Values.Count > 0; }
    }

    public static void Initialize(JsonObject obj)
    {
        dictionary = obj;
    }

    public static string GetTranslation(string key)
    {
        if (!String.IsNullOrEmpty(key) && dictionary.ContainsKey(key))
        {
            return dictionary.GetString(key).Replace(@"\n", "\n");
        }
        return key;
    }
    #endregion
}
