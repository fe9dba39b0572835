/*
 * Confirmation window for taking the item out of the current marketplace slot. Open fills the
 * icon, the amount against capacity and the price. It also states the charge, which is the price
 * times MarketplaceManager.InsertionCharge rounded up. OnClickRemove sends the removal request and
 * closes the window.
 */
using UnityEngine;

public class GUIMarketplaceProductRemove : GUIBase
{
	[SerializeField]
	private UISprite spriteIcon;
	[SerializeField]
	private UILabel labelAmount;
	[SerializeField]
	private UILabel labelPrice;
	[SerializeField]
	private UILabel labelDescription;

	public override void Open()
	{
		// With no current slot, or an empty one, the window does not open at all.
		if (MarketplaceManager.ActualMarketplaceSlot != null && MarketplaceManager.ActualMarketplaceSlot.Item != null)
		{
			base.Open();

			AtlasManager.SetIconAtlas("Icon_" + MarketplaceManager.ActualMarketplaceSlot.Item.ID, ref this.spriteIcon);
			// Reads as stock over capacity, for example "5/10".
			this.labelAmount.text = MarketplaceManager.ActualMarketplaceSlot.Item.Amount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + MarketplaceManager.ActualMarketplaceSlot.Capacity.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
			this.labelPrice.text = MarketplaceManager.ActualMarketplaceSlot.Item.Price.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

			int chargeAmount = Mathf.CeilToInt(MarketplaceManager.ActualMarketplaceSlot.Item.Price * MarketplaceManager.InsertionCharge);
			// Wish slots and normal slots use different description texts carrying the same charge
			// value.
			if (MarketplaceManager.ActualMarketplaceSlot.IsWishSlot)
			{
				this.labelDescription.text = TranslationManager.GetTranslation("marketplace_remove_wish_desc").Replace("%%VARIABLE%%", chargeAmount.ToString());
			}
			else
			{
				this.labelDescription.text = TranslationManager.GetTranslation("marketplace_remove_desc").Replace("%%VARIABLE%%", chargeAmount.ToString());
			}
		}
	}

	public void OnClickRemove ()
	{
		MarketplaceManager.RemoveProductRequest();
		this.Close();
	}
}
