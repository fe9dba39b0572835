/*
 * Holds the client-side guild state in static properties and turns guild actions into server
 * requests through NetworkRequests. Actions check the player's or the guild's funds first, then
 * close popups and send the request, or open a currency dialog instead. Confirmation popups name
 * an instance method by string, so Instance must be set by Awake before any such popup opens.
 * FixedUpdate re-sends the full set of guild requests every 240 seconds of fixed time. It also
 * counts down the guild's donation target and buff timers and asks for fresh guild info when one
 * runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildManager : MonoBehaviour
{
	/// <summary>
	/// SendGuildUpdateRequests checks shop entries against the same literal 219, so the two must be
	/// changed together.
	/// </summary>
	public static int GuildBuildingID
	{
		get
		{
			return 219;
		}
	}

	/// <summary>
	/// Backed by the serialized guildFeatureEnabled field, so it is set in the Inspector and is
	/// read-only at runtime.
	/// </summary>
	public bool guildFeatureActive
	{
		get
		{
			return this.guildFeatureEnabled;
		}
	}

	public static int CreationCostMoney { get; set; }

	public static int CreationCostPremium { get; set; }

	/// <summary>
	/// Set to true by CreateGuild and JoinGuild just before their request is sent; nothing in this
	/// class clears it again.
	/// </summary>
	public static bool CreationOrJoiningInProgress { get; set; }

	/// <summary>
	/// Read by ConfirmApplication, which sends nothing while this is 0 or less.
	/// </summary>
	public static int CurrentApplicationID { get; set; }

	public static int CurrentGuildPage { get; set; }

	public static int CurrentInvitationID { get; set; }

	public static GuildManager.Guild CurrentSelectedGuild { get; set; }

	public static GuildManager.MessageEntry CurrentSelectedMessage { get; set; }

	public static GuildManager.Contest CurrentGuildContest { get; set; }

	public static List<GuildManager.DonationTarget> DonationTargets { get; set; }

	public static GuildManager Instance { get; set; }

	public static Dictionary<string, string> LanguageIcons { get; set; }

	public static List<string> LogMessagesFilter { get; set; }

	/// <summary>
	/// Matches on UserID against the player's ID, not on the member's own ID. It returns null when
	/// there is no guild, and also when no member matches, since List.Find returns the default
	/// value.
	/// </summary>
	public static GuildManager.GuildMember Me
	{
		get
		{
			if (GuildManager.MyGuild == null)
			{
				return null;
			}
			return GuildManager.MyGuild.Members.Find((GuildManager.GuildMember obj) => obj.UserID == GameManager.Player.ID);
		}
	}

	public static float MoneyToKudosValue { get; set; }

	/// <summary>
	/// Null whenever the player has no guild; PlayerIsGuildMember tests exactly this.
	/// </summary>
	public static GuildManager.Guild MyGuild { get; set; }

	public static bool PlayerIsGuildMember
	{
		get
		{
			return GuildManager.MyGuild != null;
		}
	}

	public static float PremiumToKudosValue { get; set; }

	public static Vector3 StoredCameraPosition { get; set; }

	public static int StoreRoomCurrentMoneySlots { get; set; }

	public static int StoreRoomCurrentPremiumSlots { get; set; }

	public static int StoreRoomMaximumSlotsPerType { get; set; }

	public static int StoreRoomSlotCostMoney { get; set; }

	public static int StoreRoomSlotCostPremium { get; set; }

	/// <summary>
	/// Popup number 1 is selected only while the popup is built and is then set back to 0. The yes
	/// button names ConfirmAbortGuildDonationTarget by string on Instance, so renaming that method
	/// means changing this string.
	/// </summary>
	public static void AbortGuildDonationTarget()
	{
		PopupManager.ChangePopupNumber(1);
		PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_abort"), new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_yes"), GuildManager.Instance, "ConfirmAbortGuildDonationTarget"), new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein"), null, string.Empty));
		PopupManager.ChangePopupNumber(0);
	}

	/// <summary>
	/// A GuildBuffEnd above zero means a buff is still running, so the player must confirm before
	/// it is replaced. Otherwise the buff is started at once. MyGuild must not be null.
	/// </summary>
	public static void ActivateGuildDonationBuff()
	{
		if (GuildManager.MyGuild.GuildBuffEnd > 0.0)
		{
			PopupManager.ChangePopupNumber(1);
			PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_startNewBuff"), new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_yes"), GuildManager.Instance, "StartGuilDonationBuff"), new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein"), null, string.Empty));
			PopupManager.ChangePopupNumber(0);
		}
		else
		{
			GuildManager.Instance.StartGuilDonationBuff();
		}
	}

	public void StartGuilDonationBuff()
	{
		NetworkRequests.ActivateGuildDonationBuff();
	}

    /// <summary>
    /// Buy an individual slot, either using money or premium.
    /// </summary>
    /// <param name="payViaPremium">True if to be payed via premium money</param>
	public static void BuyMemberSlot(bool payViaPremium)
	{
		// Checks the guild's cash, not the player's purse, against the guild's next slot price.
		// For example, GuildCashMoney 500 with NextSlotVCPrice 800 shows the out-of-money popup
		// and sends nothing. MyGuild must be set.
		if (!payViaPremium && GuildManager.MyGuild.GuildCashMoney < GuildManager.MyGuild.NextSlotVCPrice)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("guild_outOfMoney"), TranslationManager.GetTranslation("Okay"));
		}
		else if (payViaPremium && GuildManager.MyGuild.GuildCashPremium < GuildManager.MyGuild.NextSlotHCPrice)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("guild_outOfPremium"), TranslationManager.GetTranslation("Okay"));
		}
		else
		{
			GameManager.ForceCloseAllPopups();
			NetworkRequests.BuyGuildSlot(payViaPremium);
		}
	}

	/// <summary>
	/// payType is matched exactly against "money" and "coins". Any other string skips both fund
	/// checks and goes straight to the request.
	/// </summary>
	public static void CreateGuild(string name, string description, string language, int level, int inviteOnly, string payType)
	{
		if (payType.Equals("money") && GameManager.Player.Money < GuildManager.CreationCostMoney)
		{
			GameManager.ForceCloseAllPopups();
			CoinConvertManager.InitializeRequest();
			return;
		}
		if (payType.Equals("coins") && GameManager.Player.Coins < GuildManager.CreationCostPremium)
		{
			GameManager.ForceCloseAllPopups();
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
			return;
		}
		// The flag is raised before the request goes out, and popups are closed only after it has
		// been sent.
		GuildManager.CreationOrJoiningInProgress = true;
		NetworkRequests.CreateGuild(name, description, language, level, inviteOnly, payType);
		GameManager.ForceCloseAllPopups();
	}

	public static void DeleteGuild()
	{
		GameManager.ForceCloseAllPopups();
		NetworkRequests.DeleteGuild();
	}

	/// <summary>
	/// Each amount is checked only when it is positive, so a zero amount never blocks the other
	/// currency. Passing 0 and 0 sends nothing. A shortfall in either currency returns before any
	/// request, so nothing is sent at all. The money shortfall opens the coin conversion request;
	/// the premium shortfall opens the not-enough-currency window.
	/// </summary>
	public static void Donate(int money, int premium)
	{
		if (money > 0 && GameManager.Player.Money < money)
		{
			GameManager.ForceCloseAllPopups();
			CoinConvertManager.InitializeRequest();
			return;
		}
		if (premium > 0 && GameManager.Player.Coins < premium)
		{
			GameManager.ForceCloseAllPopups();
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
			return;
		}
		// When both currencies are donated, the coin donation goes first. The PlayerPrefs key is
		// set to 1 only in that combined case, before the money request.
		if (premium > 0)
		{
			NetworkRequests.GuildDonateCoins(premium);
			if (money > 0)
			{
				PlayerPrefs.SetInt("NoGuildDonationConfirmationPopup", 1);
			}
		}
		if (money > 0)
		{
			NetworkRequests.GuildDonateMoney(money);
		}
	}

	public static void FireMember(GuildManager.GuildMember member)
	{
		GameManager.ForceCloseAllPopups();
		// Sends the member's ID, not its UserID.
		NetworkRequests.FireGuildMember(member.ID);
	}

	/// <summary>
	/// Builds "CurrentContestID. ItemName-Synonym". If the item is not found, it returns the
	/// literal "unknown" instead.
	/// </summary>
	public static string GetGuildContestName(GuildManager.Contest contest)
	{
		string result = string.Empty;
		ProductionManager.Item item = ProductionManager.GetItem(contest.ItemID);
		if (item != null)
		{
			// Seeding with ID plus Tier makes each contest always get the same synonym. For
			// example, ID 5 with Tier 2 gives seed 7 every time. Because this reseeds the shared
			// UnityEngine.Random state, random draws made afterwards elsewhere follow from this
			// seed. Range with int bounds leaves out the maximum, so the key suffix is 1 to 18.
			UnityEngine.Random.InitState(contest.ID + contest.Tier);
			string translation = TranslationManager.GetTranslation("contestSynonym" + UnityEngine.Random.Range(1, 19));
			result = string.Concat(new object[]
			{
				contest.CurrentContestID,
				". ",
				TranslationManager.GetTranslation(item.Name),
				"-",
				translation
			});
		}
		else
		{
			result = "unknown";
		}
		return result;
	}

	public static void InitializeGuildWindow()
	{
        // Selects the guild building and switches the game state before the introduction window
        // opens.
        GameManager.SelectedBuilding = BuildingGuild.Instance;
        GameManager.ActualGameState = GameManager.GameState.Guild;
        GameManager.GetGUIElement<GUIGuildIntroduction>().Open();
	}

	public static void InvitoToGuild(int userID)
	{
		NetworkRequests.InviteToGuild(userID);
	}

	public static void LeaveGuild()
	{
		GameManager.ForceCloseAllPopups();
		NetworkRequests.LeaveGuild();
	}

	/// <summary>
	/// The "OpenGuildUI" key is a one-shot request and is deleted before acting. The window opens
	/// through Invoke after CameraMoveToBuildingSpeed seconds, while the camera travels to the
	/// guild building.
	/// </summary>
	public static void OnFinishedLoading()
	{
		if (PlayerPrefs.HasKey("OpenGuildUI"))
		{
			PlayerPrefs.DeleteKey("OpenGuildUI");
			GuildManager.Instance.Invoke("InitializeGuildWindowNow", GameManager.instance.CameraMoveToBuildingSpeed);
			GameManager.MoveCameraToBuilding(BuildingGuild.Instance);
		}
	}

	public static void SaveGuildSlogan(string slogan)
	{
		NetworkRequests.SetGuildSlogan(slogan);
	}

	public static void SaveGuildLevel(int minimum)
	{
		NetworkRequests.SetGuildMinimumLevel(minimum);
	}

	public static void SendGuildUpdateRequests()
	{
		// Sends nothing unless the feature is enabled and some shop entry has building ID 219, the
		// same value as GuildBuildingID.
		if (!GuildManager.Instance.guildFeatureEnabled || ShopManager.ShopEntries.Find((ShopManager.ShopEntry obj) => obj.BuildingID == 219) == null)
		{
			return;
		}
		NetworkRequests.GetGuildCreationCost();
		NetworkRequests.GetGuildDonationKudosRate();
		// The targets come before the guild: the guild's reply shows its target from them.
		NetworkRequests.GetGuildDonationTargets();
		NetworkRequests.GetGuildInfo(false);
		NetworkRequests.GetGuildAchievements();
		// Contest data is fetched only once a building whose data is named "guild" exists. The
		// contests view is looked up including inactive children and gets SetInstance before its
		// requests go out.
		if (GuildManager.Instance.guildFeatureEnabled && BuildingManager.Buildings.Find((Building obj) => obj.Data.Name == "guild") != null)
		{
			GameManager.GetGUIElement<GUIGuild>().GetComponentInChildren<GUIGuildContests>(true).SetInstance();
			NetworkRequests.GetCurrentGuildContest();
			NetworkRequests.GetGuildContests();
		}
	}

	public static void SetGuildDonationTarget(GuildManager.DonationTarget target)
	{
		NetworkRequests.SetGuildDonationTarget(target.ID);
	}

	public static void SetMemberRole(GuildManager.GuildMember member, int newRole)
	{
		GameManager.ForceCloseAllPopups();
		NetworkRequests.SetGuildMemberRole(member.ID, newRole);
	}

	/// <summary>
	/// Returns quietly when no GuildManager has woken yet, because the coroutine needs an instance
	/// to run on.
	/// </summary>
	public static void ShowContestWonInfoDelayed()
	{
		if (GuildManager.Instance == null)
		{
			return;
		}
		GuildManager.Instance.StartCoroutine(GuildManager.Instance.ShowContestWonInfoDelayedCoroutine());
	}

	public void ApplyForGuild()
	{
		NetworkRequests.ApplyForGuildMembership(GuildManager.CurrentSelectedGuild.ID);
	}

	public void ConfirmAbortGuildDonationTarget()
	{
		NetworkRequests.GuildAbortDonationTarget();
	}

	/// <summary>
	/// An ID of 0 or less means there is no application to accept.
	/// </summary>
	public void ConfirmApplication()
	{
		if (GuildManager.CurrentApplicationID > 0)
		{
			NetworkRequests.AcceptGuildApplicant(GuildManager.CurrentApplicationID);
		}
	}

	/// <summary>
	/// Sends the passed messageID together with the stored invitation ID, but only while
	/// CurrentInvitationID is positive.
	/// </summary>
	public void ConfirmInvitation(int messageID)
	{
		if (GuildManager.CurrentInvitationID > 0)
		{
			NetworkRequests.AcceptGuildInvitation(GuildManager.CurrentInvitationID, messageID);
		}
	}

	public void InitializeGuildContestsWindow()
	{
        GameManager.SelectedBuilding = BuildingGuild.Instance;
        GameManager.ActualGameState = GameManager.GameState.Guild;
        GameManager.GetGUIElement<GUIGuild>().Initialize(GUIGuild.GuildState.Contests);
	}

	public void InitializeGuildWindowNow()
	{
		GuildManager.InitializeGuildWindow();
	}

	/// <summary>
	/// Sends the same request as ApplyForGuild, but first raises the in-progress flag and closes
	/// popups. CurrentSelectedGuild must not be null.
	/// </summary>
	public void JoinGuild()
	{
		GuildManager.CreationOrJoiningInProgress = true;
		GameManager.ForceCloseAllPopups();
		NetworkRequests.ApplyForGuildMembership(GuildManager.CurrentSelectedGuild.ID);
	}

	private void Awake()
	{
		// Static properties outlive this component, so Awake resets the guild selection, the log
		// filter and the page (to 1) for a fresh start.
		GuildManager.Instance = this;
		GuildManager.MyGuild = null;
		GuildManager.CurrentSelectedGuild = null;
		GuildManager.LogMessagesFilter = new List<string>();
		GuildManager.CurrentGuildPage = 1;
		// Maps a guild language name to the name of its flag icon.
		GuildManager.LanguageIcons = new Dictionary<string, string>
		{
			{
				"Bulgarian",
				"Icon_Bulgarian_Flag_64x64"
			},
			{
				"Croatian",
				"Icon_Croatian_Flag_64x64"
			},
			{
				"Czech",
				"Icon_Czech_Flag_64x64"
			},
			{
				"Danish",
				"Icon_Danish_Flag_64x64"
			},
			{
				"Dutch",
				"Icon_Dutch_Flag_64x64"
			},
			{
				"English",
				"Icon_English_Flag_64x64"
			},
			{
				"French",
				"Icon_French_Flag_64x64"
			},
			{
				"German",
				"Icon_German_Flag_64x64"
			},
			{
				"Greek",
				"Icon_Greek_Flag_64x64"
			},
			{
				"Hungarian",
				"Icon_Hungarian_Flag_64x64"
			},
			{
				"Italian",
				"Icon_Italian_Flag_64x64"
			},
			{
				"Norwegian",
				"Icon_Norwegian_Flag_64x64"
			},
			{
				"Polish",
				"Icon_Polish_Flag_64x64"
			},
			{
				"Portuguese",
				"Icon_Portuguese_Flag_64x64"
			},
			{
				"Romanian",
				"Icon_Romanian_Flag_64x64"
			},
			{
				"Russian",
				"Icon_Russian_Flag_64x64"
			},
			{
				"Serbian",
				"Icon_Serbian_Flag_64x64"
			},
			{
				"Spanish",
				"Icon_Spanish_Flag_64x64"
			},
			{
				"Swedish",
				"Icon_Swedish_Flag_64x64"
			},
			{
				"Turkish",
				"Icon_Turkish_Flag_64x64"
			},
			{
				"Ukrainian",
				"Icon_Ukrainian_Flag_64x64"
			}
		};
	}

	private void FixedUpdate()
	{
		// The countdowns below are paused while the game is not initialized or the feature is off.
		if (!GameManager.GameInitialized || !this.guildFeatureEnabled)
		{
			return;
		}
		// The timer starts at 240, so the first periodic refresh comes after 240 seconds of
		// counted fixed time and not on the first frame.
		this.timerUpdateGuildData -= (double)Time.fixedDeltaTime;
		if (this.timerUpdateGuildData <= 0.0)
		{
			GuildManager.SendGuildUpdateRequests();
			this.timerUpdateGuildData = 240.0;
		}
		// GuildCashTargetEnd holds the seconds left. Once it passes zero it is clamped to 0, so
		// the outer check stops the countdown and the refresh fires only once. Fresh guild info is
		// asked for only when the target was not reached, for example 300 of 1000.
		if (GuildManager.MyGuild != null && GuildManager.MyGuild.GuildCashTargetEnd > 0.0)
		{
			GuildManager.Guild myGuild = GuildManager.MyGuild;
			myGuild.GuildCashTargetEnd -= (double)Time.fixedDeltaTime;
			if (GuildManager.MyGuild.GuildCashTargetEnd < 0.0)
			{
				GuildManager.MyGuild.GuildCashTargetEnd = 0.0;
				if (GuildManager.MyGuild.GuildCashCurrentAmount < GuildManager.MyGuild.GuildCashTargetAmount)
				{
					NetworkRequests.GetGuildInfo(false);
				}
			}
		}
		// Like the target timer, but the buff's end always triggers one refresh. For example, 0.01
		// left with a 0.02 step gives -0.01, which is clamped to 0 with a single GetGuildInfo.
		if (GuildManager.MyGuild != null && GuildManager.MyGuild.GuildBuffEnd > 0.0)
		{
			GuildManager.Guild myGuild = GuildManager.MyGuild;
			myGuild.GuildBuffEnd -= (double)Time.fixedDeltaTime;
			if (GuildManager.MyGuild.GuildBuffEnd < 0.0)
			{
				GuildManager.MyGuild.GuildBuffEnd = 0.0;
				NetworkRequests.GetGuildInfo(false);
			}
		}
	}

	private IEnumerator ShowContestWonInfoDelayedCoroutine()
	{
		// Waits 10 seconds when the guild window is hidden and none when it is shown.
		yield return new WaitForSeconds((float)((!GameManager.GetGUIElement<GUIGuild>().gameObject.activeSelf) ? 10 : 0));
		// After that it polls once a second while any window is open, but stops waiting as soon as
		// the guild window is active.
		while (GameManager.IsAnyWindowOpen)
		{
			if (GameManager.GetGUIElement<GUIGuild>().gameObject.activeSelf)
			{
				break;
			}
			yield return new WaitForSeconds(1f);
		}
		NetworkRequests.GetOwnLastGuildContestResult();
		yield return null;
	}

	/// <summary>
	/// The master switch for all guild polling and requests in this class.
	/// </summary>
	[SerializeField]
	private bool guildFeatureEnabled;

	private double timerUpdateGuildData = 240.0;

	public class Achievement
	{
		public int CurrentAmount { get; set; }

		public int ID { get; set; }

		public int Level { get; set; }

		public string Name { get; set; }

		public int RewardContestBuff { get; set; }

		public int RewardMemberPoints { get; set; }

		public int RewardMoney { get; set; }

		public int RewardPoints { get; set; }

		public int RewardPremium { get; set; }

		public int Special { get; set; }

		public int TargetAmount { get; set; }

		public string Type { get; set; }
	}

	/// <summary>
	/// ID plus Tier seeds the display name built by GetGuildContestName.
	/// </summary>
	public class Contest
	{
		public int CurrentContestID { get; set; }

		public int CurrentMemberCount { get; set; }

		public string EndDate { get; set; }

		public double EndTimer { get; set; }

		public int ID { get; set; }

		public int ItemID { get; set; }

		public int ItemsDonated { get; set; }

		public string Name { get; set; }

		public int Season { get; set; }

		public string StartDate { get; set; }

		public int Tier { get; set; }
	}

	public class ContestBuff
	{
		public string Currency { get; set; }

		public float GuildXPBonus { get; set; }

		public int ID { get; set; }

		public float MemberKudosBonus { get; set; }

		public int Price { get; set; }
	}

	public class DonationTarget
	{
		public int BuffAmountInPercent { get; set; }

		public int BuffTime { get; set; }

		public string BuffType { get; set; }

		public int ID { get; set; }

		public int TargetAmount { get; set; }

		public int TargetTime { get; set; }

		public string TargetType { get; set; }
	}

	public class Guild
	{
		public List<GuildManager.Achievement> Achievements { get; set; }

		public int AchievementsAchieved { get; set; }

		public int BasePoints { get; set; }

		public int ContestsWon { get; set; }

		public string Description { get; set; }

		public int GuildBuffAmountInPercent { get; set; }

		/// <summary>
		/// Both end values are remaining seconds, counted down by FixedUpdate, with 0 meaning
		/// inactive.
		/// </summary>
		public double GuildBuffEnd { get; set; }

		public string GuildBuffType { get; set; }

		public int GuildCashCurrentAmount { get; set; }

		public int GuildCashMoney { get; set; }

		public int GuildCashPremium { get; set; }

		public int GuildCashTargetAmount { get; set; }

		public double GuildCashTargetEnd { get; set; }

		public int GuildCashTargetID { get; set; }

		public string GuildCashTargetType { get; set; }

		public int ID { get; set; }

		public bool InviteOnly { get; set; }

		public int ItemsDonatedInSeason { get; set; }

		public int KudosPerMemberForFinishingSeason { get; set; }

		public string Language { get; set; }

		public int Level { get; set; }

		public int MemberAmount { get; set; }

		public int MemberMaximum { get; set; }

		public int MemberMinLevel { get; set; }

		public List<GuildManager.GuildMember> Members { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// HC prices are compared with GuildCashPremium and VC prices with GuildCashMoney in
		/// BuyMemberSlot.
		/// </summary>
		public int NextSlotHCPrice { get; set; }

		public int NextSlotVCPrice { get; set; }

		public int Points { get; set; }

		public int PossibleHCSlots { get; set; }

		public int PossibleVCSlots { get; set; }

		public int Rank { get; set; }

		public int SlotsHCBought { get; set; }

		public int SlotsVCBought { get; set; }

		public int TargetPoints { get; set; }

		public int XPForFinishingSeason { get; set; }

		public int MinLevel { get; set; }
	}

	/// <summary>
	/// UserID is the account matched by Me, while ID is what FireMember and SetMemberRole send.
	/// </summary>
	public class GuildMember
	{
		public int AvatarID { get; set; }

		public int GuildID { get; set; }

		public int ID { get; set; }

		public string JoinDate { get; set; }

		public int KudosSpent { get; set; }

		public int Level { get; set; }

		public string Name { get; set; }

		public int Role { get; set; }

		public int UserID { get; set; }

		public int LastLoggedIn { get; set; }

        public int ContestContribution { get; set; }

        public int ContestItem { get; set; }
    }

	public class KudosReward
	{
		public int ID { get; set; }

		public bool IsTaken { get; set; }

		public int KudosNeeded { get; set; }

		public int RewardAmount { get; set; }

		public int RewardConfigID { get; set; }

		public string RewardType { get; set; }
	}

	public class LogEntry
	{
		public string Action { get; set; }

		public string ActionDetails { get; set; }

		public int GuildID { get; set; }

		public int ID { get; set; }

		public int ItemAmount { get; set; }

		public int ItemID { get; set; }

		public int Money { get; set; }

		public int Points { get; set; }

		public int Premiun { get; set; }

		public string Time { get; set; }

		public string UserName { get; set; }
	}

	public class MessageEntry
	{
		public int GuildID { get; set; }

		public int ID { get; set; }

		public string Message { get; set; }

		public bool Pinned { get; set; }

		public string Time { get; set; }

		public int UserID { get; set; }

		public string UserName { get; set; }
	}

	public class StorageSlot
	{
		public int Amount { get; set; }

		public int Capacity { get; set; }

		public int CostMoney { get; set; }

		public int CostPremium { get; set; }

		public int ID { get; set; }

		public int ItemID { get; set; }

		public bool Unlocked { get; set; }

		public int UpgradeCapacity { get; set; }

		public int UpgradePriceMoney { get; set; }

		public int UpgradePricePremium { get; set; }
	}
}
