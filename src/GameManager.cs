using System;
using System.Collections;
using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine;

/// <summary>
/// Runs the game: the login and the load of the own farm, the open window and the game state,
/// the player's data and options, the world taps and the visits to friends' farms.
/// </summary>
public class GameManager : MonoBehaviour
{
	#region Types

	public enum GameState
	{
		Default,
		Production,
		Ponystable,
		Storage,
		Trading,
		Task,
		SkipTaskCooldown,
		Shop,
		Build,
		Extension,
		Tree,
		WholesaleCustomer,
		PeriodicCustomer,
		Ponyride,
		StoryQuest,
		Search,
		Relations,
		Profile,
		Message,
		Tavern,
		Guild,
		Library,
		Newspaper
	}

	public class PlayerData
	{
		public int ID;
		public int Money;
		public int Coins;
		public int Level;
		public int Experience;
		public int ExperienceNextLevel;
		public int ExperienceCurrentLevel;
		public int Avatar;
		public string Name;
		public bool HasFirstPayment;
	}

	/// <summary>
	/// The game options the server keeps for the player (GetOptions, SetOptions).
	/// </summary>
	public class GameSettings
	{
		public bool AllowInstantFinishAll;
		public bool AllowAutomaticChangeOfField;
		public bool ShowActiveQuests;
	}

	public delegate void LoadLevelAction();

	#endregion

	#region Constants

	public const string ClientVersion = "1.0";
	public const string ServerVersion = "1.0";

	private const string StorePageURL = "https://store.example/";

	/// <summary>
	/// Building type of the pony farm, the building the pony rides start from.
	/// </summary>
	private const int PonyFarmTypeID = 262;

	/// <summary>
	/// Seconds a finger rests on a moveable building before build mode takes it.
	/// </summary>
	private const float HoldToMoveTime = 1f;

	/// <summary>
	/// The windows that belong to each state. CloseOpenWindow closes those of the actual state.
	/// </summary>
	private static readonly Dictionary<GameState, Type[]> stateWindows = new Dictionary<GameState, Type[]>
	{
		{ GameState.Default, new Type[0] },
		{ GameState.Production, new[] { typeof(GUIRingMenu) } },
		{ GameState.Ponystable, new[] { typeof(GUIRingMenuPony) } },
		{ GameState.Storage, new[] { typeof(GUIStorageMenu) } },
		{ GameState.Trading, new[] { typeof(GUICustomer) } },
		{ GameState.Task, new[] { typeof(GUITaskMenu) } },
		{ GameState.SkipTaskCooldown, new[] { typeof(GUISkipTaskCooldown) } },
		{ GameState.Shop, new[] { typeof(GUIBottom), typeof(GUIShop) } },
		{ GameState.Build, new[] { typeof(GUIBuildMenu) } },
		{ GameState.Extension, new[] { typeof(GUIExtensionMenu) } },
		{ GameState.Tree, new[] { typeof(GUITreeMenu) } },
		{ GameState.WholesaleCustomer, new[] { typeof(GUIWholesaleCustomer) } },
		{ GameState.PeriodicCustomer, new[] { typeof(GUIPeriodicCustomer) } },
		{ GameState.Ponyride, new[] { typeof(GUIPonyCustomer) } },
		{ GameState.StoryQuest, new[] { typeof(GUIStoryQuest) } },
		{ GameState.Search, new[] { typeof(GUISearchMenu) } },
		{ GameState.Relations, new[] { typeof(GUIBottom), typeof(GUIRelations) } },
		{ GameState.Profile, new[] { typeof(GUIProfileMenu) } },
		{ GameState.Message, new[] { typeof(GUIMessageMenu) } },
		{ GameState.Tavern, new[] { typeof(GUIRingMenuTavern) } },
		{ GameState.Guild, new[] { typeof(GUIGuildIntroduction), typeof(GUIGuild) } },
		{ GameState.Library, new[] { typeof(GUILibrary) } },
		{ GameState.Newspaper, new[] { typeof(GUINewspaper) } }
	};

	#endregion

	#region Inspector

	/// <summary>
	/// Seconds the camera takes to glide to a building.
	/// </summary>
	public float CameraMoveToBuildingSpeed = 1f;

	/// <summary>
	/// Seconds between two status updates.
	/// </summary>
	[SerializeField]
	private float statusUpdateInterval = 60f;

	/// <summary>
	/// A point in front of the camera, where flying displays start when nothing was tapped.
	/// </summary>
	[SerializeField]
	private Transform cameraFrontObject;

	/// <summary>
	/// One of these buttons stands on the HUD for each offer, event, campaign and calendar.
	/// </summary>
	[SerializeField]
	private GUISpecialOfferButton specialOfferButtonPrefab;

	[SerializeField]
	private UIGrid specialOfferButtonGrid;

	#endregion

	#region Instance Variables

	public static GameManager instance { get; private set; }

	/// <summary>
	/// Raised when the game starts and before each farm's data is applied; the managers renew
	/// their lists. One that subscribes after the start gets the call at once, so its lists exist
	/// before its first Update.
	/// </summary>
	public static event LoadLevelAction OnLoadLevel
	{
		add
		{
			onLoadLevel += value;
			if (levelLoaded)
			{
				value();
			}
		}
		remove
		{
			onLoadLevel -= value;
		}
	}

