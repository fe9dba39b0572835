/*
 * Requests and claims the daily login bonus through NetworkRequests. Replies come back through
 * InitializeCallback, which stores the prizes, multipliers and day number before opening
 * GUIDailyLoginBonus, and GetRewardCallback, which switches that window to its reward screen.
 * GetAbsenceReward shows a popup for money earned while away.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyLoginBonusManager : MonoBehaviour
{
	public class Prize
	{
		public int RewardID;
		public int Amount;

		public bool IsFinalReward;
	}

	public class Multiplier
	{
		public string Value;
		public bool IsFinalReward;
	}

	public static List<Prize> Prizes { get; private set; }

	public static List<Multiplier> Multipliers { get; private set; }

	public static int DayNumber;

	public static void InitializeRequest()
	{
		NetworkRequests.LoadDailyLoginBonus();
	}

	public static void InitializeCallback(List<Prize> prizes, List<Multiplier> multipliers, int dayNumber)
	{
		Prizes = prizes;
		Multipliers = multipliers;
		DayNumber = dayNumber;

		GameManager.GetGUIElement(typeof(GUIDailyLoginBonus)).Open();
	}

	public static void GetRewardRequest()
	{
		NetworkRequests.ClaimDailyLoginBonus();
	}

	public static void GetRewardCallback()
	{
		((GUIDailyLoginBonus)GameManager.GetGUIElement(typeof(GUIDailyLoginBonus))).ShowRewardScreen();
	}

	public static void GetAbsenceReward(int moneyReward)
	{
		// Zero or negative amounts show nothing and send no request.
		if (moneyReward <= 0)
			return;

		NetworkRequests.GetGifts();

		// With 500 the "%%VARIABLE%%" placeholder in the translation becomes "500".
		string text = TranslationManager.GetTranslation("popup_getAbsenceReward").Replace("%%VARIABLE%%", moneyReward.ToString());
		
		// The popup is created under number 3, then the number is set back to 0 for popups created
		// afterwards.
		PopupManager.ChangePopupNumber(3);
		PopupManager.NewPopup(text, TranslationManager.GetTranslation("Okay"));
		PopupManager.ChangePopupNumber(0);
	}
}
