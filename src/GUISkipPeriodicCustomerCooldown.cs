/*
 * Confirmation popup for skipping the periodic customer cooldown: it shows the diamond price,
 * sends the skip request and closes on confirm, and closes when the app resumes.
 */
using Alvario.Languages;
using UnityEngine;

public class GUISkipPeriodicCustomerCooldown : GUIBase
{
    [SerializeField]
    private UILabel labelDiamondAmount;

    public void Initialize()
    {
        this.Open();

        this.labelDiamondAmount.text = PeriodicCustomerManager.SkipCooldownDiamondPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void OnClickSkipCooldown()
    {
        PeriodicCustomerManager.SkipCustomerCooldownRequest();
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
