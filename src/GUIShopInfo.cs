using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Details of ShopManager.ActualShopEntry: name, description, price and what it holds or makes
/// (tools, products, items or animals). Rows are built anew on each Initialize and destroyed in
/// Close.
/// </summary>
public class GUIShopInfo : GUIBase
{
	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UISprite spriteIcon;

	[SerializeField]
	private UILabel labelCost;

	[SerializeField]
	private UISprite spriteCurrency;

	[SerializeField]
	private UIButton buttonBuy;

	[SerializeField]
	private GUIItemCount itemDisplayPrefab;

	[SerializeField]
	private UIGrid gridItems;

	private readonly List<GUIItemCount> itemDisplays = new List<GUIItemCount>();

	/// <summary>
	/// Items with amounts, e.g. the tools of a tool box. Null shows the entry without rows.
	/// </summary>
	public void Initialize(List<ProductionManager.Item> items)
	{
		InitializeEntry();

		if (items != null)
		{
			foreach (ProductionManager.Item item in items)
			{
				AddItemDisplay().Initialize(item);
			}
		}

		gridItems.repositionNow = true;
	}

	/// <summary>
	/// The animals a stable holds, or the products or items a building makes, shown by icon only.
	/// </summary>
	public void Initialize(List<int> ids, bool isStable)
	{
		InitializeEntry();

		foreach (int id in ids)
		{
			AddItemDisplay().Initialize((isStable ? "Icon_a_" : "Icon_") + id);
		}

		gridItems.repositionNow = true;
	}

	public override void Close()
	{
		DestroyItemDisplays();

		base.Close();
	}

	/// <summary>
	/// A blocked entry gets the explanation, which closes this window itself.
	/// </summary>
	public void OnClickBuy()
	{
		ShopManager.ShopEntry shopEntry = ShopManager.ActualShopEntry;

		if (GUIShopElement.IsBlocked(shopEntry))
		{
			ShopManager.ShowNotEnoughLevelPopup(shopEntry);
		}
		else
		{
			Close();
			ShopManager.BuyItem(shopEntry);
		}
	}

	/// <summary>
	/// Drops the entry, so a late info reply no longer opens this window.
	/// </summary>
	public void OnClickClose()
	{
		ShopManager.CancelItem();
		Close();
	}

	private void InitializeEntry()
	{
		Open();

		// Old rows go first so a repeated Initialize does not stack them.
		DestroyItemDisplays();

		ShopManager.ShopEntry shopEntry = ShopManager.ActualShopEntry;

		labelHead.text = TranslationManager.GetTranslation(shopEntry.Name);
		labelDescription.text = TranslationManager.GetTranslation(shopEntry.Description);
		AtlasManager.SetIconAtlas(GUIShopElement.GetIconName(shopEntry), ref spriteIcon);

		if (shopEntry.PurchaseableWithMoney)
		{
			AtlasManager.SetIconAtlas("upcoin", ref spriteCurrency);
			labelCost.text = shopEntry.CostMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
		else
		{
			AtlasManager.SetIconAtlas("Diamant", ref spriteCurrency);
			labelCost.text = shopEntry.CostCoins.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}

		// Below the required level the entry can be read about but not bought.
		buttonBuy.isEnabled = GameManager.Player.Level >= shopEntry.RequiredLevel;
	}

	private void DestroyItemDisplays()
	{
		itemDisplays.ForEach(obj => Destroy(obj.gameObject));
		itemDisplays.Clear();
	}

	private GUIItemCount AddItemDisplay()
	{
		GUIItemCount itemDisplay = Instantiate(itemDisplayPrefab.gameObject).GetComponent<GUIItemCount>();
		// Reparenting keeps world scale, so local scale is reset to one to match the grid.
		itemDisplay.transform.parent = gridItems.transform;
		itemDisplay.transform.localScale = Vector3.one;
		itemDisplays.Add(itemDisplay);
		return itemDisplay;
	}
}
