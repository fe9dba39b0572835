/*
 * Popup for buying a guild storage slot. Inititalize shows the money price when CostMoney is
 * positive, otherwise the premium price, with thousands separators for the system language.
 * OnClickBuy checks the cost against the guild's cash and sends the purchase or shows an error
 * popup. It then refreshes the storage room and closes.
 */
using UnityEngine;

public class GuildStorageRoomBuySlot : GUIBase
{
	#region Unity UI Members
	[SerializeField]
	private UILabel labelPrice;
	[SerializeField]
	private UISprite spriteCurrency;
	#endregion

	private GuildManager.StorageSlot currentSlot;

	public void Inititalize(GuildManager.StorageSlot slot)
	{
		this.Open();
		this.currentSlot = slot;

		if (slot.CostMoney > 0)
		{
			// Prices above 99999, such as 150000, get a fixed label width of 84 that shrinks the
			// text; smaller prices let the label grow to fit.
			if (slot.CostMoney > 99999)
			{
				this.labelPrice.overflowMethod = UILabel.Overflow.ShrinkContent;
				this.labelPrice.maxLineCount = 1;
				this.labelPrice.width = 84;
			}
			else
			{
				this.labelPrice.overflowMethod = UILabel.Overflow.ResizeFreely;
				this.labelPrice.maxLineCount = 1;
				this.labelPrice.width = 1;
			}
			this.labelPrice.text = slot.CostMoney.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
			this.spriteCurrency.spriteName = "upcoin";
		}
		else
		{
			if (slot.CostPremium > 99999)
			{
				this.labelPrice.overflowMethod = UILabel.Overflow.ShrinkContent;
				this.labelPrice.maxLineCount = 1;
				this.labelPrice.width = 84;
			}
			else
			{
				this.labelPrice.overflowMethod = UILabel.Overflow.ResizeFreely;
				this.labelPrice.maxLineCount = 1;
				this.labelPrice.width = 1;
			}
			this.labelPrice.text = slot.CostPremium.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
			this.spriteCurrency.spriteName = "Diamant";
		}
	}

	public void OnClickBuy()
	{
		// Money is checked first; a slot with both costs falls back to premium only when the guild
		// cannot cover the money price.
		if (this.currentSlot.CostMoney > 0 && this.currentSlot.CostMoney <= GuildManager.MyGuild.GuildCashMoney)
		{
			NetworkRequests.BuyGuildStorageSlot(this.currentSlot.ID); // Money
		}
		else if (this.currentSlot.CostPremium > 0 && this.currentSlot.CostPremium <= GuildManager.MyGuild.GuildCashPremium)
		{
			NetworkRequests.BuyGuildStorageSlot(this.currentSlot.ID); // Premium
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("guildStorageBuySlot_error"), TranslationManager.GetTranslation("Okay"));
		}
        // The refresh and Close also run after the error popup.
        GUIGuildStorageRoom.RefreshStorage();
        this.Close();
	}
}
