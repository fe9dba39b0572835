/*
 * Developer start screen that picks language, server and device SSID before logging in. Awake
 * loads the saved SSID, syncs the labels with the popup lists, and hides the SSID input when a
 * username and password are saved. OnStart stores the choices and starts the login.
 */
using UnityEngine;

public class GUIDeveloperStart : GUIBase
{
    [SerializeField]
    private UILabel labelLanguage;

    [SerializeField]
    private UIPopupList popupListLanguage;

    [SerializeField]
    private UILabel labelServer;

    [SerializeField]
    private UIPopupList popupListServer;

    [SerializeField]
    private UIInput inputSSID;

    [SerializeField]
    private GameObject transformSSID;

    [SerializeField]
    private UILabel labelWarning;

    [SerializeField]
    private UILabel labelVersion;

    private void Awake()
    {
        this.popupListLanguage.value = AlvarioLanguageTool.systemLanguage;

        this.OnLanguageChange();
        this.OnServerChange();

        // Falls back to the device's unique identifier when no SSID has been saved.
        this.inputSSID.value = PlayerPrefs.GetString("SSID", SystemInfo.deviceUniqueIdentifier);

        this.labelWarning.text = string.Empty;
        if (PlayerPrefs.HasKey("username") && PlayerPrefs.HasKey("userpassword"))
        {
            this.labelWarning.text += "You are currently logged in with User " + PlayerPrefs.GetString("username") + ". To log in via SSID, change to Device Account! ";
            this.transformSSID.SetActive(false);
        }
        else
        {
            this.transformSSID.SetActive(true);
            this.labelWarning.text = string.Empty;
        }

        this.labelVersion.text = "Client: " + GameManager.ClientVersion + "\nServer: " + GameManager.ServerVersion;
    }

    public void OnLanguageChange()
    {
        this.labelLanguage.text = this.popupListLanguage.value;
    }

    public void OnServerChange()
    {
        this.labelServer.text = this.popupListServer.value;
        
        // Any server other than "DevServer" appends a warning, and each such change appends it
        // again.
        if (this.popupListServer.value != "DevServer")
        {
            this.labelWarning.text += "Live Server may not be supported in this client version. ";
        }
    }

    public void OnSSIDReset()
    {
        this.inputSSID.value = SystemInfo.deviceUniqueIdentifier;
    }

    public void OnStart()
    {
        PlayerPrefs.SetString("SSID", this.inputSSID.value);
        // Only the exact value "DevServer" selects the dev server.
        NetworkManager.IsDevServer = this.popupListServer.value == "DevServer";
        this.Close();
        // The popup holds a language name, converted here to its code for the login.
        GameManager.StartLogin(AlvarioLanguageTool.GetCodeByLanguage(this.popupListLanguage.value));
    }
}
