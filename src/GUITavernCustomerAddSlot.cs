/*
 * Popup for buying one more tavern customer slot. Open shows the upgrade price. OnClickBuy closes
 * the popup and then either opens the not-enough-currency window or asks TavernManager to upgrade.
 */
using UnityEngine;

public class GUITavernCustomerAddSlot : GUIBase
{

    [SerializeField]
    private UILabel labelCost;

    public void OnClickBuy()
    {
        Close();
        // The price is checked against Player.Coins; when it is short, no upgrade request is sent.
        if (GameManager.Player.Coins < TavernManager.TavernCustomerUpgradePrice)
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
            return;
        }

        TavernManager.UpgradeTavernCustomers();
    }

    public override void Open()
    {
        base.Open();
        labelCost.text = TavernManager.TavernCustomerUpgradePrice.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }
}
