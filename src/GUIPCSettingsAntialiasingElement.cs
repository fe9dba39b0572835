/*
 * Shows one selectable antialiasing option. Awake labels it from a translation key built from the
 * serialized mode's name, such as profile_antialiasingmode_MSAA, and a click applies that mode
 * through GUISettings.
 */
using UnityEngine;

public class GUIPCSettingsAntialiasingElement : MonoBehaviour 
{
    public enum AntialiasingScreenMode
    {
        Off,
        MSAA
    }

    [SerializeField]
    UILabel labelAntialiasing;

    [SerializeField]
    AntialiasingScreenMode antialiasingMode;

    public void OnClickElement()
    {
        GUISettings.SetAntialiasingMode(antialiasingMode);
    }

    void Awake()
    {
        labelAntialiasing.text = TranslationManager.GetTranslation("profile_antialiasingmode_" + antialiasingMode);
    }
}
