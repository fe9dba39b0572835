/*
 * Drives one slot tile in the guild storage room, switching between the purchasable and the
 * unlocked layout and sending clicks on the slot to the matching dialog. One of the two Initialize
 * methods has to run before any click handler, because every handler reads the stored slot.
 * OnClickSlot picks a dialog from the slot's state: buying when it is locked, product selection
 * when it is empty, a notice when it is full, and otherwise donating the stored item if the player
 * holds enough of it. The destroy and upgrade handlers open the trash and upgrade dialogs for the
 * same slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

public class GUIGuildStorageRoomElement : MonoBehaviour
{

    [SerializeField] private UIButton buttonDestroyItems;
    [SerializeField] private UIButton buttonUpgrade;
    [SerializeField] private GameObject containerLocked;
    [SerializeField] private GameObject containerReadyToPurchase;
    [SerializeField] private GameObject containerUnlocked;
    [SerializeField] private UILabel labelItemCount;
    [SerializeField] private UILabel labelLocked;
    [SerializeField] private List<UILabel> labelSlotCost;
    [SerializeField] private UISprite spriteAddItems;
    [SerializeField] private UISprite spriteEmpty;
    [SerializeField] private UISprite spriteFilled;
    [SerializeField] private UISprite spriteItem;
    [SerializeField] private UISprite spriteLocked;
    [SerializeField] private List<UISprite> spriteSlotCostCurrency;
    private string currencyType;
    /// <summary>
    /// Slot last passed to either Initialize method; all three click handlers read it.
    /// </summary>
    private GuildManager.StorageSlot currentSlot;

    /// <summary>
    /// Initialize slot that can be unlocked
    /// </summary>
    public void InitializeUnlockableSlot(GuildManager.StorageSlot slotData, string type)
    {
        currentSlot = slotData;
        currencyType = type;

        // container ready to purchase
        containerLocked.SetActive(false);
        containerUnlocked.SetActive(false);
        containerReadyToPurchase.SetActive(true);

        // labels
        foreach (UILabel label in labelSlotCost)
        {
            // Only "money" and "coins" are handled, here and in the sprite loop, so any other type
            // leaves the cost labels and currency sprites as they were.
            if (type.Equals("money"))
            {
                // N0 adds group separators and drops decimals, using the culture LanguageHelper
                // returns for the device language, so a cost of 12500 shows as 12,500 in an
                // English culture.
                label.text = currentSlot.CostMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            }
            else if (type.Equals("coins"))
            {
                label.text = currentSlot.CostPremium.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            }
        }

        // sprites
        foreach (UISprite sprite in spriteSlotCostCurrency)
        {
            if (type.Equals("money"))
            {
                sprite.spriteName = "upcoin";
            }
            else if (type.Equals("coins"))
            {
                sprite.spriteName = "Diamant";
            }
        }
    }

    /// <summary>
    /// Initialize slot that is already open
    /// </summary>
    public void InitializeUnlockedSlot(GuildManager.StorageSlot slotData)
    {
        currentSlot = slotData;

        // container unlocked
        containerLocked.SetActive(false);
        containerUnlocked.SetActive(true);
        containerReadyToPurchase.SetActive(false);

        // sprites
        spriteEmpty.gameObject.SetActive(slotData.Amount == 0); // slot is empty
        spriteFilled.gameObject.SetActive(slotData.Amount > 0); // filled with item
        spriteItem.gameObject.SetActive(slotData.Amount > 0); // icon of item
        spriteAddItems.gameObject.SetActive(slotData.Amount == 0); // icon to add items
                                                                   // buttons
        buttonDestroyItems.gameObject.SetActive(slotData.Amount > 0 && GuildManager.Me.Role <= 2); // destroy button if slot holds items
        // Upgrade needs a further capacity step, a price in either currency and the same Role
        // limit; with UpgradeCapacity 0 the button stays hidden whatever the prices are.
        if (slotData.UpgradeCapacity > 0)
        {
            buttonUpgrade.gameObject.SetActive((slotData.UpgradePriceMoney > 0 || slotData.UpgradePricePremium > 0) && GuildManager.Me.Role <= 2);
        }
        else
        {
            buttonUpgrade.gameObject.SetActive(false);
        }

        // labels
        if (slotData.Amount > 0)
        {
            // The icon sprite is looked up as Icon_ plus the item id, and the count shows as
            // Amount/Capacity, e.g. 40/100.
            AtlasManager.SetIconAtlas("Icon_" + slotData.ItemID, ref spriteItem);
			labelItemCount.text = slotData.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + slotData.Capacity.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
        else
        {
            // An empty slot skips the icon lookup, so spriteItem keeps its old icon but is hidden
            // above.
            labelItemCount.text = "0/" + slotData.Capacity.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
    }

    public void OnClickDestroy()
    {
        // The trash dialog gets the item record looked up by the slot's ItemID.
        ProductionManager.Item item = ProductionManager.GetItem(currentSlot.ItemID);
        GameManager.GetGUIElement<GUIGuildStorageProductInsert>().Initialize(item, currentSlot, GUIGuildStorageProductInsert.Mode.Trash);
    }

    public void OnClickSlot()
    {
        // Order matters: the lock check comes first, so a locked slot never reaches the amount
        // checks, and a full slot is caught before the donate branch.
        if (!currentSlot.Unlocked)
        {
            GameManager.GetGUIElement<GuildStorageRoomBuySlot>().Inititalize(currentSlot);
        }
        else if (currentSlot.Amount == 0)
        {
            GameManager.GetGUIElement<GUIMarketplaceProductSelection>().InitializeFromGuildStorage(currentSlot);
        }
        else if (currentSlot.Amount == currentSlot.Capacity)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildStorage_slotFull"), TranslationManager.GetTranslation("Okay"));
        }
        else if (currentSlot.Amount > 0)
        {
            ProductionManager.Item item = ProductionManager.GetItem(currentSlot.ItemID);
            // This is how much of the item the player holds, not how much the slot holds.
            int amount = item.Amount;

            // check agriculture item
            if (amount > 0 && ProductionManager.IsLastAgricultureItem(item))
            {
                amount--;
            }

            if (amount > 0)
            {
                GameManager.GetGUIElement<GUIGuildStorageProductInsert>().Initialize(item, currentSlot, GUIGuildStorageProductInsert.Mode.Donate);
            }
            else
            {
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildStorage_notInSilo"), TranslationManager.GetTranslation("Okay"));
            }
        }
    }

    public void OnClickUpgradeSlot()
    {
        // Opens the upgrade dialog for this slot; that dialog decides whether upgrading is
        // possible.
        GameManager.GetGUIElement<GUIGuildStorageRoomUpgradeSlot>().Initialize(currentSlot);
    }
}