	public static GameState ActualGameState { get; set; }
	public static Building SelectedBuilding { get; set; }
	public static Transform LastSelectedTransform { get; set; }
	public static Transform CameraFrontObject { get { return instance.cameraFrontObject; } }

	public static PlayerData Player { get; private set; }
	public static GameSettings Settings { get; private set; }
	public static Alvario.Modules.Payment.IPaymentModule Payment { get; private set; }

	public static int? ActualVisitedFriendID { get; private set; }
	public static GuildManager.GuildMember ActualVisitedGuildMember { get; private set; }

	public static bool GameInitialized { get; private set; }
	public static float TimeSinceInitialization { get; private set; }
	public static int ServerLoginTime { get; set; }

	/// <summary>
	/// Seconds until the game configuration is loaded again; 0 or less means none is due.
	/// </summary>
	public static float ConfigRefreshTimer { get; set; }

	/// <summary>
	/// Set by the server: after OutOfFocusReloadTime seconds out of focus the game reloads.
	/// </summary>
	public static bool AllowRestart { get; set; }
	public static int OutOfFocusReloadTime { get; set; }

	public static string PaymentURL
	{
		get { return paymentURL; }
		set
		{
			paymentURL = value;
			Payment.SetPaymentUrl(value);
		}
	}

	/// <summary>
	/// Name and password typed in for an account change, kept until the server has checked them.
	/// </summary>
	public static string TemporaryName { get; set; }
	public static string TemporaryPassword { get; set; }

	/// <summary>
	/// A window or a popup is open.
	/// </summary>
	public static bool IsAnyWindowOpen
	{
		get { return ActualGameState != GameState.Default || PopupManager.GetPopupsOpenCount() > 0; }
	}

	/// <summary>
	/// True from a successful purchase until the server has credited it.
	/// </summary>
	public bool GameServerUpdateInProgress;

	private static LoadLevelAction onLoadLevel;
	private static bool levelLoaded;
	private static string paymentURL;
	private static string languageCode;
	private static bool clickBlocked;
	private static bool waitingForNetwork;
	private static bool ambientAnimalsSpawned;
	private static bool buildingMoved;
	private static float pressTime;
	private static float statusUpdateTimer;
	private static float? focusLostTime;
	private static UnityEngine.Purchasing.Product purchase;
	private static readonly Dictionary<Type, GUIBase> guiElements = new Dictionary<Type, GUIBase>();
	private static readonly List<GUISpecialOfferButton> specialOfferButtons = new List<GUISpecialOfferButton>();

	#endregion

	#region Login and Loading

	/// <summary>
	/// Logs in with the stored account name and password, otherwise with the stored SSID or the
	/// device's identifier. The translations are loaded in the given language.
	/// </summary>
	public static void StartLogin(string language)
	{
		languageCode = language;

		if (PlayerPrefs.HasKey("username") && PlayerPrefs.HasKey("userpassword"))
		{
			NetworkRequests.Login(PlayerPrefs.GetString("username"), PlayerPrefs.GetString("userpassword"));
		}
		else
		{
			NetworkRequests.Login(PlayerPrefs.GetString("SSID", SystemInfo.deviceUniqueIdentifier));
		}
	}

	/// <summary>
	/// The login reply. An empty ssid (the account is in use on another device) keeps the one in
	/// use, and the load goes on.
	/// </summary>
	public static void LoginCallback(string ssid, bool differentDevice, bool groupRequests)
	{
		if (!string.IsNullOrEmpty(ssid))
		{
			PlayerPrefs.SetString("SSID", ssid);
			PlayerPrefs.Save();
			NetworkRequests.SSID = ssid;
		}
		NetworkRequests.GroupRequests = groupRequests;

		LoadGame();
	}

	/// <summary>
	/// Loads everything again: configuration, translations, the own farm and the status.
	/// </summary>
	public void Reload()
	{
		CloseOpenWindow(true);
		LeaveFriendFarm();
		GameInitialized = false;
		GetGUIElement<GUILoading>().Restart();

		// Without a session the login failed, so it is tried again.
		if (string.IsNullOrEmpty(NetworkRequests.SSID))
		{
			StartLogin(languageCode);
		}
		else
		{
			LoadGame();
		}
	}

	/// <summary>
	/// Clears the world objects of the farm shown so far, before the data of the next farm is
	/// applied, and lets the managers reset their lists.
	/// </summary>
	public static void ResetGame()
	{
		SelectedBuilding = null;
		LastSelectedTransform = null;

		ObjectInfoDisplayManager.DestroyAllDisplays();
		BuildingLot.ResetBuildingLot();

		// What a visit added to the buildings and the moles of the visited farm.
		foreach (FriendFarmPresentBuilding present in FindObjectsOfType<FriendFarmPresentBuilding>())
		{
			Destroy(present);
		}
		foreach (FriendFarmEventBuilding eventBuilding in FindObjectsOfType<FriendFarmEventBuilding>())
		{
			Destroy(eventBuilding);
		}
		foreach (AmbientAnimalMole mole in FindObjectsOfType<AmbientAnimalMole>())
		{
			Destroy(mole.gameObject);
		}

		if (onLoadLevel != null)
		{
			onLoadLevel();
		}
	}

