/*
 * Keeps the player's active events in the static Events list, filled by server callbacks, and
 * opens the window that fits each event's kind. Awake disables the component, so Update only
 * starts lowering TimeRemaining once events have been received. Requests go out through
 * NetworkRequests, and the callbacks update the stored objects by ID before refreshing the
 * special-offer display. Cashback collect events are handled apart: diamond amounts are added to
 * them, they have their own finished page, and claiming their rewards removes every cashback entry
 * at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
	public abstract class Event
	{
		public int ID;

		public string Name;

		/// <summary>
		/// Seconds until the event ends. Update lowers it only while it is positive, and rewards
		/// can only be requested once it is zero or below.
		/// </summary>
		public double TimeRemaining;

		public string Type;
	}

	public class CollectEvent : Event
	{
		public int AmountCollected;

		public int ItemID;

		public GuildManager.Contest EventContest;

		public List<CollectEventMilestone> Milestones;
	}

	public class CollectEventMilestone
	{
		public int ID;

		public int Tier;

		public int Amount;

		public int RewardBuildingID;

		public int RewardMoney;

		public int RewardDiamonds;

		public List<ProductionManager.Item> RewardItems;

		public int? CashbackPercent;
	}

	public class GiftEvent : Event
	{
		public int BuildingID;
	}

	public class FriendRewardEvent : Event
	{
		public int Points;

		public List<FriendRewardManager.Reward> Rewards;

		public List<int> RewardLevels;
	}

	public class EventAnnouncement : Event
	{
		/// <summary>
		/// Hides Event.Type. OpenEventPage reads this field through an EventAnnouncement reference,
		/// while code that reads through an Event reference sees the base field.
		/// </summary>
		public string Type;
	}

	private static EventManager instance;

	private static UIAtlas eventAtlas;

	public static List<Event> Events { get; private set; }

	private void Awake()
	{
		instance = this;
		// Stays disabled until events are received, so Update does not run before then.
		base.enabled = false;
		Events = new List<Event>();
	}

	public static void GetEventsRequest()
	{
		// Events are only fetched from player level 3 upward.
		if (GameManager.Player.Level >= 3)
		{
			NetworkRequests.GetEvents();
		}
	}

	public static void GetEventsCallback(List<Event> events)
	{
		events.ForEach(delegate(Event obj)
		{
			GetEventCallback(obj);
		});
		// The component is enabled even when the server sent no events.
		instance.enabled = true;
		GameManager.UpdateSpecialOffersDisplay();
	}

	/// <summary>
	/// Replaces the stored event that has the same ID, or appends a new one. The component is
	/// enabled only on append.
	/// </summary>
	public static void GetEventCallback(Event e)
	{
		int index = Events.FindIndex((Event obj) => obj.ID == e.ID);
		if (index >= 0)
		{
			Events[index] = e;
		}
		else
		{
			Events.Add(e);
			instance.enabled = true;
		}
		GameManager.UpdateSpecialOffersDisplay();
	}

	public static void OpenEventPage(Event e)
	{
		Event storedEvent = Events.Find((Event obj) => obj.ID == e.ID);
		if (storedEvent == null)
		{
			return;
		}
		if (storedEvent is CollectEvent)
		{
			CollectEvent collectEvent = storedEvent as CollectEvent;
			// A cashback event shows an overview while it runs and a finished page once time is
			// up. Any other collect event uses the Halloween overview window.
			if (collectEvent.Type == "cashback")
			{
				if (collectEvent.TimeRemaining > 0.0)
				{
					((GUIEventCashbackOverview)GameManager.GetGUIElement(typeof(GUIEventCashbackOverview))).Initialize(collectEvent);
				}
				else
				{
					((GUIEventCashbackFinished)GameManager.GetGUIElement(typeof(GUIEventCashbackFinished))).Initialize(collectEvent);
				}
			}
			else
			{
				((GUIEventHalloweenOverview)GameManager.GetGUIElement(typeof(GUIEventHalloweenOverview))).Initialize(collectEvent);
			}
		}
		else if (storedEvent is GiftEvent)
		{
			((GUIEventGiftInfo)GameManager.GetGUIElement(typeof(GUIEventGiftInfo))).Initialize((GiftEvent)storedEvent);
		}
		else if (storedEvent is FriendRewardEvent)
		{
			((GUIEventFriendRewards)GameManager.GetGUIElement(typeof(GUIEventFriendRewards))).Initialize((FriendRewardEvent)storedEvent);
		}
		else if (storedEvent is EventAnnouncement)
		{
			EventAnnouncement eventAnnouncement = storedEvent as EventAnnouncement;
			// Only cashback announcements open a window; other announcement types do nothing.
			if (eventAnnouncement.Type == "cashback")
			{
				((GUIEventCashbackAnnouncement)GameManager.GetGUIElement(typeof(GUIEventCashbackAnnouncement))).Initialize(eventAnnouncement);
			}
		}
	}

	public static void SpendCollectEventItemsRequest(Event e, int amount)
	{
		// An event that has ended accepts no more items.
		if (e.TimeRemaining > 0.0)
		{
			NetworkRequests.IncreaseCollectEvent(e.ID, amount);
		}
	}

	/// <summary>
	/// Stores the server's new total rather than adding to the local one, then reopens the event
	/// page to show it. The stock menu is refreshed when a storage building is selected.
	/// </summary>
	public static void SpendCollectEventItemsCallback(int eventID, int newAmount)
	{
		Event storedEvent = Events.Find((Event obj) => obj.ID == eventID);
		if (storedEvent != null)
		{
			if (storedEvent is CollectEvent)
			{
				((CollectEvent)storedEvent).AmountCollected = newAmount;
			}
			OpenEventPage(storedEvent);
			if (GameManager.SelectedBuilding is BuildingStorage)
			{
				ProductionManager.InitializeStockMenu(true);
			}
		}
	}

	public static void GetEventRewardsRequest(Event e)
	{
		// Rewards are only claimed on the player's own farm, with no friend being visited, and
		// only after the event has ended.
		if (!GameManager.ActualVisitedFriendID.HasValue && e.TimeRemaining <= 0.0)
		{
			NetworkRequests.GetEventRewards(e.ID);
		}
	}

	/// <summary>
	/// Drops the event locally, then reloads the farm overview, buildings and items so whatever the
	/// rewards granted is picked up.
	/// </summary>
	public static void GetEventRewardsCallback(int eventID)
	{
		if (Events != null)
		{
			Events.RemoveAll((Event obj) => obj.ID == eventID);
		}
		GameManager.UpdateSpecialOffersDisplay();
		NetworkRequests.GetFarmOverview();
		NetworkRequests.GetFarmBuildings();
		NetworkRequests.GetItems();
	}

	public static void GetCashbackEventRewardsCallback()
	{
		if (Events != null)
		{
			Events.RemoveAll((Event obj) => obj is CollectEvent && ((CollectEvent)obj).Type == "cashback");
		}
		GameManager.UpdateSpecialOffersDisplay();
	}

	public static void TurnFriendRewardEventCardCallback(int eventID, int rewardID)
	{
		// The as-cast gives null for an event of another kind, which ends the call.
		FriendRewardEvent friendRewardEvent = Events.Find((Event obj) => obj.ID == eventID) as FriendRewardEvent;
		if (friendRewardEvent == null)
		{
			return;
		}
		// The display update runs even when no reward matches, and it then receives null.
		FriendRewardManager.Reward reward = friendRewardEvent.Rewards.Find((FriendRewardManager.Reward obj) => obj.ID == rewardID);
		if (reward != null)
		{
			reward.Opened = true;
		}
		((GUIEventFriendRewards)GameManager.GetGUIElement(typeof(GUIEventFriendRewards))).UpdateDisplay(reward);
	}

	public static void ChangeFriendRewardEventPoints(int eventID, int newPoints)
	{
		FriendRewardEvent friendRewardEvent = Events.Find((Event obj) => obj.ID == eventID) as FriendRewardEvent;
		if (friendRewardEvent != null)
		{
			friendRewardEvent.Points = newPoints;
		}
	}

	public static void CheckForCashbackEvent(int diamondAmount)
	{
		// Adds the diamond amount to the first cashback collect event found. With no such event
		// stored, nothing happens.
		if (Events.Find((Event obj) => obj is CollectEvent && ((CollectEvent)obj).Type == "cashback") is CollectEvent collectEvent)
		{
			collectEvent.AmountCollected += diamondAmount;
		}
	}

	/// <summary>
	/// Maps a fixed set of event names to translation keys. Any other name gets "event" put in
	/// front, so "Spring" becomes "eventSpring".
	/// </summary>
	public static string GetEventTranslationIndex(Event e)
	{
		return e.Name switch
		{
			"Halloweenaktion2017" => "eventHalloweenaktion2017", 
			"Halloweenaktion" => "eventHalloween2", 
			"Halloween-Aktion" => "eventHalloween", 
			"Weihnachts-Aktion" => "eventChristmas", 
			"Valentins-Aktion" => "eventValentine", 
			"Oster-Aktion" => "eventEaster", 
			"Muttertags-Aktion" => "eventMothersDay", 
			"Sommer-Sport-Aktion" => "eventOlympia", 
			"Herbstaktion" => "eventAutumn", 
			"Weihnachtsaktion2017" => "eventWeihnachtsaktion2017", 
			_ => "event" + e.Name, 
		};
	}

	/// <summary>
	/// Caches one atlas at a time. It loads from Resources/Interface only when nothing is cached or
	/// the cached object's name differs from "EventAtlas_" plus the event name. If the load finds
	/// nothing, the cached value is returned unchanged.
	/// </summary>
	public static UIAtlas GetEventAtlas(Event e)
	{
		if (eventAtlas == null || eventAtlas.name != "EventAtlas_" + e.Name)
		{
			GameObject atlasObject = (GameObject)Resources.Load("Interface/EventAtlas_" + e.Name);
			if (atlasObject != null)
			{
				eventAtlas = atlasObject.GetComponent<UIAtlas>();
			}
		}
		return eventAtlas;
	}

	private void Update()
	{
		foreach (Event runningEvent in Events)
		{
			if (runningEvent.TimeRemaining > 0.0)
			{
				runningEvent.TimeRemaining -= Time.deltaTime;
			}
		}
	}
}
