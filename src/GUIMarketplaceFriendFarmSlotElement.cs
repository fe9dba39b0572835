/*
 * Shows one offer from a friend's marketplace and lets the player buy it. Initialize stores the
 * slot, then either fills the icon, amount and price, or shows the no-offer text instead. It does
 * the latter when the slot or its item is missing, or when the item's recipe needs a higher level
 * than the player has. Buying takes two steps: OnClickBuy opens a yes/no popup, and its Yes button
 * calls OnConfirm, which sends the purchase request for the stored slot.
 */
using UnityEngine;

public class GUIMarketplaceFriendFarmSlotElement : MonoBehaviour
{
	[SerializeField]
	private UISprite spriteIcon;
	[SerializeField]
	private UILabel labelAmount;
	[SerializeField]
	private UILabel labelPrice;
	[SerializeField]
	private UILabel labelNoOfferDesc;
	[SerializeField]
	private UIButton buttonBuy;

	private MarketplaceManager.MarketplaceSlot marketplaceSlot;

	public void Initialize (MarketplaceManager.MarketplaceSlot marketplaceSlot)
	{
		this.marketplaceSlot = marketplaceSlot;
		if (marketplaceSlot != null && marketplaceSlot.Item != null)
		{
			ProductionManager.Recipe recipe = ProductionManager.Recipes.Find(obj => obj.Item.ItemID == marketplaceSlot.Item.ID);
			if (recipe.Level <= GameManager.Player.Level)
			{
				this.SetGameObjectStates(true);
				AtlasManager.SetIconAtlas("Icon_" + marketplaceSlot.Item.ID, ref this.spriteIcon);
				this.labelAmount.text = marketplaceSlot.Item.Amount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
				this.labelPrice.text = marketplaceSlot.Item.Price.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
			}
			else
			{
				this.SetGameObjectStates(false);
			}
		}
		else
		{
			this.SetGameObjectStates(false);
		}
	}
	/// <summary>
	/// Icon, amount and buy button share one state and the no-offer description always gets the
	/// opposite, so the description shows only while the offer parts are hidden.
	/// </summary>
	private void SetGameObjectStates(bool stateEnabled)
	{
		this.labelAmount.gameObject.SetActive(stateEnabled);
		this.spriteIcon.gameObject.SetActive(stateEnabled);
		this.buttonBuy.gameObject.SetActive(stateEnabled);
		this.labelNoOfferDesc.gameObject.SetActive(!stateEnabled);
	}
	public void OnClickBuy ()
	{
		string message = TranslationManager.GetTranslation("marketplace_friendFarm_buyOffer").Replace("%%VARIABLE1%%", this.marketplaceSlot.Item.Amount.ToString());
		message = message.Replace("%%VARIABLE2%%", this.marketplaceSlot.Item.Price.ToString());

		PopupManager.ChangePopupNumber(1);
		// The Yes button refers to OnConfirm by its name on this component, so renaming that
		// method breaks the confirmation without a compile error.
		PopupManager.NewPopup(message
			, new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "OnConfirm")
			, new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty)
		);
		PopupManager.ChangePopupNumber(0);
	}
	public void OnConfirm ()
	{
		MarketplaceManager.BuyMarketplaceOfferRequest(this.marketplaceSlot);
	}
}