	/// <summary>
	/// Sends the requests of a full load. OnLoadingFinished runs once every reply is handled.
	/// </summary>
	private static void LoadGame()
	{
		NetworkRequests.InitializeGame();
		NetworkRequests.GetTranslation(languageCode);
		// The shop entries are read by the farm's pony, guild and tavern code.
		NetworkRequests.GetShopInventory();
		NetworkRequests.InitializeFarm();
		NetworkRequests.RefreshGameState();
		NetworkRequests.GetOptions();
		// The achievements reached before come with the list; the status names those reached later.
		AchievementManager.Initialize();
		NetworkRequests.GetUserStatusUpdate();
		SkinManager.GetConfig();
		VideoAdsManager.GetStatus();

		NetworkManager.AddWaitForRequests(new EventDelegate(instance, "OnLoadingFinished"));
	}

	/// <summary>
	/// The own farm is loaded: the buildings start, the loading screen fades and the HUD opens.
	/// </summary>
	private void OnLoadingFinished()
	{
		BuildingManager.ExecuteLateStart();

		if (!GameInitialized)
		{
			Payment.OnGameInitialized();
		}
		GameInitialized = true;
		TimeSinceInitialization = 0f;
		statusUpdateTimer = statusUpdateInterval;

		GetGUIElement<GUILoading>().FinishLoading();
		GUIActionBar actionBar = GetGUIElement<GUIActionBar>();
		actionBar.Open();
		actionBar.Initialize();
		RemoteSettingsManager.Instance.UpdateRemoteSettings();
		UpdateSpecialOffersDisplay();
		CameraController.SetActive(true);

		FloordecorationManager.Initialize();
		// Spawned animals are not tracked for removal, so they are spawned once.
		if (!ambientAnimalsSpawned)
		{
			AmbientAnimalManager.SpawnAnimals();
			ambientAnimalsSpawned = true;
		}

		MobileAppTrackingManager.Initialize();
		GuildManager.SendGuildUpdateRequests();
		GuildManager.OnFinishedLoading();
	}

	#endregion

	#region Account

	/// <summary>
	/// Logs in with the checked account name and password, which are kept for the next start.
	/// </summary>
	public static void ChangeAccount(string name, string password)
	{
		GetGUIElement<GUIChangeAccount>().Close();
		PlayerPrefs.SetString("username", name);
		PlayerPrefs.SetString("userpassword", password);
		PlayerPrefs.Save();

		Relogin();
	}

	/// <summary>
	/// The device account moved to a new SSID: the game logs in with it as a device account.
	/// </summary>
	public static void MigrateAccount(string newSSID)
	{
		PlayerPrefs.SetString("SSID", newSSID);
		PlayerPrefs.DeleteKey("username");
		PlayerPrefs.DeleteKey("userpassword");
		PlayerPrefs.Save();

		Relogin();
	}

	/// <summary>
	/// A changed password is kept for the next login.
	/// </summary>
	public static void ChangePasswordCallback(bool success, string password)
	{
		if (success)
		{
			PlayerPrefs.SetString("userpassword", password);
			PlayerPrefs.Save();
		}
		else
		{
			Debug.LogWarning("The password was not changed.");
		}
	}

	/// <summary>
	/// Keeps the player name of the device account, the account logged in without a name.
	/// </summary>
	public static void SetDeviceAccountName(string name)
	{
		if (!PlayerPrefs.HasKey("username"))
		{
			PlayerPrefs.SetString("DeviceAccountName", name);
		}
	}

	public void QuitApplication()
	{
		Application.Quit();
	}

	public void GooglePlayGamesSignInCallback(bool success)
	{
		Debug.Log("Google Play Games sign-in " + (success ? "succeeded" : "failed"));
	}

	private static void Relogin()
	{
		CloseOpenWindow(true);
		LeaveFriendFarm();
		GameInitialized = false;
		NetworkRequests.SSID = null;
		// The next player keeps nothing of the last: guild, queued achievements, tavern, ads, skins.
		GuildManager.MyGuild = null;
		AchievementManager.EarnedAchievements = new List<AchievementManager.Achievement>();
		TavernManager.ResetTavernManager();
		VideoAdsManager.ResetVideoAdsManager();
		SkinManager.ResetSkinManager();
		GetGUIElement<GUILoading>().Restart();

		StartLogin(languageCode);
	}

	#endregion

	#region Player

	public static void UpdatePlayerData(PlayerData data)
	{
		Player = data;
		Payment.SetPlayerId(data.ID);
		UpdateUserStatus();
	}

	public static void SetMoney(int money)
	{
		int difference = money - Player.Money;
		Player.Money = money;
		ShowFlyingDisplay(LastSelectedTransform, difference, "upcoin", ObjectInfoDisplayManager.FlyingDisplayType.Money);
		UpdateUserStatus();
	}

	public static void SetCoins(int coins)
	{
		int difference = coins - Player.Coins;
		Player.Coins = coins;
		if (difference < 0)
		{
			EventManager.CheckForCashbackEvent(-difference);
		}
		ShowFlyingDisplay(LastSelectedTransform, difference, "Diamant", ObjectInfoDisplayManager.FlyingDisplayType.Diamonds);
		UpdateUserStatus();
	}

	/// <summary>
	/// Sets the experience the server counts. New points fly from the building that earned them.
	/// </summary>
	public static void SetExperience(int points, int? uniqueID)
	{
		int difference = points - Player.Experience;
		Player.Experience = points;

		if (difference > 0 && GameInitialized)
		{
			Building building = uniqueID.HasValue ? BuildingManager.Buildings.Find(obj => obj.Data.ID == uniqueID) : null;
			ShowFlyingDisplay(building != null ? building.transform : LastSelectedTransform, difference, "Level", ObjectInfoDisplayManager.FlyingDisplayType.Exp);
		}
		UpdateUserStatus();
	}

