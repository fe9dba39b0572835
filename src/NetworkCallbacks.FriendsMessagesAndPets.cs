/*
 * Turns server JSON replies about friendships, friend-farm visits, friend rewards, mail, night
 * mode, pets and their wildlife quests, and the daily login bonus into calls on the matching game
 * managers. Each callback converts the IJsonResult to a JsonObject, reads the keys it needs,
 * builds plain data objects and hands them to one manager method. Many callbacks then pass the
 * same object to UpdateRepeatingData and, when itemChanges is present, to AddItems. Keys checked
 * with ContainsKey are optional, while keys read straight through .Value are expected in the
 * reply. Several callbacks reuse one response for a second reader, such as deletes reloading the
 * inbox and finished quests going through GetWildlifeQuestCallback, so those replies must carry
 * what both readers expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class NetworkCallbacks
{
    /// <summary>
    /// Hands RelationsManager the server's warning text, or an empty string when the reply has no
    /// warning key; the five relation callbacks below follow the same pattern, each with its own
    /// handler.
    /// </summary>
    public static void AcceptFriendRequestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        RelationsManager.AcceptFriendCallback(jsonObject.ContainsKey("warning") ? jsonObject.GetString("warning") : string.Empty);
    }

    public static void DeclineFriendRequestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        RelationsManager.DeclineFriendCallback(jsonObject.ContainsKey("warning") ? jsonObject.GetString("warning") : string.Empty);
    }

    public static void CancelFriendshipCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        RelationsManager.CancelFriendshipCallback(jsonObject.ContainsKey("warning") ? jsonObject.GetString("warning") : string.Empty);
    }

    public static void BlockPlayerCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        RelationsManager.AddIgnoreCallback(jsonObject.ContainsKey("warning") ? jsonObject.GetString("warning") : string.Empty);
    }

    public static void UnblockPlayerCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        RelationsManager.UnblockPlayerCallback(jsonObject.ContainsKey("warning") ? jsonObject.GetString("warning") : string.Empty);
    }

    public static void CancelFriendRequestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        RelationsManager.CancelFriendRequestCallback(jsonObject.ContainsKey("warning") ? jsonObject.GetString("warning") : string.Empty);
    }

    public static void AddFriendSlotCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        // The new friend limit and the next slot price are set before UpdateRepeatingData reads
        // the rest of the same reply.
        RelationsManager.SetSlots(jsonObject.GetInt("maxFriends").Value, jsonObject.GetInt("slotPrice").Value);
        UpdateRepeatingData(jsonObject);
    }

    /// <summary>
    /// Replaces the shown farm with the visited friend's farm in two passes over structures. The
    /// first pass builds building records, library item counts, ponies, gift flags and deco event
    /// timers; after ponies and buildings are handed over, the second pass attaches productions,
    /// animals and producing states by building id. Pets follow, then several quest, trading,
    /// tavern and task managers are called with null, false or zero arguments, and the pin count is
    /// stored last.
    /// </summary>
    public static void VisitFriendCallback(IJsonResult response)
    {
        GameManager.ResetGame();

        // Animals are cleared here because the second pass adds the friend's animals one by one
        // through AddAnimal.
        if (ProductionManager.Animals.Count > 0)
        {
            ProductionManager.Animals.Clear();
        }

        var ponies = new List<ProductionManager.Pony>();

        BuildingVideoAdsTV.Instance.StopLoopTween();

        // The visit reply is first given to GetExtensionConfigurationCallback, so it must also
        // hold what that reader expects.
        GetExtensionConfigurationCallback(response);

        var jsonObject = response.ToObject();

        var structuresArray = jsonObject.GetArray("structures");

        var buildings = new List<BuildingManager.BuildingData>();

        for (int i = 0; i < structuresArray.Count; i++)
        {
            var jsonStructure = (JsonObject)structuresArray[i];

            // A structure without uniqueID takes its array index as id, e.g. the third structure
            // gets id 2; the second pass repeats this rule so both passes agree on the building.
            // isOutside is compared without .Value, so a null result gives false.
            var building = new BuildingManager.BuildingData()
            {
                ID = jsonStructure.ContainsKey("uniqueID") ? jsonStructure.GetInt("uniqueID").Value : i,
                Type = jsonStructure.GetInt("type_id").Value,
                Coords = new Vector2(jsonStructure.GetInt("x").Value, jsonStructure.GetInt("y").Value),
                Rotation = jsonStructure.GetInt("rotation").Value,
                Size = new Vector2(jsonStructure.GetInt("sizeX").Value, jsonStructure.GetInt("sizeY").Value),
                isOutside = jsonStructure.GetInt("isOutside") == 1
            };

            // libraryItemStatus is checked before ponies, so a structure carrying both keys only
            // has its library items read.
            if (jsonStructure.ContainsKey("libraryItemStatus"))
            {
                // The three level lists are added to ItemLevels only while it is empty, so
                // repeated visits do not register them twice; they are then cleared so each visit
                // rebuilds the counts from this reply.
                if (LibraryManager.ItemLevels.Count <= 0)
                {
                    LibraryManager.ItemLevels.Add(LibraryManager.ItemsLevel1);
                    LibraryManager.ItemLevels.Add(LibraryManager.ItemsLevel2);
                    LibraryManager.ItemLevels.Add(LibraryManager.ItemsLevel3);
                }

                LibraryManager.ItemsLevel1.Clear();
                LibraryManager.ItemsLevel2.Clear();
                LibraryManager.ItemsLevel3.Clear();

                var libraryItemStatsArray = jsonStructure.GetArray("libraryItemStatus");

                foreach (JsonObject jsonItem in libraryItemStatsArray)
                {
                    int level = jsonItem.GetInt("level").Value;

                    int amount = jsonItem.GetInt("itemAmount").Value;

                    // Each entry adds amount new items to the list for its level at index level
                    // minus one; a level of zero or below adds nothing but still reaches the
                    // checks below.
                    if (level > 0)
                    {
                        for (int j = 0; j < amount; j++)
                        {
                            LibraryManager.LibraryItem itemData = new LibraryManager.LibraryItem();
                            LibraryManager.ItemLevels[level - 1].Add(itemData);
                        }
                    }
                    // AddRange copies everything the higher list holds at that moment into the
                    // lower lists, so lower levels also count higher items. Example with entries
                    // in order {level 1, amount 2}, {2, 1}, {3, 1}: level 1 gets 2, then 1 copied
                    // from level 2 making 3, then 1 from level 3 making 4; level 2 ends with 2 and
                    // level 3 with 1.
                    if (level == 2)
                    {
                        LibraryManager.ItemLevels[0].AddRange(LibraryManager.ItemLevels[level - 1]);
                    }
                    else if (level == 3)
                    {
                        LibraryManager.ItemLevels[0].AddRange(LibraryManager.ItemLevels[level - 1]);
                        LibraryManager.ItemLevels[1].AddRange(LibraryManager.ItemLevels[level - 1]);
                    }
                }
            }
            else if (jsonStructure.ContainsKey("ponies"))
            {
                var poniesArray = jsonStructure.GetArray("ponies");

                foreach (JsonObject jsonItem in poniesArray)
                {
                    // Each pony keeps the id of the building it was listed under plus its slot,
                    // pony id and skin; ponies from all structures are gathered into one list for
                    // a single SetPonys call after the loop.
                    var pony = new ProductionManager.Pony
                    {
                        BuildingID = building.ID.Value,
                        SlotID = jsonItem.GetInt("slot").Value,
                        PonyID = jsonItem.GetInt("ponyId").Value,
                        Skin = jsonItem.GetInt("skin").Value,
                    };
                    ponies.Add(pony);
                }
            }

            buildings.Add(building);

            // Gift flags and deco event timers are recorded per building id for any structure,
            // independent of the library or pony branch above.
            if (jsonStructure.ContainsKey("gift"))
            {
                VisitFriendManager.AddPresentBuildingIndex(building.ID.Value, jsonStructure.GetBool("gift").Value);
            }

            if (jsonStructure.ContainsKey("decoEventTimer"))
            {
                VisitFriendManager.AddFriendFarmEventBuilding(building.ID.Value, jsonStructure.GetInt("decoEventTimer").Value);
            }
        }

        // Ponies and buildings are handed over before the second pass, which then adds productions
        // and animals for the same ids.
        ProductionManager.SetPonys(ponies);

        BuildingManager.InitializeBuildings(buildings);

        for (int i = 0; i < structuresArray.Count; i++)
        {
            var jsonStructure = (JsonObject)structuresArray[i];

            // Same id rule as the first pass: uniqueID when present, otherwise the array index.
            int id = jsonStructure.ContainsKey("uniqueID") ? jsonStructure.GetInt("uniqueID").Value : i;

            if (jsonStructure.ContainsKey("production"))
            {
                var productionList = new List<ProductionManager.Production>();

                var productionArray = jsonStructure.GetArray("production");

                // Production entries only carry a crop id; all of a building's entries go into one
                // SetProduction call marked as initialization.
                foreach (JsonObject productionJson in productionArray)
                {
                    var production = new ProductionManager.Production()
                    {
                        BuildingID = id,
                        ItemID = productionJson.GetInt("crop_id").Value
                    };
                    productionList.Add(production);
                }

                ProductionManager.SetProduction(id, productionList, ProductionManager.ProductionType.Initialization);
            }

            if (jsonStructure.ContainsKey("animals"))
            {
                var animalJson = jsonStructure.GetObject("animals");

                var skins = new List<int>();

                // skins is a pipe-separated list of integers, e.g. "3|5|5" gives [3, 5, 5]; an
                // empty string or any non-numeric part makes int.Parse throw a FormatException.
                foreach (string skin in animalJson.GetString("skins").Split('|'))
                {
                    skins.Add(int.Parse(skin));
                }

                var animal = new ProductionManager.Animal
                {
                    BuildingID = id,
                    ID = animalJson.GetInt("animal_id").Value,
                    Amount = animalJson.GetInt("animal_count").Value,
                    Skins = skins
                };

                ProductionManager.AddAnimal(animal);
            }

            if (jsonStructure.ContainsKey("produces"))
            {
                if (jsonStructure.GetBool("produces").Value)
                {
                    // Producing structures with type_id 38 to 40 are registered as decorations
                    // with -5 instead of getting a production; continue skips the rest of this
                    // iteration, which here is only the production code below. A null type_id
                    // makes both lifted comparisons false.
                    if (jsonStructure.GetInt("type_id") >= 38 && jsonStructure.GetInt("type_id") <= 40)
                    {
                        DecorationManager.AddDecoration(id, -5d);
                        continue;
                    }

                    // Every other producing structure gets a single production holding only its
                    // building id and a duration of 10000.
                    var nList = new List<ProductionManager.Production>();
                    var production = new ProductionManager.Production
                    {
                        BuildingID = id,
                        Duration = 10000.0D
                    };
                    nList.Add(production);

                    ProductionManager.SetProduction(id, nList, ProductionManager.ProductionType.Initialization);
                }
            }
        }

        // Pets come from four optional arrays in the order cats, dogs, unicorns, deers, and the
        // unicorns array is read as WildlifeQuestType.Pig; GetPetStatusCallback reads the same
        // kinds in another order and from unicornList instead.
        var pets = new List<WildlifeQuestManager.Pet>();

        if (jsonObject.ContainsKey("cats"))
        {
            var cats = jsonObject.GetArray("cats");

            foreach (JsonObject catJsonObject in cats)
            {
                pets.Add(ReturnPet(catJsonObject, WildlifeQuestManager.WildlifeQuestType.Cat));
            }
        }
        if (jsonObject.ContainsKey("dogs"))
        {
            var dogs = jsonObject.GetArray("dogs");

            foreach (JsonObject dogJsonObject in dogs)
            {
                pets.Add(ReturnPet(dogJsonObject, WildlifeQuestManager.WildlifeQuestType.Dog));
            }
        }
        if (jsonObject.ContainsKey("unicorns"))
        {
            var pigs = jsonObject.GetArray("unicorns");

            foreach (JsonObject pigJsonObject in pigs)
            {
                pets.Add(ReturnPet(pigJsonObject, WildlifeQuestManager.WildlifeQuestType.Pig));
            }
        }
        if (jsonObject.ContainsKey("deers"))
        {
            var deers = jsonObject.GetArray("deers");

            foreach (JsonObject deerJsonObject in deers)
            {
                pets.Add(ReturnPet(deerJsonObject, WildlifeQuestManager.WildlifeQuestType.Deer));
            }
        }

        WildlifeQuestManager.InitializeFriendFarmPets(pets);

        // None of these managers receive data from the visit reply; each call passes null, false
        // or zero arguments.
        TaskManager.SetNewTasks(null, false, false, false);

        WildlifeQuestManager.InitializeWildlifeQuest(null);

        StoryQuestManager.InitializeCallback(null);

        TradingManager.SetTruckDataCallback(null);

        TradingManager.SetQuestsCallback(null);

        TavernManager.InitializeCustomers(null, 0, 0);

        TavernManager.InitializeProductions(null);

        // Find returns null when no shop entry has BuildingID 262, and then no pony customer is
        // instantiated.
        var poniesWeddingHall = ShopManager.ShopEntries.Find(obj => obj.BuildingID == 262);

        if (!(poniesWeddingHall is null))
        {
            PonyManager.InstantiatePonyCustomer(null, false);
        }

        // The remaining pin count is read without a key check and is set only after all farm data
        // has been handed over.
        VisitFriendManager.PinsRemaining = jsonObject.GetInt("remaining_pins").Value;
    }

    public static void ClickVisitedFriendPinCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // Item changes and the new heart total are optional, but remaining_pins is read
        // unconditionally, and ClickAnimalCallback runs only after the pin count has been updated.
        if (jsonObject.ContainsKey("itemChanges"))
        {
            AddItems(jsonObject.GetArray("itemChanges"));
        }

        if (jsonObject.ContainsKey("newAmount"))
        {
            var newAmount = jsonObject.GetInt("newAmount");

            FriendRewardManager.SetFriendHearts(newAmount.Value);
        }

        UpdateRepeatingData(jsonObject);

        VisitFriendManager.PinsRemaining = jsonObject.GetInt("remaining_pins").Value;

        VisitFriendManager.ClickAnimalCallback();
    }

    public static void GetFriendRewardDataCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        var rewardsArray = jsonObject.GetArray("friendRewards");

        // Only the first friendRewards entry is used; with a null or empty array no
        // FriendRewardManager call is made.
        if (!(rewardsArray is null) && rewardsArray.Count > 0)
        {
            var rewardJsonObject = (JsonObject)rewardsArray[0];

            var rewardList = rewardJsonObject.GetArray("rewards");

            var friendRewards = GetFriendRewards(rewardList);

            FriendRewardManager.InitializeCallback(rewardJsonObject.GetInt("amount").Value, friendRewards);
        }
    }

    public static void TurnFriendRewardCardCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // An openFail reply only shows the diamond-cost popup and skips UpdateRepeatingData; any
        // other reply, including one without a response key, turns the card given by rewardID.
        if (jsonObject.ContainsKey("response") && jsonObject.GetString("response") == "openFail")
        {
            FriendRewardManager.ShowOpenForDiamondsPopup(jsonObject.GetInt("cost").Value);
        }
        else
        {
            FriendRewardManager.TurnCardCallback(jsonObject.GetInt("rewardID").Value);

            UpdateRepeatingData(jsonObject);
        }
    }

    public static void AcceptFriendRewardsCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("itemChanges"))
        {
            AddItems(jsonObject.GetArray("itemChanges"));
        }

        // Hearts are reset to zero only when the reply has no warning; items, repeating data and
        // the special offers display are updated either way.
        if (!jsonObject.ContainsKey("warning"))
        {
            FriendRewardManager.SetFriendHearts(0);
        }

        UpdateRepeatingData(jsonObject);

        GameManager.UpdateSpecialOffersDisplay();
    }

    public static void GetFriendVisitLogCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        var listObject = jsonObject.GetObject("list");

        var visitStatus = new List<RelationsManager.VisitStatusPerDate>();

        // Each key of list is a date string holding the flags user and friend. Both true gives
        // CompletedVisit, user alone PlayerVisitedFriend, friend alone FriendVisitedPlayer and
        // neither NoVisit; entries follow the order in which the keys enumerate.
        foreach (var key in listObject.Keys)
        {
            var jsonObjectPerDate = listObject.GetObject(key.ToString());

            var visitStatusPerDate = new RelationsManager.VisitStatusPerDate
            {
                Date = key.ToString()
            };

            if (jsonObjectPerDate.GetBool("user").Value)
            {
                visitStatusPerDate.Visit = jsonObjectPerDate.GetBool("friend").Value ? RelationsManager.VisitStatus.CompletedVisit : RelationsManager.VisitStatus.PlayerVisitedFriend;
            }
            else
            {
                visitStatusPerDate.Visit = jsonObjectPerDate.GetBool("friend").Value ? RelationsManager.VisitStatus.FriendVisitedPlayer : RelationsManager.VisitStatus.NoVisit;
            }

            visitStatus.Add(visitStatusPerDate);
        }
        RelationsManager.InitializeFriendInfoWindowCallback(visitStatus);
    }

    public static void GetPossibleFriendPresentsCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        var possibleGifts = jsonObject.GetArray("possibleGifts");

        var presents = new List<VisitFriendManager.FriendFarmPresent>();

        foreach (JsonObject presentJsonObject in possibleGifts)
        {
            // Each possible gift carries its reward type as text with a type id and amount, plus a
            // money price from price_money and a diamond price from price_coins.
            var present = new VisitFriendManager.FriendFarmPresent()
            {
                ID = presentJsonObject.GetInt("id").Value,
                RewardType = presentJsonObject.GetString("type"),
                RewardID = presentJsonObject.GetInt("type_id").Value,
                RewardAmount = presentJsonObject.GetInt("amount").Value,
                CostMoney = presentJsonObject.GetInt("price_money").Value,
                CostDiamonds = presentJsonObject.GetInt("price_coins").Value
            };

            presents.Add(present);
        }

        // priceMulti arrives as a double and is narrowed to float for the manager.
        VisitFriendManager.GetPossibleFriendPresentsCallback(presents, (float)jsonObject.GetDouble("priceMulti").Value);
    }

    public static void GiveFriendPresentCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // Without heartsGained nothing is done, not even UpdateRepeatingData.
        if (jsonObject.ContainsKey("heartsGained"))
        {
            VisitFriendManager.GiveFriendPresentCallback(jsonObject.GetInt("uniqueID").Value, jsonObject.GetInt("heartsGained").Value);

            UpdateRepeatingData(jsonObject);
        }
    }

    public static void SendMessageCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // The send counts as failed only when warning equals that exact text; any other warning,
        // or none, reports success.
        MessageManager.SendMessageCallback(!(jsonObject.ContainsKey("warning") && jsonObject.GetString("warning") == "you are blocked :P"));
    }

    public static void SendMultiMessageCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // Reports success whatever the reply holds.
        MessageManager.SendMessageCallback(true);
    }

    public static void LoadMessageCallback(IJsonResult response)
    {
        // The single message sits under the message key; IsInbox is true when the recipient equals
        // the current player's name.
        var jsonObject = response.ToObject().GetObject("message");

        var message = new MessageManager.Message()
        {
            ID = jsonObject.GetInt("id").Value,
            PlayerID = jsonObject.GetInt("sender_id").Value,
            IsInbox = jsonObject.GetString("recipient") == GameManager.Player.Name,
            Subject = jsonObject.GetString("subject"),
            Text = jsonObject.GetString("body"),
            Timestamp = jsonObject.GetInt("timestamp").Value
        };

        // PlayerName shows the other side of the mail: the sender for received messages, the
        // recipient for sent ones.
        message.PlayerName = message.IsInbox ? jsonObject.GetString("sender") : jsonObject.GetString("recipient");

        MessageManager.ShowMessageCallback(message);
    }

    public static void LoadInboxCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        var messages = new List<MessageManager.Message>();
        // A reply without inbox yields an empty list, but messageAmount and pageSize are still
        // read and passed on for paging.
        if (jsonObject.ContainsKey("inbox"))
        {
            var inboxArray = jsonObject.GetArray("inbox");
            foreach (JsonObject inboxMessage in inboxArray)
            {
                var message = new MessageManager.Message
                {
                    ID = inboxMessage.GetInt("id").Value,
                    PlayerID = inboxMessage.GetInt("sender_id").Value,
                    PlayerName = inboxMessage.GetString("sender_name"),
                    IsInbox = true,
                    IsNew = inboxMessage.GetString("new") == "1",
                    Timestamp = inboxMessage.GetInt("timestamp").Value,
                    Subject = inboxMessage.GetString("subject"),
                    Text = inboxMessage.GetString("body")
                };

                messages.Add(message);
            }
        }
        MessageManager.InitializeCallback(messages, jsonObject.GetInt("messageAmount").Value, jsonObject.GetInt("pageSize").Value);
    }

    public static void LoadOutboxCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        var messages = new List<MessageManager.Message>();
        if (jsonObject.ContainsKey("outbox"))
        {
            var inboxArray = jsonObject.GetArray("outbox");
            foreach (JsonObject outboxMessage in inboxArray)
            {
                // Outbox rows name the other party through user_id and user_name and carry no
                // body, so Text keeps its default.
                var message = new MessageManager.Message
                {
                    ID = outboxMessage.GetInt("id").Value,
                    PlayerID = outboxMessage.GetInt("user_id").Value,
                    PlayerName = outboxMessage.GetString("user_name"),
                    IsInbox = false,
                    IsNew = outboxMessage.GetString("new") == "1",
                    Timestamp = outboxMessage.GetInt("timestamp").Value,
                    Subject = outboxMessage.GetString("subject")
                };

                messages.Add(message);
            }
        }
        MessageManager.InitializeCallback(messages, jsonObject.GetInt("messageAmount").Value, jsonObject.GetInt("pageSize").Value);
    }

    public static void LoadAllMessagesCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();
        var messages = new List<MessageManager.Message>();
        // Inbox rows come first and outbox rows follow in one list, built the same way as in the
        // two callbacks above.
        if (jsonObject.ContainsKey("inbox"))
        {
            var inboxArray = jsonObject.GetArray("inbox");
            foreach (JsonObject inboxMessage in inboxArray)
            {
                var message = new MessageManager.Message
                {
                    ID = inboxMessage.GetInt("id").Value,
                    PlayerID = inboxMessage.GetInt("sender_id").Value,
                    PlayerName = inboxMessage.GetString("sender_name"),
                    IsInbox = true,
                    IsNew = inboxMessage.GetString("new") == "1",
                    Timestamp = inboxMessage.GetInt("timestamp").Value,
                    Subject = inboxMessage.GetString("subject"),
                    Text = inboxMessage.GetString("body")
                };

                messages.Add(message);
            }
        }

        if (jsonObject.ContainsKey("outbox"))
        {
            var outboxArray = jsonObject.GetArray("outbox");
            foreach (JsonObject outboxMessage in outboxArray)
            {
                var message = new MessageManager.Message
                {
                    ID = outboxMessage.GetInt("id").Value,
                    PlayerID = outboxMessage.GetInt("user_id").Value,
                    PlayerName = outboxMessage.GetString("user_name"),
                    IsInbox = false,
                    IsNew = outboxMessage.GetString("new") == "1",
                    Timestamp = outboxMessage.GetInt("timestamp").Value,
                    Subject = outboxMessage.GetString("subject")
                };

                messages.Add(message);
            }
        }

        // The totals passed here are fixed at 1 and 1 instead of being read from the reply.
        MessageManager.InitializeCallback(messages, 1, 1);
    }

    public static void DeleteMultipleMessagesCallback(IJsonResult response)
    {
        MessageManager.DeleteMessageCallback();
        // Both delete callbacks reread the same reply as an inbox page, so a delete reply must
        // hold messageAmount and pageSize just as LoadInboxCallback expects.
        LoadInboxCallback(response);
    }

    public static void DeleteMessageCallback(IJsonResult response)
    {
        MessageManager.DeleteMessageCallback();
        LoadInboxCallback(response);
    }

    public static void SwitchToNightCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // SetNightStatus reads the reply before UpdateRepeatingData gets it.
        SetNightStatus(jsonObject);

        UpdateRepeatingData(jsonObject);
    }

    public static void GetSwitchToNightPriceCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // Without skipNightCooldownPrice the price is not initialized at all.
        if (jsonObject.ContainsKey("skipNightCooldownPrice"))
        {
            NightTimeManager.InitializeSwitchToNightPrice(jsonObject.GetInt("skipNightCooldownPrice").Value);
        }
    }

    public static void EndNightCallback(IJsonResult response)
    {
        // The reply is not read; ending the night triggers a new user status request with false.
        NetworkRequests.GetUserStatusUpdate(false);
    }

    public static void GetPetStatusCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        var pets = new List<WildlifeQuestManager.Pet>();

        // Pets are gathered here as dogs, cats, deers, then unicornList read as Pig;
        // InitializePets gets the whole list before UpdateRepeatingData runs.
        if (jsonObject.ContainsKey("dogs"))
        {
            var dogs = jsonObject.GetArray("dogs");

            foreach (JsonObject dogJsonObject in dogs)
            {
                pets.Add(ReturnPet(dogJsonObject, WildlifeQuestManager.WildlifeQuestType.Dog));
            }
        }
        if (jsonObject.ContainsKey("cats"))
        {
            var cats = jsonObject.GetArray("cats");

            foreach (JsonObject catJsonObject in cats)
            {
                pets.Add(ReturnPet(catJsonObject, WildlifeQuestManager.WildlifeQuestType.Cat));
            }
        }
        if (jsonObject.ContainsKey("deers"))
        {
            var deers = jsonObject.GetArray("deers");

            foreach (JsonObject deerJsonObject in deers)
            {
                pets.Add(ReturnPet(deerJsonObject, WildlifeQuestManager.WildlifeQuestType.Deer));
            }
        }
        if (jsonObject.ContainsKey("unicornList"))
        {
            var unicorns = jsonObject.GetArray("unicornList");

            foreach (JsonObject unicornJsonObject in unicorns)
            {
                pets.Add(ReturnPet(unicornJsonObject, WildlifeQuestManager.WildlifeQuestType.Pig));
            }
        }

        WildlifeQuestManager.InitializePets(pets);

        UpdateRepeatingData(jsonObject);
    }

    public static void WakeUpPetCatCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // Only the single pet returned under cat is updated; a reply without it changes nothing.
        if (jsonObject.ContainsKey("cat"))
        {
            var catJsonObject = jsonObject.GetObject("cat");

            WildlifeQuestManager.UpdatePet(ReturnPet(catJsonObject, WildlifeQuestManager.WildlifeQuestType.Cat));
        }
    }

    public static void WakeUpPetDogCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("dog"))
        {
            var dogJsonObject = jsonObject.GetObject("dog");

            WildlifeQuestManager.UpdatePet(ReturnPet(dogJsonObject, WildlifeQuestManager.WildlifeQuestType.Dog));
        }
    }

    public static void WakeUpPetPigCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("unicorn"))
        {
            var pigJsonObject = jsonObject.GetObject("unicorn");

            WildlifeQuestManager.UpdatePet(ReturnPet(pigJsonObject, WildlifeQuestManager.WildlifeQuestType.Pig));
        }

        // Unlike the cat and dog wake-ups, the pig wake-up also applies itemChanges.
        if (jsonObject.ContainsKey("itemChanges"))
        {
            AddItems(jsonObject.GetArray("itemChanges"));
        }
    }

    public static void RenamePetCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // petType "cat" maps to Cat and any other value maps to Dog; pigs are renamed through
        // RenamePetPigCallback instead.
        WildlifeQuestManager.RenamePetCallback(jsonObject.GetString("petType") == "cat" ? WildlifeQuestManager.WildlifeQuestType.Cat : WildlifeQuestManager.WildlifeQuestType.Dog, jsonObject.GetInt("petID").Value, jsonObject.GetString("newName"));

        UpdateRepeatingData(jsonObject);
    }

    public static void RenamePetPigCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("unicorn"))
        {
            var pigJsonObject = jsonObject.GetObject("unicorn");

            WildlifeQuestManager.RenamePetCallback(WildlifeQuestManager.WildlifeQuestType.Pig, pigJsonObject.GetInt("id").Value, pigJsonObject.GetString("name"));
        }

        UpdateRepeatingData(jsonObject);
    }

    public static void StartPetWildlifeQuestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("wildlifeQuest"))
        {
            var questJsonObject = jsonObject.GetObject("wildlifeQuest");

            // rewardType "money" gives true and any other reward type gives false.
            WildlifeQuestManager.StartWildlifeQuestCallback(questJsonObject.GetString("rewardType") == "money", questJsonObject.GetInt("reward").Value, questJsonObject.GetInt("type").Value, questJsonObject.GetInt("price").Value);
        }
    }

    public static void FinishCatWildlifeQuestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("newKitty"))
        {
            var questJsonObject = jsonObject.GetObject("newKitty");

            WildlifeQuestManager.UpdatePet(ReturnPet(questJsonObject, WildlifeQuestManager.WildlifeQuestType.Cat));
        }

        UpdateRepeatingData(jsonObject);

        // The finish callbacks reuse their reply to refresh the quest state, so it must also hold
        // what GetWildlifeQuestCallback reads.
        GetWildlifeQuestCallback(response);
    }

    public static void FinishDogWildlifeQuestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("newDog"))
        {
            var questJsonObject = jsonObject.GetObject("newDog");

            WildlifeQuestManager.UpdatePet(ReturnPet(questJsonObject, WildlifeQuestManager.WildlifeQuestType.Dog));
        }

        UpdateRepeatingData(jsonObject);

        GetWildlifeQuestCallback(response);
    }

    public static void FinishPigWildlifeQuestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("unicorn"))
        {
            var questJsonObject = jsonObject.GetObject("unicorn");

            WildlifeQuestManager.UpdatePet(ReturnPet(questJsonObject, WildlifeQuestManager.WildlifeQuestType.Pig));
        }

        UpdateRepeatingData(jsonObject);

        GetWildlifeQuestCallback(response);
    }

    public static void StartDeerWildlifeQuestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (jsonObject.ContainsKey("wildlifeQuest"))
        {
            var questJsonObject = jsonObject.GetObject("wildlifeQuest");

            var questList = questJsonObject.GetArray("items");

            // When wildlifeQuest is present, its item list and next_feeding, next_feeding_fail,
            // feed_amounts and points are all read without key checks.
            WildlifeQuestManager.StartWildlifeQuestCallback(ReturnItemList(questList), questJsonObject.GetInt("next_feeding").Value, questJsonObject.GetInt("next_feeding_fail").Value, questJsonObject.GetInt("feed_amounts").Value, questJsonObject.GetInt("points").Value);
        }
    }

    public static void FinishDeerWildlifeQuestCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // points is read without a key check and passed before the repeating data update and the
        // quest refresh.
        WildlifeQuestManager.FinishQuestCallback(jsonObject.GetInt("points").Value);

        UpdateRepeatingData(jsonObject);

        GetWildlifeQuestCallback(response);
    }

    public static void AbortDeerWildlifeQuestCallback(IJsonResult response)
    {
        // Aborting only refreshes the quest state from the reply.
        GetWildlifeQuestCallback(response);
    }

    public static void FeedDeerCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // A missing key means feed items are lacking: the premium production popup gets that list,
        // zeros for the other two costs and coinsCost, and no feeding state is updated. Otherwise
        // items are applied and the reply is reread as a started deer quest; UpdateRepeatingData
        // runs on both paths.
        if (jsonObject.ContainsKey("missing"))
        {
            ProductionManager.GetProduceWithPremiumCostCallback(jsonObject.ContainsKey("missing") ? ReturnItemList(jsonObject.GetArray("missing")) : null, 0, 0, jsonObject.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.Feed);
        }
        else
        {
            if (jsonObject.ContainsKey("itemChanges"))
            {
                AddItems(jsonObject.GetArray("itemChanges"));
            }

            StartDeerWildlifeQuestCallback(response);
        }

        UpdateRepeatingData(jsonObject);
    }

    public static void LoadDailyLoginBonusCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        if (!jsonObject.ContainsKey("priceList"))
        {
            // We do not want to show the daily login bonus, when the list of possible rewards is missing.
            // Otherwise player is able to tap on the calendar, which contains missing values and is greyed out as it is simply a placeholder.
            return;
        }

        var rewardsArray = jsonObject.GetArray("priceList");

        var prizes = new List<DailyLoginBonusManager.Prize>();

        foreach (JsonObject rewardJsonObject in rewardsArray)
        {
            var prize = new DailyLoginBonusManager.Prize();

            prize.Amount = rewardJsonObject.GetInt("amount").Value;
            prize.IsFinalReward = rewardJsonObject.GetBool("isPrize").Value;

            // money maps to RewardID 0, coin to -1 and item to its itemId; any other type leaves
            // RewardID as the new Prize set it.
            switch (rewardJsonObject.GetString("type"))
            {
                case "money":
                    prize.RewardID = 0;
                    break;
                case "coin":
                    prize.RewardID = -1;
                    break;
                case "item":
                    prize.RewardID = rewardJsonObject.GetInt("itemId").Value;
                    break;
            }

            prizes.Add(prize);
        }

        var multipliers = new List<DailyLoginBonusManager.Multiplier>();

        if (jsonObject.ContainsKey("possibleBaseFactors"))
        {
            var multipliersArray = jsonObject.GetArray("possibleBaseFactors");

            for (int i = 0; i < multipliersArray.Count; i++)
            {
                var multiplier = new DailyLoginBonusManager.Multiplier()
                {
                    Value = multipliersArray[i].ToString().Insert(1, "."),
                    IsFinalReward = multipliersArray[i].ToString() == jsonObject.GetString("prizeBasicFactor")
                };
                multipliers.Add(multiplier);
            }
        }

        // daysTillCoin is read without a key check, even when possibleBaseFactors is absent and
        // multipliers stays empty.
        DailyLoginBonusManager.InitializeCallback(prizes, multipliers, jsonObject.GetInt("daysTillCoin").Value);
    }

    public static void ClaimDailyLoginBonusCallback(IJsonResult response)
    {
        var jsonObject = response.ToObject();

        // Here repeating data is applied before the item changes, and the manager is told of the
        // claim only after both.
        UpdateRepeatingData(jsonObject);

        if (jsonObject.ContainsKey("itemChanges"))
        {
            AddItems(jsonObject.GetArray("itemChanges"));
        }

        DailyLoginBonusManager.GetRewardCallback();
    }
}
