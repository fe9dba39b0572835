/*
 * Turns JSON replies from the backend into game objects and pushes them into static managers such
 * as GameManager, AchievementManager, LevelupManager, TaskManager, ProductionManager and
 * TradingManager. UpdateRepeatingData handles the fields that can come with any reply. It merges
 * achievements, sets money, coins and experience, starts the level-up flow either through
 * UnlockItems or directly, replaces tasks and reacts to story flags. The other methods are small
 * readers that map one object or array to a manager type by fixed key names, and they reuse each
 * other, with ReturnItemList and ReturnItem used for every item list. GetInt yields a nullable int
 * and most reads use .Value, so a null result at any of those reads throws
 * InvalidOperationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Methods called by the backend in key events
/// </summary>
public static partial class NetworkCallbacks
{
    /// <summary>
    /// Updates data that is sent in every request
    /// </summary>
    /// <param name="data"></param>
    private static void UpdateRepeatingData(JsonObject data, bool pointsOnly = false)
    {
        //update achievements
        if (!pointsOnly && data.ContainsKey("achievements"))
        {
            // Every entry is parsed by ReturnAchievement into a separate list first. FindAll below
            // finishes before AddRange runs, so the duplicate check only sees the queue as it was
            // before this reply. Two entries with the same ID inside one reply are therefore both
            // added.
            JsonArray achievementsArray = data.GetArray("achievements");
            List<AchievementManager.Achievement> earnedAchievements = new List<AchievementManager.Achievement>();
            foreach (JsonObject achievementEntry in achievementsArray)
            {
                earnedAchievements.Add(ReturnAchievement(achievementEntry));
            }
            // The queue is created on first use so that Exists and AddRange below always have a
            // list to work on.
            if (AchievementManager.EarnedAchievements == null)
            {
                AchievementManager.EarnedAchievements = new List<AchievementManager.Achievement>();
            }
            // An achievement already queued is not queued twice: the status reply comes through
            // here twice (GetUserStatusUpdateCallback and GetPetStatusCallback).
            AchievementManager.EarnedAchievements.AddRange(earnedAchievements.FindAll(a => !AchievementManager.EarnedAchievements.Exists(obj => obj.ID == a.ID)));
            //if this is main building set finished display
            Building mainBuilding = BuildingManager.Buildings.Find(obj => obj.Data.Type == 1);

            // Find returns null when no building of type 1 is loaded, and then the display step is
            // skipped. The step runs whenever the achievements key is present, even if the array
            // is empty.
            if (mainBuilding != null)
            {
                (mainBuilding as BuildingMain).SetFinishedDisplay(true);
            }
        }

        //update money
        if (!pointsOnly && data.ContainsKey("money"))
        {
            // With pointsOnly set, money, achievements, tasks and story data are skipped, but
            // coins and points are still applied.
            GameManager.SetMoney(data.GetInt("money").Value);
        }

        //update coins
        if (data.ContainsKey("coins"))
        {
            GameManager.SetCoins(data.GetInt("coins").Value);
        }

        //update points
        if (data.ContainsKey("points"))
        {
            // This is read before SetExperience passes the reply's level on, so it compares
            // against GameManager.Player.Level as it stands before that call. For example, a
            // stored level of 4 and a reply level of 5 gives true. It is false when the reply has
            // no level key.
            bool leveledUp = data.ContainsKey("level") && data.GetInt("level").Value > GameManager.Player.Level;
            SetExperience(data);

            // When an unlocks object is present, UnlockItems opens the level-up flow whether or
            // not the level went up. The leveledUp branch only runs for a level-up that comes
            // without unlocks.
            if (data.ContainsKey("unlocks"))
            {
                UnlockItems(data);
            }
            else if (leveledUp)
            {
                // The unlock list stays empty here, and the item list stays null unless
                // levelUpItems is sent. levelUpMoney and levelUpCoins are read with .Value and
                // must be present on a level-up reply.
                List<ProductionManager.Item> LevelUpItems = null;
                List<LevelupManager.LevelupInfo> LevelupUnlocks = new List<LevelupManager.LevelupInfo>();

                if (data.ContainsKey("levelUpItems"))
                {
                    LevelUpItems = ReturnItemList(data.GetArray("levelUpItems"));
                }

                LevelupManager.Initialize(LevelupUnlocks, LevelUpItems, data.GetInt("levelUpMoney").Value, data.GetInt("levelUpCoins").Value);

            }
        }

        //update tasks
        if (!pointsOnly && data.ContainsKey("tasks"))
        {
            // The whole tasks array is parsed by GetTasks and handed to TaskManager in one call,
            // together with the three false flags.
            TaskManager.SetNewTasks(GetTasks(data.GetArray("tasks")), false, false, false);
        }

        //update storystuff
        if (!pointsOnly && data.ContainsKey("storyFinished"))
        {
            // Only the presence of storyFinished matters; its value is never read. Its presence
            // triggers a new overview request instead of updating local state directly.
            NetworkRequests.GetStoryQuestOverview();
        }
        if (!pointsOnly && data.ContainsKey("newStorytask"))
        {

            JsonArray storyQuestArray = data.GetArray("newStorytask");
            // Only the first element of newStorytask is used. An empty array does nothing.
            if (storyQuestArray.Count > 0)
            {
                JsonObject entry = storyQuestArray[0] as JsonObject;

                StoryQuestManager.NewStoryQuest(entry.GetInt("id").Value);


            }
        }
    }
    /// <summary>
    /// Unlocks items for the user that are found in the data JsonObject
    /// </summary>
    /// <param name="data"></param>
    private static void UnlockItems(JsonObject data)
    {
        // The unlocks object must exist, because UpdateRepeatingData only calls this method after
        // checking for it. Each of the three categories is optional, and a missing one adds
        // nothing to either list.
        JsonObject unlocks = data.GetObject("unlocks");

        List<LevelupManager.LevelupInfo> levelupUnlocks = new List<LevelupManager.LevelupInfo>();
        List<ShopManager.NewItemsInfo> shopUnlocks = new List<ShopManager.NewItemsInfo>();

        //items
        if (unlocks.ContainsKey("items"))
        {
            JsonArray itemsArray = unlocks.GetArray("items");

            foreach (JsonObject entry in itemsArray)
            {
                // Unlocked items go only to the level-up list, with Type 0. Buildings (Type 1) and
                // animals (Type 2) also go to the shop list.
                LevelupManager.LevelupInfo info = new LevelupManager.LevelupInfo()
                {
                    ID = entry.GetInt("id").Value,
                    Name = entry.GetString("name"),
                    Type = 0
                };
                levelupUnlocks.Add(info);
            }
        }

        //buildings
        if (unlocks.ContainsKey("buildings"))
        {
            JsonArray buildingsArray = unlocks.GetArray("buildings");

            foreach (JsonObject entry in buildingsArray)
            {
                LevelupManager.LevelupInfo info = new LevelupManager.LevelupInfo()
                {
                    ID = entry.GetInt("id").Value,
                    Name = entry.GetString("name"),
                    Type = 1
                };
                levelupUnlocks.Add(info);

                // Each unlocked building is also marked as new in the shop, under the Fields tab,
                // using the same id.
                ShopManager.NewItemsInfo shopInfo = new ShopManager.NewItemsInfo()
                {
                    ID = entry.GetInt("id").Value,
                    Type = ShopManager.ShopTab.Fields
                };
                shopUnlocks.Add(shopInfo);
            }
        }

        //animals
        if (unlocks.ContainsKey("animals"))
        {
            JsonArray animalArray = unlocks.GetArray("animals");

            foreach (JsonObject entry in animalArray)
            {
                LevelupManager.LevelupInfo info = new LevelupManager.LevelupInfo()
                {
                    ID = entry.GetInt("id").Value,
                    Name = entry.GetString("name"),
                    Type = 2
                };
                levelupUnlocks.Add(info);

                // Animals are marked as new in the shop under the same Fields tab as buildings.
                ShopManager.NewItemsInfo shopInfo = new ShopManager.NewItemsInfo()
                {
                    ID = entry.GetInt("id").Value,
                    Type = ShopManager.ShopTab.Fields
                };
                shopUnlocks.Add(shopInfo);
            }
        }

        // levelUpItems is read from the outer data object, not from unlocks. It stays null when
        // the key is absent.
        List<ProductionManager.Item> LevelUpItems = null;

        if (data.ContainsKey("levelUpItems"))
        {
            LevelUpItems = ReturnItemList(data.GetArray("levelUpItems"));
        }

        // The shop list is handed over before LevelupManager.Initialize. Both calls run even when
        // every list is empty. levelUpMoney and levelUpCoins must be present.
        ShopManager.SetNewItemsInfo(shopUnlocks);
        LevelupManager.Initialize(levelupUnlocks, LevelUpItems, data.GetInt("levelUpMoney").Value, data.GetInt("levelUpCoins").Value);

    }
    /// <summary>
    /// Unpacks a task from the specified JsonObject
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static TaskManager.Task GetNewTask(JsonObject data)
    {
        TaskManager.Task task = new TaskManager.Task();

        task.ID = data.GetInt("task_id").Value;

        // Each known textType string maps to one TaskType. buildDeco and buildDecoration are
        // separate strings that map to Build and DecorationBuild. An unknown string falls to the
        // default case and leaves Type at its default value.
        switch (data.GetString("textType"))
        {
            case "produce":
                task.Type = TaskManager.TaskType.Produce;
                break;

            case "harvest":
                task.Type = TaskManager.TaskType.Harvest;
                break;

            case "friends":
                task.Type = TaskManager.TaskType.Friends;
                break;

            case "buildDeco":
                task.Type = TaskManager.TaskType.Build;
                break;

            case "buildTree":
                task.Type = TaskManager.TaskType.BuildTree;
                break;

            case "buildHouse":
                task.Type = TaskManager.TaskType.BuildBuilding;
                break;

            case "buildField":
                task.Type = TaskManager.TaskType.BuildField;
                break;

            case "buildBarn":
                task.Type = TaskManager.TaskType.BuildStable;
                break;

            case "buildDecoration":
                task.Type = TaskManager.TaskType.DecorationBuild;
                break;

            case "decorationWork":
                task.Type = TaskManager.TaskType.DecorationWork;
                break;

            case "extend":
                task.Type = TaskManager.TaskType.Extensions;
                break;

            case "upgradeStruc":
                task.Type = TaskManager.TaskType.Upgrades;
                break;

            case "removeObstacle":
                task.Type = TaskManager.TaskType.Obstacles;
                break;

            case "customer":
                task.Type = TaskManager.TaskType.Customer;
                break;

            case "changeName":
                task.Type = TaskManager.TaskType.ChangeName;
                break;

            case "renovate":
                task.Type = TaskManager.TaskType.Renovate;
                break;

            default:
                break;
        }

        task.TargetID = data.GetInt("specific").Value;
        task.CurrentAmount = data.GetInt("current").Value;
        task.GoalAmount = data.GetInt("goal").Value;

        // Only one reward is kept, checked in this order: points, money, coins, then an item.
        // Points, money and coins use the negative ids -1, -2 and -3 in RewardID, and an item uses
        // its own id. For example, points 0 and money 50 gives RewardID -2 and RewardAmount 50. If
        // all four are 0, both fields keep their defaults. All four keys must be present, because
        // each check uses .Value.
        if (data.GetInt("points").Value > 0)
        {
            task.RewardID = -1;
            task.RewardAmount = data.GetInt("points").Value;
        }
        else if (data.GetInt("money").Value > 0)
        {
            task.RewardID = -2;
            task.RewardAmount = data.GetInt("money").Value;
        }
        else if (data.GetInt("coins").Value > 0)
        {
            task.RewardID = -3;
            task.RewardAmount = data.GetInt("coins").Value;
        }
        else if (data.GetInt("amount").Value > 0)
        {
            task.RewardID = data.GetInt("item").Value;
            task.RewardAmount = data.GetInt("amount").Value;
        }

        task.CharacterID = data.GetInt("npc").Value;
        task.StartTime = data.GetInt("start").Value;
        // Only the value 1 marks a tutorial task; any other number gives false.
        task.IsTutorial = data.GetInt("isStdTask").Value == 1 ? true : false;

        return task;
    }
    /// <summary>
    /// Unpacks a list of tasks from the specified JsonArray
    /// </summary>
    /// <param name="entries"></param>
    /// <returns></returns>
    private static List<TaskManager.Task> GetTasks(JsonArray entries)
    {
        // Order is preserved, and an empty array gives an empty list. Each element must be a
        // JsonObject, or the foreach cast throws.
        List<TaskManager.Task> tasks = new List<TaskManager.Task>();

        foreach (JsonObject taskEntry in entries)
        {
            tasks.Add(GetNewTask(taskEntry));
        }
        return tasks;
    }
    /// <summary>
    /// Unpacks a list of productions from the specified JsonArray
    /// </summary>
    /// <param name="buildingID"></param>
    /// <param name="entries"></param>
    /// <returns></returns>
    private static List<ProductionManager.Production> GetItemProductions(int buildingID, JsonArray entries)
    {
        List<ProductionManager.Production> productions = new List<ProductionManager.Production>();

        foreach (JsonObject productionEntry in entries)
        {
            // Each production is tied to the building ID passed in by the caller rather than one
            // read from the entry.
            ProductionManager.Production production = new ProductionManager.Production()
            {
                ID = productionEntry.GetInt("productionID").Value,
                BuildingID = buildingID,
                ItemID = productionEntry.GetInt("itemID").Value,
                Duration = productionEntry.GetInt("time").Value,//duration in seconds
                Started = productionEntry.GetInt("started").Value,//start time in seconds / since  01.01.1970

            };

            productions.Add(production);
        }

        return productions;
    }
    /// <summary>
    /// Unpacks a list of productions from the specified JsonArray
    /// </summary>
    /// <param name="buildingID"></param>
    /// <param name="entries"></param>
    /// <returns></returns>
    private static List<ProductionManager.Production> GetFieldProductions(int buildingID, JsonArray entries)
    {
        List<ProductionManager.Production> productions = new List<ProductionManager.Production>();

        foreach (JsonObject productionEntry in entries)
        {
            // Field entries use plantID, start and end instead of productionID, started and time.
            // The end value is stored in Duration.
            ProductionManager.Production production = new ProductionManager.Production()
            {
                ID = productionEntry.GetInt("plantID").Value,
                BuildingID = buildingID,
                ItemID = productionEntry.GetInt("itemID").Value,
                Duration = productionEntry.GetInt("end").Value,
                Started = productionEntry.GetInt("start").Value
            };

            productions.Add(production);
        }

        return productions;
    }
    /// <summary>
    /// Unpacks a list of productions from the specified JsonArray
    /// </summary>
    /// <param name="buildingID"></param>
    /// <param name="entries"></param>
    /// <returns></returns>
    private static List<ProductionManager.Production> GetAnimalProductions(int buildingID, JsonArray entries)
    {
        List<ProductionManager.Production> productions = new List<ProductionManager.Production>();

        foreach (JsonObject productionEntry in entries)
        {
            // This uses the same keys and mapping as GetItemProductions.
            ProductionManager.Production production = new ProductionManager.Production()
            {
                ID = productionEntry.GetInt("productionID").Value,
                BuildingID = buildingID,
                ItemID = productionEntry.GetInt("itemID").Value,
                Duration = productionEntry.GetInt("time").Value,
                Started = productionEntry.GetInt("started").Value
            };

            productions.Add(production);
        }

        return productions;
    }
    /// <summary>
    /// Unpacks a list of productions from the specified JsonArray
    /// </summary>
    /// <param name="entries"></param>
    /// <returns></returns>
    private static List<TavernManager.TavernProduction> GetTavernProductions(JsonArray entries)
    {
        List<TavernManager.TavernProduction> productions = new List<TavernManager.TavernProduction>();

        foreach (JsonObject productionEntry in entries)
        {
            // Tavern productions carry no building ID. They are linked to a recipe and a customer
            // instead.
            TavernManager.TavernProduction production = new TavernManager.TavernProduction()
            {
                ProductionID = productionEntry.GetInt("productionID").Value,
                RecipeID = productionEntry.GetInt("recipeID").Value,
                ItemID = productionEntry.GetInt("itemID").Value,
                CustomerID = productionEntry.GetInt("customer_id").Value,
                Duration = productionEntry.GetInt("time").Value,
                Started = productionEntry.GetInt("started").Value
            };

            productions.Add(production);
        }

        return productions;
    }
    /// <summary>
    /// Sets the users experience
    /// </summary>
    /// <param name="data"></param>
    private static void SetExperience(JsonObject data)
    {
        // When level is present, currentLevel and nextLevel must be present too, because they are
        // read with .Value. uniqueID is passed as a nullable int in both calls, so it can be
        // missing.
        if (data.ContainsKey("level"))
        {
            GameManager.SetExperience(data.GetInt("points").Value, data.GetInt("level").Value, data.GetInt("currentLevel").Value, data.GetInt("nextLevel").Value, data.GetInt("uniqueID"));
        }
        else
        {
            GameManager.SetExperience(data.GetInt("points").Value, data.GetInt("uniqueID"));

        }
    }
    /// <summary>
    /// Unpacks a list of quests from the specified JsonArray
    /// </summary>
    /// <param name="entries"></param>
    private static void SetQuests(JsonArray entries)
    {
        // Each quest entry becomes a TradingManager.Customer. questID, money, start and avatar are
        // required, and the task array gives the items the customer asks for.
        List<TradingManager.Customer> customers = new List<TradingManager.Customer>();

        foreach (JsonObject customerEntry in entries)
        {
            TradingManager.Customer customer = new TradingManager.Customer();

            customer.ID = customerEntry.GetInt("questID").Value;
            customer.Money = customerEntry.GetInt("money").Value;
            customer.Duration = customerEntry.GetInt("start").Value;//start time
            customer.Avatar = customerEntry.GetInt("avatar").Value;

            if (customerEntry.ContainsKey("skip"))
            {
                // SkipCost is set only when skip is sent; otherwise it keeps its default.
                customer.SkipCost = customerEntry.GetInt("skip").Value;
            }

            customer.Items = ReturnItemList(customerEntry.GetArray("task"));

            customers.Add(customer);
        }

        // All customers are handed over in one call after the whole array is parsed. An empty
        // array passes an empty list.
        TradingManager.SetQuestsCallback(customers);
    }
    /// <summary>
    /// Gets the premium cost to start a missing production in the current scene
    /// </summary>
    /// <param name="data"></param>
    private static void SetProductionWithPremium(JsonObject data)
    {
        List<ProductionManager.Item> items = ReturnItemList(data.GetArray("missing"));
        // recipeID is used when present. Otherwise the first missing item's id is used, which then
        // requires the missing array to have at least one entry, or items[0] throws.
        int productionItmeID = data.ContainsKey("recipeID") ? data.GetInt("recipeID").Value : items[0].ItemID;

        ProductionManager.GetProduceWithPremiumCostCallback(items, 0, productionItmeID, data.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.Items);
    }
    /// <summary>
    /// Gets the premium cost to start a missing pony production in the current scene
    /// </summary>
    /// <param name="data"></param>
    private static void SetPonyProductionWithPremium(JsonObject data)
    {
        List<ProductionManager.Item> items = ReturnItemList(data.GetArray("missing"));
        int productionItmeID = data.ContainsKey("recipeID") ? data.GetInt("recipeID").Value : items[0].ItemID;

        // Pony productions also need slot and uniqueId. Both are read with .Value and must be
        // present.
        int slot = data.GetInt("slot").Value;
        int uniqueId = data.GetInt("uniqueId").Value;

        ProductionManager.GetPonyProduceWithPremiumCostCallback(items, 0, uniqueId, data.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.Items, productionItmeID, slot);
    }
    /// <summary>
    /// Syncs items to make sure the user doesn't miss any
    /// </summary>
    /// <param name="entries"></param>
    private static void SyncItems(JsonArray entries)
    {
        foreach (JsonObject entry in entries)
        {
            // Entries without totalAmount are skipped. Those that have it pass the absolute total,
            // not a difference, to SyncItemAmount.
            if (entry.ContainsKey("totalAmount"))
            {
                ProductionManager.SyncItemAmount(entry.GetInt("itemID").Value, entry.GetInt("totalAmount").Value);
            }

        }
    }
    /// <summary>
    /// Adds the items specified in the json list to the users inventory
    /// </summary>
    /// <param name="entries"></param>
    private static void AddItems(JsonArray entries, int? buildingID = null)
    {
        foreach (JsonObject entry in entries)
        {
            // When a building ID is given, it is passed to AddItemAmount; otherwise null is
            // passed. The amount is added per entry, so repeated item IDs are added repeatedly.
            if (buildingID != null)
            {
                ProductionManager.AddItemAmount(entry.GetInt("itemID").Value, entry.GetInt("amount").Value, buildingID.Value);
            }
            else
            {
                ProductionManager.AddItemAmount(entry.GetInt("itemID").Value, entry.GetInt("amount").Value, null);
            }
        }
    }
    /// <summary>
    /// Returns a list of items
    /// </summary>
    private static List<ProductionManager.Item> ReturnItemList(JsonArray entries)
    {
        List<ProductionManager.Item> items = new List<ProductionManager.Item>();

        // This keeps the array order and gives an empty list for an empty array. Every entry needs
        // itemID and amount.
        foreach (JsonObject item in entries)
        {
            items.Add(ReturnItem(item));
        }

        return items;
    }
    /// <summary>
    /// Returns an item from the specified data
    /// </summary>
    private static ProductionManager.Item ReturnItem(JsonObject data)
    {
        ProductionManager.Item item = new ProductionManager.Item()
        {
            ItemID = data.GetInt("itemID").Value,
            Amount = data.GetInt("amount").Value
        };

        return item;
    }
    /// <summary>
    /// Returns building data
    /// </summary>
    private static BuildingManager.BuildingData ReturnBuildingData(JsonObject data)
    {
        // Grid position and size arrive as integers and are stored as Vector2 values. For example,
        // x 3, y 7 gives (3, 7).
        BuildingManager.BuildingData buildingData = new BuildingManager.BuildingData()
        {
            ID = data.GetInt("uniqueID").Value,
            Coords = new Vector2(data.GetInt("x").Value, data.GetInt("y").Value),
            Size = new Vector2(data.GetInt("sizeX").Value, data.GetInt("sizeY").Value),
            Rotation = data.GetInt("rotation").Value,
            Name = data.GetString("name"),
            Level = data.GetInt("level").Value,
            Type = data.GetInt("type_id").Value
        };

        if (data.ContainsKey("outside"))
        {
            // isOutside is set only when outside is sent; otherwise it keeps the default of
            // BuildingData.
            buildingData.isOutside = data.GetBool("outside").Value;
        }

        return buildingData;
    }
    /// <summary>
    /// Returns an achievement
    /// </summary>
    private static AchievementManager.Achievement ReturnAchievement(JsonObject data)
    {
        AchievementManager.Achievement achievement = new AchievementManager.Achievement()
        {
            Name = data.GetString("name"),
            Level = data.GetInt("level").Value,
            Type = data.GetString("type"),
            ID = data.GetInt("id").Value,
            GoalAmount = data.GetInt("threshold").Value,
            CurrentAmount = data.ContainsKey("amount") ? data.GetInt("amount").Value : data.GetInt("threshold").Value,
            MoneyReward = data.GetInt("money").Value,
            DiamondReward = data.GetInt("coins").Value,
            EXPReward = data.GetInt("points").Value,
            Unlocked = data.GetBool("earned").Value,
            Delivered = data.GetInt("delivered").Value == 0 ? false : true,
            GoogleID = data.GetString("googleHash"),
            SteamID = data.GetString("steam")
        };

        return achievement;
    }
    /// <summary>
    /// Returns a truck
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static TradingManager.Truck ReturnTruck(JsonObject data)
    {
        TradingManager.Truck truck = new TradingManager.Truck()
        {
            ID = data.GetInt("truckID").Value,
            Money = data.GetInt("money").Value,//time remaining until money is available for collection
            TransitDuration = data.GetInt("return").Value,//time needed for truck to return to home
            FullTransitDuration = data.GetInt("truckTime").Value,//time needed for a trip to a customer. 0 when truck is not driving
            LeasingDuration = data.GetInt("rental").Value//time remaining until truck is no longer available
        };
        return truck;
    }

    /// <summary>
    /// Key names are built by putting elementName in front of fixed suffixes. An elementName of
    /// "item" reads itemid, itemneed and itemhave. All three must be present.
    /// </summary>
    private static StoryQuestManager.StoryQuestElement ReturnStoryQuestElement(JsonObject data, string elementName, StoryQuestManager.StoryQuestElementType type)
    {
        StoryQuestManager.StoryQuestElement element = new StoryQuestManager.StoryQuestElement()
        {
            ID = data.GetInt(elementName + "id").Value,
            Type = type,
            AmountNeeded = data.GetInt(elementName + "need").Value,
            AmountHave = data.GetInt(elementName + "have").Value
        };

        return element;
    }

    /// <summary>
    /// Builds a pet from a wildlife entry. The quest type is given by the caller, not read from the
    /// data.
    /// </summary>
    private static WildlifeQuestManager.Pet ReturnPet(JsonObject data, WildlifeQuestManager.WildlifeQuestType type)
    {
        WildlifeQuestManager.Pet pet = new WildlifeQuestManager.Pet();

        pet.PetType = type;
        pet.ID = data.GetInt("id").Value;
        pet.Name = data.GetString("name");
        // LookType falls back to 1 when type is absent.
        pet.LookType = data.ContainsKey("type") ? data.GetInt("type").Value : 1;

        // sleep takes priority over nextDrop. If neither key is present, SleepTime keeps its
        // default.
        if (data.ContainsKey("sleep"))
        {
            pet.SleepTime = data.GetInt("sleep").Value;
        }
        else if (data.ContainsKey("nextDrop"))
        {
            int? inventorySize = data.GetInt("inventorySize");

            // A pet with free inventory space waits for nextDrop; a full pet gets -1. For example,
            // 3 current items with inventorySize 5 gives nextDrop, and 5 of 5 gives -1. A missing
            // inventorySize also gives -1. currentItems must be present whenever inventorySize is.
            if (inventorySize != null && data.GetArray("currentItems").Count < inventorySize.GetValueOrDefault())
            {
                pet.SleepTime = data.GetInt("nextDrop").Value;
            }
            else
            {
                pet.SleepTime = -1;
            }


        }

        return pet;
    }
    /// <summary>
    /// Returns a marketplace slot
    /// </summary>
    /// <param name="data"></param>
    /// <param name="returnWishSlots">true for wish card slots, false for regular sales slots</param>
    /// <returns></returns>
    private static List<MarketplaceManager.MarketplaceSlot> ReturnMarketplaceSlots(JsonArray slotEntries, bool returnWishSlots)
    {
        List<MarketplaceManager.MarketplaceSlot> slots = new List<MarketplaceManager.MarketplaceSlot>();

        foreach (JsonObject entry in slotEntries)
        {
            MarketplaceManager.MarketplaceSlot slot = new MarketplaceManager.MarketplaceSlot();
            // The ID is read before the filter. A skipped entry still needs slot_id.
            slot.ID = entry.GetInt("slot_id").Value;

            if (returnWishSlots)
            {
                // Entries without isWish pass the filter in both modes. With isWish set, only 1 is
                // kept for wish slots and only values other than 1 are kept for sales slots.
                // Comparing the nullable value with 0 or 1 gives false when it is null.
                if (entry.ContainsKey("isWish") && entry.GetInt("isWish") == 0)
                {
                    continue;
                }
            }
            else
            {
                if (entry.ContainsKey("isWish") && entry.GetInt("isWish") == 1)
                {
                    continue;
                }
            }

            slot.Capacity = entry.GetInt("size").Value;

            // Upgrade data is optional. Inside it, newSize, money and coins are required, and
            // items is optional; without items, UpgradeCostItems keeps its default.
            if (entry.ContainsKey("upgrade"))
            {
                JsonObject upgradeEntry = entry.GetObject("upgrade");

                slot.UpgradeNewCapacity = upgradeEntry.GetInt("newSize").Value;
                slot.UpgradeCostMoney = upgradeEntry.GetInt("money").Value;
                slot.UpgradeCostCoins = upgradeEntry.GetInt("coins").Value;

                if (upgradeEntry.ContainsKey("items"))
                {
                    slot.UpgradeCostItems = ReturnItemList(upgradeEntry.GetArray("items"));
                }
            }

            // A slot with no inventory object is added with no Item, which marks it as an empty
            // slot.
            if (entry.ContainsKey("inventory"))
            {
                MarketplaceManager.MarketplaceItem item = new MarketplaceManager.MarketplaceItem();
                JsonObject itemEntry = entry.GetObject("inventory");

                item.ID = itemEntry.GetInt("itemID").Value;
                item.Amount = itemEntry.GetInt("amount").Value;
                item.Price = itemEntry.GetInt("price").Value;
                // Any non-zero isDelivered counts as delivered.
                item.IsDelivered = itemEntry.GetInt("isDelivered").Value == 0 ? false : true;

                slot.Item = item;
            }

            slots.Add(slot);
        }

        return slots;
    }
    /// <summary>
    /// Returns a servant
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static List<ServantManager.Servant> ReturnServants(JsonArray servantEntries)
    {
        List<ServantManager.Servant> servants = new List<ServantManager.Servant>();

        // Keeps the array order; each entry is parsed by ReturnServant.
        foreach (JsonObject entry in servantEntries)
        {
            servants.Add(ReturnServant(entry));
        }

        return servants;
    }
    /// <summary>
    /// Returns a servant
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static ServantManager.Servant ReturnServant(JsonObject servantEntry)
    {
        // The owning building comes from structure_id. The end value is stored as TimeRemaining.
        ServantManager.Servant servant = new ServantManager.Servant()
        {
            ID = servantEntry.GetInt("vassalID").Value,
            BuildingID = servantEntry.GetInt("structure_id").Value,
            TimeRemaining = servantEntry.GetInt("end").Value,
            Type = servantEntry.GetInt("type").Value
        };

        return servant;
    }
    /// <summary>
    /// Returns a friend reward event
    /// </summary>
    /// <param name="eventEntry"></param>
    /// <returns></returns>
    private static EventManager.FriendRewardEvent ReturnFriendRewardEvent(JsonObject eventEntry)
    {
        EventManager.FriendRewardEvent friendEvent = new EventManager.FriendRewardEvent();

        friendEvent.ID = eventEntry.GetInt("eventID").Value;
        friendEvent.Name = eventEntry.GetString("name");

        friendEvent.TimeRemaining = eventEntry.GetInt("end").Value;

        // Points are set only when a user object is sent; otherwise they keep their default.
        if (eventEntry.ContainsKey("user"))
        {
            friendEvent.Points = eventEntry.GetObject("user").GetInt("amount").Value;
        }

        if (eventEntry.ContainsKey("rewards"))
        {
            JsonObject rewardsEntry = eventEntry.GetObject("rewards");

            if (rewardsEntry.ContainsKey("rewardData"))
            {
                JsonArray rewardLevelEntries = rewardsEntry.GetArray("rewardData");

                // RewardLevels is created only when rewardData exists, so an event without it
                // keeps whatever default the type gives.
                friendEvent.RewardLevels = new List<int>();

                foreach (JsonObject levelEntry in rewardLevelEntries)
                {
                    friendEvent.RewardLevels.Add(levelEntry.GetInt("need").Value);
                }

                // The need thresholds are sorted in ascending order. For example, 30, 10, 20
                // becomes 10, 20, 30.
                friendEvent.RewardLevels.Sort();
            }

            if (rewardsEntry.ContainsKey("rewards"))
            {
                // The reward list comes from a second rewards array nested inside the outer
                // rewards object.
                friendEvent.Rewards = GetFriendRewards(rewardsEntry.GetArray("rewards"));
            }
        }

        return friendEvent;
    }

    /// <summary>
    /// The night schedule is set only when both nightsEnd and nextNightStart are present. With only
    /// one of them, nothing changes.
    /// </summary>
    private static void SetNightStatus(JsonObject nightEntry)
    {
        if (nightEntry.ContainsKey("nightsEnd") && nightEntry.ContainsKey("nextNightStart"))
        {
            NightTimeManager.Initialize(nightEntry.GetInt("nightsEnd").Value, nightEntry.GetInt("nextNightStart").Value);
        }
    }

    /// <summary>
    /// Reads the selectable package IDs, which arrive as strings inside the selectables array.
    /// </summary>
    private static List<int> GetPaymentBonusSelectables(JsonObject entry)
    {
        List<int> packageIDs = new List<int>();
        JsonArray packageArray = entry.GetArray("selectables");
        for (int i = 0; i < packageArray.Count; i++)
        {
            // Each element is cast to string and parsed. A non-string element throws on the cast,
            // and a non-numeric string throws FormatException.
            packageIDs.Add(Int32.Parse((string)packageArray[i]));
        }

        return packageIDs;
    }

    /// <summary>
    /// Builds payment packages with their reference items, keeping only packages from one group.
    /// </summary>
    private static List<GUIPaymentSelectables.PaymentPackage> GetPaymentPackages(JsonArray entry)
    {
        List<GUIPaymentSelectables.PaymentPackage> paymentPackages = new List<GUIPaymentSelectables.PaymentPackage>();

        foreach (JsonObject element in entry)
        {
            GUIPaymentSelectables.PaymentPackage paymentPackage = new GUIPaymentSelectables.PaymentPackage();
            paymentPackage.ID = element.GetInt("id").Value;
            paymentPackage.GroupID = element.GetInt("groupId").Value;
            JsonArray items = element.GetArray("items");
            List<GUIPaymentSelectables.PaymentItem> paymentItems = new List<GUIPaymentSelectables.PaymentItem>();
            foreach (JsonObject item in items)
            {
                GUIPaymentSelectables.PaymentItem paymentItem = new GUIPaymentSelectables.PaymentItem()
                {
                    ID = item.GetInt("refrenceId").Value,
                    Type = item.GetString("referenceType")
                };
                paymentItems.Add(paymentItem);
            }
            paymentPackage.Paymentitems = paymentItems;

            // The first package decides the group, and later packages are kept only if their
            // groupId matches a package already kept. For example, groups 3, 5, 3 keep the first
            // and third packages and drop the second.
            if(paymentPackages.Count == 0 || paymentPackages.Exists(obj => obj.GroupID == element.GetInt("groupId").Value))
            {
                paymentPackages.Add(paymentPackage);
            }
        }

        return paymentPackages;
    }
}
