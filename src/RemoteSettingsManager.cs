/*
 * Copies the CrossPromotionIsActive flag from Unity Remote Settings into CrossPromo whenever a
 * settings fetch completes, then rebuilds the action bar.
 */
using UnityEngine;

public class RemoteSettingsManager : MonoBehaviour
{
    private static RemoteSettingsManager instance;

    public static RemoteSettingsManager Instance
    {
        get { return instance; }
    }

    public bool CrossPromo;
    
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The handler ignores its three arguments, and GetBool returns true when the key is absent.
    /// </summary>
    private void Start()
    {
        UnityEngine.RemoteSettings.Completed += HandleRemoteSettings;
    }

    public void HandleRemoteSettings(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        CrossPromo = UnityEngine.RemoteSettings.GetBool("CrossPromotionIsActive", true);

        GameManager.GetGUIElement<GUIActionBar>().Initialize();
    }
    
    public void UpdateRemoteSettings()
    {
        UnityEngine.RemoteSettings.ForceUpdate();
    }
}
