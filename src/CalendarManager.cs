/*
 * Holds the player's door calendar, downloads its two pictures before showing GUICalendar, and
 * sends door requests to the server. Initialize stores the data only at level 3 or above; below
 * that ActualCalendar stays null and OpenCalendar does nothing. The current door claims the day's
 * gift, earlier doors go through a premium purchase, and later doors are ignored.
 * GetRewardCallback gets new totals from the server and shows the difference from the player's
 * current values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Newtonsoft.Json;

public class CalendarManager : MonoBehaviour
{
	public class CalendarData
	{
		public int ID;
		public int CurrentDoorID;
		public int Rows;
		public int Lines;
		public float TimeRemaining;
		public string BackgroundPicturePath;
		public string ForegroundPicturePath;
		public int PremiumOpenCost;
		public List<CalendarDoorData> Doors;
	}

	public class CalendarDoorData
	{
		public int ID;
		public bool IsOpen;
		public Vector2 Position;
		public int Size;
		public int Day;
		public string Month;
	}

	private static CalendarManager instance = null;

	/// <summary>
	/// While this is non-null a load is running, and OpenCalendar will not start another.
	/// </summary>
	private static IEnumerator ActualLoadTexturesCoroutine;

	public static CalendarData ActualCalendar { get; private set; }

	public static Texture2D BackgroundPicture { get; private set; }

	public static Texture2D ForegroundPicture { get; private set; }

	// MonoBehaviour functions
	void Awake()
	{
		instance = this;
	}

	// static methods
	public static void Initialize(CalendarData calendar)
	{
		// Open calendar only for players above lvl 2
		if (GameManager.Player.Level >= 3)
			ActualCalendar = calendar;
	}

	public static void OpenCalendar()
	{
		if (ActualCalendar != null && ActualLoadTexturesCoroutine == null)
		{
			ActualLoadTexturesCoroutine = instance.LoadTexturesCoroutine();
			instance.StartCoroutine(ActualLoadTexturesCoroutine);
		}
	}

	public static void GetReward(CalendarDoorData data)
	{
		if (data.ID == ActualCalendar.CurrentDoorID)
		{
			NetworkRequests.GetTodaysCalendarGift(ActualCalendar.ID);
		}
		else if (data.ID < ActualCalendar.CurrentDoorID)
		{
			((GUICalendarPremiumOpen)GameManager.GetGUIElement(typeof(GUICalendarPremiumOpen))).Initialize(data);
		}
	}

	public static void GetRewardForPremium(CalendarDoorData data)
	{
		// Coins are checked and deducted locally before the purchase request is sent.
		if (GameManager.Player.Coins < ActualCalendar.PremiumOpenCost)
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
			return;
		}

		GameManager.Player.Coins -= ActualCalendar.PremiumOpenCost;
		NetworkRequests.BuyOldCalendarGift(ActualCalendar.ID, data.ID);
	}

	/// <summary>
	/// money, diamonds and experience are new totals, and the gain is total minus current value.
	/// Example: money 1500 against Player.Money 1200 shows "upcoin" with "300". Only the first
	/// positive currency is shown. Items are shown one by one. With nothing to show, a chest with
	/// an empty amount appears. Player values are not updated here.
	/// </summary>
	public static void GetRewardCallback(int doorID, int? money, int? diamonds, int? experience, List<ProductionManager.Item> items)
	{
		GUICalendar calendarGUI = (GUICalendar)GameManager.GetGUIElement(typeof(GUICalendar));

		string type = "chest";
		string amountStr = string.Empty;

		calendarGUI.OpenDoor(doorID);

		if (money != null && (int)money - GameManager.Player.Money > 0)
		{
			type = "upcoin";
			amountStr = ((int)money - GameManager.Player.Money).ToString();
			calendarGUI.ShowReward(type, amountStr);
		}
		else if (diamonds != null && (int)diamonds - GameManager.Player.Coins > 0)
		{
			type = "Diamant";
			amountStr = ((int)diamonds - GameManager.Player.Coins).ToString();
			calendarGUI.ShowReward(type, amountStr);
		}
		else if (experience != null && (int)experience - GameManager.Player.Experience > 0)
		{
			type = "Level";
			amountStr = ((int)experience - GameManager.Player.Experience).ToString();
			calendarGUI.ShowReward(type, amountStr);
		}
		else if (items != null && items.Count > 0)
		{
			foreach (var item in items)
			{
				type = "Icon_" + item.ItemID;
				amountStr = item.Amount.ToString();
				calendarGUI.ShowReward(type, amountStr);
			}
		}
		else
		{
			calendarGUI.ShowReward(type, amountStr);
		}
	}

	// private methods
	private IEnumerator LoadTexturesCoroutine()
	{
		// Pictures are cached in static properties, so only missing ones are fetched. A failed
		// download leaves the picture null, so the next open tries again.
		if (BackgroundPicture == null)
		{
			var wwwBackground = UnityWebRequestTexture.GetTexture(NetworkManager.BaseCdnUrl + ActualCalendar.BackgroundPicturePath);
			// Chunked transfer and the HTTP 100-continue handshake are turned off for the request.
			wwwBackground.chunkedTransfer = false;
			wwwBackground.useHttpContinue = false;

			yield return wwwBackground.Send();

			if (string.IsNullOrEmpty(wwwBackground.error) && ((DownloadHandlerTexture)wwwBackground.downloadHandler).texture != null)
			{
				BackgroundPicture = ((DownloadHandlerTexture)wwwBackground.downloadHandler).texture;
			}
		}

		if (ForegroundPicture == null)
		{
			var wwwForeground = UnityWebRequestTexture.GetTexture(NetworkManager.BaseCdnUrl + ActualCalendar.ForegroundPicturePath);
			wwwForeground.chunkedTransfer = false;
			wwwForeground.useHttpContinue = false;

			yield return wwwForeground.Send();

			if (string.IsNullOrEmpty(wwwForeground.error) && ((DownloadHandlerTexture)wwwForeground.downloadHandler).texture != null)
			{
				ForegroundPicture = ((DownloadHandlerTexture)wwwForeground.downloadHandler).texture;
			}
		}

		// The calendar opens even if a picture failed to load.
		GameManager.GetGUIElement(typeof(GUICalendar)).Open();

		// Cleared so the next OpenCalendar call can start a new load.
		ActualLoadTexturesCoroutine = null;
	}

}
