/*
 * Confirmation popup for completing a production, upgrade, feeding or similar action with diamonds
 * instead of the missing resources. Initialize stores the identifiers and cost in fields, picks a
 * translated description by type, and fills a row of slots with the missing items followed by at
 * most one missing-money slot. OnClickProduce later reads those fields and checks the player's
 * coins against the cost. It then sends one of three requests depending on type and game state, or
 * opens the not-enough-currency popup, and closes in every case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Alvario.Languages;

public class GUIProduceWithPremium : GUIBase
{
    /// <summary>
    /// Selects the description text and, for Items, which request OnClickProduce sends.
    /// </summary>
    public enum PremiumProductionType
    {
        Items,
        Obstacle,
        Upgrade,
        Extension,
        Ruin,
        Feed,
        MarketplaceSlotUpgrade
    }

    [SerializeField] private UILabel labelDiamondAmount;
    [SerializeField] private UILabel labelDescription;
    //Items
    [SerializeField] private List<GameObject> objectItems;
    [SerializeField] private List<UISprite> spriteItems;
    [SerializeField] private List<UILabel> labelItems;
    //Stuff
    private int uniqueID;
    private int premiumCost;
    /// <summary>
    /// Nullable; the tavern and pony stable branches of OnClickProduce read its Value, so callers
    /// must supply it for those cases.
    /// </summary>
    private int? additionalID;
    /// <summary>
    /// Defaults to 1 in Initialize; only the pony stable feeding request uses it.
    /// </summary>
    private int slotID;
    private PremiumProductionType type;

    public void Initialize(List<ProductionManager.Item> missingItems, int missingMoney, int uniqueID, int premiumCost, PremiumProductionType type, int? additionalID, int slotID = 1)
    {
        Open();

        this.uniqueID = uniqueID;
        this.type = type;
        this.additionalID = additionalID;
        this.premiumCost = premiumCost;
        this.slotID = slotID;
        labelDiamondAmount.text = premiumCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        switch (type)
        {
            case PremiumProductionType.Items:
                labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduce_desc");
                break;
            case PremiumProductionType.Upgrade:
                labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceUpgrade_desc");
                break;
            case PremiumProductionType.Extension:
                labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceExtension_desc");
                break;
            case PremiumProductionType.Obstacle:
                labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceObstacle_desc");
                break;
            case PremiumProductionType.Ruin:
                labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceRuin_desc");
                break;
            case PremiumProductionType.Feed:
                labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceFeed_desc");
                break;
            case PremiumProductionType.MarketplaceSlotUpgrade:
                labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceUpgradeMarketplace_desc");
                break;
        }

        bool moneyInitialized = false;
        // objectItems sets the slot count, so spriteItems and labelItems must hold at least as
        // many entries. Missing items fill slots from the start, the next free slot shows the
        // money, and the rest are hidden. For example, 4 slots, 2 items and 500 money give items
        // in slots 0 and 1, money in slot 2 and slot 3 hidden. If items fill every slot, the money
        // is not shown.
        for (int i = 0; i < objectItems.Count; i++)
        {
            UISprite icon = spriteItems[i];
            if (missingItems != null && i < missingItems.Count)
            {
                objectItems[i].SetActive(true);
                AtlasManager.SetIconAtlas("Icon_" + missingItems[i].ItemID, ref icon);
                labelItems[i].text = missingItems[i].Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
                ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == missingItems[i].ItemID);

                // Silo items get a jump-to-building link that closes this popup; every other item,
                // including one not found in ProductionManager.Items, has the link reset.
                if (item != null && item.IsSilo)
                {
                    icon.GetComponent<GUIJumpToBuilding>().PopupToClose = this;
                    icon.GetComponent<GUIJumpToBuilding>().Initialize(item);
                }
                else
                {
                    icon.GetComponent<GUIJumpToBuilding>().Reset();
                }
            }
            else if (missingMoney > 0 && !moneyInitialized)
            {
                objectItems[i].SetActive(true);

                AtlasManager.SetIconAtlas("upcoin", ref icon);

                labelItems[i].text = missingMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
                moneyInitialized = true;
            }
            else
            {
                objectItems[i].SetActive(false);
            }
        }

    }

    public void OnClickProduce()
    {
        // Compares the diamond price with GameManager.Player.Coins; an equal amount is enough.
        if (premiumCost <= GameManager.Player.Coins)
        {
            // Items in the tavern and in the pony stable go to dedicated requests; everything
            // else, including Items in other game states, goes through ProductionManager.
            if (type == PremiumProductionType.Items && GameManager.ActualGameState == GameManager.GameState.Tavern)
            {
                NetworkRequests.StartTavernProductionForCoins(uniqueID, additionalID.Value);
            }
            else if (type == PremiumProductionType.Items && GameManager.ActualGameState == GameManager.GameState.Ponystable)
            {
                NetworkRequests.FeedPonyForPremium(uniqueID, slotID, additionalID.Value);
            }
            else
            {
                ProductionManager.ProduceWithPremiumRequest(uniqueID, type, additionalID);
            }
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }

        // Closes whether a request was sent or the currency popup was opened.
        Close();
    }
}
