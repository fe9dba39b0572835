/*
 * Shows the costs of extending the area in a fixed set of cost slots and, on confirm, either
 * requests the purchase or opens the not-enough-currency window. Slots take the tool items first,
 * then one money slot, then one diamond slot, and the rest are hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario;
using UnityEngine.Analytics;
using Newtonsoft.Json.Linq;

public class GUIExtensionMenu : GUIBase
{
    [SerializeField]
    private UIButton buttonExtend;
    [SerializeField]
    private List<GUIItemCost> itemCost;
    private bool openNotEnoughCoinsWindow;

    // =========================================================================
    /// <summary> Sets up everything with given costs and item </summary>
    // =========================================================================
    public void Initialize(List<ProductionManager.Item> toolCost, int moneyCost, int coinCost)
    {
        // init 
        bool canBuy = true;
        // The flag is reset on each Initialize so it reflects only the current costs.
        openNotEnoughCoinsWindow = false;

        for (int i = 0; i < itemCost.Count; i++)
        {
            // Example with 5 slots, two tools, money 500 and coins 10: slots 0 and 1 show the
            // tools, slot 2 the money, slot 3 the diamonds, and slot 4 is hidden. Costs beyond the
            // slot count are not shown.
            if (i < toolCost.Count)
            {
                itemCost[i].gameObject.SetActive(true);
                canBuy &= itemCost[i].Initialize("Icon_" + toolCost[i].ItemID, ProductionManager.Items.Find(obj => obj.ItemID == toolCost[i].ItemID).Amount, toolCost[i].Amount);
            }
            else if (moneyCost > 0)
            {
                itemCost[i].gameObject.SetActive(true);
                canBuy &= itemCost[i].Initialize("upcoin", GameManager.Player.Money, moneyCost);
                // Zeroing marks the money cost as placed, so the following slots move on to
                // diamonds.
                moneyCost = 0;
            }
            else if (coinCost > 0)
            {
                itemCost[i].gameObject.SetActive(true);
                bool canBuyBuilding = itemCost[i].Initialize("Diamant", GameManager.Player.Coins, coinCost);
                // canBuy covers only the tool and money slots before this one, so the flag is true
                // only when all of those are met and the diamonds fall short.
                openNotEnoughCoinsWindow = canBuy && !canBuyBuilding;
                coinCost = 0;
            }
            else
            {
                itemCost[i].gameObject.SetActive(false);
            }
        }   
    }

    // =========================================================================
    /// <summary> Abort button </summary>
    // =========================================================================
    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();        
    }

    // =========================================================================
    /// <summary> Upgrade button </summary>
    // =========================================================================
    public void OnClickExtend()
    {
        // Only that diamond shortfall goes to the currency window; in every other case the
        // purchase request is sent, and both paths close the window.
        if (!openNotEnoughCoinsWindow)
        {
            ExtensionManager.BuyAreaRequest();
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }       

        OnClickClose();
    }
}
