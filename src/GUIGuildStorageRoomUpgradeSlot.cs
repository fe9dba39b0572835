/*
 * Shows the upgrade dialog for one guild storage slot: a fill bar, the extra capacity, and the
 * guild's balance against the price in whichever currency the slot uses. Initialize opens the
 * dialog, stores the slot and enables the upgrade button only when there is a capacity step and
 * the guild can pay. OnClickUpgrade sends the upgrade request when the balance covers a positive
 * price, then refreshes the storage room and closes the dialog either way.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIGuildStorageRoomUpgradeSlot : GUIBase
{
    [SerializeField] private UIButton buttonUpgrade;
    [SerializeField] private UILabel labelCapacity;
    [SerializeField] private UILabel labelPrice;
    [SerializeField] private UILabel labelUpgradeCapacity;
    [SerializeField] private UISimpleBar progressCapacity;
    [SerializeField] private UISprite spriteChecked;
    [SerializeField] private UISprite spritePriceCurrency;
    private GuildManager.StorageSlot slot;

    public void Initialize(GuildManager.StorageSlot slotData)
    {
        Open();

        // set values
        slot = slotData;

        // set slider
        progressCapacity.CurrentValue = slotData.Amount;
        progressCapacity.MaxValue = slotData.Capacity;
        // The last value written is the fill fraction, e.g. 40 of 100 gives 0.4. This is float
        // division, so a Capacity of 0 gives NaN or infinity instead of throwing.
        progressCapacity.CurrentValue = (float)slotData.Amount / (float)slotData.Capacity;

        // labels
        labelUpgradeCapacity.text = "+" + slotData.UpgradeCapacity.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        // A positive money price selects money; otherwise the premium price is shown, even when it
        // is also zero.
        if (slotData.UpgradePriceMoney > 0)
        {
            // The label reads balance/price, e.g. 3,000/5,000 when the guild holds 3000 and the
            // price is 5000.
            labelPrice.text = GuildManager.MyGuild.GuildCashMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + slotData.UpgradePriceMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            labelPrice.color = GuildManager.MyGuild.GuildCashMoney >= slotData.UpgradePriceMoney ? ColorConverter.HexToColor("323232") : ColorConverter.HexToColor("323232");
            if (slotData.UpgradeCapacity > 0)
            {
                buttonUpgrade.GetComponent<UIImageButton>().isEnabled = GuildManager.MyGuild.GuildCashMoney >= slotData.UpgradePriceMoney;
            }
            else
            {
                buttonUpgrade.GetComponent<UIImageButton>().isEnabled = false;
            }
        }
        else
        {
            labelPrice.text = GuildManager.MyGuild.GuildCashPremium.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + slotData.UpgradePricePremium.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            labelPrice.color = GuildManager.MyGuild.GuildCashPremium >= slotData.UpgradePricePremium ? ColorConverter.HexToColor("323232") : ColorConverter.HexToColor("323232");
            if (slotData.UpgradeCapacity > 0)
            {
                buttonUpgrade.GetComponent<UIImageButton>().isEnabled = GuildManager.MyGuild.GuildCashPremium >= slotData.UpgradePricePremium;
            }
            else
            {
                buttonUpgrade.GetComponent<UIImageButton>().isEnabled = false;
            }
        }

        // sprites
        spritePriceCurrency.spriteName = slotData.UpgradePriceMoney > 0 ? "upcoin" : "Diamant";
        spriteChecked.gameObject.SetActive(slotData.UpgradePriceMoney > 0 ? GuildManager.MyGuild.GuildCashMoney >= slotData.UpgradePriceMoney : GuildManager.MyGuild.GuildCashPremium >= slotData.UpgradePricePremium);
    }

    public void OnClickUpgrade()
    {
        // buy slot
        if (slot.UpgradePriceMoney > 0 && GuildManager.MyGuild.GuildCashMoney >= slot.UpgradePriceMoney)
        {
            NetworkRequests.UpgradeGuildStorageSlot(slot.ID);
        }
        else if (slot.UpgradePricePremium > 0 && GuildManager.MyGuild.GuildCashPremium >= slot.UpgradePricePremium)
        {
            NetworkRequests.UpgradeGuildStorageSlot(slot.ID);
        }
        // The refresh and Close run even when neither branch sent a request.
        GUIGuildStorageRoom.RefreshStorage();
        Close();
    }
}