	public static void SetExperience(int points, int level, int currentLevel, int nextLevel, int? uniqueID)
	{
		Player.Level = level;
		Player.ExperienceCurrentLevel = currentLevel;
		Player.ExperienceNextLevel = nextLevel;
		SetExperience(points, uniqueID);
	}

	/// <summary>
	/// Adds experience at once, before the server answers; its reply then sets the same total.
	/// </summary>
	public static void AddExperience(int exp, Transform source)
	{
		Player.Experience += exp;
		ShowFlyingDisplay(source, exp, "Level", ObjectInfoDisplayManager.FlyingDisplayType.Exp);
		UpdateUserStatus();
	}

	private static void UpdateUserStatus()
	{
		GetGUIElement<GUIActionBar>().UpdateUserStatus();
	}

	/// <summary>
	/// Gains fly from the source, or from the point in front of the camera, to the HUD.
	/// </summary>
	private static void ShowFlyingDisplay(Transform source, int amount, string iconName, ObjectInfoDisplayManager.FlyingDisplayType type)
	{
		if (amount > 0 && GameInitialized)
		{
			ObjectInfoDisplayManager.CreateFlyingDisplay(source != null ? source : CameraFrontObject, amount, iconName, type, new Vector2(70f, 70f));
		}
	}

	/// <summary>
	/// Applies the graphics options stored by the settings window.
	/// </summary>
	public static void SetPCQualitySettings()
	{
		QualitySettings.vSyncCount = PlayerPrefs.GetInt("v-sync", QualitySettings.vSyncCount);
		switch (PlayerPrefs.GetString("Antialiasing-Mode", string.Empty))
		{
			case "Off":
				QualitySettings.antiAliasing = 0;
				break;
			case "MSAA":
				QualitySettings.antiAliasing = 4;
				break;
		}
		QualitySettings.realtimeReflectionProbes = PlayerPrefs.GetInt("reflection", QualitySettings.realtimeReflectionProbes ? 1 : 0) == 1;
	}

	#endregion

	#region Windows

	/// <summary>
	/// Finds the window under the UI roots, open or not.
	/// </summary>
	public static GUIBase GetGUIElement(Type windowType)
	{
		GUIBase window;
		if (guiElements.TryGetValue(windowType, out window) && window != null)
		{
			return window;
		}

		foreach (UIRoot root in UIRoot.list)
		{
			foreach (GUIBase element in root.GetComponentsInChildren<GUIBase>(true))
			{
				if (element.GetType() == windowType)
				{
					guiElements[windowType] = element;
					return element;
				}
			}
		}
		return null;
	}

	public static T GetGUIElement<T>() where T : GUIBase
	{
		return (T)GetGUIElement(typeof(T));
	}

	/// <summary>
	/// Closes the window of the actual state and returns to the farm. With closeAllPopups the
	/// popups are closed as well.
	/// </summary>
	public static void CloseOpenWindow(bool closeAllPopups = false)
	{
		GameState closedState = ActualGameState;
		ActualGameState = GameState.Default;

		foreach (Type windowType in stateWindows[closedState])
		{
			GUIBase window = GetGUIElement(windowType);
			if (window.gameObject.activeSelf)
			{
				window.Close();
			}
		}

		if (closedState == GameState.StoryQuest)
		{
			StoryQuestManager.CloseWindow();
		}
		else if (closedState == GameState.Build)
		{
			BuildingManager.Cancel();
			ExtensionManager.SetBuildMode(false);
			CameraController.SetActive(true);
		}

		if (closeAllPopups)
		{
			ForceCloseAllPopups();
		}
	}

	public static void ForceCloseAllPopups()
	{
		PopupManager.CloseAllPopups();
	}

	/// <summary>
	/// While shown, taps on the farm are ignored; with blockInput the whole input waits as well.
	/// </summary>
	public static void ShowWaitForNetworkScreen(bool show, bool blockInput = true)
	{
		waitingForNetwork = show;
		if (blockInput)
		{
			InputManager.InputAllowed = !show;
		}
	}

	/// <summary>
	/// While set, taps on the farm are ignored.
	/// </summary>
	public static void SetClickBlock(bool block)
	{
		clickBlocked = block;
	}

	public static void OpenProductionMenu()
	{
		OpenMenu(GameState.Production);
	}

	public static void OpenPonystableMenu()
	{
		OpenMenu(GameState.Ponystable);
	}

	public static void OpenStorageMenu()
	{
		OpenMenu(GameState.Storage);
	}

	public static void OpenTradingMenu()
	{
		OpenMenu(GameState.Trading);
	}

	public static void OpenTaskMenu()
	{
		OpenMenu(GameState.Task);
	}

	public static void OpenSkipTaskCooldownMenu()
	{
		OpenMenu(GameState.SkipTaskCooldown);
	}

	public static void OpenShop()
	{
		OpenMenu(GameState.Shop);
	}

	public static void OpenExtensionMenu()
	{
		OpenMenu(GameState.Extension);
	}

	public static void OpenTreeMenu()
	{
		OpenMenu(GameState.Tree);
	}

	public static void OpenWholesaleCustomerMenu()
	{
		OpenMenu(GameState.WholesaleCustomer);
	}

	public static void OpenPeriodicCustomerMenu()
	{
		OpenMenu(GameState.PeriodicCustomer);
	}

