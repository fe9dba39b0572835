/*
 * Fills the ruin renovation popup: it sets the building icon and description, lists the obstacle's
 * item, money and coin costs in a fixed set of cost slots, and shows either the renovate button or
 * a level warning. Initialize must run before OnClickRenovate, because it sets
 * openNotEnoughCoinsWindow, which decides whether the click destroys the obstacle or opens the
 * not-enough-currency window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIRenovateRuin : GUIBase
{
    [SerializeField] private UISprite spriteIcon;

    [SerializeField] private UILabel labelDescription;

    [SerializeField] private UILabel labelWarning;

    [SerializeField] private UIButton buttonRenovate;

    [SerializeField] private UILabel labelRenovate;

    [SerializeField] private List<GUIItemCost> items;

    /// <summary>
    /// Set only by the coin slot in Initialize: true when every slot before it returned true from
    /// its Initialize but the coin slot returned false, and left false when no coin slot is shown.
    /// </summary>
    private bool openNotEnoughCoinsWindow;

    public void Initialize(ObstacleManager.ObstacleType obstacleType, BuildingManager.BuildingData buildingData, int requiredLevel, ShopManager.ShopEntry ruinEntry)
        {
        Open();

        AtlasManager.SetIconAtlas("Icon_b_" + buildingData.Type, ref spriteIcon);

        labelDescription.text = TranslationManager.GetTranslation("popup_renovateRuin_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(ruinEntry.Name));

        bool containsMoney = false;
        bool containsCoins = false;
        bool itemsCheaperThanCoins = true;
        openNotEnoughCoinsWindow = false;

        // Slots are filled in order: one per obstacle item, then one money slot if MoneyCost is
        // above zero, then one coin slot if CoinCost is above zero, and the rest are hidden. With
        // three slots, one item, MoneyCost 0 and CoinCost 50, the slots show the item, the coins,
        // and nothing. Costs that do not fit into the slots are not shown.
        for (int i = 0; i < items.Count; i++)
            {
            // Every slot is activated first so that slots hidden on an earlier opening show again
            // when they are needed.
            items[i].gameObject.SetActive(true);

            if (i < obstacleType.Items.Count)
                {
                ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == obstacleType.Items[i].ItemID);

                itemsCheaperThanCoins &= items[i].Initialize("Icon_" + item.ItemID, item.Amount, obstacleType.Items[i].Amount);
                }

            else if (!containsMoney && obstacleType.MoneyCost > 0)
                {
                containsMoney = true;

                itemsCheaperThanCoins &= items[i].Initialize("upcoin", GameManager.Player.Money, obstacleType.MoneyCost);
                }

            else if (!containsCoins && obstacleType.CoinCost > 0)
                {
                containsCoins = true;

                bool coinsCheaperThanItems = items[i].Initialize("Diamant", GameManager.Player.Coins, obstacleType.CoinCost);
                openNotEnoughCoinsWindow = itemsCheaperThanCoins && !coinsCheaperThanItems;
                }
            else
                {
                items[i].gameObject.SetActive(false);
                }

            }

        // A building ID of 0 hides the renovate button and shows the required-level warning
        // instead.
        if (buildingData.ID == 0)
            {
            labelWarning.gameObject.SetActive(true);
            buttonRenovate.gameObject.SetActive(false);

            labelWarning.text = TranslationManager.GetTranslation("popup_renovateRuin_warning").Replace("%%VARIABLE%%", requiredLevel.ToString());
            }
        else
            {
            labelWarning.gameObject.SetActive(false);
            buttonRenovate.gameObject.SetActive(true);

            labelRenovate.text = TranslationManager.GetTranslation("popup_renovateRuin_btnRenovate").Replace("%%VARIABLE%%", requiredLevel.ToString());
            }
        }

    public void OnClickRenovate()
        {
        if (!openNotEnoughCoinsWindow)
            {
            ObstacleManager.DestroyObstacle();
            }
        else
            {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
            }

        // The popup closes on both paths.
        Close();
        }
    }
