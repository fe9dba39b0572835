using UnityEngine;
using Alvario.Languages;

/// <summary>
/// The player's money and diamonds bar. Windows that deal in money show it while they are open and
/// hide it again when they close.
/// </summary>
public class GUIPlayerData : GUIBase
{
	public enum DisplayMode
	{
		Nothing,
		Currency
	}

	[SerializeField]
	private UILabel labelMoney;

	[SerializeField]
	private UILabel labelCoins;

	/// <summary>
	/// Currency opens the bar with the current amounts, Nothing closes it.
	/// </summary>
	public void SetDisplayMode(DisplayMode mode)
	{
		if (mode == DisplayMode.Currency)
		{
			Open();
			UpdateCurrency();
		}
		else
		{
			Close();
		}
	}

	private void UpdateCurrency()
	{
		labelMoney.text = GameManager.Player.Money.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		labelCoins.text = GameManager.Player.Coins.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
	}

	private void Update()
	{
		// Purchases made while the bar is open change the amounts, so they follow each frame.
		UpdateCurrency();
	}
}
