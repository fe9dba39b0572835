/*
 * Offers the tavern for sale. Open only shows the window when a shop entry exists for the tavern's
 * building type, and it then displays that entry's price. Buy closes the window and buys the same
 * shop entry through ShopManager.
 */
using UnityEngine;

public class GUITavernBuy : GUIBase
{

    [SerializeField]
    private UILabel labelCost;
    [SerializeField]
    private UISprite spriteCurrency;

    public void Buy()
    {
        // The window closes before the purchase, so anything the purchase opens is not hidden by
        // this popup.
        Close();
        var shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == TavernManager.TavernTypeID);

        if (shopEntry != null)
        {
            ShopManager.BuyItem(shopEntry);
        }
    }

    public override void Open()
    {
        var shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == TavernManager.TavernTypeID);

        if (shopEntry != null)
        {
            // When no shop entry matches, the base Open is never called, so the window stays
            // closed.
            base.Open();

            // A money price takes priority. The CostCoins price with the "Diamant" icon is shown
            // only when CostMoney is zero or less.
            if (shopEntry.CostMoney > 0)
            {
                AtlasManager.SetIconAtlas("upcoin", ref spriteCurrency);
                labelCost.text = shopEntry.CostMoney.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            }
            else
            {
                AtlasManager.SetIconAtlas("Diamant", ref spriteCurrency);
                labelCost.text = shopEntry.CostCoins.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            }
        }
    }
}
