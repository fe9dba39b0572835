/*
 * Turns server JSON responses for pony tours, customers, trucks, tasks, story quests, obstacles,
 * ruins and player relations into client objects, and hands them to the matching manager or GUI
 * element. Each handler takes an IJsonResult and converts it with ToObject. It then reads keys
 * either unconditionally or behind ContainsKey checks, and forwards typed values. Many handlers
 * end with UpdateRepeatingData(…, false). Several pass the same response on to a sibling handler
 * such as GetTrucksCallback, GetPonyBoardConfigCallback or the wholesale and periodic customer
 * callbacks. Positive server timers are raised by one second before they are stored, while zero or
 * negative timers pass through unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class NetworkCallbacks
{
    //called by: NetworkRequests.GetPonyFarmOverview
    public static void GetPonyFarmOverviewCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Without a ponyList key the handler does nothing, so the ponies already held by
        // ProductionManager stay as they are.
        if (jResult.ContainsKey("ponyList"))
        {
            // The ponies are collected here and handed over as a whole after the loop, so the
            // manager gets the full list in one SetPonys call rather than pony by pony.
            List<ProductionManager.Pony> ponys = new List<ProductionManager.Pony>();
            JsonArray ponyList = jResult.GetArray("ponyList");
            foreach(JsonObject pony in ponyList)
            {
                ProductionManager.Pony newPony = new ProductionManager.Pony();
                // Every key in this block is read with .Value and no ContainsKey guard, except
                // feedDuration, so each pony entry is expected to carry all of them.
                newPony.ID = pony.GetInt("uniqueId").Value;
                newPony.PonyID = pony.GetInt("ponyId").Value;
                newPony.TourLevel = pony.GetInt("max_tour_level").Value;
                newPony.BuildingID = pony.GetInt("buildingId").Value;
                newPony.SlotID = pony.GetInt("slotId").Value;
                newPony.Name = pony.GetString("name");
                newPony.Skin = pony.GetInt("skin").Value;
                // The two timer reads below share one rule. A return of 45 gives a TransitDuration
                // of 46 and a feedEnd of 120 gives a FeedEnd of 121. A value of 0 or below is
                // stored unchanged, so an idle pony keeps 0 rather than gaining a one-second
                // timer.
                newPony.Energy = pony.GetInt("energy").Value;
                //add one sec for accuracy on client
                newPony.TransitDuration = (pony.GetInt("return").Value <= 0) ? pony.GetInt("return").Value : (pony.GetInt("return").Value + 1);                
                newPony.RecipeID = pony.GetInt("recipe").Value;
                //add one sec for accuracy on client
                newPony.FeedEnd = ((pony.GetInt("feedEnd").Value > 0) ? pony.GetInt("feedEnd").Value + 1 : pony.GetInt("feedEnd").Value);
                // feedDuration is optional; when it is missing, FeedDuration keeps whatever value
                // a new Pony starts with.
                if (pony.ContainsKey("feedDuration"))
                    newPony.FeedDuration = pony.GetInt("feedDuration").Value;
                newPony.CustomerID = pony.GetInt("customer").Value;

                ponys.Add(newPony);
            }
            // An empty ponyList array still reaches SetPonys, as an empty list.
            ProductionManager.SetPonys(ponys);
        }
    }

    //called by: NetworkRequests.GetPonyCustomers
    public static void GetPonyCustomersCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        if (jResult.ContainsKey("customerList"))
        {
            JsonArray customerList = jResult.GetArray("customerList");
            // Defaults to false when the response omits firstTime, so the manager sees a
            // first-time load only on an explicit true.
            bool firstTime = false;
            if (jResult.ContainsKey("firstTime"))
            {
                firstTime = jResult.GetBool("firstTime").Value;
            }
            // The raw JSON array is passed on as it is; the customers are parsed inside
            // PonyManager, not here.
            PonyManager.SetQuestsCallback(customerList, firstTime);
        }
    }

    //called by: NetworkRequests.SkipPonyTravelTime
    public static void SkipPonyTravelTimeCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Balances are refreshed only when the response carries money.
        if (jResult.ContainsKey("money")) UpdateRepeatingData(jResult, false);
        // A customer key only triggers a fresh GetPonyCustomers request; the customer data in this
        // response is not parsed here.
        if (jResult.ContainsKey("customer")) NetworkRequests.GetPonyCustomers();
        if (jResult.ContainsKey("pony"))
        {
            JsonObject pony = jResult.GetObject("pony");
            // Uses the same field mapping and one-second timer rule as the overview parse, but
            // without Name, so this Pony object gets no name.
            ProductionManager.Pony newPony = new ProductionManager.Pony();
            newPony.ID = pony.GetInt("uniqueId").Value;
            newPony.PonyID = pony.GetInt("ponyId").Value;
            newPony.SlotID = pony.GetInt("slotId").Value;
            newPony.Skin = pony.GetInt("skin").Value;
            newPony.Energy = pony.GetInt("energy").Value;
            //add one sec for accuracy on client
            newPony.TransitDuration = (pony.GetInt("return").Value <= 0) ? pony.GetInt("return").Value : (pony.GetInt("return").Value + 1);                
            newPony.RecipeID = pony.GetInt("recipe").Value;
            //add one sec for accuracy on client
            newPony.FeedEnd = ((pony.GetInt("feedEnd").Value > 0) ? pony.GetInt("feedEnd").Value + 1 : pony.GetInt("feedEnd").Value);
            if (pony.ContainsKey("feedDuration"))
                newPony.FeedDuration = pony.GetInt("feedDuration").Value;
            newPony.BuildingID = pony.GetInt("buildingId").Value;
            newPony.CustomerID = pony.GetInt("customer").Value;
            newPony.TourLevel = pony.GetInt("max_tour_level").Value;
            PonyManager.SetPonyDataCallback(newPony);

            // Popups are closed only after the updated pony has been stored, and only when the
            // response contained a pony.
            GameManager.ForceCloseAllPopups();
        }
    }

    //called by: NetworkRequests.GetPonySlotUpgradeCost, NetworkRequests.AddPonyBoardSlot
    public static void GetPonyBoardConfigCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Each of the three keys is optional and independent. A missing key leaves that
        // PonyManager value as it was, which lets responses from different requests share this
        // handler.
        if (jResult.ContainsKey("nextSlotUpgrade"))
        {
            PonyManager.NextSlotCost = jResult.GetInt("nextSlotUpgrade").Value;
        }
        if (jResult.ContainsKey("ponyBoardSlots"))
        {
            PonyManager.SlotAmount = jResult.GetInt("ponyBoardSlots").Value;
        }
        if (jResult.ContainsKey("currentPonyPoints"))
        {
            PonyManager.WeeklyPoints = jResult.GetInt("currentPonyPoints").Value;
        }
    }

    //called by: NetworkRequests.SkipPonyTravelCost
    public static void SkipPonyTravelCostCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Without shortenRidePrice no window is initialised.
        if (jResult.ContainsKey("shortenRidePrice"))
        {
            int diff = jResult.GetInt("shortenRidePrice").Value;
            // The GUI element is looked up by type and cast to GUIPonyAccelerate, then initialised
            // with the price alone.
            GUIPonyAccelerate accelerateWindow = (GUIPonyAccelerate)GameManager.GetGUIElement(typeof(GUIPonyAccelerate));
            accelerateWindow.Initialize(diff);
        }
    }

    // called by: ExtensionManager.GetExtensionPrice
    public static void GetExtensionPriceCallback(IJsonResult response)
    {
        // The price data sits under a nested next object. Money, the item list converted by
        // ReturnItemList, and coins are read from it and passed in that order.
        JsonObject result = response.ToObject().GetObject("next");
        ExtensionManager.InitializeExtensionMenu(result.GetInt("money").Value, ReturnItemList(result.GetArray("items")), result.GetInt("coins").Value);
    }

    // called by: ExtensionManager.BuyExtension
    public static void BuyExtensionCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        // The response tag is compared with enum member names via nameof. Renaming a member of
        // GarrozaResponses changes the expected string. A tag that matches neither branch is
        // ignored.
        if (result.GetString("response") == nameof(GarrozaResponses.buyExtension))
        {
            // On success the area is unlocked by its ID first. Item changes are applied next, then
            // each delivered structure is initialised, and the shared balances are refreshed last.
            ExtensionManager.NewArea(result.GetInt("extensionID").Value);

            if (result.ContainsKey("itemChanges"))
                AddItems(result.GetArray("itemChanges"));

            // structures is read without a ContainsKey check, so a success response is expected to
            // carry this array, even if it is empty.
            foreach (JsonObject building in result.GetArray("structures"))
            {
                BuildingManager.InitializeBuilding(ReturnBuildingData(building), null);
            }

            UpdateRepeatingData(result, false);
        }
        else if (result.GetString("response") == nameof(GarrozaResponses.extensionFail))
        {
            // On failure, missing describes what the player lacks. Its items become null when
            // absent, while its money is read unconditionally.
            JsonObject failObject = result.GetObject("missing");
            var items = failObject.ContainsKey("items") ? ReturnItemList(failObject.GetArray("items")) : null;
			var money = failObject.GetInt("money");

            // Opens the premium-production offer with the extension ID as the target, the coin
            // cost and PremiumProductionType.Extension.
            ProductionManager.GetProduceWithPremiumCostCallback(items, money.Value, result.GetInt("extensionID").Value, result.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.Extension);
        }
    }
	#region customer


    //called by: NetworkRequests.ServeCustomer
    public static void ServeCustomerCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Steps run in this order: item changes, then the same raw response through
        // GetTrucksCallback, then quests, and UpdateRepeatingData last.
        if (jResult.ContainsKey("itemChanges"))
        {
            AddItems(jResult.GetArray("itemChanges"));
        }
        //call the retrieved money again
        GetTrucksCallback(response);
        // quests is optional; when it is present, the quest array is handed to SetQuests.
        if (jResult.ContainsKey("quests"))
        SetQuests(jResult.GetArray("quests"));
        UpdateRepeatingData(jResult, false);
    }

    //called by: NetworkRequests.DismissCustomer
    public static void DismissCustomerCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // The dismiss, skip-cooldown and slot-purchase handlers share one pattern: quests are
        // refreshed only if they were sent, and the repeating data is always refreshed.
        if (jResult.ContainsKey("quests")) SetQuests(jResult.GetArray("quests"));
        UpdateRepeatingData(jResult, false);
    }

    //called by: NetworkRequests.SkipCustomerCooldown
    public static void SkipCustomerCooldownCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        if (jResult.ContainsKey("quests")) SetQuests(jResult.GetArray("quests"));
        UpdateRepeatingData(jResult, false);
    }

    public static void BuyCustomerSlotCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        // nextSlotPrice goes to TradingManager only when present; quests and repeating data then
        // follow as in the other customer handlers.
        if (json.ContainsKey("nextSlotPrice"))
        {
            TradingManager.SetSlotCostCallback(json.GetInt("nextSlotPrice").Value);
        }
        if (json.ContainsKey("quests")) SetQuests(json.GetArray("quests"));
        UpdateRepeatingData(json, false);
    }
    #endregion
    #region truck associated
    //called by: NetworkRequests.RentTruck
    public static void RentTruckCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // The whole response goes to GetTrucksCallback to rebuild truck state, and
        // UpdateRepeatingData then reads balances from the same parsed object.
        GetTrucksCallback(response);
        UpdateRepeatingData(jResult, false);
    }

    //called by: SendMoney
    public static void GetTruckMoneyCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Has the same body as RentTruckCallback; both the truck state and the balances come from
        // the money-collection response.
        GetTrucksCallback(response);
        UpdateRepeatingData(jResult, false);
    }

    //called by: SkipTruckTravelTime
    public static void SkipTruckTravelTimeCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Follows the same two steps as the other truck handlers, applied to the skip response.
        GetTrucksCallback(response);
        UpdateRepeatingData(jResult, false);
    }
    #endregion

    #region Wholesale Customer

    //called by: NetworkRequests.ServeWholesaleCustomer
    public static void ServeWholesaleCustomerCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        if (jResult.ContainsKey("itemChanges"))
        {
            AddItems(jResult.GetArray("itemChanges"));
        }
        // The manager is notified before GetWholesaleCustomerCallback re-reads the customer state
        // from the same response, and balances are updated last.
        WholesaleCustomerManager.ServeCustomerCallback();
        GetWholesaleCustomerCallback(response);
        UpdateRepeatingData(jResult, false);
    }

    //called by:NetworkRequests.DismissWholesaleCustomer
    public static void DismissWholesaleCustomerCallback(IJsonResult response)
    {
        // Unlike serving or skipping, dismissing does not call UpdateRepeatingData, so balances
        // are left as they are.
        WholesaleCustomerManager.DismissCustomerCallback();
        GetWholesaleCustomerCallback(response);
    }

    //calld by : NetworkRequests.GetSkipWholesaleCustomerCooldownPrice
    public static void GetSkipWholesaleCustomerCooldownPriceCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
        // skipPrice is read unconditionally and opens the skip window with that price.
        WholesaleCustomerManager.OpenSkipCustomerCooldownWindowCallback(json.GetInt("skipPrice").Value);
    }

    //called by:NetworkRequests.SkipWholesaleCustomerCooldown    
    public static void SkipWholesaleCustomerCooldownCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
        // The manager is told about the skip first, then the customer state is re-read from this
        // response, then the balances.
        WholesaleCustomerManager.SkipCustomerCooldownCallback();
        GetWholesaleCustomerCallback(response);
        UpdateRepeatingData(json, false);
    }
    #endregion

    #region Periodic Customer

    //called by: NetworkRequests.ServePeriodicCustomer
    public static void ServePeriodicCustomerCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        if (jResult.ContainsKey("itemChanges"))
        {
            AddItems(jResult.GetArray("itemChanges"));
        }
        // Mirrors the wholesale handlers step for step, with PeriodicCustomerManager and
        // GetPeriodicCustomerCallback in place of the wholesale ones.
        PeriodicCustomerManager.ServeCustomerCallback();
        GetPeriodicCustomerCallback(response);
        UpdateRepeatingData(jResult, false);
    }

    //called by:NetworkRequests.DismissPeriodicCustomer
    public static void DismissPeriodicCustomerCallback(IJsonResult response)
    {
        // There is no balance refresh on dismissal, the same as in the wholesale dismiss handler.
        PeriodicCustomerManager.DismissCustomerCallback();
        GetPeriodicCustomerCallback(response);
    }

    //calld by : NetworkRequests.GetSkipPeriodicCustomerCooldownPrice
    public static void GetSkipPeriodicCustomerCooldownPriceCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
        // skipPrice is required here, just as for wholesale customers.
        PeriodicCustomerManager.OpenSkipCustomerCooldownWindowCallback(json.GetInt("skipPrice").Value);
    }

    //called by:NetworkRequests.SkipPeriodicCustomerCooldown   
    public static void SkipPeriodicCustomerCooldownCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
        PeriodicCustomerManager.SkipCustomerCooldownCallback();
        GetPeriodicCustomerCallback(response);
        UpdateRepeatingData(json, false);
    }
    #endregion

    #region Ponytour associated
    //called by: NetworkRequests.DismissPonyCustomer
    public static void DismissPonyCustomerCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();

        if (jResult.ContainsKey("customerList"))
        {
            JsonArray customerList = jResult.GetArray("customerList");
            // Called without the firstTime argument that GetPonyCustomersCallback passes.
            PonyManager.SetQuestsCallback(customerList);
        }
    }

    //called by: NetworkRequests.AddPonyBoardSlot
    public static void AddPonyBoardSlotCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Issues a new GetPonyCustomers request, then applies the slot configuration from this
        // same response through GetPonyBoardConfigCallback, then refreshes balances.
        NetworkRequests.GetPonyCustomers();
        GetPonyBoardConfigCallback(response);
        UpdateRepeatingData(jResult, false);            
    }

    //called by: NetworkRequests.StartPonyRide
    public static void StartPonyRideCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();

        // The pony and customer parts are independent. Either, both or neither may be present, and
        // each is stored through its own PonyManager call.
        if (jResult.ContainsKey("pony"))
        {
            JsonObject pony = jResult.GetObject("pony");
            ProductionManager.Pony newPony = new ProductionManager.Pony();
            newPony.ID = pony.GetInt("uniqueId").Value;
            newPony.PonyID = pony.GetInt("ponyId").Value;
            newPony.SlotID = pony.GetInt("slotId").Value;
            newPony.Skin = pony.GetInt("skin").Value;
            newPony.Energy = pony.GetInt("energy").Value;
            //add one sec for accuracy on client
            newPony.TransitDuration = (pony.GetInt("return").Value <= 0) ? pony.GetInt("return").Value : (pony.GetInt("return").Value + 1);                
            newPony.RecipeID = pony.GetInt("recipe").Value;
            //add one sec for accuracy on client
            newPony.FeedEnd = ((pony.GetInt("feedEnd").Value > 0) ? pony.GetInt("feedEnd").Value + 1 : pony.GetInt("feedEnd").Value);
            if (pony.ContainsKey("feedDuration"))
                newPony.FeedDuration = pony.GetInt("feedDuration").Value;
            newPony.BuildingID = pony.GetInt("buildingId").Value;
            newPony.CustomerID = pony.GetInt("customer").Value;
            newPony.TourLevel = pony.GetInt("max_tour_level").Value;
            PonyManager.SetPonyDataCallback(newPony);
        }

        if (jResult.ContainsKey("customer"))
        {
            JsonObject customer = jResult.GetObject("customer");
            PonyManager.Customer newCustomer = new PonyManager.Customer();
            // Ponytour is given a fresh object before any of its fields are written below.
            newCustomer.Ponytour = new ProductionManager.Ponytour();
            newCustomer.ID = customer.GetInt("customerId").Value;
            newCustomer.Slot = customer.GetInt("slot").Value;
            newCustomer.OnTour = customer.GetBool("accepted").Value;
            // spawn becomes Cooldown under the same one-second rule, so 59 becomes 60 and 0 stays
            // 0.
            newCustomer.Cooldown = (customer.GetInt("spawn").Value <= 0) ? customer.GetInt("spawn").Value : (customer.GetInt("spawn").Value + 1);//add one sec for accuracy on client
            // skip is optional; without it, SkipCooldown is not set.
            if (customer.ContainsKey("skip"))
                newCustomer.SkipCooldown = customer.GetInt("skip").Value;

            newCustomer.Ponytour.ID = customer.GetInt("tour_id").Value;
            newCustomer.Ponytour.TourLevel = customer.GetInt("tour_level").Value;
            // Positive values gain one second, so a length of 600 gives a Duration of 601; 0 stays
            // 0.
            newCustomer.Ponytour.Duration = (customer.GetInt("length").Value > 0) ? customer.GetInt("length").Value + 1 : customer.GetInt("length").Value; //+ 1 for accuracy
            newCustomer.Ponytour.Money = customer.GetInt("money").Value;
            // Fatigue takes its value from the customer's energy key.
            newCustomer.Ponytour.Fatigue = customer.GetInt("energy").Value;
            newCustomer.Ponytour.Points = customer.GetInt("points").Value;
            // return follows the same rule as length; for example, 30 becomes 31.
            newCustomer.Ponytour.Return = (customer.GetInt("return").Value > 0) ? customer.GetInt("return").Value + 1 : customer.GetInt("return").Value; //+ 1 for accuracy
            PonyManager.SetCustomerCallback(newCustomer);
        }
    }

    //called by:NetworkRequests.CollectPonyCash
    public static void CollectPonyCashCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // All three parts are optional and applied in this order: balances, weekly points, then
        // the customer list.
        if (jResult.ContainsKey("money"))
            UpdateRepeatingData(jResult, false);
        if (jResult.ContainsKey("currentPonyPoints"))
            PonyManager.WeeklyPoints = jResult.GetInt("currentPonyPoints").Value;
        if (jResult.ContainsKey("customerList"))
        {
            JsonArray customerList = jResult.GetArray("customerList");
            PonyManager.SetQuestsCallback(customerList);
        }
    }

    //called by: NetworkRequests.GetPonySkipCooldownCost
    public static void GetPonySkipCooldownCostCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // slot and skipCustomerPrice are both required and go straight into the skip-cooldown
        // window's pony initialiser.
        GameManager.GetGUIElement<GUISkipCustomerCooldown>().InitializeSkipPony(jResult.GetInt("slot").Value, jResult.GetInt("skipCustomerPrice").Value);
    }

    //called by: NetworkRequests.PonySkipCooldown
    public static void PonySkipCooldownCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        if (jResult.ContainsKey("customer"))
        {
            // Parses the customer exactly as StartPonyRideCallback does, including the one-second
            // timer rule.
            JsonObject customer = jResult.GetObject("customer");
            PonyManager.Customer newCustomer = new PonyManager.Customer();
            newCustomer.Ponytour = new ProductionManager.Ponytour();
            newCustomer.ID = customer.GetInt("customerId").Value;
            newCustomer.Slot = customer.GetInt("slot").Value;
            newCustomer.OnTour = customer.GetBool("accepted").Value;
            newCustomer.Cooldown = (customer.GetInt("spawn").Value <= 0) ? customer.GetInt("spawn").Value : (customer.GetInt("spawn").Value + 1);//add one sec for accuracy on client
            if (customer.ContainsKey("skip"))
                newCustomer.SkipCooldown = customer.GetInt("skip").Value;

            newCustomer.Ponytour.ID = customer.GetInt("tour_id").Value;
            newCustomer.Ponytour.TourLevel = customer.GetInt("tour_level").Value;
            newCustomer.Ponytour.Duration = (customer.GetInt("length").Value > 0) ? customer.GetInt("length").Value + 1 : customer.GetInt("length").Value; //+ 1 for accuracy
            newCustomer.Ponytour.Money = customer.GetInt("money").Value;
            newCustomer.Ponytour.Fatigue = customer.GetInt("energy").Value;
            newCustomer.Ponytour.Points = customer.GetInt("points").Value;
            newCustomer.Ponytour.Return = (customer.GetInt("return").Value > 0) ? customer.GetInt("return").Value + 1 : customer.GetInt("return").Value; //+ 1 for accuracy
            PonyManager.SetCustomerCallback(newCustomer);
            // Runs after SetCustomerCallback has stored the customer, and receives that same
            // object.
            PonyManager.Instance.SkipCustomerCooldown(newCustomer);
        }        
    }
    #endregion


    #region TaskManager
    //called by: NetworkRequests.FinishTask
    public static void FinishTaskCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // Refreshing the task list is optional; item changes and balances follow whether or not it
        // happened.
        if (jResult.ContainsKey("tasks"))
        {
            TaskManager.FinishTaskCallback(GetTasks(jResult.GetArray("tasks")));
        }

        if (jResult.ContainsKey("itemChanges"))
            AddItems(jResult.GetArray("itemChanges"));
        UpdateRepeatingData(jResult, false);
    }

    //called by: NetworkRequests.GetTaskTimerCost
    public static void GetTaskTimerCostCallback(IJsonResult response)
    {
        JsonObject jResult = response.ToObject();
        // cost is required and opens the skip-cooldown menu with that price.
        TaskManager.InitializeSkipCooldownMenuCallback(jResult.GetInt("cost").Value);
    }


    //called by: NetworkRequests.SkipTaskTimer
    public static void SkipTaskTimerCallback(IJsonResult response)
    {
        // tasks is read without a guard here, unlike in FinishTaskCallback.
        TaskManager.SkipTaskCooldownCallback(GetTasks(response.ToObject().GetArray("tasks")));
        UpdateRepeatingData(response.ToObject(), false);
    }

    //called by:NetworkRequests.CancelTask
    public static void CancelTaskCallback(IJsonResult response)
    {
        // Cancelling only refreshes the task list; no items or balances are updated.
        TaskManager.CancelTaskCallback(GetTasks(response.ToObject().GetArray("tasks")));
    }
    #endregion
    #region storyquests

    public static void GetStoryQuestRewardCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        // Balances are updated before item changes here, the reverse of most handlers in this
        // class.
        UpdateRepeatingData(result, false);

        if (result.ContainsKey("itemChanges")) AddItems(result.GetArray("itemChanges"));

        // Requests a fresh story quest overview, then updates the story quest GUI element, and
        // finally reports the rewarded quest ID.
        NetworkRequests.GetStoryQuestOverview();

        GameManager.GetGUIElement<GUIStoryQuest>().UpdateElements();

        // storyQuestID is read without a guard.
        StoryQuestManager.GetRewardCallback(result.GetInt("storyQuestID").Value);
    }
    #endregion

    #region obstacles

    public static void DestroyObstacleCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        // The response tag picks the branch. It is compared with enum member names through nameof,
        // as in BuyExtensionCallback, and any other tag is ignored.
        if (result.GetString("response") == nameof(GarrozaResponses.destroyObstacle))
        {
            // The event is keyed by the obstacle's uniqueID, and its Duration is taken from end.
            ObstacleManager.ObstacleEvent eventData =
                new ObstacleManager.ObstacleEvent(result.GetInt("uniqueID").Value)
                {
                    Duration = result.GetInt("end").Value
                };
            ObstacleManager.AddEvent(eventData);
            if (result.ContainsKey("itemChanges"))
            {
                AddItems(result.GetArray("itemChanges"));
            }
            UpdateRepeatingData(result, false);
        }
        else if (result.GetString("response") == nameof(GarrozaResponses.destroyFail))
        {
            JsonObject failObject = result.GetObject("missing");
            var items = failObject.ContainsKey("items") ? ReturnItemList(failObject.GetArray("items")) : null;
            var money = failObject.GetInt("money");

            // uniqueID is the target to pay for, and PremiumProductionType.Obstacle tags the
            // request.
            ProductionManager.GetProduceWithPremiumCostCallback(items, money.Value, result.GetInt("uniqueID").Value, result.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.Obstacle);
        }
    }

    public static void FinishObstacleCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        // Balances are refreshed first, then the obstacle with that uniqueID is removed from the
        // display.
        UpdateRepeatingData(result, false);
        ObstacleManager.RemoveObstacleInDisplay(result.GetInt("uniqueID").Value);
    }

    public static void StartRuinRenovationCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();

        if (result.GetString("response") == nameof(GarrozaResponses.renovatingSuccess))
        {
            // On success the ID comes from ruinData.unique_id and the duration from finishtime.
            // The fail branch instead reads uniqueID from the top level, so the key spelling
            // differs between the two branches.
            JsonObject data = result.GetObject("ruinData");

            ObstacleManager.ObstacleEvent eventData =
                new ObstacleManager.ObstacleEvent(data.GetInt("unique_id").Value)
                {
                    Duration = data.GetInt("finishtime").Value
                };
            ObstacleManager.AddEvent(eventData);

            if (result.ContainsKey("itemChanges"))
            {
                AddItems(result.GetArray("itemChanges"));
            }
            UpdateRepeatingData(result, false);
        }
        else if (result.GetString("response") == nameof(GarrozaResponses.renovatingFail))
        {
            JsonObject failObject = result.GetObject("missing");
            var items = failObject.ContainsKey("items") ? ReturnItemList(failObject.GetArray("items")) : null;
            var money = failObject.GetInt("money");

            // Takes the same premium-offer path as obstacles, tagged PremiumProductionType.Ruin.
            ProductionManager.GetProduceWithPremiumCostCallback(items, money.Value, result.GetInt("uniqueID").Value, result.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.Ruin);
        }
    }

    public static void FinishRuinRenovationCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();

        // ruinChange is required. Its uniqueID is used three times: to switch the building to
        // newStructureID, to remove the ruin's event, and as the BuildingID of any upgrade data.
        JsonObject data = result.GetObject("ruinChange");
        BuildingManager.ChangeBuilding(data.GetInt("uniqueID").Value, data.GetInt("newStructureID").Value);

        ObstacleManager.RemoveEvent(data.GetInt("uniqueID").Value);

        // upgrade is optional; when it is present, its money and items are stored through
        // UpgradeManager.SetValues for the renovated building.
        if (result.ContainsKey("upgrade"))
        {
            JsonObject upgrade = result.GetObject("upgrade");
            UpgradeManager.Upgrade upgradeData = new UpgradeManager.Upgrade
            {
                BuildingID = data.GetInt("uniqueID").Value,
                Money = upgrade.GetInt("money").Value,
                Items = ReturnItemList(upgrade.GetArray("items"))
            };
            UpgradeManager.SetValues(upgradeData);
        }

        UpdateRepeatingData(result, false);
    }

    public static void GetInstantFinishCostForObstacleCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        // Passes false here and true in GetInstantFinishCostForRuinCallback; otherwise both open
        // the same window with the price.
        ObstacleManager.InitializeInstantFinishWindow(result.GetInt("price").Value, false);
    }

    public static void InstantFinishObstacleCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        // Sets that obstacle's event to a fixed Duration of 3 instead of a server value, then
        // refreshes balances.
        ObstacleManager.SetEventValue(new ObstacleManager.ObstacleEvent(result.GetInt("uniqueID").Value) {Duration = 3f});
        UpdateRepeatingData(result, false);
    }

    public static void GetInstantFinishCostForRuinCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        ObstacleManager.InitializeInstantFinishWindow(result.GetInt("price").Value, true);
    }
    #endregion

    #region relations

    public static void GetRelationListSilentCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();

        // All four lists start empty, so a missing key passes an empty list rather than null.
        List<RelationsManager.RelatedPlayer> invitedby = new List<RelationsManager.RelatedPlayer>();
        List<RelationsManager.RelatedPlayer> invited = new List<RelationsManager.RelatedPlayer>();
        List<RelationsManager.RelatedPlayer> blocked = new List<RelationsManager.RelatedPlayer>();
        List<RelationsManager.RelatedPlayer> friends = new List<RelationsManager.RelatedPlayer>();

        // Blocked, invited-by and own-invite entries map the same four fields; only friends also
        // get a visit status.
        if (result.ContainsKey("blocks"))
        {
            JsonArray blockList = result.GetArray("blocks");
            foreach (JsonObject player in blockList)
            {
                RelationsManager.RelatedPlayer blockedPlayer = new RelationsManager.RelatedPlayer
                {
                    ID = player.GetInt("userID").Value,
                    Name = player.GetString("userName"),
                    Avatar = player.GetInt("userAvatar").Value,
                    Level = player.GetInt("userLevel").Value
                };

                blocked.Add(blockedPlayer);
            }
        }

        if (result.ContainsKey("friends"))
        {
            JsonArray allerFreunde = result.GetArray("friends");
            foreach (JsonObject freund in allerFreunde)
            {
                // visitStatus is cast straight to RelationsManager.VisitStatus with no range
                // check, so the server's integers must match that enum's values.
                RelationsManager.RelatedPlayer friend = new RelationsManager.RelatedPlayer
                {
                    ID = freund.GetInt("userID").Value,
                    Name = freund.GetString("userName"),
                    Avatar = freund.GetInt("userAvatar").Value,
                    Level = freund.GetInt("userLevel").Value,
                    Visit = (RelationsManager.VisitStatus) freund.GetInt("visitStatus").Value
                };

                friends.Add(friend);
            }
        }

        // invites fills the invitedby list, while ownInvites below fills the invited list.
        if (result.ContainsKey("invites"))
        {
            JsonArray lassDichEinladen = result.GetArray("invites");
            foreach (JsonObject einladendeTrottel in lassDichEinladen)
            {
                RelationsManager.RelatedPlayer invitationen = new RelationsManager.RelatedPlayer
                {
                    ID = einladendeTrottel.GetInt("userID").Value,
                    Name = einladendeTrottel.GetString("userName"),
                    Avatar = einladendeTrottel.GetInt("userAvatar").Value,
                    Level = einladendeTrottel.GetInt("userLevel").Value
                };

                invitedby.Add(invitationen);
            }
        }

        if (result.ContainsKey("ownInvites"))
        {
            JsonArray ladenSieInsIchEinAngebote = result.GetArray("ownInvites");
            foreach (JsonObject angebot in ladenSieInsIchEinAngebote)
            {
                RelationsManager.RelatedPlayer invitiert = new RelationsManager.RelatedPlayer
                {
                    ID = angebot.GetInt("userID").Value,
                    Name = angebot.GetString("userName"),
                    Avatar = angebot.GetInt("userAvatar").Value,
                    Level = angebot.GetInt("userLevel").Value
                };

                invited.Add(invitiert);
            }
        }

        // Arguments go in the order invited, invitedby, blocked, friends. slotPrice is required,
        // and the last flag is true here and false in GetRelationListCallback.
        RelationsManager.InitializeCallback(invited, invitedby, blocked, friends, result.GetInt("slotPrice").Value, true);
    }

    public static void GetRelationListCallback(IJsonResult response)
    {
        // Uses the same parse as GetRelationListSilentCallback; only the final flag passed to
        // InitializeCallback differs.
        JsonObject result = response.ToObject();

        List<RelationsManager.RelatedPlayer> invitedby = new List<RelationsManager.RelatedPlayer>();
        List<RelationsManager.RelatedPlayer> invited = new List<RelationsManager.RelatedPlayer>();
        List<RelationsManager.RelatedPlayer> blocked = new List<RelationsManager.RelatedPlayer>();
        List<RelationsManager.RelatedPlayer> friends = new List<RelationsManager.RelatedPlayer>();

        if (result.ContainsKey("blocks"))
        {
            JsonArray blockList = result.GetArray("blocks");
            foreach (JsonObject player in blockList)
            {
                RelationsManager.RelatedPlayer blockedPlayer = new RelationsManager.RelatedPlayer
                {
                    ID = player.GetInt("userID").Value,
                    Name = player.GetString("userName"),
                    Avatar = player.GetInt("userAvatar").Value,
                    Level = player.GetInt("userLevel").Value
                };

                blocked.Add(blockedPlayer);
            }
        }

        if (result.ContainsKey("friends"))
        {
            JsonArray allerFreunde = result.GetArray("friends");
            foreach (JsonObject freund in allerFreunde)
            {
                RelationsManager.RelatedPlayer friend = new RelationsManager.RelatedPlayer
                {
                    ID = freund.GetInt("userID").Value,
                    Name = freund.GetString("userName"),
                    Avatar = freund.GetInt("userAvatar").Value,
                    Level = freund.GetInt("userLevel").Value,
                    Visit = (RelationsManager.VisitStatus) freund.GetInt("visitStatus").Value
                };

                friends.Add(friend);
            }
        }

        if (result.ContainsKey("invites"))
        {
            JsonArray lassDichEinladen = result.GetArray("invites");
            foreach (JsonObject einladendeTrottel in lassDichEinladen)
            {
                RelationsManager.RelatedPlayer invitationen = new RelationsManager.RelatedPlayer
                {
                    ID = einladendeTrottel.GetInt("userID").Value,
                    Name = einladendeTrottel.GetString("userName"),
                    Avatar = einladendeTrottel.GetInt("userAvatar").Value,
                    Level = einladendeTrottel.GetInt("userLevel").Value
                };

                invitedby.Add(invitationen);
            }
        }

        if (result.ContainsKey("ownInvites"))
        {
            JsonArray ladenSieInsIchEinAngebote = result.GetArray("ownInvites");
            foreach (JsonObject angebot in ladenSieInsIchEinAngebote)
            {
                RelationsManager.RelatedPlayer invitiert = new RelationsManager.RelatedPlayer
                {
                    ID = angebot.GetInt("userID").Value,
                    Name = angebot.GetString("userName"),
                    Avatar = angebot.GetInt("userAvatar").Value,
                    Level = angebot.GetInt("userLevel").Value
                };
                invited.Add(invitiert);
            }
        }

        // false selects the non-silent initialisation.
        RelationsManager.InitializeCallback(invited, invitedby, blocked, friends, result.GetInt("slotPrice").Value, false);
    }
    public static void GetRandomSearchSuggestionCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        List<RelationsManager.RelatedPlayer> suggestions = new List<RelationsManager.RelatedPlayer>();
        // Without a list key, an empty suggestion list is still passed on.
        if (result.ContainsKey("list"))
        {
            JsonArray list = response.ToObject().GetArray("list");
            foreach (JsonObject people in list)
            {
                // Suggestions read id, name, level and points, more than search results, which
                // carry only id and name.
                RelationsManager.RelatedPlayer per = new RelationsManager.RelatedPlayer
                {
                    ID = people.GetInt("id").Value,
                    Name = people.GetString("name"),
                    Level = people.GetInt("level").Value,
                    Points = people.GetInt("points").Value
                };
                suggestions.Add(per);
            }
        }
        // Both this handler and SearchPlayersCallback report through
        // SearchManager.SearchPlayersCallback.
        SearchManager.SearchPlayersCallback(suggestions);
    }

    public static void SearchPlayersCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();

        List<RelationsManager.RelatedPlayer> suggestions = new List<RelationsManager.RelatedPlayer>();

        if (result.ContainsKey("list"))
        {
            JsonArray list = response.ToObject().GetArray("list");
            foreach (JsonObject people in list)
            {
                // Level, Points and Avatar are left unset for search results.
                RelationsManager.RelatedPlayer per = new RelationsManager.RelatedPlayer
                {
                    ID = people.GetInt("id").Value,
                    Name = people.GetString("name")
                };
                suggestions.Add(per);
            }
        }

        SearchManager.SearchPlayersCallback(suggestions);
    }
    public static void RequestFriendCallback(IJsonResult response)
    {
        JsonObject result = response.ToObject();
        // Passes the server's warning, or string.Empty when the response has no warning key.
        RelationsManager.AddFriendCallback(result.ContainsKey("warning") ? result.GetString("warning") : string.Empty);
    }
    #endregion
}
