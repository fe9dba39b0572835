/*
 * Shows one screen resolution as a list entry. Initialize writes the width and height with grouped
 * digits in the system language's culture, for example 1,920 x 1,080 in English, and keeps the
 * resolution so a click can apply it through GUISettings.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIPCSettingsResolutionElement : MonoBehaviour 
{
    [SerializeField]
    UILabel labelResolution;

    public Resolution Resolution;

    public void Initialize(Resolution resolution)
    {
        labelResolution.text = resolution.width.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " x " 
            + resolution.height.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        Resolution = resolution;
    }

    public void OnClickElement()
    {
        GUISettings.SetScreenResolution(Resolution);
    }
}
