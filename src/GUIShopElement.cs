using UnityEngine;
using Alvario.Languages;

/// <summary>
/// One row of the shop list. ShopManager reuses rows between tabs and fills each with one entry.
/// </summary>
public class GUIShopElement : MonoBehaviour
{
	#region unity fields

	[SerializeField]
	private UILabel		labelName;
	[SerializeField]
	private UISprite	spriteIcon;
	[SerializeField]
	private UILabel		labelCost;
	[SerializeField]
	private UISprite	spriteCurrency;
	[SerializeField]
	private UISprite	spriteNew;
	[SerializeField]
	private UISprite	spriteLock;
	[SerializeField]
	private UILabel		labelRequiredLevel;
	[SerializeField]
	private UIButton	buttonBuy;

	#endregion

	#region public variables

	public ShopManager.ShopEntry Data { get; private set; }

	#endregion

	#region public methods

	/// <summary>
	/// Below the required level the row shows a lock with that level and cannot be bought.
	/// </summary>
	public void Initialize(ShopManager.ShopEntry shopEntry, bool isNew)
	{
		Data = shopEntry;

		labelName.text = TranslationManager.GetTranslation(Data.Name);
		AtlasManager.SetIconAtlas(GetIconName(Data), ref spriteIcon);

		// An entry with a coin cost is paid in coins only, otherwise in money.
		if (Data.PurchaseableWithMoney)
		{
			AtlasManager.SetIconAtlas("upcoin", ref spriteCurrency);
			labelCost.text = Data.CostMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
		else
		{
			AtlasManager.SetIconAtlas("Diamant", ref spriteCurrency);
			labelCost.text = Data.CostCoins.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}

		spriteNew.gameObject.SetActive(isNew);

		bool levelReached = GameManager.Player.Level >= Data.RequiredLevel;
		spriteLock.gameObject.SetActive(!levelReached);
		labelRequiredLevel.text = Data.RequiredLevel.ToString();
		buttonBuy.isEnabled = levelReached;
	}

	/// <summary>
	/// Tools use "Icon_t_", animals "Icon_a_" and everything else "Icon_b_", each with the
	/// entry's BuildingID.
	/// </summary>
	public static string GetIconName(ShopManager.ShopEntry shopEntry)
	{
		switch (shopEntry.Category)
		{
			case ShopManager.ShopTab.Tools:
				return "Icon_t_" + shopEntry.BuildingID;
			case ShopManager.ShopTab.Animals:
				return "Icon_a_" + shopEntry.BuildingID;
			default:
				return "Icon_b_" + shopEntry.BuildingID;
		}
	}

	/// <summary>
	/// An entry at its maximum count, or whose required building is not placed, can't be bought
	/// for now; GUINotEnoughLevel explains why.
	/// </summary>
	public static bool IsBlocked(ShopManager.ShopEntry shopEntry)
	{
		return (shopEntry.MaxCount != null && shopEntry.MaxCount <= shopEntry.CurrentCount)
			|| (shopEntry.RequiredBuilding > 0 && !BuildingManager.Buildings.Exists(obj => obj.Data.Type == shopEntry.RequiredBuilding));
	}

	#endregion

	#region unity events

	public void OnClickBuy()
	{
		if (IsBlocked(Data))
		{
			ShopManager.ShowNotEnoughLevelPopup(Data);
		}
		else
		{
			ShopManager.BuyItem(Data);
		}
	}

	public void OnClickInfo()
	{
		ShopManager.ShowInfo(Data);
	}

	#endregion
}