	public static void OpenPonyCustomerMenu()
	{
		OpenMenu(GameState.Ponyride);
	}

	public static void OpenStoryQuestMenu()
	{
		OpenMenu(GameState.StoryQuest);
	}

	public static void OpenSearchMenu()
	{
		OpenMenu(GameState.Search);
	}

	public static void OpenRelationsMenu()
	{
		OpenMenu(GameState.Relations);
	}

	public static void OpenProfileMenu()
	{
		OpenMenu(GameState.Profile);
	}

	public static void OpenMessageMenu()
	{
		OpenMenu(GameState.Message);
	}

	public static void OpenPaymentWindow()
	{
		GetGUIElement<GUIPayment>().Open();
	}

	public static void OpenGameStorePage()
	{
		OpenURLHelper.OpenURL(StorePageURL);
	}

	/// <summary>
	/// Rebuilds the HUD's buttons: one for each running offer, each event, each campaign and the
	/// actual calendar, and the friend hearts' rewards once there are enough hearts.
	/// </summary>
	public static void UpdateSpecialOffersDisplay()
	{
		foreach (GUISpecialOfferButton button in specialOfferButtons)
		{
			Destroy(button.gameObject);
		}
		specialOfferButtons.Clear();

		foreach (SpecialOfferManager.Offer offer in SpecialOfferManager.ActualOffers)
		{
			if (offer.TimeRemaining == null || offer.TimeRemaining.Value > 0)
			{
				NewSpecialOfferButton("Offer_" + offer.ID).Initialize(offer);
			}
		}
		foreach (EventManager.Event e in EventManager.Events)
		{
			NewSpecialOfferButton("Event_" + e.ID).Initialize(e);
		}
		if (CampaignManager.Campaigns != null)
		{
			foreach (CampaignManager.Campaign campaign in CampaignManager.Campaigns)
			{
				NewSpecialOfferButton("Campaign_" + CampaignManager.GetCampaignName(campaign)).Initialize(campaign);
			}
		}
		if (CalendarManager.ActualCalendar != null)
		{
			NewSpecialOfferButton("Calendar_" + CalendarManager.ActualCalendar.ID).Initialize(CalendarManager.ActualCalendar);
		}
		GetGUIElement<GUIActionBar>().UpdateFriendRewards();

		// The old buttons go at the end of the frame, so the grid is laid out after that.
		instance.specialOfferButtonGrid.repositionNow = true;
	}

	/// <summary>
	/// Closes the open window unless it is the one asked for, then opens the state's windows.
	/// </summary>
	private static void OpenMenu(GameState state)
	{
		if (ActualGameState != state)
		{
			CloseOpenWindow(false);
		}
		ActualGameState = state;

		foreach (Type windowType in stateWindows[state])
		{
			GetGUIElement(windowType).Open();
		}
	}

	private static GUISpecialOfferButton NewSpecialOfferButton(string name)
	{
		GUISpecialOfferButton button = Instantiate(instance.specialOfferButtonPrefab.gameObject).GetComponent<GUISpecialOfferButton>();
		button.name = name;
		button.transform.parent = instance.specialOfferButtonGrid.transform;
		button.transform.localScale = Vector3.one;
		button.gameObject.SetActive(true);
		specialOfferButtons.Add(button);
		return button;
	}

	#endregion

	#region Payment

	/// <summary>
	/// A purchase goes to the store; the loading screen shows until the store answers.
	/// </summary>
	private static void OnPurchaseStarted(UnityEngine.Purchasing.Product product)
	{
		purchase = product;
		GetGUIElement<GUIPaymentLoading>().Open();
	}

	/// <summary>
	/// The store was paid: the server checks the receipt and credits the diamonds
	/// (HandlePaymentCallback); then the store's transaction is closed.
	/// </summary>
	private static void OnPurchasePaid(UnityEngine.Purchasing.Product product)
	{
		instance.GameServerUpdateInProgress = true;
		NetworkRequests.HandlePayment(product.definition.id, product.receipt);
		NetworkManager.AddWaitForRequests(new EventDelegate(instance, "FinishPurchase"));
	}

	private void FinishPurchase()
	{
		Payment.SetTransactionAsFinished(purchase);
		purchase = null;
		GameServerUpdateInProgress = false;
		GetGUIElement<GUIPaymentLoading>().Close();
	}

	/// <summary>
	/// The store refused a purchase: nothing was paid, and the error popup offers the support
	/// page. An error outside a purchase (the store finding no products yet) is only logged.
	/// </summary>
	private static void OnPurchaseFailed(string message)
	{
		Debug.LogWarning("Payment: " + message);
		if (purchase != null)
		{
			OnPurchaseCanceled();
			GetGUIElement<GUIError>().Initialize(GUIError.ErrorType.PaymentError);
		}
	}

	private static void OnPurchaseCanceled()
	{
		purchase = null;
		GetGUIElement<GUIPaymentLoading>().Close();
	}

	#endregion

	#region World

