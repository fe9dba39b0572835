/*
 * Opens the coin convert window and asks the server to buy money packages with coins from the
 * server's package list. The server's callbacks set the exchange rate and play the convert sound
 * through the instance that Awake stores.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinConvertManager : MonoBehaviour
{
	public class CoinsPackageData
	{
		public int Id;
		public int Coins;
		public int Money;
		public int BonusAmount;
		public int BonusPercent;
		public int Special;
	}

	public static List<CoinsPackageData> CoinsPackages { get; private set; }

	private static CoinConvertManager instance;
	
	[SerializeField]
	private AudioClip soundConvert;

	public static int ExchangeRate;
	/// <summary>
	/// The shop entry passed to InitializeRequest; it is null when the call has no argument.
	/// </summary>
	public static ShopManager.ShopEntry ShopEntryToReopen;

	private void Awake()
	{
		instance = this;
	}

	public static void InitializeRequest()
	{
		InitializeRequest(null);
	}
	
	public static void InitializeRequest(ShopManager.ShopEntry shopEntryToReopen)
	{
		ShopEntryToReopen = shopEntryToReopen;

		GameManager.CloseOpenWindow(false);
		GameManager.GetGUIElement(typeof(GUICoinConvertMenu)).Open();
		GameManager.GetGUIElement(typeof(GUIShopInfo)).Close();
	}

	public static void SetCoinsPackageServerConfig(List<CoinsPackageData> packageItems)
	{
		CoinsPackages = packageItems;
	}

	public static void InitializeCallback(int premium, int money)
	{
		// Money per premium unit, rounded to an int: premium 3 and money 100 give 33.
		ExchangeRate = Mathf.RoundToInt((1f / premium) * money);

		GameManager.CloseOpenWindow(false);
		GameManager.GetGUIElement(typeof(GUICoinConvertMenu)).Open();
		GameManager.GetGUIElement(typeof(GUIShopInfo)).Close();
	}

	public static void ConvertPremiumRequest(int index)
	{
		// The index must lie within CoinsPackages, which SetCoinsPackageServerConfig must have set
		// first; the player's coins are compared with the package's coin price.
		if (GameManager.Player.Coins >= CoinsPackages[index].Coins)
		{
			NetworkRequests.BuyMoneyPackage(CoinsPackages[index].Id);
		} else
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}
	}

	public static void ConvertPremiumCallback()
	{
		AudioManager.PlaySound(instance.soundConvert, 1f);
	}
}
