/*
 * Confirmation popup for skipping the wholesale customer cooldown: it shows the diamond price,
 * sends the skip request and closes on confirm, and closes when the app resumes.
 */
using Alvario.Languages;
using UnityEngine;

public class GUISkipWholesaleCustomerCooldown : GUIBase
{
    [SerializeField]
    private UILabel labelDiamondAmount;
    
    public void Initialize()
    {
        this.Open();

        this.labelDiamondAmount.text = WholesaleCustomerManager.SkipCooldownDiamondPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void OnClickSkipCooldown()
    {
        WholesaleCustomerManager.SkipCustomerCooldownRequest();
        this.Close();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            this.Close();
        }
    }
}
