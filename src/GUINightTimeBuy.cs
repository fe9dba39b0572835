/*
 * Offers the purchase of the night-time building. Open looks up the shop entry whose BuildingID
 * matches NightTimeManager.NightTimeTypeID. It shows a buy offer with that entry's price, a
 * required-level message, or a teaser when no entry exists. Buy closes the window and hands the
 * same entry to ShopManager.BuyItem.
 */
using System;
using UnityEngine;
using Alvario.Languages;

public class GUINightTimeBuy : GUIBase {

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UILabel labelCost;

	[SerializeField]
	private UISprite spriteCurrency;

	[SerializeField]
	private UIButton buttonOkay;
	
	[SerializeField]
	private UIButton buttonBuy;
	
	public override void Open() {
		base.Open();
	
		ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == NightTimeManager.NightTimeTypeID);
        
        if (shopEntry != null) {
            // Buying is offered only when the player's level reaches the entry's RequiredLevel;
            // otherwise only the okay button shows.
            if (shopEntry.RequiredLevel <= GameManager.Player.Level) {
                labelDescription.text = TranslationManager.GetTranslation("nighttime_overview_buy");
                buttonBuy.gameObject.SetActive(true);
                buttonOkay.gameObject.SetActive(false);
                
                // The price shows in money when CostMoney is positive and in coins otherwise. It
                // is formatted "N0" with the system-language culture, so 12500 shows as 12,500 in
                // English.
                if (shopEntry.CostMoney > 0) {
                    AtlasManager.SetIconAtlas("upcoin", ref spriteCurrency);
                    labelCost.text = shopEntry.CostMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
                }
                else {
                    AtlasManager.SetIconAtlas("Diamant", ref spriteCurrency);
                    labelCost.text = shopEntry.CostCoins.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
                }
            }
            else {
                // The placeholder is replaced with the required level number.
                labelDescription.text = TranslationManager.GetTranslation("nighttime_overview_level").Replace("%%VARIABLE%%", shopEntry.RequiredLevel.ToString());
                buttonBuy.gameObject.SetActive(false);
                buttonOkay.gameObject.SetActive(true);
            }
        }
        else {
            labelDescription.text = TranslationManager.GetTranslation("nighttime_overview_teaser");
            buttonBuy.gameObject.SetActive(false);
            buttonOkay.gameObject.SetActive(true);
        }
	}
	
	public void Buy() {
		Close();
		
		// The entry is looked up again rather than kept from Open; if no entry matches, nothing is
		// bought.
		ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == NightTimeManager.NightTimeTypeID);
		
		if (shopEntry != null) {
			ShopManager.BuyItem(shopEntry);
		}
	}
}
