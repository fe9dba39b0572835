public static partial class NetworkCallbacks
{
	/// <summary>
	/// Turns a marketplace overview reply into a Marketplace object and passes it to
	/// MarketplaceManager.InitializeOverviewCallback. A reply without "uniqueID" is dropped before
	/// any object is built. Optional keys that are absent leave those Marketplace members at their
	/// defaults.
	/// </summary>
	public static void GetMarketplaceOverviewCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (!o.ContainsKey("uniqueID"))
		{
			return;
		}
		MarketplaceManager.Marketplace marketplace = new MarketplaceManager.Marketplace();
		marketplace.BuildingID = o.GetInt("uniqueID").Value;
		if (o.ContainsKey("message"))
		{
			// The server sends line breaks as a backslash followed by n. Replace turns each pair
			// into a real newline, so "Hi\\nAll" is shown on two lines.
			marketplace.Message = o.GetString("message").Replace("\\n", "\n");
		}
		if (o.ContainsKey("nextSlotPrice"))
		{
			marketplace.MarketplaceSlotPrice = o.GetInt("nextSlotPrice").Value;
		}
		if (o.ContainsKey("nextWishSlotPrice"))
		{
			marketplace.MarketplaceWishSlotPrice = o.GetInt("nextWishSlotPrice").Value;
		}
		if (o.ContainsKey("marketInventory"))
		{
			// Both slot lists are parsed from the same "marketInventory" array. Only the flag
			// differs: false fills MarketplaceSlots and true fills MarketplaceWishSlots.
			marketplace.MarketplaceSlots = ReturnMarketplaceSlots(o.GetArray("marketInventory"), false);
			marketplace.MarketplaceWishSlots = ReturnMarketplaceSlots(o.GetArray("marketInventory"), true);
		}
		// GetValueOrDefault treats a null money value as 0. Only a positive amount triggers the
		// reduced status refresh (isFullVersion false), and that request is sent before the
		// overview is initialized.
		if (o.ContainsKey("marketMoney") && o.GetInt("marketMoney").GetValueOrDefault() > 0)
		{
			NetworkRequests.GetUserStatusUpdate(isFullVersion: false);
		}
		MarketplaceManager.InitializeOverviewCallback(marketplace);
	}

	/// <summary>
	/// Only a reply with "uniqueID" is forwarded, and such a reply is expected to also carry
	/// "message". Its escaped line breaks are converted as in the overview.
	/// </summary>
	public static void SetMarketplaceMessageCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("uniqueID"))
		{
			MarketplaceManager.SetMarketplaceMessageCallback(o.GetInt("uniqueID").Value, o.GetString("message").Replace("\\n", "\n"));
		}
	}

	/// <summary>
	/// Inventory changes are applied first, then repeating data, then the slot lists. Without
	/// "uniqueID", UpdateMarketplaceSlots changes nothing.
	/// </summary>
	public static void InsertMarketplaceItemCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		UpdateRepeatingData(o);
		UpdateMarketplaceSlots(o);
	}

	public static void RemoveMarketplaceItemCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		// UpdateMarketplaceSlots runs first. Only when it returns false, meaning no "uniqueID", is
		// the warning read. If the warning matches either of the two known strings, the
		// already-bought notice is shown. A reply carrying slot data never shows the notice.
		if (!UpdateMarketplaceSlots(o) && o.ContainsKey("warning") && (o.GetString("warning") == "somebody bought it before you" || o.GetString("warning") == "too slow, bitch!"))
		{
			MarketplaceManager.ShowAlreadyBoughtWarning();
		}
	}

	/// <summary>
	/// Follows RemoveMarketplaceItemCallback, except that repeating data is applied last, after the
	/// slots and any warning.
	/// </summary>
	public static void RemoveMarketplaceWishItemCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		if (!UpdateMarketplaceSlots(o) && o.ContainsKey("warning") && (o.GetString("warning") == "somebody bought it before you" || o.GetString("warning") == "too slow, bitch!"))
		{
			MarketplaceManager.ShowAlreadyBoughtWarning();
		}
		UpdateRepeatingData(o);
	}

	/// <summary>
	/// The reply's slot data is ignored. Instead, the whole overview is requested again for
	/// MarketplaceManager.ActualMarketplace, which must already be set, and a reduced status
	/// refresh follows.
	/// </summary>
	public static void ReceiveMarketplaceWishItemCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		UpdateRepeatingData(o);
		MarketplaceManager.InitializeOverview(MarketplaceManager.ActualMarketplace.BuildingID);
		NetworkRequests.GetUserStatusUpdate(isFullVersion: false);
	}

	/// <summary>
	/// A reply with "itemChanges" counts as delivered. Only when that key is absent is "warning"
	/// checked to report the wish as gone. In every case repeating data is applied and the current
	/// overview is reloaded.
	/// </summary>
	public static void DeliverMarketplaceWishItemCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		else if (o.ContainsKey("warning"))
		{
			MarketplaceManager.WishNoLongerAvailable();
		}
		UpdateRepeatingData(o);
		MarketplaceManager.InitializeOverview(MarketplaceManager.ActualMarketplace.BuildingID);
	}

	/// <summary>
	/// Repeating data comes first, then the slot lists and next prices from the same reply.
	/// </summary>
	public static void BuyMarketplaceSlotCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		UpdateRepeatingData(o);
		UpdateMarketplaceSlots(o);
	}

	public static void UpgradeMarketplaceSlotCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// On "upgradeSlotFail" the "missing" object describes what is lacking. "items" in it is
		// optional and passed as null when absent, while "money", "uniqueID", "coinsCost" and
		// "slot" are expected. The premium dialog is opened with the MarketplaceSlotUpgrade type,
		// and the return skips repeating data, items and slots.
		if (o.ContainsKey("response") && o.GetString("response") == "upgradeSlotFail")
		{
			JsonObject jsonObject = o.GetObject("missing");
			ProductionManager.GetProduceWithPremiumCostCallback(jsonObject.ContainsKey("items") ? ReturnItemList(jsonObject.GetArray("items")) : null, jsonObject.GetInt("money").Value, o.GetInt("uniqueID").Value, o.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.MarketplaceSlotUpgrade, o.GetInt("slot").Value);
			return;
		}
		UpdateRepeatingData(o);
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		UpdateMarketplaceSlots(o);
	}

	/// <summary>
	/// Shared by several marketplace callbacks. It returns true only when "uniqueID" is present,
	/// and a reply with that key is expected to carry "marketInventory" as well. Absent price keys
	/// are passed on as 0, so a reply without "nextWishSlotPrice" reports a wish slot price of 0.
	/// </summary>
	public static bool UpdateMarketplaceSlots(JsonObject data)
	{
		if (data.ContainsKey("uniqueID"))
		{
			System.Collections.Generic.List<MarketplaceManager.MarketplaceSlot> slots = ReturnMarketplaceSlots(data.GetArray("marketInventory"), false);
			System.Collections.Generic.List<MarketplaceManager.MarketplaceSlot> wishSlots = ReturnMarketplaceSlots(data.GetArray("marketInventory"), true);
			MarketplaceManager.ChangeMarketplaceCallback(data.GetInt("uniqueID").Value, slots, wishSlots, data.ContainsKey("nextSlotPrice") ? data.GetInt("nextSlotPrice").Value : 0, data.ContainsKey("nextWishSlotPrice") ? data.GetInt("nextWishSlotPrice").Value : 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// This is the friend-farm form of the overview and reads no prices. Whenever "uniqueID" is
	/// present, "message" and "marketInventory" are expected too. Without "uniqueID" nothing is
	/// shown.
	/// </summary>
	public static void GetFriendFarmMarketplaceInfosCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("uniqueID"))
		{
			MarketplaceManager.Marketplace marketplace = new MarketplaceManager.Marketplace
			{
				BuildingID = o.GetInt("uniqueID").Value,
				Message = o.GetString("message").Replace("\\n", "\n"),
				MarketplaceSlots = ReturnMarketplaceSlots(o.GetArray("marketInventory"), false),
				MarketplaceWishSlots = ReturnMarketplaceSlots(o.GetArray("marketInventory"), true)
			};
			MarketplaceManager.InitializeFriendFarmOverviewCallback(marketplace);
		}
	}

	public static void BuyFriendFarmMarketplaceOfferCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// Repeating data and inventory are updated before the slot check. This lets the purchase
		// land even when the offer list is not refreshed.
		UpdateRepeatingData(o);
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		// This checks "uniqueID" directly instead of calling UpdateMarketplaceSlots, because the
		// lists go to BuyMarketplaceOfferCallback. The warning branch runs only when "uniqueID" is
		// absent.
		if (o.ContainsKey("uniqueID"))
		{
			System.Collections.Generic.List<MarketplaceManager.MarketplaceSlot> slots = ReturnMarketplaceSlots(o.GetArray("marketInventory"), false);
			System.Collections.Generic.List<MarketplaceManager.MarketplaceSlot> wishSlots = ReturnMarketplaceSlots(o.GetArray("marketInventory"), true);
			MarketplaceManager.BuyMarketplaceOfferCallback(o.GetInt("uniqueID").Value, slots, wishSlots);
		}
		else if (o.ContainsKey("warning") && (o.GetString("warning") == "somebody bought it before you" || o.GetString("warning") == "too slow, bitch!"))
		{
			MarketplaceManager.ShowAlreadyBoughtWarning();
		}
	}

	public static void ReceiveMarketplaceMoneyCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		UpdateRepeatingData(o);
		if (o.ContainsKey("uniqueID"))
		{
			// The building ID is forwarded only when present, after repeating data has already
			// been applied.
			MarketplaceManager.ReceiveMarketplaceMoneyCallback(o.GetInt("uniqueID").Value);
		}
	}

	/// <summary>
	/// Collects each friend's open wishes for the overview window. The GUI call at the end runs in
	/// every case and gets an empty list when "wishes" is missing or has no usable entries.
	/// </summary>
	public static void MarketplaceGetFriendWishesCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		System.Collections.Generic.List<MarketplaceManager.FriendWishes> wishes = new System.Collections.Generic.List<MarketplaceManager.FriendWishes>();
		if (o.ContainsKey("wishes"))
		{
			JsonArray wishesData = o.GetArray("wishes");
			foreach (JsonObject wishObject in wishesData)
			{
				// Entries without their own "wishes" array are skipped, so friends without a wish
				// list never appear.
				if (!wishObject.ContainsKey("wishes"))
				{
					continue;
				}
				MarketplaceManager.FriendWishes wish = new MarketplaceManager.FriendWishes
				{
					ID = wishObject.GetInt("user_id").Value,
					Avatar = wishObject.GetInt("avatar").Value,
					Level = wishObject.GetInt("level").Value,
					VisitStatus = wishObject.GetInt("visitStatus").Value,
					Name = wishObject.GetString("name"),
					Items = new System.Collections.Generic.List<MarketplaceManager.FriendWishItem>()
				};
				JsonArray wishesObject = wishObject.GetArray("wishes");
				// Each wish item is expected to carry itemID, slot, uniqueID, amount and price.
				// Items are added in array order.
				foreach (JsonObject item in wishesObject)
				{
					wish.Items.Add(new MarketplaceManager.FriendWishItem
					{
						ItemID = item.GetInt("itemID").Value,
						SlotID = item.GetInt("slot").Value,
						WishID = item.GetInt("uniqueID").Value,
						Amount = item.GetInt("amount").Value,
						ItemPrice = item.GetInt("price").Value
					});
				}
				wishes.Add(wish);
			}
		}
		GameManager.GetGUIElement<GUIMarketplaceOverview>().UpdateFriends(wishes);
	}

	public static void GetCurrentCalendarsCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("activeCalendars"))
		{
			JsonArray FarmEventIDs = o.GetArray("activeCalendars");
			// Only the first active calendar is used: its ID is sent to GetCalendarOverview, and
			// any further IDs are ignored.
			NetworkRequests.GetCalendarOverview(FarmEventIDs.GetInt(0).Value);
		}
	}

	/// <summary>
	/// Maps a calendar reply into CalendarData and its door list, then hands it to
	/// CalendarManager.Initialize. Every key read here, on the calendar and on each door, is
	/// expected to be present.
	/// </summary>
	public static void GetCalendarOverviewCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		CalendarManager.CalendarData overview = new CalendarManager.CalendarData();
		overview.ID = o.GetInt("calendarID").Value;
		overview.CurrentDoorID = o.GetInt("currentNumber").Value;
		overview.Rows = o.GetInt("calendarRows").Value;
		overview.Lines = o.GetInt("calendarLines").Value;
		overview.TimeRemaining = o.GetInt("remainingTime").Value;
		overview.BackgroundPicturePath = o.GetString("backgroundPicture");
		overview.ForegroundPicturePath = o.GetString("foregroundPicture");
		overview.PremiumOpenCost = o.GetInt("openOldCost").Value;
		overview.Doors = new System.Collections.Generic.List<CalendarManager.CalendarDoorData>();
		JsonArray doors = o.GetArray("calendarDays");
		foreach (JsonObject door in doors)
		{
			CalendarManager.CalendarDoorData data = new CalendarManager.CalendarDoorData();
			data.ID = door.GetInt("number").Value;
			// The server encodes open as an integer, and only 1 counts as open.
			data.IsOpen = door.GetInt("open").Value == 1;
			data.Position = new UnityEngine.Vector2(door.GetInt("positionX").Value, door.GetInt("positionY").Value);
			data.Size = door.GetInt("size").Value;
			data.Day = door.GetInt("day").Value;
			// Both "showRealDate" and "month" are read from the calendar object, not the door.
			// Every door therefore gets the same month text, or string.Empty when the flag is not
			// 1.
			data.Month = ((o.GetInt("showRealDate").Value != 1) ? string.Empty : o.GetString("month"));
			overview.Doors.Add(data);
		}
		CalendarManager.Initialize(overview);
	}

	public static void GetCalendarGiftCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// Without "currentNumber" the reply is ignored entirely, including gifts and repeating
		// data.
		if (!o.ContainsKey("currentNumber"))
		{
			return;
		}
		System.Collections.Generic.List<ProductionManager.Item> items = null;
		if (o.ContainsKey("itemChanges"))
		{
			JsonArray itemList = o.GetArray("itemChanges");
			items = ReturnItemList(itemList);
			// One itemChanges array serves twice: it is parsed for the reward display and applied
			// to the inventory.
			AddItems(itemList);
		}
		// Money, coins and points are passed as nullable values, so absent keys arrive as null
		// rather than 0. The same reply is then reprocessed by GetGiftsCallback after repeating
		// data.
		CalendarManager.GetRewardCallback(o.GetInt("currentNumber").Value, o.GetInt("money"), o.GetInt("coins"), o.GetInt("points"), items);
		UpdateRepeatingData(o);
		GetGiftsCallback(response);
	}

	/// <summary>
	/// Builds the event list from the "events" array and hands it to
	/// EventManager.GetEventsCallback. The "type" string picks the event class, and events of any
	/// other type are left out.
	/// </summary>
	public static void GetEventsCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (!o.ContainsKey("events"))
		{
			return;
		}
		JsonArray eventsArray = o.GetArray("events");
		System.Collections.Generic.List<EventManager.Event> events = new System.Collections.Generic.List<EventManager.Event>();
		foreach (JsonObject eventObject in eventsArray)
		{
			switch (eventObject.GetString("type"))
			{
			// Three type strings share CollectEvent. The original type string is kept in Type so
			// they can still be told apart.
			case "collect":
			case "cashback":
			case "guildcontest":
			{
				EventManager.CollectEvent collectEvent = new EventManager.CollectEvent
				{
					ID = eventObject.GetInt("eventID").Value,
					Name = eventObject.GetString("name"),
					TimeRemaining = eventObject.GetInt("end").Value,
					Type = eventObject.GetString("type")
				};
				if (eventObject.ContainsKey("user"))
				{
					collectEvent.AmountCollected = eventObject.GetObject("user").GetInt("amount").Value;
				}
				if (eventObject.ContainsKey("eventdata"))
				{
					// An itemID in eventdata wins. The top-level contestConfig is consulted only
					// when eventdata has no itemID.
					if (eventObject.GetObject("eventdata").ContainsKey("itemID"))
					{
						collectEvent.ItemID = eventObject.GetObject("eventdata").GetInt("itemID").Value;
					}
					else if (o.ContainsKey("contestConfig"))
					{
						JsonObject contestObject = o.GetObject("contestConfig");
						// EventContest is created whenever contestConfig exists. It is filled only
						// if the event's contest ID equals the config's id, and otherwise keeps
						// its defaults while ItemID stays unset.
						collectEvent.EventContest = new GuildManager.Contest();
						if (eventObject.GetObject("eventdata").GetInt("contest").Value == contestObject.GetInt("id").Value)
						{
							collectEvent.EventContest.ID = contestObject.GetInt("id").Value;
							collectEvent.EventContest.Season = contestObject.GetInt("season").Value;
							collectEvent.EventContest.Tier = contestObject.GetInt("tier").Value;
							collectEvent.EventContest.ItemID = contestObject.GetInt("itemID").Value;
							collectEvent.ItemID = contestObject.GetInt("itemID").Value;
							collectEvent.EventContest.EndTimer = contestObject.GetDouble("endsIn").Value;
						}
					}
				}
				if (eventObject.ContainsKey("rewards"))
				{
					JsonObject milestones = eventObject.GetObject("rewards");
					collectEvent.Milestones = new System.Collections.Generic.List<EventManager.CollectEventMilestone>();
					// Milestones are keyed by the strings "1", "2" and so on, and are read in
					// ascending order up to the object's Count. With keys "1", "2" and "3", three
					// milestones are added in that order. Absent keys in that range are skipped.
					for (int i = 1; i <= milestones.Count; i++)
					{
						if (milestones.ContainsKey(i.ToString()))
						{
							JsonObject milestoneObject = milestones.GetObject(i.ToString());
							EventManager.CollectEventMilestone milestone = new EventManager.CollectEventMilestone
							{
								ID = milestoneObject.GetInt("id").Value,
								Tier = milestoneObject.GetInt("tier").Value,
								Amount = milestoneObject.GetInt("amount").Value,
								RewardMoney = milestoneObject.GetInt("money").Value,
								RewardDiamonds = milestoneObject.GetInt("coins").Value,
								RewardBuildingID = milestoneObject.GetInt("structure").Value,
								RewardItems = ReturnItemList(milestoneObject.GetArray("items"))
							};
							// Cashback is optional per milestone. It is set only for milestones
							// that carry the key.
							if (milestoneObject.ContainsKey("cashback"))
							{
								milestone.CashbackPercent = milestoneObject.GetInt("cashback").Value;
							}
							collectEvent.Milestones.Add(milestone);
						}
					}
				}
				events.Add(collectEvent);
				break;
			}
			case "gift":
			{
				EventManager.GiftEvent giftEvent = new EventManager.GiftEvent
				{
					ID = eventObject.GetInt("eventID").Value,
					Name = eventObject.GetString("name"),
					TimeRemaining = eventObject.GetInt("end").Value
				};
				if (eventObject.ContainsKey("eventdata"))
				{
					// BuildingID is read from eventdata's "structureID" only when eventdata
					// exists.
					giftEvent.BuildingID = eventObject.GetObject("eventdata").GetInt("structureID").Value;
				}
				events.Add(giftEvent);
				break;
			}
			case "decoration":
				// Decoration events are parsed by ReturnFriendRewardEvent, which is shared with
				// AcceptEventFriendRewardsCallback.
				events.Add(ReturnFriendRewardEvent(eventObject));
				break;
			}
		}
		EventManager.GetEventsCallback(events);
	}

	public static void IncreaseCollectEventCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		// "eventID" and "newAmount" are expected in every reply. The new collected total is
		// reported after inventory changes.
		EventManager.SpendCollectEventItemsCallback(o.GetInt("eventID").Value, o.GetInt("newAmount").Value);
	}

	public static void GetEventRewardsCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// Gifts are processed from the full reply first, then the event is marked as rewarded if
		// "eventID" is present.
		GetGiftsCallback(response);
		if (o.ContainsKey("eventID"))
		{
			EventManager.GetEventRewardsCallback(o.GetInt("eventID").Value);
		}
	}

	public static void TurnEventFriendRewardCardCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// A "coinsPrice" reply opens the GUIBuyFriendReward window with that price and stops.
		// Otherwise the turned card is reported by eventID and rewardID, and repeating data is
		// applied.
		if (o.ContainsKey("coinsPrice"))
		{
			((GUIBuyFriendReward)GameManager.GetGUIElement(typeof(GUIBuyFriendReward))).Initialize(o.GetInt("coinsPrice").Value);
			return;
		}
		EventManager.TurnFriendRewardEventCardCallback(o.GetInt("eventID").Value, o.GetInt("rewardID").Value);
		UpdateRepeatingData(o);
	}

	public static void AcceptEventFriendRewardsCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		UpdateRepeatingData(o);
		if (o.ContainsKey("events"))
		{
			// Only the first entry of "events" is read and passed on as the updated friend-reward
			// event.
			JsonObject eventObject = (JsonObject)o.GetArray("events")[0];
			EventManager.GetEventCallback(ReturnFriendRewardEvent(eventObject));
		}
	}

	public static void GetCashbackEventRewardsCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// Repeating data is applied before EventManager is told the cashback rewards arrived.
		UpdateRepeatingData(o);
		EventManager.GetCashbackEventRewardsCallback();
	}

	public static void GetSkipTavernCustomerWaitTimeCostCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("customerSkipPrice"))
		{
			// The window is updated only when the reply carries a skip price.
			GameManager.GetGUIElement<GUITavernCustomerSkip>().UpdateWindow(o.GetInt("customerSkipPrice").Value);
		}
	}

	public static void SkipTavernCustomerWaitTimeCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		UpdateRepeatingData(o);
		// After paying, the full tavern overview is requested again using the ID of
		// TavernManager.TavernBuilding.
		NetworkRequests.GetTavernOverview(TavernManager.TavernBuilding.Data.ID.Value);
	}

	/// <summary>
	/// Applies up to three independent sections of a tavern reply. "all" replaces the productions,
	/// "tavernCustomers" replaces the customer list, and "customer" updates or adds a single
	/// customer. Several tavern callbacks pass their own reply here, so any of these sections in
	/// them takes effect.
	/// </summary>
	public static void GetTavernOverviewCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("all"))
		{
			JsonArray productionList = o.GetArray("all");
			System.Collections.Generic.List<TavernManager.TavernProduction> productions = GetTavernProductions(productionList);
			TavernManager.InitializeProductions(productions);
		}
		if (o.ContainsKey("tavernCustomers"))
		{
			System.Collections.Generic.List<TavernManager.TavernCustomer> customers = new System.Collections.Generic.List<TavernManager.TavernCustomer>();
			JsonArray customerList = o.GetArray("tavernCustomers");
			foreach (JsonObject customerEntry in customerList)
			{
				TavernManager.TavernCustomer customer = new TavernManager.TavernCustomer
				{
					CustomerID = customerEntry.GetInt("customerID").Value,
					SpawnTime = customerEntry.GetInt("spawnTime").Value,
					LeaveTime = customerEntry.GetInt("leaveTime").Value,
					ItemID = customerEntry.GetInt("item").Value,
					RecipeID = customerEntry.GetInt("recipe").Value,
					Money = customerEntry.GetInt("money").Value,
					Served = customerEntry.GetInt("served").Value == 1
				};
				customers.Add(customer);
			}
			// currentBonusPercent is read as a double and narrowed to float. "moreCustomersPrice"
			// is expected whenever the customer list is present.
			TavernManager.InitializeCustomers(customers, (float)o.GetDouble("currentBonusPercent").Value, o.GetInt("moreCustomersPrice").Value);
		}
		if (!o.ContainsKey("customer"))
		{
			return;
		}
		JsonObject customerObject = o.GetObject("customer");
		// This runs after any "tavernCustomers" list has been installed, so a single customer is
		// merged into the fresh list. A match by customerID is overwritten in place, and anyone
		// holding that object sees the new values. Without a match the customer is appended.
		TavernManager.TavernCustomer existingCustomer = TavernManager.Customers.Find((TavernManager.TavernCustomer obj) => obj.CustomerID == customerObject.GetInt("customerID").Value);
		if (existingCustomer != null)
		{
			existingCustomer.CustomerID = customerObject.GetInt("customerID").Value;
			existingCustomer.SpawnTime = customerObject.GetInt("spawnTime").Value;
			existingCustomer.LeaveTime = customerObject.GetInt("leaveTime").Value;
			existingCustomer.ItemID = customerObject.GetInt("item").Value;
			existingCustomer.RecipeID = customerObject.GetInt("recipe").Value;
			existingCustomer.Money = customerObject.GetInt("money").Value;
			existingCustomer.Served = customerObject.GetInt("served").Value == 1;
			return;
		}
		existingCustomer = new TavernManager.TavernCustomer
		{
			CustomerID = customerObject.GetInt("customerID").Value,
			SpawnTime = customerObject.GetInt("spawnTime").Value,
			LeaveTime = customerObject.GetInt("leaveTime").Value,
			ItemID = customerObject.GetInt("item").Value,
			RecipeID = customerObject.GetInt("recipe").Value,
			Money = customerObject.GetInt("money").Value,
			Served = customerObject.GetInt("served").Value == 1
		};
		TavernManager.Customers.Add(existingCustomer);
	}

	public static void StartTavernProductionCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("response"))
		{
			// On "produce" the inventory changes are applied, then the same reply is reparsed as a
			// tavern overview. On "productionFail" the missing items, customerID and coinsCost
			// start the premium production request.
			if (o.GetString("response") == "produce")
			{
				if (o.ContainsKey("itemChanges"))
				{
					AddItems(o.GetArray("itemChanges"));
				}
				GetTavernOverviewCallback(response);
			}
			else if (o.GetString("response") == "productionFail")
			{
				System.Collections.Generic.List<ProductionManager.Item> missingItems = ReturnItemList(o.GetArray("missing"));
				TavernManager.StartTavernProductionWithPremiumRequest(missingItems, o.GetInt("customerID").Value, o.GetInt("coinsCost").Value);
			}
		}
		// Receipts and repeating data are refreshed in every case, including an absent or
		// unrecognized "response".
		GameManager.GetGUIElement<GUIRingMenuTavern>().InitializeReceipts();
		UpdateRepeatingData(o);
	}

	public static void FinishTavernProductionCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		GetTavernOverviewCallback(response);
		UpdateRepeatingData(o);
	}

	public static void CashTavernCustomersCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (o.ContainsKey("itemChanges"))
		{
			AddItems(o.GetArray("itemChanges"));
		}
		// Inventory changes come before the overview refresh. The tip bonus is shown last, after
		// repeating data.
		GetTavernOverviewCallback(response);
		UpdateRepeatingData(o);
		TavernManager.ShowTipBonus();
	}

	public static void GetFinishTavernProductionCostCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// completeInstantCost stays 0 when absent. "cost" and "productionID" are expected.
		int completeInstantCost = 0;
		if (o.ContainsKey("completeInstantCost"))
		{
			completeInstantCost = o.GetInt("completeInstantCost").Value;
		}
		TavernManager.GetInstantFinishProductionCostCallback(o.GetInt("cost").Value, o.GetInt("productionID").Value, completeInstantCost);
	}

	public static void UpgradeTavernCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		UpdateRepeatingData(o);
		GetTavernOverviewCallback(response);
	}

	public static void DismissTavernCustomerCallback(IJsonResult response)
	{
		// The reply is handled purely as a tavern overview, with no repeating data or item
		// changes.
		GetTavernOverviewCallback(response);
	}

	public static void CreateGuildCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// Each of the two known warnings shows its own popup and clears
		// CreationOrJoiningInProgress. Any other reply, including an unknown warning, takes the
		// success branch. Repeating data is applied in all three cases.
		if (o.ContainsKey("warning") && o.GetString("warning").Equals("name already in use"))
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_errorGuildExists"), TranslationManager.GetTranslation("Okay"));
			GuildManager.CreationOrJoiningInProgress = false;
		}
		else if (o.ContainsKey("warning") && o.GetString("warning").Equals("already in a guild"))
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_errorAlreadyInGuild"), TranslationManager.GetTranslation("Okay"));
			GuildManager.CreationOrJoiningInProgress = false;
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_success"), TranslationManager.GetTranslation("Okay"));
			// The PlayerPrefs key is per player. For player ID 42 the key is "openGuildWindow_42",
			// and it is set to 1.
			UnityEngine.PlayerPrefs.SetInt("openGuildWindow_" + GameManager.Player.ID, 1);
			NetworkRequests.GetGuildInfo();
		}
		UpdateRepeatingData(o);
	}

	public static void ListGuildsCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		if (!o.ContainsKey("guilds"))
		{
			return;
		}
		System.Collections.Generic.List<GuildManager.Guild> guilds = new System.Collections.Generic.List<GuildManager.Guild>();
		JsonArray gulidList;
		// If reading "guilds" as an array throws, the GUI still gets the empty list together with
		// the paging values, so those two keys are expected either way.
		try
		{
			gulidList = o.GetArray("guilds");
		}
		catch
		{
			GameManager.GetGUIElement<GUIGuild>().UpdateGuildsLists(guilds, o.GetInt("guildsPerPage").Value, o.GetInt("amountOfGuilds").Value);
			return;
		}
		int order = 1;
		foreach (JsonObject guildEntry in gulidList)
		{
			GuildManager.Guild guild = new GuildManager.Guild
			{
				ID = guildEntry.GetInt("id").Value,
				Name = guildEntry.GetString("name"),
				Rank = guildEntry.GetInt("rank").Value,
				Description = guildEntry.GetString("description"),
				Language = guildEntry.GetString("language"),
				MemberMinLevel = guildEntry.GetInt("memberMinlevel").Value,
				MemberAmount = guildEntry.GetInt("memberAmount").Value,
				MemberMaximum = guildEntry.GetInt("memberMaximum").Value,
				Points = guildEntry.GetInt("points").Value,
				TargetPoints = guildEntry.GetInt("targetPoints").Value,
				BasePoints = guildEntry.GetInt("basePoints").Value,
				Level = guildEntry.GetInt("level").Value,
				InviteOnly = guildEntry.GetInt("inviteOnly").Value == 1,
				ContestsWon = guildEntry.GetInt("contestWins").Value,
				AchievementsAchieved = guildEntry.GetInt("achievementAmount").Value,
				MinLevel = guildEntry.GetInt("memberMinlevel").Value
			};
			guilds.Add(guild);
			order++;
		}
		GameManager.GetGUIElement<GUIGuild>().UpdateGuildsLists(guilds, o.GetInt("guildsPerPage").Value, o.GetInt("amountOfGuilds").Value);
	}

	public static void GetGuildAchievementsCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// Achievements are stored only when the player has a guild. The list is rebuilt from
		// scratch, so entries left out of the reply disappear.
		if (o.ContainsKey("guildAchievements") && GuildManager.MyGuild != null)
		{
			GuildManager.MyGuild.Achievements = new System.Collections.Generic.List<GuildManager.Achievement>();
			JsonArray list = o.GetArray("guildAchievements");
			foreach (JsonObject entry in list)
			{
				GuildManager.Achievement achievementEntry = new GuildManager.Achievement
				{
					ID = entry.GetInt("achievementId").Value,
					CurrentAmount = entry.GetInt("currentAmount").Value,
					TargetAmount = entry.GetInt("targetAmount").Value,
					Name = entry.GetString("name"),
					Level = entry.GetInt("level").Value,
					Type = entry.GetString("type"),
					Special = entry.GetInt("special").Value
				};
				// Each achievement is expected to carry a "rewards" object with all five reward
				// keys.
				JsonObject rewards = entry.GetObject("rewards");
				achievementEntry.RewardMoney = rewards.GetInt("money").Value;
				achievementEntry.RewardPremium = rewards.GetInt("coins").Value;
				achievementEntry.RewardPoints = rewards.GetInt("points").Value;
				achievementEntry.RewardMemberPoints = rewards.GetInt("memberPoints").Value;
				achievementEntry.RewardContestBuff = rewards.GetInt("contestBuff").Value;
				GuildManager.MyGuild.Achievements.Add(achievementEntry);
			}
			GUIGuildRanks.UpdateAchievements();
		}
	}

	public static void FindMyGuildCallback(IJsonResult response)
	{
		JsonObject o = response.ToObject();
		// Only after CheckForGuildMemberShip returns true and a page is given does the page get
		// stored and the guild list for it requested.
		if (CheckForGuildMemberShip(o) && o.ContainsKey("page"))
		{
			GuildManager.CurrentGuildPage = o.GetInt("page").Value;
			NetworkRequests.ListGuilds(GuildManager.CurrentGuildPage);
		}
	}

	public static void FindGuildByKeywordCallback(IJsonResult response)
	{
		// The reply is parsed as a guild list first, which returns early when "guilds" is absent.
		// Any warning other than "no guild membership" then shows the not-found popup, even when a
		// list was shown.
		ListGuildsCallback(response);
		JsonObject o = response.ToObject();
		if (o.ContainsKey("warning") && !(o.GetString("warning") == "no guild membership"))
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("guildSearch_notFound"), TranslationManager.GetTranslation("Okay"));
		}
	}
}
