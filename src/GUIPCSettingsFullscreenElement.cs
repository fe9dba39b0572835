/*
 * Shows one selectable screen mode. Awake labels it with the key profile_screenmode_ plus the enum
 * name, such as profile_screenmode_Windowed, and a click passes the mode to GUISettings.
 */
using UnityEngine;

public class GUIPCSettingsFullscreenElement : MonoBehaviour 
{
    public enum FullScreenMode
    {
        Windowed = 0,
        Fullscreen,
    }

    [SerializeField]
    UILabel labelFullscreen;

    [SerializeField]
    FullScreenMode fullscreenMode;


    public void OnClickElement()
    {
        GUISettings.SetFullscreenMode(fullscreenMode);
    }

    void Awake()
    {
        labelFullscreen.text = TranslationManager.GetTranslation("profile_screenmode_" + fullscreenMode);
    }
}
