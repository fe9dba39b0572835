/*
 * Info window that opens the legal pages and a support page. The terms, privacy and imprint
 * addresses are fixed and are set on their buttons in Awake. The support address arrives later:
 * Open requests it, and UpdateSupportLink stores it and passes it to its button. Until that
 * happens, OnClickSupport does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GUIInfo : GUIBase
{
    [SerializeField] private GUIOpenJavascriptWindowButton termsJavascriptButton;
    [SerializeField] private GUIOpenJavascriptWindowButton dataPrivacyJavascriptButton;
    [SerializeField] private GUIOpenJavascriptWindowButton imprintJavascriptButton;
    [SerializeField] private GUIOpenJavascriptWindowButton supportJavascriptButton;
    [SerializeField] private UIButton videoAdsSettings;

    private string supportLink;

    public override void Open()
    {
        base.Open();
        // The support address is requested again each time the window opens.
        NetworkRequests.GetSupportlink();
    }

    public void OnClickTermsOfUse()
    {
        OpenURLHelper.OpenURL("https://publisher.example/terms");
    }

    public void OnClickDataPrivacy()
    {
        OpenURLHelper.OpenURL("https://publisher.example/mprivacy");
    }

    public void OnClickImprint()
    {
        OpenURLHelper.OpenURL("https://publisher.example/imprint");
    }

    public void UpdateSupportLink(string linkURL)
    {
        supportLink = linkURL;
        supportJavascriptButton.Initialize(supportLink);
    }

    public void OnClickSupport()
    {
        // Clicks made before the address has arrived, or when it is empty, open nothing.
        if (!string.IsNullOrEmpty(supportLink))
        {
            OpenURLHelper.OpenURL(supportLink);
        }
    }

    public void OnClickVideoAdsSettings()
    {
        // This window closes before the video ads settings window opens.
        Close();
        GameManager.GetGUIElement<GUIVideoAdsSettings>().Open();
    }

    private void Awake()
    {
        dataPrivacyJavascriptButton.Initialize("https://publisher.example/mprivacy");
        imprintJavascriptButton.Initialize("https://publisher.example/imprint");
        termsJavascriptButton.Initialize("https://publisher.example/terms");
    }

}
