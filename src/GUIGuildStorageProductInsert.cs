/*
 * Popup for moving an amount of one item into a guild storage slot, removing items from a slot, or
 * donating items to a contest. Initialize opens it, records the item, slot and mode, sets the
 * texts for that mode and computes maxCapacity, the largest amount offered. OnChangeValues is the
 * amount input's change callback and recomputes the reward labels. OnClickInsert closes the popup,
 * sends the request for the current mode and closes the product selection; it refreshes the
 * storage view only for donating and removing.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

public class GUIGuildStorageProductInsert : GUIBase 
{
    [SerializeField]
    private GameObject containerItemInfo = null;

    [SerializeField]
    private GameObject containerRewardAmount = null;

    /// <summary>
    /// currentItem, currentMode and currentStorageSlot are set by Initialize and read by
    /// OnChangeValues and OnClickInsert, so Initialize has to run before either.
    /// </summary>
    private ProductionManager.Item currentItem = null;

    private GUIGuildStorageProductInsert.Mode currentMode = Mode.Donate;

    private GuildManager.StorageSlot currentStorageSlot = null;

    [SerializeField]
    private UINumberInput inputItemAmount = null;

    [SerializeField]
    private UILabel labelAllItemsValue = null;

    [SerializeField]
    private UILabel labelDescription = null;

    [SerializeField]
    private UILabel labelHeadline = null;

    [SerializeField]
    private UILabel labelItem = null;

    [SerializeField]
    private UILabel labelItemMaxCount = null;

    [SerializeField]
    private UILabel labelMainButton = null;

    [SerializeField]
    private UILabel labelPrice = null;

    [SerializeField]
    private UILabel labelSingleItemvalue = null;

    /// <summary>
    /// Upper bound of the amount input; also shown as the item count and used for the all-items
    /// value.
    /// </summary>
    private int maxCapacity = 0;

    private int price = 0;

    [SerializeField]
    private List<UISprite> spriteCurrency = null;

    [SerializeField]
    private List<UISprite> spriteItem = null;

    public void Initialize(ProductionManager.Item item, GuildManager.StorageSlot storageSlot, Mode mode)
    {
        Open();
        currentMode = mode;
        currentStorageSlot = storageSlot;
        currentItem = item;
        // Both containers are turned on again each time because the contest mode hides them.
        containerItemInfo.SetActive(true);
        containerRewardAmount.SetActive(true);

        switch(mode)
        {
            case Mode.Donate:
                labelHeadline.text = TranslationManager.GetTranslation("guildStorage_donateItem_header");
                labelMainButton.text = TranslationManager.GetTranslation("guildStorage_donateItem_button");
                labelDescription.text = TranslationManager.GetTranslation("guildStorage_donateItem_desc");
                int itemAmount = item.Amount;
                // When the player owns at least one unit and this is the last agriculture item,
                // one unit is held back from donating.
                int itemAmountNeeded = (itemAmount > 0 && ProductionManager.IsLastAgricultureItem(item)) ? 1 : 0;
                itemAmount -= itemAmountNeeded;
                // Takes the smaller of the units owned and the slot's free space. For example, 5
                // owned with one held back gives 4; a slot with capacity 100 holding 98 has 2
                // free, so the maximum is 2.
                maxCapacity = itemAmount < (storageSlot.Capacity - storageSlot.Amount) ? itemAmount : storageSlot.Capacity - storageSlot.Amount;
                break;
            case Mode.Trash:
                labelHeadline.text = TranslationManager.GetTranslation("guildStorage_trashItem_header");
                labelMainButton.text = TranslationManager.GetTranslation("guildStorage_trashItem_button");
                labelDescription.text = TranslationManager.GetTranslation("guildStorage_trashItem_desc");
                // Removing is limited by what the slot currently holds.
                maxCapacity = storageSlot.Amount;
                break;
            case Mode.DonateToContest:
                containerItemInfo.SetActive(false);
                containerRewardAmount.SetActive(false);
                labelHeadline.text = TranslationManager.GetTranslation("guildStorage_donateItemToContest_header");
                labelMainButton.text = TranslationManager.GetTranslation("guildStorage_donateItemToContest_button");
                labelDescription.text = TranslationManager.GetTranslation("guildStorage_donateItemToContest_desc");
                // Adds the amounts of every contest storage slot holding this item and skips empty
                // or negative ones, so amounts 3, 0 and 4 give 7. A null slot list leaves 0.
                maxCapacity = 0;
                if(GUIGuildContests.CurrentStorageSlots != null)
                {
                    foreach(GuildManager.StorageSlot slot in GUIGuildContests.CurrentStorageSlots)
                    {
                        if(slot.ItemID == item.ItemID)
                        {
                            if(slot.Amount > 0)
                            {
                                maxCapacity += slot.Amount;
                            }
                        }
                    }
                }

                break;
        }

        for(int i = 0; i < spriteItem.Count; i++)
        {
            UISprite sprite = spriteItem[i];
            AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref sprite);
        }

        for(int i = 0; i < spriteCurrency.Count; i++)
        {
            // Donating shows one currency icon, contest donation another, and removing the third.
            spriteCurrency[i].spriteName = mode == Mode.Donate ? "Gilden_Kudos_Icon" : mode == Mode.DonateToContest ? "Achievement_Icon"
                : "GuildXP_Icon";
        }
        inputItemAmount.ShowMaxValue = false;
        inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 1, maxCapacity, 1);
        labelItemMaxCount.text = maxCapacity.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "x";
        labelItem.text = TranslationManager.GetTranslation(item.Name) + " (" + maxCapacity.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "x)";
        // Called once here so the labels are correct before the player changes the amount.
        OnChangeValues();
    }

    public void OnChangeValues()
    {
        // Only Donate uses KudosReward; both Trash and DonateToContest use GuildTrashReward.
        float singleItemReward = currentMode == Mode.Donate ? (float)currentItem.KudosReward : (float)currentItem.GuildTrashReward;
        labelSingleItemvalue.text = Mathf.FloorToInt(singleItemReward).ToString();
        // The all-items value uses maxCapacity while the price uses the chosen amount. With a
        // reward of 2.5 and a maximum of 7 this gives floor(17.5) = 17; choosing 3 gives
        // floor(7.5) = 7.
        labelAllItemsValue.text = Mathf.FloorToInt(singleItemReward * maxCapacity).ToString();
        labelPrice.text = Mathf.FloorToInt(inputItemAmount.ActualValue * singleItemReward).ToString("N0",
            LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void OnClickInsert()
    {
        // Closing first does not clear currentItem or currentStorageSlot, so the requests below
        // can still read them.
        Close();

        switch(currentMode)
        {
            case Mode.Donate:
                NetworkRequests.DonateGuildStorageProduct(currentItem.ItemID, inputItemAmount.ActualValue, currentStorageSlot.ID);
                GameManager.GetGUIElement(typeof(GUIMarketplaceProductSelection)).Close();
                GUIGuildStorageRoom.RefreshStorage();
                break;
            case Mode.Trash:
                NetworkRequests.TrashGuildStorageProduct(inputItemAmount.ActualValue, currentStorageSlot.ID);
                GameManager.GetGUIElement(typeof(GUIMarketplaceProductSelection)).Close();
                GUIGuildStorageRoom.RefreshStorage();
                break;
            case Mode.DonateToContest:
                // The contest request sends only the amount, and the storage view is not refreshed
                // afterwards.
                NetworkRequests.DonateProductsToGuildContest(inputItemAmount.ActualValue);
                GameManager.GetGUIElement(typeof(GUIMarketplaceProductSelection)).Close();
                break;
        }
    }

    public enum Mode
    {
        Donate,
        Trash,
        DonateToContest
    }
}
