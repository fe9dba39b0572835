/*
 * Fills one coin-conversion offer from CoinConvertManager.CoinsPackages at a given index. A click
 * sends a conversion request for that same index.
 */
using UnityEngine;
using Alvario.Languages;

public class GUICoinConvertItem : MonoBehaviour
{
	#region unity fields
	
	[SerializeField]
	private UILabel			labelName;
	[SerializeField]
	private UILabel			labelAmount;
	[SerializeField]
	private UILabel			labelBonus;
	[SerializeField]
	private UILabel			labelPrice;
	[SerializeField]
	private UILabel			labelDiscount;
	[SerializeField]
	private GameObject		bestPrice;
	
	#endregion
	
	#region private variables
	
	private int				packageIndex;
	
	#endregion
	
	#region public methods
	
	/// <summary>
	/// The index must be valid in CoinsPackages. Amounts use N0 in the culture picked from the
	/// system language, so 12500 may show as 12,500 or 12.500.
	/// </summary>
	public void Initialize(int index)
	{
		packageIndex			 = index;
		
		labelName.text			 = TranslationManager.GetTranslation("coins_package_" + CoinConvertManager.CoinsPackages[index].Id);
		labelAmount.text		 = CoinConvertManager.CoinsPackages[index].Money.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		labelPrice.text			 = CoinConvertManager.CoinsPackages[index].Coins.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

		if(CoinConvertManager.CoinsPackages[index].BonusAmount > 0)
		{
			// The bonus label's parent is toggled, so the whole bonus container hides when
			// BonusAmount is zero or less.
			labelBonus.gameObject.transform.parent.gameObject.SetActive(true);
			labelBonus.text = "+" + CoinConvertManager.CoinsPackages[index].BonusAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
		
		else
		{
			labelBonus.gameObject.transform.parent.gameObject.SetActive(false);
		}
		
		if(CoinConvertManager.CoinsPackages[index].BonusPercent > 0)
		{
			labelDiscount.gameObject.SetActive(true);
			// A BonusPercent of 20 shows as +20%; this value is not culture-formatted.
			labelDiscount.text = "+" + CoinConvertManager.CoinsPackages[index].BonusPercent + "%";
		}
					
		else
		{
			labelDiscount.gameObject.SetActive(false);
		}

		// Any Special value above zero shows the best-price highlight.
		if(CoinConvertManager.CoinsPackages[index].Special > 0)
		{
			bestPrice.SetActive(true);
		}

		else
		{
			bestPrice.SetActive(false);
		}
	}

	#endregion
	
	#region unity events
	
	public void OnClickPurchase()
	{
		CoinConvertManager.ConvertPremiumRequest(this.packageIndex);
	}
	
	#endregion
}