	/// <summary>
	/// A tap on a building, or on its display. overPin is set when the display was tapped: a
	/// finished production or money waiting is then collected at once.
	/// </summary>
	public static void BuildingClick(Building building, bool overPin)
	{
		if (ActualGameState == GameState.Build)
		{
			if (building is BuildingMoveable)
			{
				BuildModeSelect((BuildingMoveable)building);
			}
			return;
		}

		// An open ring menu shows the next production building tapped; other windows close.
		bool productionBuilding = building is BuildingField || BuildingManager.IsProductionBuilding(building) || building is BuildingStable;
		if (ActualGameState != GameState.Default && !(ActualGameState == GameState.Production && productionBuilding))
		{
			CloseOpenWindow(false);
		}

		SelectedBuilding = building;
		LastSelectedTransform = building.transform;

		if (ActualVisitedFriendID.HasValue)
		{
			FriendFarmBuildingClick(building);
			return;
		}

		if (productionBuilding)
		{
			if (overPin && ProductionManager.Productions.Exists(obj => obj.BuildingID == building.Data.ID && obj.Duration <= 0))
			{
				ProductionManager.CollectItemRequest(building);
			}
			else
			{
				ProductionManager.InitializeRingMenu();
			}
		}
		else if (building is BuildingPonyStable)
		{
			ProductionManager.InitializeRingMenu();
		}
		else if (building is BuildingStorage)
		{
			ProductionManager.InitializeStockMenu(((BuildingStorage)building).IsSilo);
		}
		else if (building is BuildingTree || building is BuildingDecoration)
		{
			// A tree or decoration ready for harvest is harvested, otherwise its info shows. Plain
			// decorations drop nothing and have no entry.
			DecorationManager.Decoration decoration = DecorationManager.Decorations.Find(obj => obj.BuildingID == building.Data.ID);
			if (decoration != null && decoration.Duration <= 0)
			{
				DecorationManager.CollectDecorationItemRequest(decoration);
			}
			else if (decoration != null)
			{
				DecorationManager.OpenDecorationInfo(decoration);
			}
		}
		else if (building is BuildingObstacle || building is BuildingRuin)
		{
			ObstacleManager.InitializeMenuRequest();
		}
		else if (building is BuildingTradingPost)
		{
			TradingManager.InitializeMenu();
		}
		else if (building is BuildingWholesaleCustomer)
		{
			WholesaleCustomerManager.OpenOverviewWindow();
		}
		else if (building is BuildingPeriodicCustomer)
		{
			PeriodicCustomerManager.OpenOverviewWindow();
		}
		else if (building is BuildingPonyQuestboard)
		{
			PonyManager.InitializeMenu();
		}
		else if (building is BuildingTavern)
		{
			// Set first: without customers the menu opens once the overview has arrived.
			ActualGameState = GameState.Tavern;
			GetGUIElement<GUIRingMenuTavern>().Open();
		}
		else if (building is BuildingMarketplace)
		{
			if (overPin && MarketplaceManager.MoneyContainingMarketplaces != null && MarketplaceManager.MoneyContainingMarketplaces.Exists(obj => obj == building.Data.ID))
			{
				MarketplaceManager.ReceiveMarketplaceMoneyRequest(building.Data.ID.Value);
			}
			else
			{
				MarketplaceManager.InitializeOverview(building.Data.ID.Value);
			}
		}
		else if (building is BuildingGuild)
		{
			GuildManager.InitializeGuildWindow();
		}
		else if (building is BuildingLibrary)
		{
			LibraryManager.InitializeLibraryWindow();
		}
		else if (building is BuildingNewspaper)
		{
			GetGUIElement<GUINewspaper>().Open();
		}
		else if (building is BuildingVideoAdsTV)
		{
			GetGUIElement<GUIVideoAds>().Initialize();
		}
		else if (building is BuildingMain)
		{
			AchievementManager.EarnAchievements();
		}
		else if (building is BuildingGift)
		{
			SpecialOfferManager.OpenGift(((BuildingGift)building).Gift.ID);
		}
		else if (building is BuildingNightTime)
		{
			NightTimeManager.OpenLighthousePopup();
		}
		else if (building is BuildingBooster)
		{
			GetGUIElement<GUIPetBoosterInfo>().Open();
		}
		else if (building is BuildingCharacter)
		{
			TaskManager.InitializeMenuRequest(((BuildingCharacter)building).ID);
		}
		else if (building is BuildingLot)
		{
			BuildingLotClick((BuildingLot)building);
		}
	}

	/// <summary>
	/// Build mode: moveable buildings are selected and dragged, a tap on the ground ends it. Its
	/// panel rotates, demolishes, places or puts back the selected building.
	/// </summary>
	public static void OpenBuildMenu()
	{
		if (ActualGameState != GameState.Build)
		{
			CloseOpenWindow(false);
		}
		ActualGameState = GameState.Build;
		GetGUIElement<GUIBuildMenu>().Open();
		ExtensionManager.SetBuildMode(true);
		// Dragging moves the selected building instead of the camera.
		CameraController.SetActive(false);
	}

	/// <summary>
	/// Selects a building in build mode; the one selected before goes back to where it stood.
	/// </summary>
	public static void BuildModeSelect(BuildingMoveable building)
	{
		if (SelectedBuilding != building)
		{
			BuildingManager.Cancel();
		}
		SelectedBuilding = building;
		LastSelectedTransform = building.transform;
		BuildingManager.Select();
	}

	/// <summary>
	/// Demolishes the building selected in build mode and ends build mode.
	/// </summary>
	public static void BuildModeDestroy()
	{
		BuildingManager.Delete();
		SelectedBuilding = null;
		CloseOpenWindow(false);
	}

