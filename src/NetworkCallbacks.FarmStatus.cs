/*
 * Turns server JSON replies into calls on the game's static managers. The two top-level callbacks
 * return at once while a friend's farm is being visited. Otherwise they pass the same response on
 * to narrower callbacks in this class, and each callback reads only its own keys. Most callbacks
 * collect JSON arrays into lists of manager records and hand over the finished list in one call at
 * the end. Keys that are not checked with ContainsKey first are expected in every reply that
 * reaches that code.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public static partial class NetworkCallbacks {
	/// <summary>
	/// Called when user status was asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void GetUserStatusUpdateCallback(IJsonResult response) {
		// A non-null visited-friend ID means the whole status reply is ignored, so none of the
		// managers below are updated while another farm is shown.
		if (GameManager.ActualVisitedFriendID != null)
			return;
		var data = response.ToObject();

		// The mails and invites counts are read without a presence check, so every status reply
		// must carry both keys.
		MessageManager.SetUnreadMessages(data.GetInt("mails").Value);
		RelationsManager.SetOpenFriendInvites(data.GetInt("invites").Value);

		// These sibling callbacks get the whole response, or the parsed top-level object, rather
		// than a sub-object, so they read their keys from the same level as this method.
		GetPetStatusCallback(response);
		GetCurrentCalendarsCallback(response);
		SetNightStatus(data);
		UpdateRepeatingData(data);
		GetTavernOverviewCallback(response);

		// Unity's integer Random.Range excludes the upper bound, so 0 to 299 seconds are added.
		// For example, a server value of 3600 gives a timer between 3600 and 3899.
		if (data.ContainsKey("nextConfigRefresh"))
			GameManager.ConfigRefreshTimer = data.GetInt("nextConfigRefresh").Value + Random.Range(0, 300);

		if (data.ContainsKey("itemChanges"))
			AddItems(data.GetArray("itemChanges"));

		if (data.ContainsKey("newsList")) {
			GetNewspaperCallback(data);
		}

		if (data.ContainsKey("newsIds")) {
			// Convert.ToInt32 accepts whichever boxed numeric type the JSON parser produced for
			// each element.
			var newsIds = new List<int>();
			foreach (object id in data.GetArray("newsIds"))
				newsIds.Add(Convert.ToInt32(id));
			NewsManager.SetActualNewsIds(newsIds);
		}

		// Only the presence of the key matters here; its value is never read, and it triggers a
		// separate events request.
		if (data.ContainsKey("eventsRunning"))
			EventManager.GetEventsRequest();

		// Only entries whose eventType is "cashback" become announcements, and all others are
		// dropped. GetEventsCallback still runs when the list ends up empty.
		if (data.ContainsKey("upcomingEvents")) {
			var upcomingEvents = data.GetArray("upcomingEvents");
			var retList = new List<EventManager.Event>();
			foreach (JsonObject entry in upcomingEvents) {
				if (entry.GetString("eventType") == "cashback") {
					retList.Add(new EventManager.EventAnnouncement() {
						ID = entry.GetInt("eventID").Value,
						Name = entry.GetString("eventName"),
						TimeRemaining = entry.GetInt("eventStartIn").Value,
						Type = entry.GetString("eventType")
					});
				}
			}
			EventManager.GetEventsCallback(retList);
		}

		if (data.ContainsKey("loginbonus")) {
			// The login bonus request is sent only when the key is present and its value is true;
			// false or a missing key does nothing.
			if (data.GetBool("loginbonus").Value) {
				DailyLoginBonusManager.InitializeRequest();
			}
		}

		if (data.ContainsKey("friendpoints"))
			FriendRewardManager.SetFriendHearts(data.GetInt("friendpoints").Value);

		// Only the uniqueID of each market entry is kept, and the list of IDs is handed to the
		// marketplace manager.
		if (data.ContainsKey("markets")) {
			var marketList = data.GetArray("markets");
			var marketBuildingList = new List<int>();
			foreach (JsonObject market in marketList) {
				marketBuildingList.Add(market.GetInt("uniqueID").Value);
			}
			MarketplaceManager.SetMoneyContainingMarketplaces(marketBuildingList);
		}

		// This block has the same shape as the markets block above, but it feeds a different
		// setter.
		if (data.ContainsKey("marketItems")) {
			var marketList = data.GetArray("marketItems");
			var marketBuildingList = new List<int>();
			foreach (JsonObject market in marketList) {
				marketBuildingList.Add(market.GetInt("uniqueID").Value);
			}
			MarketplaceManager.SetWishFulfilledMarketplaces(marketBuildingList);
		}

		// In the link and picture fields, each literal backslash followed by n (the two-character
		// text sequence) is turned into a real newline character.
		if (data.ContainsKey("advertisement")) {
			var adObj = data.GetObject("advertisement");
			var crossPromo = new CrossPromotionManager.CrossPromotionData {
				ID = adObj.GetInt("id").Value,
				BackgroundColor = ColorConverter.HexToColor(adObj.GetString("color")),
				PromoLink = adObj.GetString("link").Replace("\\n", "\n"),
				PicturePath = adObj.GetString("picture").Replace("\\n", "\n")
			};
			CrossPromotionManager.Initialize(crossPromo);
		}
		
		// When the vassals key is missing, the servant list is cleared, so a reply without it
		// empties the list instead of keeping the previous servants.
		if (data.ContainsKey("vassals")) {
			ServantManager.SetServants(ReturnServants(data.GetArray("vassals")));
		} else {
			ServantManager.ClearServants();
		}


		// Only clientRestartAllowed is checked for presence, so clientRestartInactiveTime must
		// always arrive together with it.
		if (data.ContainsKey("clientRestartAllowed")) {
            GameManager.AllowRestart = data.GetBool("clientRestartAllowed").Value;
            GameManager.OutOfFocusReloadTime = data.GetInt("clientRestartInactiveTime").Value;
		}

		// A periodicEvents array takes precedence over nextPeriodicEvent. The else branch uses the
		// integer overload of Initialize.
		if (data.ContainsKey("periodicEvents")) {
			var eventArray = data.GetArray("periodicEvents");
			var campaignList = new List<CampaignManager.Campaign>();
			foreach (JsonObject entry in eventArray) {
				// WithCustomer is true only when the key exists and equals 1; a missing key or any
				// other value gives false.
				var newCampaign = new CampaignManager.Campaign {
					WithCustomer = entry.ContainsKey("garrara") && entry.GetInt("garrara").Value == 1,
					TimeRemaining = entry.GetInt("end").Value
				};
				// ItemModifiers is assigned only when eventdata is present. Each modifier value is
				// read as a double and narrowed to float.
				if (entry.ContainsKey("eventdata")) {
					var itemModifiers = entry.GetArray("eventdata");
					newCampaign.ItemModifiers = new List<CampaignManager.ItemModifier>();
					foreach (JsonObject modifier in itemModifiers) {
						var modifierObj = modifier.GetObject("modifiers");
						newCampaign.ItemModifiers.Add(new CampaignManager.ItemModifier() {
							ItemID = modifier.GetInt("itemID").Value,
							ModifierTime = (float)modifierObj.GetDouble("time").Value,
							ModifierMoney = (float)modifierObj.GetDouble("worth").Value,
							ModifierExperience = (float)modifierObj.GetDouble("xp").Value,
							ModifierAmount = (float)modifierObj.GetDouble("amount").Value,
						});
					}
				}
				campaignList.Add(newCampaign);
			}
			CampaignManager.Initialize(campaignList);
		} else if (data.ContainsKey("nextPeriodicEvent")) {
			CampaignManager.Initialize(data.GetInt("nextPeriodicEvent").Value);
		}

		// The bonusselect key wins over choices, and only the first bonusselect element is used.
		// An empty array shows no popup.
		if (data.ContainsKey("bonusselect")) {
			var paymentItems = data.GetArray("bonusselect");
			if(paymentItems.Count > 0) {
				JsonObject paymentItem = ((JsonObject)paymentItems[0]);

				List<int> paymentSelectables = GetPaymentBonusSelectables(paymentItem);
				SpecialOfferManager.ShowPaymentPopup(paymentItem.GetInt("id").Value, paymentSelectables, 0);
			}
		}else if (data.ContainsKey("choices")) {
			var paymentItems = data.GetArray("choices");
			UnityEngine.Debug.Log("Paymentitem\nChoices!");

			List<GUIPaymentSelectables.PaymentPackage> paymentTransactions = GetPaymentPackages(paymentItems);
			SpecialOfferManager.ShowPaymentPopup(paymentTransactions, 0);

			UnityEngine.Debug.Log("Paymentitem\nChoices: ID: " + paymentItems.GetObject(0).GetInt("groupId").Value);
		}
	}

	/// <summary>
	/// Called when the farm overview/calendar data were asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void RefreshGameStateCallback(IJsonResult response) {
		// This is the same visiting-friend guard as in the status callback, so a refresh during a
		// visit changes nothing.
		if (GameManager.ActualVisitedFriendID != null)
			return;
		var data = response.ToObject();

		if (data.ContainsKey("lt"))
			GameManager.ServerLoginTime = data.GetInt("lt").Value;

		// The full response is fanned out to the section callbacks in this fixed order, and each
		// one reads its own keys.
		GetFarmOverviewCallback(response);
		GetItemsCallback(response);
		GetCurrentTaskCallback(response);
		GetTrucksCallback(response);
		GetCustomersCallback(response);
		GetWholesaleCustomerCallback(response);
		GetSpecialOffersCallback(response);
		GetStoryQuestOverviewCallback(response);
		GetWildlifeQuestCallback(response);

		// The returnGiftMoney value is passed on only when the key is present.
		if (data.ContainsKey("returnGiftMoney"))
			DailyLoginBonusManager.GetAbsenceReward(data.GetInt("returnGiftMoney").Value);
	}

	/// <summary>
	/// Called when the farm overview/calendar data were asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void GetFarmOverviewCallback(IJsonResult response) {
		var data = response.ToObject();
		// Returning before DeleteAllProductions means existing productions survive a reply without
		// the data key. Otherwise all productions are wiped and rebuilt from the array.
		if (!data.ContainsKey("data"))
			return;
		var productions = data.GetArray("data");

		var obstacles = new List<ObstacleManager.ObstacleEvent>();
		var animals = new List<ProductionManager.Animal>();

		ProductionManager.DeleteAllProductions();

		// Each entry describes one building keyed by uniqueID. Plants, products and barn each call
		// SetProduction with Initialization, so a building holding several of them causes several
		// calls.
		foreach (JsonObject production in productions) {
			int buildingID = production.GetInt("uniqueID").Value;

			if (production.ContainsKey("plants"))
				ProductionManager.SetProduction(buildingID, GetFieldProductions(buildingID, production.GetArray("plants")), ProductionManager.ProductionType.Initialization);

			if (production.ContainsKey("products"))
				ProductionManager.SetProduction(buildingID, GetItemProductions(buildingID, production.GetArray("products")), ProductionManager.ProductionType.Initialization);

			if (production.ContainsKey("barn")) {
				ProductionManager.SetProduction(buildingID, GetAnimalProductions(buildingID, production.GetArray("barn")), ProductionManager.ProductionType.Initialization);
			}

			// Only the time of the first obstacle entry is used. A null or empty array adds no
			// event.
			if (production.ContainsKey("obstacles")) {
				var obs = production.GetArray("obstacles");
				if (obs != null && obs.Count > 0) {
					var obstacle = new ObstacleManager.ObstacleEvent(buildingID);
					obstacle.Duration = ((JsonObject)obs[0]).GetInt("time").Value;
					obstacles.Add(obstacle);
				}
			}

			if (production.ContainsKey("bushes")) {
				// Only the first bush entry is read. Its time, start and cycle count go to the
				// four-argument AddDecoration.
				var bush = ((JsonObject)production.GetArray("bushes")[0]);
				if (bush != null) {
					DecorationManager.AddDecoration(buildingID, bush.GetDouble("time").Value, bush.GetDouble("started").Value, bush.GetInt("cycles").Value);
				}
			}

			if (production.ContainsKey("decoration")) {
				var decoration = ((JsonObject)production.GetArray("decoration")[0]);
				if (decoration != null) {
					// The cycle-limited overload is used only when maxCycles exists and is above
					// zero. For example, a maxCycles of 0 falls through to the overload that takes
					// only a time.
					if (production.ContainsKey("maxCycles") && production.GetInt("maxCycles").Value > 0) {
						DecorationManager.AddDecoration(buildingID, decoration.GetDouble("time").Value, decoration.GetInt("cycle").Value, production.GetInt("maxCycles").Value);
					} else {
						DecorationManager.AddDecoration(buildingID, decoration.GetDouble("time").Value);
					}
				}
			}

			if (production.ContainsKey("animals")) {
				var animalArray = production.GetArray("animals");
				foreach (JsonObject animalObj in animalArray) {
					var skins = new List<int>();

					// Skins arrive as a pipe-separated string, so "3|7|12" becomes the list [3, 7,
					// 12]. Each segment must be an integer for int.Parse.
					string skinString = animalObj.GetString("skins");
					var splittedSkins = skinString.Split('|');
					foreach (string skin in splittedSkins)
						skins.Add(int.Parse(skin));
					var animal = new ProductionManager.Animal {
						ID = animalObj.GetInt("animal_id").Value,
						BuildingID = production.GetInt("uniqueID").Value,
						Amount = animalObj.GetInt("animal_amount").Value,
						Skins = skins
					};
					animals.Add(animal);
				}
			}

            // Ruins become obstacle events too, with Duration taken from the finishtime of the
            // first entry, so obstacles and ruins share one list.
            if (production.ContainsKey("ruins"))
            {
                var rui = production.GetArray("ruins");
                if (rui != null && rui.Count > 0)
                {
                    var ruin = new ObstacleManager.ObstacleEvent(buildingID);
                    ruin.Duration = ((JsonObject)rui[0]).GetInt("finishtime").Value;
                    obstacles.Add(ruin);
                }
            }
		}

		// Both collected lists are handed over after the loop, even when they are empty.
		ObstacleManager.SetEventValues(obstacles);
		ProductionManager.SetAnimals(animals);
	}

	/// <summary>
	/// Called when the item data were asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void GetItemsCallback(IJsonResult response) {
		var data = response.ToObject();

		// The silo and shelter objects and their item arrays are read without presence checks. An
		// item listed in both gets SetItemAmount from the shelter second.
		var silo = data.GetObject("silo");
		var siloEntries = silo.GetArray("items");
		foreach (JsonObject entry in siloEntries) {
			ProductionManager.SetItemAmount(entry.GetInt("itemID").Value, entry.GetInt("amount").Value);
		}

		var shelter = data.GetObject("shelter");
		var shelterEntries = shelter.GetArray("items");
		foreach (JsonObject entry in shelterEntries) {
			ProductionManager.SetItemAmount(entry.GetInt("itemID").Value, entry.GetInt("amount").Value);
		}

		// Both capacities are set in one call after all the amounts have been applied.
		ProductionManager.SetStock(silo.GetInt("maxAmount").Value, shelter.GetInt("maxAmount").Value);
	}

	/// <summary>
	/// Called when the current task was asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void GetCurrentTaskCallback(IJsonResult response) {
		var data = response.ToObject();
		// The tasks array is read without a presence check and converted by GetTasks before it
		// reaches the task manager.
		TaskManager.SetNewTasks(GetTasks(data.GetArray("tasks")), true, false, false);
	}

	/// <summary>
	/// Called when the truck data were asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void GetTrucksCallback(IJsonResult response) {
		var data = response.ToObject();
		// Without a trucks key the callback returns, and the truck manager receives no call.
		if (!data.ContainsKey("trucks"))
			return;
		var truckArray = data.GetArray("trucks");
		var trucks = new List<TradingManager.Truck>();
		foreach (JsonObject truck in truckArray) {
			trucks.Add(ReturnTruck(truck));
		}
		TradingManager.SetTruckDataCallback(trucks);
	}

	/// <summary>
	/// Called when the customer data were asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void GetCustomersCallback(IJsonResult response) {
		var data = response.ToObject();
		// Quests and the next slot price are independent, and either can be missing.
		if (data.ContainsKey("quests"))
			SetQuests(data.GetArray("quests"));

		if (data.ContainsKey("nextSlotPrice"))
			TradingManager.SetSlotCostCallback(data.GetInt("nextSlotPrice").Value);
	}

	/// <summary>
	/// Called when the current wholesale customer was asked.
	/// </summary>
	/// <param name="response">Response of the server.</param>
	public static void GetWholesaleCustomerCallback(IJsonResult response) {
		var data = response.ToObject();
		// Without a specialCustomer key, Initialize is not called at all. The periodic customer
		// below instead reports a null customer.
		if (!data.ContainsKey("specialCustomer"))
			return;
		var wholesale = data.GetObject("specialCustomer");
		var items = ReturnItemList(wholesale.GetArray("items"));
		WholesaleCustomerManager.Initialize(items, wholesale.GetInt("worth").Value, wholesale.GetInt("start").Value, wholesale.GetInt("end").Value, (float)wholesale.GetDouble("expToMoney").Value);
	}
	public static void GetPeriodicCustomerCallback(IJsonResult response) {
		var data = response.ToObject();
		// A missing periodicCustomer key still calls InitializeCallback, with null items and zero
		// values.
		if (!data.ContainsKey("periodicCustomer")) {
			PeriodicCustomerManager.InitializeCallback(null, 0, 0, 0, 0);
			return;
		}
		var periodic = data.GetObject("periodicCustomer");
		var items = ReturnItemList(periodic.GetArray("items"));

		PeriodicCustomerManager.InitializeCallback(items, periodic.GetInt("worth").Value, periodic.GetInt("start").Value, periodic.GetInt("end").Value, (float)periodic.GetDouble("expToMoney").Value);
	}

	public static void GetSpecialOffersCallback(IJsonResult response) {
		var data = response.ToObject();
		// SetOffers is always called at the end, with empty lists when neither key is present.
		var result = new List<SpecialOfferManager.Offer>();
		if (data.ContainsKey("specialOffer")) {
			var specialOffers = data.GetArray("specialOffer");

			foreach (JsonObject specialOffer in specialOffers) {
				var offer = new SpecialOfferManager.Offer();
				offer.ID = specialOffer.GetInt("id").Value;
				offer.Name = specialOffer.GetString("name");
				offer.IsSpecial = specialOffer.GetInt("is_special").Value;

				if (specialOffer.ContainsKey("items"))
					offer.Items = ReturnItemList(specialOffer.GetArray("items"));

				if (specialOffer.ContainsKey("structures")) {
					var structures = specialOffer.GetArray("structures");
					offer.BuildingIDs = new List<int>();
					foreach (JsonObject structure in structures) {
						// Each structureID is repeated amount times. For example, {structureID 5,
						// amount 3} adds 5, 5, 5, and an amount of 0 adds nothing.
						for (int i = 0; i < structure.GetInt("amount").Value; i++) {
							offer.BuildingIDs.Add(structure.GetInt("structureID").Value);
						}
					}
				}

				if (specialOffer.ContainsKey("npcs")) {
					var servants = specialOffer.GetArray("npcs");
					offer.Servants = new List<SpecialOfferManager.NPC>();

					foreach (JsonObject servant in servants) {
						var newServant = new SpecialOfferManager.NPC {
							ID = servant.GetInt("id").Value
						};
						offer.Servants.Add(newServant);
					}
				}

				// The Skins list is created on the first skin entry, so an empty skins array
				// leaves Skins unassigned by this code.
				if (specialOffer.ContainsKey("skins")) {
					var servants = specialOffer.GetArray("skins");
					foreach (JsonObject servant in servants) {
						if (offer.Skins == null)
							offer.Skins = new List<int>();
						int id = servant.GetInt("id").Value;
						offer.Skins.Add(id);
					}
				}

				offer.Money = specialOffer.GetInt("money").Value;
				offer.Price = specialOffer.GetInt("price").Value;

				if (specialOffer.ContainsKey("level"))
					offer.Level = specialOffer.GetInt("level").Value;

				if (specialOffer.ContainsKey("style"))
					offer.Style = specialOffer.GetInt("style").Value;

				if (specialOffer.ContainsKey("iconcolor"))
					offer.IconColor = specialOffer.GetString("iconcolor");

				offer.DiscountPercent = specialOffer.GetInt("discount").Value;

				// A value of zero counts as no limit. When both are non-zero the smaller wins, so
				// remaining 3600 with timelimit 1800 gives 1800. Remaining 0 with timelimit 900
				// gives 900, and two zeros give null.
				int limitedTime = specialOffer.GetInt("remaining").Value;
				int timeLimit = specialOffer.GetInt("timelimit").Value;
				if (limitedTime != 0 && timeLimit != 0) {
					offer.TimeRemaining = Math.Min(limitedTime, timeLimit);
				} else if (limitedTime != 0) {
					offer.TimeRemaining = limitedTime;
				} else if (timeLimit != 0) {
					offer.TimeRemaining = timeLimit;
				} else {
					offer.TimeRemaining = null;
				}

				result.Add(offer);
			}
		}

		var paymentReward = new List<SpecialOfferManager.PaymentBonus>();
		if (data.ContainsKey("paymentbonus")) {
			var paymentRewards = data.GetArray("paymentbonus");

			foreach (JsonObject entry in paymentRewards) {
				var newBonus = new SpecialOfferManager.PaymentBonus();
				newBonus.PackageMinimum = entry.GetInt("coins").Value;
				newBonus.TimeRemaining = entry.GetInt("remaining").Value;

				// For "npc", ActualNPCs is searched for an entry whose ID equals content, and its
				// TypeID is used; if none matches, the raw content value is used.
				// "selectStructure" splits content on pipes, so "4|9" becomes [4, 9]. Any other
				// type becomes a single building ID.
				switch (entry.GetString("type")) {
					case "npc":
						var servant = SpecialOfferManager.ActualNPCs.Find(obj => (obj.ID == entry.GetInt("content").Value));
						newBonus.ContentID = new List<int>() { (servant != null ? servant.TypeID : entry.GetInt("content").Value) };
						newBonus.Type = SpecialOfferManager.PaymentBonus.PaymentBonusType.Servant;
						break;

					case "selectStructure":
						string[] selectableString = entry.GetString("content").Split('|');
						newBonus.ContentID = new List<int>();

						for (int j = 0; j < selectableString.Length; j++) {
							newBonus.ContentID.Add(int.Parse(selectableString[j]));
						}
						newBonus.Type = SpecialOfferManager.PaymentBonus.PaymentBonusType.Building;
						break;

					default:
						newBonus.ContentID = new List<int>() { entry.GetInt("content").Value };
						newBonus.Type = SpecialOfferManager.PaymentBonus.PaymentBonusType.Building;
						break;
				}
				paymentReward.Add(newBonus);
			}
		}

		SpecialOfferManager.SetOffers(result, paymentReward);
	}

	/// <summary>
	/// Without storytasks the callback returns, and StoryQuestManager is not initialized.
	/// </summary>
	public static void GetStoryQuestOverviewCallback(IJsonResult response) {
		var data = response.ToObject();
		if (!data.ContainsKey("storytasks"))
			return;
		var storyQuests = data.GetArray("storytasks");
		var result = new List<StoryQuestManager.StoryQuest>();
		foreach (JsonObject quest in storyQuests) {
			var newQuest = new StoryQuestManager.StoryQuest {
				ID = quest.GetInt("id").Value,
				QuestID = quest.GetInt("quest_id").Value,
				Rewarded = quest.GetInt("rewarded").Value == 1,
				Finished = quest.GetInt("finished").Value == 1
			};

			var questContent = new List<StoryQuestManager.StoryQuestElement>();

			// Each of the six slots is added only when its _need key exists and is positive. The
			// key prefix and the element type are handed to ReturnStoryQuestElement. Elements are
			// stored in a fixed order: structures, then animal, then items.
			if (quest.ContainsKey("structure_1_need"))
				if (quest.GetInt("structure_1_need").Value > 0)
					questContent.Add(ReturnStoryQuestElement(quest, "structure_1_", StoryQuestManager.StoryQuestElementType.Structure));

			if (quest.ContainsKey("structure_2_need"))
				if (quest.GetInt("structure_2_need").Value > 0)
					questContent.Add(ReturnStoryQuestElement(quest, "structure_2_", StoryQuestManager.StoryQuestElementType.Structure));

			if (quest.ContainsKey("animal_need"))
				if (quest.GetInt("animal_need").Value > 0)
					questContent.Add(ReturnStoryQuestElement(quest, "animal_", StoryQuestManager.StoryQuestElementType.Animal));

			if (quest.ContainsKey("item_1_need"))
				if (quest.GetInt("item_1_need").Value > 0)
					questContent.Add(ReturnStoryQuestElement(quest, "item_1_", StoryQuestManager.StoryQuestElementType.Item));

			if (quest.ContainsKey("item_2_need"))
				if (quest.GetInt("item_2_need").Value > 0)
					questContent.Add(ReturnStoryQuestElement(quest, "item_2_", StoryQuestManager.StoryQuestElementType.Item));
			if (quest.ContainsKey("item_3_need"))
				if (quest.GetInt("item_3_need").Value > 0)
					questContent.Add(ReturnStoryQuestElement(quest, "item_3_", StoryQuestManager.StoryQuestElementType.Item));

			newQuest.Elements = questContent;
			result.Add(newQuest);
		}

		// Once storytasks exists, taskDetails is read without a check. Details are matched on
		// QuestID, not ID, and Find takes the first match. Details with no matching quest are
		// ignored, and reward_coins goes to RewardDiamonds.
		JsonArray detailedStoryquests = data.GetArray("taskDetails");
		foreach (JsonObject detailEntry in detailedStoryquests) {
			var selectedQuest = result.Find(obj => (obj.QuestID == detailEntry.GetInt("id").Value));
			if (selectedQuest != null) {
				selectedQuest.RewardMoney = detailEntry.GetInt("reward_money").Value;
				selectedQuest.RewardDiamonds = detailEntry.GetInt("reward_coins").Value;
				selectedQuest.RewardExp = detailEntry.GetInt("reward_points").Value;

				if (detailEntry.ContainsKey("reward_items")) {
					selectedQuest.RewardItems = ReturnItemList(detailEntry.GetArray("reward_items"));
				}
			}
		}

		StoryQuestManager.InitializeCallback(result);
	}

	public static void GetWildlifeQuestCallback(IJsonResult response) {
		var data = response.ToObject();
		if (!data.ContainsKey("wildlife"))
			return;
		var wildlifeQuestArray = data.GetObject("wildlife");
		var hangoutQuest = new WildlifeQuestManager.WildlifeQuest();
		// An unrecognised type string matches no case, and Type is not assigned by this switch.
		switch (wildlifeQuestArray.GetString("type")) {
			case "cat":
				hangoutQuest.Type = WildlifeQuestManager.WildlifeQuestType.Cat;
				break;
			case "dog":
				hangoutQuest.Type = WildlifeQuestManager.WildlifeQuestType.Dog;
				break;
			case "deer":
				hangoutQuest.Type = WildlifeQuestManager.WildlifeQuestType.Deer;
				break;
			case "coon":
				hangoutQuest.Type = WildlifeQuestManager.WildlifeQuestType.Raccoon;
				break;
			case "unicorn":
				hangoutQuest.Type = WildlifeQuestManager.WildlifeQuestType.Pig;
				break;
		}
		hangoutQuest.StartTime = wildlifeQuestArray.GetInt("start").Value;
		hangoutQuest.IsRunning = wildlifeQuestArray.GetInt("running").Value == 1;

		WildlifeQuestManager.InitializeWildlifeQuest(hangoutQuest);

		// After the quest is initialized, the same response is passed on. Cat, Dog and Pig go to
		// the pet callback, Deer goes to the deer callback, and Raccoon gets no further call.
		if (hangoutQuest.Type == WildlifeQuestManager.WildlifeQuestType.Cat || hangoutQuest.Type == WildlifeQuestManager.WildlifeQuestType.Dog || hangoutQuest.Type == WildlifeQuestManager.WildlifeQuestType.Pig) {
			StartPetWildlifeQuestCallback(response);
		} else if (hangoutQuest.Type == WildlifeQuestManager.WildlifeQuestType.Deer) {
			StartDeerWildlifeQuestCallback(response);
		}
	}

	public static void GetShopInventoryCallback(IJsonResult response) {
		var army = response.ToObject().GetArray("data");
		var entries = new List<ShopManager.ShopEntry>();
		foreach (JsonObject entry in army) {
			var newEntry = new ShopManager.ShopEntry();
			// Several numeric category codes can share one tab; for example, 9 maps to Fields and
			// 7 to Decoration. Codes not listed leave Category unassigned by this switch.
			switch (entry.GetInt("category").Value) {
				case 0:
				case 1:
				case 4:
				case 9:
				case 10:
				case 16:
					newEntry.Category = ShopManager.ShopTab.Fields;
					break;

				case 2:
					newEntry.Category = ShopManager.ShopTab.Buildings;
					break;

				case 3:
				case 7:
					newEntry.Category = ShopManager.ShopTab.Decoration;
					break;

				case 5:
					newEntry.Category = ShopManager.ShopTab.Animals;
					break;

				case 6:
					newEntry.Category = ShopManager.ShopTab.Tools;
					break;

				case 11:
					newEntry.Category = ShopManager.ShopTab.Event;
					break;

				case 12:
					newEntry.Category = ShopManager.ShopTab.Outside;
					break;
			}
			newEntry.ID = entry.GetString("shopID");
			newEntry.BuildingID = entry.GetInt("typeID").Value;
			newEntry.Name = entry.GetString("name");
			// The description falls back to the name plus "_desc", so "barn" becomes "barn_desc".
			newEntry.Description = (entry.ContainsKey("description") ? entry.GetString("description") : newEntry.Name + "_desc");
			newEntry.RequiredLevel = entry.GetInt("level").Value;
			newEntry.RequiredBuilding = entry.GetInt("required").Value;
			// NextLevel and CurrentCount take the GetInt result as returned, without .Value.
			newEntry.NextLevel = entry.GetInt("next");
			// The entry is purchasable when the shop key is missing or equals 1; a value of 0
			// makes it not purchasable.
			newEntry.PurchaseableInShop = !entry.ContainsKey("shop") || entry.GetInt("shop").Value == 1; //DEFAULT true

			newEntry.EventID = entry.ContainsKey("eventID") ? entry.GetInt("eventID").Value : 0;

			// MaxCount is set only when limit is present. The ponyAmount check runs whether or not
			// limit was present, and MaxEntryAmount becomes 0 without it.
			if (entry.ContainsKey("limit")) {
				newEntry.MaxCount = entry.GetInt("limit");
			} if (entry.ContainsKey("ponyAmount")) {
				newEntry.MaxEntryAmount = entry.GetInt("ponyAmount");
			} else {
				newEntry.MaxEntryAmount = 0;
			}
			newEntry.CurrentCount = entry.GetInt("current");
			if (entry.ContainsKey("discount"))
				newEntry.Discount = (int)entry.GetInt("discount");

			// The cost object and its money and coins fields must be present. Tool costs are
			// optional.
			JsonObject costObj = entry.GetObject("cost");
			newEntry.CostMoney = costObj.GetInt("money").Value;
			newEntry.CostCoins = costObj.GetInt("coins").Value;
			if (costObj.ContainsKey("tools")) {
				newEntry.CostItems = ReturnItemList(costObj.GetArray("tools"));
			}
			entries.Add(newEntry);
		}
		ShopManager.SetShopEntries(entries);
	}

	public static void GetShopBuildingInfoCallback(IJsonResult response) {
		var data = response.ToObject();
		// There are three outcomes. Info with tools sends an item list. Info without tools sends
		// an ID list. No info sends null, cast to the item-list type to pick that overload.
		if (data.ContainsKey("info")) {
			data = data.GetObject("info");
			if (data.ContainsKey("tools")) {
				ShopManager.ShowInfoCallback(ReturnItemList(data.GetArray("tools")));
			} else {
				var idList = new List<int>();
				string keyValue = string.Empty;
				bool isFarmAnimal = false;
				// The first key found among products, animals and items is used, and isFarmAnimal
				// is set only for animals.
				if (data.ContainsKey("products")) {
					keyValue = "products";
				} else if (data.ContainsKey("animals")) {
					keyValue = "animals";
					isFarmAnimal = true;
				} else if (data.ContainsKey("items")) {
					keyValue = "items";
				}

				if (!string.IsNullOrEmpty(keyValue)) {
					JsonArray items = data.GetArray(keyValue);
					// Elements are enumerated as strings and parsed, so "12" becomes 12. When none
					// of the keys exist, an empty list is still sent.
					foreach (string id in items) {
						idList.Add(int.Parse(id));
					}
				}

				ShopManager.ShowInfoCallback(idList, isFarmAnimal);
			}
		} else {
			ShopManager.ShowInfoCallback((List<ProductionManager.Item>)null);
		}
	}
}
