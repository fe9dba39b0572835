/*
 * Lets the player choose how many units of an item to list in the current marketplace slot, and at
 * which price step. Initialize opens the window and sets texts for a normal or wish slot. It then
 * sets up the amount input with OnChangeValues as its callback, which recomputes price and
 * insertion charge whenever the amount or the price toggle changes. OnClickInsert sends the
 * request with the last computed price and closes both this window and the product selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIMarketplaceProductInsert : GUIBase
{
	[SerializeField]
	private List<UIToggle> togglePrices;
	[SerializeField]
	private UINumberInput inputItemAmount;
	[SerializeField]
	private UILabel labelHeadline;
	[SerializeField]
	private UILabel labelInfo;
	[SerializeField]
	private UILabel labelMainButton;
	[SerializeField]
	private UILabel labelChargeAmount;
	[SerializeField]
	private UILabel labelItem;
	[SerializeField]
	private UILabel labelPrice;
	[SerializeField]
	private UISprite spriteItem;

	private ProductionManager.Item data;
	private int price;

	public void Initialize(ProductionManager.Item item)
	{
		this.Open();

		this.data = item;

		if (MarketplaceManager.ActualMarketplaceSlot.IsWishSlot)
		{
			this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_insert_wish_product_header");
			this.labelInfo.text = TranslationManager.GetTranslation("marketplace_insert_wish_product_pricingDesc");
			this.labelMainButton.text = TranslationManager.GetTranslation("marketplace_insert_wish_product_btn");
		}
		else
		{
			this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_insert_header");
			this.labelInfo.text = TranslationManager.GetTranslation("marketplace_insert_pricingDesc");
			this.labelMainButton.text = TranslationManager.GetTranslation("marketplace_insert_btn");
		}

		this.labelItem.text = TranslationManager.GetTranslation(item.Name) + " (" + item.Amount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "x)";
		AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref this.spriteItem);

		if (MarketplaceManager.ActualMarketplaceSlot.IsWishSlot)
		{
			// Wish slots may ask for up to the slot capacity regardless of stock.
			this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 1, MarketplaceManager.ActualMarketplaceSlot.Capacity, 1);
		}
		else if (item.Category == "crop" && !ProductionManager.Productions.Exists(obj => obj.ItemID == item.ItemID))
		{
			// A crop with no entry in ProductionManager.Productions keeps one unit back: stock 8
			// and capacity 5 allow 5, stock 4 allows 3, and stock 1 or less passes only zeros, so
			// nothing can be listed.
			if (item.Amount <= 1)
			{
				this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 0, 0, 0);
			}
			else
			{
				this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 1, MarketplaceManager.ActualMarketplaceSlot.Capacity > item.Amount - 1 ? item.Amount - 1 : MarketplaceManager.ActualMarketplaceSlot.Capacity, 1);
			}
		}
		else
		{
			// Other items are capped by the smaller of capacity and stock.
			this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 1, MarketplaceManager.ActualMarketplaceSlot.Capacity > item.Amount ? item.Amount : MarketplaceManager.ActualMarketplaceSlot.Capacity, 1);
		}
		// Selecting the toggle marked startsActive gives a defined price step before the first
		// calculation.
		this.togglePrices.Find(obj => obj.startsActive).value = true;
		this.OnChangeValues();
	}
	public void OnChangeValues()
	{
		int index = this.togglePrices.FindIndex(obj => obj.value == true);
		// The price moves in 5% steps from -10%: index 0 gives -10%, 2 gives 0%, 4 gives +10%;
		// with no toggle active FindIndex returns -1, giving -15%.
		float discount = -0.1f + 0.05f * index;

		float fullPrice = (this.data.ItemPrice * this.inputItemAmount.ActualValue);
		float calculatedDiscount = fullPrice * discount;

		// Item price 12 and amount 5 give 60; index 0 makes it 54, index 3 makes it 63.
		this.price = RoundHalfUp(fullPrice + calculatedDiscount);
		this.labelPrice.text = this.price.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

		// The charge is rounded up, so any fraction costs a whole unit.
		int chargeAmount = Mathf.CeilToInt(this.price * MarketplaceManager.InsertionCharge);
		this.labelChargeAmount.text = chargeAmount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
	}

	public void OnClickInsert ()
	{
		MarketplaceManager.InsertProductRequest(this.data, this.inputItemAmount.ActualValue, this.price);
		this.Close();
		GameManager.GetGUIElement(typeof(GUIMarketplaceProductSelection)).Close();
	}

	/// <summary>
	/// A fraction of exactly .5 rounds up: 62.5 gives 63, 62.4 gives 62.
	/// </summary>
	private int RoundHalfUp(float val)
	{
		if (val - Mathf.Floor(val) < 0.5f)
		{
			return Mathf.FloorToInt(val);
		}
		return Mathf.CeilToInt(val);
	}
}
