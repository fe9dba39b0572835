/*
 * Confirms buying an extra marketplace slot, either a normal slot or a wish slot, with the
 * matching text and price. Inititalize stores the kind and opens only when a marketplace is
 * loaded; OnClickBuy sends the request for the stored kind and closes.
 */
using UnityEngine;

public class GUIMarketplaceBuySlot : GUIBase {
	[SerializeField]
	private UILabel labelDescription;
	[SerializeField]
	private UILabel labelPrice;

	private bool isWishSlot;

	public void Inititalize(bool wishSlot) {
		this.isWishSlot = wishSlot;

		if(MarketplaceManager.ActualMarketplace != null) {
			Open();

			this.labelDescription.text = isWishSlot ? TranslationManager.GetTranslation("marketplace_buyWishSlot_desc") : TranslationManager.GetTranslation("marketplace_buySlot_desc");
			// Prices use the system language's number format.
			this.labelPrice.text = isWishSlot ? MarketplaceManager.ActualMarketplace.MarketplaceWishSlotPrice.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) : MarketplaceManager.ActualMarketplace.MarketplaceSlotPrice.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
	}

	public void OnClickBuy() {
		if(isWishSlot) {
			MarketplaceManager.BuyWishSlotRequest();
		} else {
			MarketplaceManager.BuySlotRequest();
		}

		Close();
	}
}
