using UnityEngine;

/// <summary>
/// Opens links (terms, support, privacy, promotions) in the device's browser.
/// </summary>
public static class OpenURLHelper
{
    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