	public static void MoveCameraToBuilding(Building building)
	{
		CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z), instance.CameraMoveToBuildingSpeed);
	}

	/// <summary>
	/// Buys the animal again once the reply that asked for it is handled.
	/// </summary>
	public static void StartBuyAnimalCoroutine(string flatId)
	{
		instance.StartCoroutine(BuyAnimalCoroutine(flatId));
	}

	private static IEnumerator BuyAnimalCoroutine(string flatId)
	{
		// A request of the same kind is dropped while one is still queued.
		while (NetworkManager.RequestInProgress)
		{
			yield return null;
		}
		NetworkRequests.BuyBuilding(flatId);
	}

	/// <summary>
	/// On a friend's farm only the marketplace and the present and event buildings take taps.
	/// </summary>
	private static void FriendFarmBuildingClick(Building building)
	{
		FriendFarmPresentBuilding present;
		FriendFarmEventBuilding eventBuilding;

		if (building is BuildingMarketplace)
		{
			MarketplaceManager.InitializeOverview(building.Data.ID.Value);
		}
		else if (building.TryGetComponent(out present))
		{
			present.OnClickPresent();
		}
		else if (building.TryGetComponent(out eventBuilding))
		{
			eventBuilding.OnClickPin();
		}
	}

	/// <summary>
	/// A lot waits for the outside building it is named for: the tavern and the lighthouse
	/// have their own buy windows, the pony farm its teaser, all others the shop.
	/// </summary>
	private static void BuildingLotClick(BuildingLot lot)
	{
		if (lot.BuildingID == TavernManager.TavernTypeID)
		{
			TavernManager.OpenBuyTavernWindow();
			return;
		}
		if (lot.BuildingID == NightTimeManager.NightTimeTypeID)
		{
			NightTimeManager.OpenLighthousePopup();
			return;
		}

		ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == lot.BuildingID);
		if (lot.BuildingID == PonyFarmTypeID && (shopEntry == null || shopEntry.RequiredLevel > Player.Level))
		{
			GetGUIElement<GUIPonyNotEnoughLevel>().Initialize(shopEntry == null);
		}
		else if (shopEntry != null)
		{
			ShopManager.Initialize(shopEntry);
		}
	}

	/// <summary>
	/// A tap on the farm: the building, animal or extension under the finger takes it. A tap on
	/// nothing of these closes the open window.
	/// </summary>
	private static void OnClick(Vector3 position)
	{
		if (clickBlocked || waitingForNetwork || UICamera.hoveredObject != null)
		{
			return;
		}

		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit))
		{
			Transform hitTransform = hit.collider.transform;

			Building building = FindInParents<Building>(hitTransform);
			if (building != null)
			{
				building.Action(false);
				return;
			}

			AmbientAnimal animal = FindInParents<AmbientAnimal>(hitTransform);
			if (animal != null)
			{
				animal.Action();
				return;
			}

			Extension extension = FindInParents<Extension>(hitTransform);
			if (extension != null && !ActualVisitedFriendID.HasValue)
			{
				ExtensionManager.InitializeExtensionMenuRequest(GetTappedExtension(extension, hitTransform));
				return;
			}
		}

		if (ActualGameState != GameState.Default)
		{
			CloseOpenWindow(false);
		}
	}

	/// <summary>
	/// An extension's wall buttons buy the neighbour behind the wall; Neighbours and
	/// ExtensionButtons share their order.
	/// </summary>
	private static Extension GetTappedExtension(Extension extension, Transform hitTransform)
	{
		for (Transform t = hitTransform; t != extension.transform; t = t.parent)
		{
			int wall = extension.ExtensionButtons.IndexOf(t.gameObject);
			if (wall >= 0)
			{
				return ExtensionManager.Extensions.Find(obj => obj.Data == extension.Data.Neighbours[wall]);
			}
		}
		return extension;
	}

	/// <summary>
	/// In build mode the selected building follows the finger over the floor.
	/// </summary>
	private static void OnMove(Vector3 position)
	{
		if (ActualGameState != GameState.Build || !(SelectedBuilding is BuildingMoveable))
		{
			return;
		}

		RaycastHit hit;
		int layerMask = 1 << LayerMask.NameToLayer("Floor");
		if (Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit, Mathf.Infinity, layerMask))
		{
			// The building is centred under the finger: its corner lies half its size away.
			Vector2 size = SelectedBuilding.Data.SizeWithRotation;
			Vector2 coords = new Vector2(Mathf.Round(hit.point.x - size.x * 0.5f), Mathf.Round(hit.point.z - size.y * 0.5f));
			if (coords != SelectedBuilding.Data.Coords)
			{
				BuildingManager.Translate(coords);
				buildingMoved = true;
			}
		}
	}

	/// <summary>
	/// A building dragged in build mode is placed when the finger lifts, if the spot is free.
	/// </summary>
	private static void OnRelease(Vector3 position)
	{
		pressTime = 0f;
		if (buildingMoved)
		{
			buildingMoved = false;
			BuildingManager.Place();
		}
	}

	/// <summary>
	/// A finger held still on a moveable building of the own farm enters build mode with it.
	/// </summary>
	private static void OnPress(Vector3 position)
	{
		pressTime += Time.deltaTime;
		if (pressTime < HoldToMoveTime || ActualGameState == GameState.Build || ActualVisitedFriendID.HasValue || clickBlocked || waitingForNetwork || UICamera.hoveredObject != null)
		{
			return;
		}

		RaycastHit hit;
		Building building = Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit) ? FindInParents<Building>(hit.collider.transform) : null;
		if (building is BuildingMoveable)
		{
			OpenBuildMenu();
			BuildModeSelect((BuildingMoveable)building);
		}
	}

	/// <summary>
	/// The first component of the kind on the object or its parents; each is only looked at.
	/// </summary>
	private static T FindInParents<T>(Transform transform) where T : Component
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			T[] components = t.GetComponents<T>();
			if (components.Length > 0)
			{
				return components[0];
			}
		}
		return null;
	}

	#endregion

	#region Visiting

	/// <summary>
	/// Loads the farm of a friend, or of a guild member when one is given.
	/// </summary>
	public static void VisitFriendFarmRequest(int friendID, GuildManager.GuildMember member = null)
	{
		CloseOpenWindow(true);
		CloseVisitWindows();
		GetGUIElement<GUIActionBar>().Close();
		GetGUIElement<GUILoading>().Restart();

		ActualVisitedFriendID = friendID;
		ActualVisitedGuildMember = member;

		NetworkRequests.VisitFriend(friendID);
		NetworkManager.AddWaitForRequests(new EventDelegate(instance, "OnFriendFarmLoaded"));
	}

	/// <summary>
	/// Leaves a visit and loads the own farm again. Before the game is loaded at all, for a
	/// restart after a network error, everything is loaded again.
	/// </summary>
	public static void GoBackToOwnFarm()
	{
		if (!GameInitialized)
		{
			instance.Reload();
			return;
		}

		CloseOpenWindow(true);
		LeaveFriendFarm();
		GetGUIElement<GUILoading>().Restart();

		NetworkRequests.InitializeFarm();
		NetworkRequests.RefreshGameState();
		AchievementManager.Initialize();
		NetworkRequests.GetUserStatusUpdate();
		NetworkManager.AddWaitForRequests(new EventDelegate(instance, "OnLoadingFinished"));
	}

	/// <summary>
	/// The friend's farm is loaded: moles, pins and the visit's bars come up. A visit left before
	/// its load ended (a restart after a network error) is skipped.
	/// </summary>
	private void OnFriendFarmLoaded()
	{
		if (!ActualVisitedFriendID.HasValue)
		{
			return;
		}

		BuildingManager.ExecuteLateStart();
		FloordecorationManager.Initialize();
		VisitFriendManager.Initialize();
		GetGUIElement<GUILoading>().FinishLoading();
		CameraController.SetActive(true);
	}

	private static void LeaveFriendFarm()
	{
		ActualVisitedFriendID = null;
		ActualVisitedGuildMember = null;
		CloseVisitWindows();
	}

	private static void CloseVisitWindows()
	{
		GetGUIElement<GUIVisitFriendBar>().Close();
		GetGUIElement<GUIVisitGuildMemberBar>().Close();
		GetGUIElement<GUIVisitFriendHUD>().Close();
	}

	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);

		Settings = new GameSettings();
		Payment = new Alvario.Modules.Payment.PaymentModule();
		Payment.OnRegister();
		Payment.OnPurchase += OnPurchaseStarted;
		Payment.OnPaymentSuccessfully += OnPurchasePaid;
		Payment.OnError += OnPurchaseFailed;
		Payment.OnUserCanceled += OnPurchaseCanceled;
	}

	/// <summary>
	/// The level is loaded: the managers create their lists. A developer scene asks for server
	/// and SSID first, otherwise the login starts at once.
	/// </summary>
	private void Start()
	{
		levelLoaded = true;
		if (onLoadLevel != null)
		{
			onLoadLevel();
		}

		Payment.Initialize();
		SetPCQualitySettings();

		InputManager.Click += OnClick;
		InputManager.Move += OnMove;
		InputManager.Release += OnRelease;
		InputManager.Press += OnPress;

		GetGUIElement<GUILoading>().Restart();

		if (NetworkManager.Instance.ForceDevServer)
		{
			GetGUIElement<GUIDeveloperStart>().Open();
		}
		else
		{
			StartLogin(LanguageHelper.GetLanguageCode(Application.systemLanguage));
		}
	}

	/// <summary>
	/// Polls the status and refreshes the configuration when due.
	/// </summary>
	private void Update()
	{
		if (!GameInitialized)
		{
			return;
		}

		TimeSinceInitialization += Time.deltaTime;

		statusUpdateTimer -= Time.deltaTime;
		if (statusUpdateTimer <= 0f)
		{
			statusUpdateTimer = statusUpdateInterval;
			// The status of the own farm is not applied during a visit.
			if (!ActualVisitedFriendID.HasValue)
			{
				NetworkRequests.GetUserStatusUpdate();
			}
		}

		if (ConfigRefreshTimer > 0f)
		{
			ConfigRefreshTimer -= Time.deltaTime;
			if (ConfigRefreshTimer <= 0f)
			{
				NetworkRequests.InitializeGame();
				// The new item list starts empty, so the stock is loaded again.
				NetworkRequests.GetItems();
			}
		}
	}

	/// <summary>
	/// Back in focus after OutOfFocusReloadTime seconds or more, the game reloads if the server
	/// allows it.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus)
		{
			focusLostTime = Time.realtimeSinceStartup;
		}
		else if (focusLostTime.HasValue)
		{
			float timeOutOfFocus = Time.realtimeSinceStartup - focusLostTime.Value;
			focusLostTime = null;
			if (AllowRestart && GameInitialized && timeOutOfFocus >= OutOfFocusReloadTime)
			{
				Reload();
			}
		}
	}

	#endregion
}
