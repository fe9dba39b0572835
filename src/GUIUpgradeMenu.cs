/*
 * Upgrade confirmation window. Storage buildings with a new capacity get a storage bar, the
 * capacity gain and storage-specific texts. Other buildings get general texts. A fixed set of cost
 * slots is then filled with the required items, then money, then coins, and any slot left over is
 * hidden. The upgrade click compares the coin cost with Player.Coins, then either sends the
 * upgrade request or opens the not-enough-currency window, and then closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIUpgradeMenu : GUIBase
{

    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UISprite spriteIconBuilding;

    [SerializeField]
    private UILabel labelStorageIncrease;
    [SerializeField]
    private UILabel labelUpgradeButton;

    [SerializeField]
    private UISimpleBar barStorage;
    [SerializeField]
    private List<GUIItemCost> itemCostElements;

    private UpgradeManager.Upgrade upgradeData;

    private void Awake()
    {
        // The bar starts active. Each Initialize call then shows or hides it.
        barStorage.gameObject.SetActive(true);
    }

    public void Initialize(UpgradeManager.Upgrade upgradeData, BuildingManager.BuildingData buildingData)
    {
        Open();

        this.upgradeData = upgradeData;

        // The storage layout needs both a storage building and a NewCapacity value. A storage
        // building without one gets the general layout.
        if (GameManager.SelectedBuilding is BuildingStorage && upgradeData.NewCapacity.HasValue)
        {
            labelStorageIncrease.gameObject.SetActive(true);

            barStorage.gameObject.SetActive(true);

            bool isSilo = ((BuildingStorage)GameManager.SelectedBuilding).IsSilo;

            barStorage.MaxValue = upgradeData.NewCapacity.Value;
            // The bar shows the items currently held against the new capacity; the silo or shelter
            // is chosen by IsSilo.
            barStorage.CurrentValue = ProductionManager.GetItemAmount(isSilo);

            // The gain is the new capacity minus the current one. NewCapacity 150 with
            // SiloCapacity 100 shows "+50".
            int storageIncrease = upgradeData.NewCapacity.Value -
                                  (isSilo
                                      ? ProductionManager.SiloCapacity
                                      : ProductionManager.ShelterCapacity);

            labelStorageIncrease.text = "+" + storageIncrease.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

            labelDescription.text = isSilo
                ? TranslationManager.GetTranslation("popup_upgradeSilo_desc")
                : TranslationManager.GetTranslation("popup_upgradeShelter_desc");

            labelUpgradeButton.text = TranslationManager.GetTranslation("popup_upgradeStorage_btn");
        }
        else
        {
            labelStorageIncrease.gameObject.SetActive(false);
            barStorage.gameObject.SetActive(false);

            // Pony stables get their own description. All other non-storage cases use the general
            // upgrade text.
            labelDescription.text = GameManager.SelectedBuilding is BuildingPonyStable ? TranslationManager.GetTranslation("popup_upgradePonyStable_desc") : TranslationManager.GetTranslation("popup_upgrade_desc");

            labelUpgradeButton.text = TranslationManager.GetTranslation("popup_upgrade_btn");
        }

        labelHeader.text = TranslationManager.GetTranslation("popup_upgrade").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(buildingData.Name));

        AtlasManager.SetIconAtlas("Icon_b_" + buildingData.Type, ref spriteIconBuilding);

        bool canUpgrade = true;
        bool moneySet = false;
        bool coinsSet = false;

        // Items fill the first slots, then money and coins take at most one slot each. For
        // example, with 4 slots, 1 item, Money 200 and Coins 0, the slots are the item, upcoin and
        // two hidden ones. Each item slot shows the amount held against the amount needed.
        for (int i = 0; i < itemCostElements.Count; i++)
        {
            if (i < upgradeData.Items.Count)
            {
                itemCostElements[i].gameObject.SetActive(true);
                canUpgrade &= itemCostElements[i].Initialize("Icon_" + upgradeData.Items[i].ItemID, ProductionManager.GetItem(upgradeData.Items[i].ItemID).Amount, upgradeData.Items[i].Amount);
            }
            else if (upgradeData.Money > 0 && !moneySet)
            {
                moneySet = true;
                itemCostElements[i].gameObject.SetActive(true);
                canUpgrade &= itemCostElements[i].Initialize("upcoin", GameManager.Player.Money, upgradeData.Money);
            }
            else if (upgradeData.Coins > 0 & !coinsSet)
            {
                coinsSet = true;
                itemCostElements[i].gameObject.SetActive(true);
                canUpgrade &= itemCostElements[i].Initialize("Diamant", GameManager.Player.Coins, upgradeData.Coins);
            }
            else
            {
                itemCostElements[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnClickUpgrade()
    {
        // Only the coin cost is compared here. The request goes out when Player.Coins covers it.
        if (upgradeData.Coins <= GameManager.Player.Coins)
        {
            UpgradeManager.UpgradeBuildingRequest();
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }

        Close();
    }
}
