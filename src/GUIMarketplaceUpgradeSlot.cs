/*
 * Fills the upgrade window for MarketplaceManager.ActualMarketplaceSlot with a capacity bar, the
 * capacity gain, a description that depends on wish or normal slot, and a row of cost elements.
 * Item costs fill the elements first, then at most one money entry and one coin entry, and any
 * remaining elements are hidden. Open does nothing unless that slot exists and offers a larger
 * capacity. OnClickUpgrade sends the upgrade request and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIMarketplaceUpgradeSlot : GUIBase {
    [SerializeField] private UISimpleBar barCapacity;
    [SerializeField] private UILabel labelDescription;
    [SerializeField] private UILabel labelCapacityIncrease;
    [SerializeField] private List<GUIItemCost> itemCostElements;

    public override void Open() {
        if (MarketplaceManager.ActualMarketplaceSlot != null && MarketplaceManager.ActualMarketplaceSlot.UpgradeNewCapacity > 0) {
            base.Open();

            // The bar is scaled to the new capacity, so 12 stored items against a new capacity of
            // 30 fill it to 12/30, and an empty slot shows 0.
            barCapacity.MaxValue = MarketplaceManager.ActualMarketplaceSlot.UpgradeNewCapacity;
            barCapacity.CurrentValue = MarketplaceManager.ActualMarketplaceSlot.Item != null ? MarketplaceManager.ActualMarketplaceSlot.Item.Amount : 0;

            // With capacity 20 and new capacity 30, the label reads "+10".
            int capacityIncrease = MarketplaceManager.ActualMarketplaceSlot.UpgradeNewCapacity - MarketplaceManager.ActualMarketplaceSlot.Capacity;
            labelCapacityIncrease.text = "+" + capacityIncrease.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            
            if (MarketplaceManager.ActualMarketplaceSlot.IsWishSlot)
                labelDescription.text = TranslationManager.GetTranslation("marketplace_wish_upgrade_desc");
            else
                labelDescription.text = TranslationManager.GetTranslation("marketplace_upgrade_desc");
            
            // These flags keep money and coins to one element each. With 2 item costs, money,
            // coins and 5 elements, the items take elements 0 and 1, money takes 2, coins take 3,
            // and element 4 is hidden.
            bool setMoney = false;
            bool setCoins = false;
            
            for (int i = 0; i < itemCostElements.Count; i++) {
                if (i < MarketplaceManager.ActualMarketplaceSlot.UpgradeCostItems.Count) {
                    ProductionManager.Item itemCost = MarketplaceManager.ActualMarketplaceSlot.UpgradeCostItems[i];
                    itemCostElements[i].gameObject.SetActive(true);
                    // Each cost element gets the icon name, the amount the player holds and the
                    // amount required.
                    itemCostElements[i].Initialize("Icon_" + itemCost.ItemID, ProductionManager.GetItem(itemCost.ItemID).Amount, itemCost.Amount);
                }
                else if (MarketplaceManager.ActualMarketplaceSlot.UpgradeCostMoney > 0 && !setMoney) {
                    setMoney = true;
                    itemCostElements[i].gameObject.SetActive(true);
                    itemCostElements[i].Initialize("upcoin", GameManager.Player.Money, MarketplaceManager.ActualMarketplaceSlot.UpgradeCostMoney);
                }
                else if (MarketplaceManager.ActualMarketplaceSlot.UpgradeCostCoins > 0 & !setCoins) {
                    setCoins = true;
                    itemCostElements[i].gameObject.SetActive(true);
                    itemCostElements[i].Initialize("Diamant", GameManager.Player.Coins, MarketplaceManager.ActualMarketplaceSlot.UpgradeCostCoins);
                }
                else {
                    itemCostElements[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnClickUpgrade() {
        MarketplaceManager.UpgradeSlotRequest();
        // Closes right after sending, without waiting for a response.
        Close();
    }
}
