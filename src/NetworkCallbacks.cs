/*
 * Turns server JSON responses into game state. Each public method is a callback that converts an
 * IJsonResult with ToObject, reads keys and hands typed data to the matching manager.
 * InitializeGameCallback and InitializeFarmCallback each feed one response through several of the
 * single-purpose parsers in a fixed order. In that order, item configuration is set before recipes
 * look items up, and the game is reset before farm data is applied. Keys tested with ContainsKey
 * are optional, while keys read straight through .Value are expected in every response. Some
 * callbacks start follow-up requests through NetworkRequests, such as re-fetching farm and item
 * data after warnings or re-reading options after they are saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class NetworkCallbacks
{
    //###################################################################################
    #region Callback-Methods

    /// <summary>
    /// Handles the batched-calls during the gameplay(standard) - Notices the user through network warnings
    /// </summary>
    public static void SendBatchedRequestsCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();

        // "newCrops" is optional. Each entry needs an integer uniqueID and a crops array, which
        // GetFieldProductions combines before ProductionManager receives them. There is one call
        // per entry, so an empty array causes no call at all.
        if (jsonResponse.ContainsKey("newCrops"))
        {
            JsonArray newCropsArr = jsonResponse.GetArray("newCrops");

            foreach (JsonObject cropEntry in newCropsArr)
            {
                ProductionManager.ChangeFakeToRealProductions(
                    GetFieldProductions(cropEntry.GetInt("uniqueID").Value, cropEntry.GetArray("crops")));
            }
        }
        // Same per-entry handling as the crops, but the array is read from "productions" and built
        // by GetItemProductions.
        if (jsonResponse.ContainsKey("newProductions"))
        {
            JsonArray newProductionsArr = jsonResponse.GetArray("newProductions");

            foreach (JsonObject productionEntry in newProductionsArr)
            {
                ProductionManager.ChangeFakeToRealProductions(
                    GetItemProductions(productionEntry.GetInt("uniqueID").Value, productionEntry.GetArray("productions")));
            }
        }
        // Runs for every batched response, whether or not crops or productions were present.
        UpdateRepeatingData(jsonResponse, false);

        //Inform the user of any problems with the server
        if (jsonResponse.ContainsKey("warnings"))
        {
            //Gets the newest data for recovery
            NetworkRequests.GetFarmOverview();
            NetworkRequests.GetItems();
        }
    }

    #region Account-Methods

    /// <summary>
    /// Login-Callback - forwards data from the response
    /// </summary>
    /// <param name="response"></param>
    public static void LoginCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // "lt" is optional. When present it overwrites GameManager.ServerLoginTime before the
        // login is forwarded, the same step that LoginDifferentDeviceCallback and
        // RefreshLoginTimerCallback take.
        if (jsonResponse.ContainsKey("lt"))
        {
            GameManager.ServerLoginTime = jsonResponse.GetInt("lt").Value;
        }
        // True only when the key exists and holds exactly 1. A missing key, 0 or any other number
        // gives false; for example, groupRequests 2 yields false.
        bool groupRequests = jsonResponse.ContainsKey("groupRequests") && jsonResponse.GetInt("groupRequests") == 1;
        // The second argument is false here, while LoginDifferentDeviceCallback passes true for
        // the same call.
        GameManager.LoginCallback(jsonResponse.GetString("ssid"), false, groupRequests);
    }

    /// <summary>
    /// Login-Callback when logged into a different device - forwards data from the response and gets the ssid
    /// </summary>
    /// <param name="response"></param>
    public static void LoginDifferentDeviceCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        if (jsonResponse.ContainsKey("lt"))
        {
            GameManager.ServerLoginTime = jsonResponse.GetInt("lt").Value;
        }
        // A "warning" key short-circuits the login: GameManager gets an empty ssid and
        // groupRequests false, and the response's ssid is never read.
        if (jsonResponse.ContainsKey("warning"))
        {
            GameManager.LoginCallback("", true, false);
        }
        else
        {
            // Same rule as in LoginCallback: the flag is true only for a present key holding 1.
            bool groupRequests = jsonResponse.ContainsKey("groupRequests") && jsonResponse.GetInt("groupRequests") == 1;
            GameManager.LoginCallback(jsonResponse.GetString("ssid"),true, groupRequests);
        }
    }

    /// <summary>
    /// Sends the response data to the StatsManager.
    /// </summary>
    /// <param name="response"></param>
    public static void ChangeUserNameCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // A missing "warning" is turned into string.Empty, so StatsManager is not handed a lookup
        // of an absent key.
        StatsManager.ChangeUserNameCallback(
            jsonResponse.GetString("username"),
            jsonResponse.ContainsKey("warning") 
            ? jsonResponse.GetString("warning") 
            : string.Empty);
        // After the name change is forwarded, the repeating data is updated with the same false
        // flag used by SendBatchedRequestsCallback.
        UpdateRepeatingData(jsonResponse, false);
    }

    /// <summary>
    /// Sends the response data to the GameManager.
    /// </summary>
    /// <param name="response"></param>
    public static void ChangePasswordCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // The && short-circuits, so a missing "result" gives false without touching .Value. The
        // "password" string is read in either case.
        GameManager.ChangePasswordCallback(
            jsonResponse.ContainsKey("result")
            && jsonResponse.GetBool("result").Value, 
            jsonResponse.GetString("password"));
    }

    /// <summary>
    /// Gets a result of if the password and client were correct to changing the account.
    /// If so, it continues the change accordingly. 
    /// </summary>
    /// <param name="response"></param>
    public static void CheckLoginDataCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // With no "result" key the method does nothing: there is neither an account change nor a
        // failure popup.
        if (jsonResponse.ContainsKey(("result")))
        {
            bool result = jsonResponse.GetBool("result").Value;
            if (result)
            {
                // The credentials come from GameManager.TemporaryName and TemporaryPassword, not
                // from the response, so they must already hold the values being checked when this
                // callback runs.
                GameManager.ChangeAccount(GameManager.TemporaryName, GameManager.TemporaryPassword);
            }
            else
            {
                PopupManager.NewPopup(TranslationManager.GetTranslation("popup_changeAccount_failure"),
                    TranslationManager.GetTranslation("Okay"));
            }
        }
    }

    /// <summary>
    /// Gets a response from the server if all data was accurate. 
    /// It then continues the migration and applies the data accordingly, or gives an error.
    /// </summary>
    /// <param name="response"></param>
    public static void MigrateAccountCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // The presence of "newSSID" alone decides success. Any response without it, whatever else
        // it holds, shows the failure popup.
        if (jsonResponse.ContainsKey("newSSID"))
        {
            GameManager.MigrateAccount(jsonResponse.GetString("newSSID"));
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_migrateAccount_failure"),
                TranslationManager.GetTranslation("Okay"));
        }
    }

    /// <summary>
    /// Opens a portal link where the user can delete his account.
    /// </summary>
    /// <param name="response"></param>
    public static void PortalDeleteAccountCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // Without "url" nothing is opened and no popup is shown.
        if (jsonResponse.ContainsKey("url"))
            OpenURLHelper.OpenURL(jsonResponse.GetString("url"));
    }

    /// <summary>
    /// Stores the url of the payment portal.
    /// </summary>
    /// <param name="response"></param>
    public static void PortalGetPayURLCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // The URL is only stored. An absent key leaves the previous GameManager.PaymentURL
        // untouched.
        if (jsonResponse.ContainsKey("payURL"))
            GameManager.PaymentURL = jsonResponse.GetString("payURL");
	}

    /// <summary>
    /// Updates the current Avatar.
    /// </summary>
    /// <param name="response"></param>
    public static void ChangeUserAvatarCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // "avatar" has no ContainsKey check and must be present.
        StatsManager.ChangeUserAvatarCallback(jsonResponse.GetInt("avatar").Value);
    }

    /// <summary>
    /// Closes the application.
    /// </summary>
    /// <param name="response"></param>
    public static void DeleteAccountCallback(IJsonResult response)
    {
        // The response is not read, so any reply to this request quits the application.
        Application.Quit();
    }

    /// <summary>
    /// Updates text amounts in the stats panel.
    /// </summary>
    /// <param name="response"></param>
    public static void GetUserStatsCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // All eight counts must be present. "decoAmount" is the only key whose name differs from
        // its field, and it fills DecorationAmount.
        var stats = new StatsManager.Stats()
        {
            StructureAmount = jsonResponse.GetInt("structureAmount").Value,
            QuestAmount = jsonResponse.GetInt("questAmount").Value,
            TaskAmount = jsonResponse.GetInt("taskAmount").Value,
            AchievementAmount = jsonResponse.GetInt("achievementAmount").Value,
            AnimalAmount = jsonResponse.GetInt("animalAmount").Value,
            ExtensionAmount = jsonResponse.GetInt("extensionAmount").Value,
            DecorationAmount = jsonResponse.GetInt("decoAmount").Value,
            FriendAmount = jsonResponse.GetInt("friendAmount").Value
        };
        StatsManager.InitializeCallback(stats);
    }

    /// <summary>
    /// Does nothing
    /// </summary>
    public static void LogErrorCallback(IJsonResult response)
    {
    }

    #endregion //Account-Methods end

    /// <summary>
    /// Builds the purchasable item list from the optional "paymentConfig" array and hands it to
    /// GameManager.Payment in one call. InitializeGameCallback calls this with the same response it
    /// parses for other configuration. Without the key, nothing is set.
    /// </summary>
    public static void OnGetPaymentConfig(IJsonResult callback)
    {
        var jsonRes = callback.ToObject();
        if (jsonRes.ContainsKey("paymentConfig"))
        {
            var paymentItems = jsonRes.GetArray("paymentConfig");
            var paymentItemList = new List<Alvario.Modules.Payment.PaymentItem>();
            foreach (JsonObject item in paymentItems)
            {
                var packageName = item.GetString("package_name");
                // Integer flags become booleans by comparing with 1: action 1 marks a bonus offer
                // and isBestPrice 1 marks the best price, while any other value gives false. The
                // package_name string becomes PackageId.
                var paymentItem = new Alvario.Modules.Payment.PaymentItem()
                {
                    Value = item.GetInt("base").Value,
                    BonusValue = item.GetInt("bonus").Value,
                    Tier = item.GetString("tier"),
                    IsBonusOffer = item.GetInt("action").Value == 1,
                    PackageId = packageName,
                    IngameCurrency = item.GetInt("ingame_currency").Value,
                    IsBestPrice = item.GetInt("isBestPrice").Value == 1
                };

                // Every item gets Unity's Consumable product type; no other type is produced here.
                paymentItem.Type = UnityEngine.Purchasing.ProductType.Consumable;
                paymentItemList.Add(paymentItem);

            }//foreach item

            GameManager.Payment.SetPaymentItems(paymentItemList);
            // The log loop runs after SetPaymentItems and only reads the list.
            foreach (var test in paymentItemList)
            {
                Debug.Log("Pay-Item: " + test.PackageId + "Ingame-Currency: " + test.IngameCurrency);
            }
        }
    }

    /// <summary>
    /// Used to refresh the login response timer.
    /// </summary>
    public static void RefreshLoginTimerCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // Unlike the login callbacks, a present "lt" here also closes all popups and reloads
        // through GameManager.instance. Without the key, nothing happens.
        if (jsonResponse.ContainsKey("lt"))
        {
            GameManager.ServerLoginTime = jsonResponse.GetInt("lt").Value;
            GameManager.ForceCloseAllPopups();
            GameManager.instance.Reload();
        }
    }

    /// <summary>
    /// Used to get the result of if the server saved the OS. (We want to know if it did or not)
    /// </summary>
    public static void GetUserOperatingSystemCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // Only a false value is logged; true or a missing key pass silently.
        if (jsonResponse.ContainsKey("saveOS"))
        {
            var saved = jsonResponse.GetBool("saveOS").Value;
            if (!saved)
                UnityEngine.Debug.Log("Server did not save OS.");
        }
    }

    /// <summary>
    /// Gets the response with the translations sets up the Translationmanager.
    /// </summary>
    public static void GetTranslationCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // TranslationManager is initialized only when the "translations" object exists; otherwise
        // it is not touched here.
        if (jsonResponse.ContainsKey("translations"))
        {
            TranslationManager.Initialize(jsonResponse.GetObject("translations"));
        }
    }

    #region Configuration

    /// <summary>
    /// Initializes data after login.
    /// </summary>
    /// <param name="response"></param>
    public static void InitializeGameCallback(IJsonResult response)
    {
        // The five parsers each call ToObject on the same response and read their own required
        // keys. The response must therefore carry items, recipes, decorations, truckPrices,
        // obstacles and ruins. GetConfigCallback runs before GetProductionRecipesCallback, which
        // resolves each recipe's itemID through ProductionManager.Items.
        GetConfigCallback(response);
        GetProductionRecipesCallback(response);
        GetDecorationConfigCallback(response);
        GetTruckRentPricesCallback(response);
        GetObstaclePriceCallback(response);

        JsonObject jsonResponse = response.ToObject();
        // Configs are added in a fixed order: cat, dog, deer, then one per "unicorns" element.
        // Every entry uses the same renameAnimalCost value.
        var petTypeConfigs = new List<WildlifeQuestManager.PetTypeConfig>();
        WildlifeQuestManager.PetTypeConfig petType;

        petType = new WildlifeQuestManager.PetTypeConfig()
        {
            PetType = WildlifeQuestManager.WildlifeQuestType.Cat,
            MoneyInterval = jsonResponse.GetInt("catMoneyInterval").Value,
            MoneyAmount = (float)jsonResponse.GetDouble("catMoneyAmount").Value,
            RenameCost = jsonResponse.GetInt("renameAnimalCost").Value
        };
        petTypeConfigs.Add(petType);

        petType = new WildlifeQuestManager.PetTypeConfig()
        {
            PetType = WildlifeQuestManager.WildlifeQuestType.Dog,
            MoneyInterval = jsonResponse.GetInt("dogMoneyInterval").Value,
            MoneyAmount = (float)jsonResponse.GetDouble("dogMoneyAmount").Value,
            RenameCost = jsonResponse.GetInt("renameAnimalCost").Value
        };
        petTypeConfigs.Add(petType);

        // The deer entry sets only its type and rename cost, so its MoneyInterval and MoneyAmount
        // keep their default values.
        petType = new WildlifeQuestManager.PetTypeConfig()
        {
            PetType = WildlifeQuestManager.WildlifeQuestType.Deer,
            RenameCost = jsonResponse.GetInt("renameAnimalCost").Value
        };
        petTypeConfigs.Add(petType);


        // "unicorns" is optional. Each element adds a config typed as Pig, with MoneyInterval from
        // itemtime and MoneyAmount from the integer inventory. For example, three elements give
        // six configs in total.
        if (jsonResponse.ContainsKey("unicorns"))
        {
            var unicornsResponse = jsonResponse.GetArray("unicorns");
            foreach (JsonObject item in unicornsResponse)
            {
                petType = new WildlifeQuestManager.PetTypeConfig()
                {
                    PetType = WildlifeQuestManager.WildlifeQuestType.Pig,
                    MoneyInterval = item.GetInt("itemtime").Value,
                    MoneyAmount = item.GetInt("inventory").Value,
                    RenameCost = jsonResponse.GetInt("renameAnimalCost").Value
                };
                petTypeConfigs.Add(petType);
            }
        }

        // A missing multiplier defaults to 1.0f. A present value such as 1.5 is read as a double
        // and narrowed to 1.5f.
        float produceMulti = (jsonResponse.ContainsKey("petLodgeMultiplier"))
            ? (float)jsonResponse.GetDouble("petLodgeMultiplier").Value : 1.0f;
        WildlifeQuestManager.InitializePetTypeConfig(petTypeConfigs, produceMulti);
        
        /* Additional */
        RelationsManager.FinishAllVisitsCost = jsonResponse.GetInt("clickAllPinsCost").Value;
        // clickAllPinsCost, moneyPerCoin and marketFee have no ContainsKey check and must be in
        // the response. marketFee is read as a double and narrowed to float.
        CoinConvertManager.ExchangeRate = jsonResponse.GetInt("moneyPerCoin").Value;
        MarketplaceManager.InsertionCharge = (float)jsonResponse.GetDouble("marketFee").Value;

        // Payment parsing reuses the same response and sets items only when "paymentConfig"
        // exists.
        OnGetPaymentConfig(response);

        // The coins packages are optional. When present, each element needs all six integer
        // fields, and the finished list is handed over in one call after the loop.
        if (jsonResponse.ContainsKey("coinsPackages"))
        {
            JsonArray coinsPackageResponse = jsonResponse.GetArray("coinsPackages");
            var coinsPackageConfig = new List<CoinConvertManager.CoinsPackageData>();
            foreach (JsonObject cpData in coinsPackageResponse)
            {
                var coinsPackage = new CoinConvertManager.CoinsPackageData()
                {
                    Id = cpData.GetInt("id").Value,
                    Coins = cpData.GetInt("coins").Value,
                    Money = cpData.GetInt("money").Value,
                    BonusAmount = cpData.GetInt("bonus_amount").Value,
                    BonusPercent = cpData.GetInt("bonus_percent").Value,
                    Special = cpData.GetInt("special").Value
                };
                coinsPackageConfig.Add(coinsPackage);
            }
            CoinConvertManager.SetCoinsPackageServerConfig(coinsPackageConfig);
        }

        // Each vassal entry maps coins to DiamondCost, active to a bool, production_multi from
        // double to float, and renttime to FullRentTime. All five keys are required per entry.
        if (jsonResponse.ContainsKey("vassals"))
        {
            JsonArray vassalResponse = jsonResponse.GetArray("vassals");
            var vassalConfigs = new List<ServantManager.ServantConfig>();

            foreach (JsonObject data in vassalResponse)
            {
                var vassalConfig = new ServantManager.ServantConfig()
                {
                    TypeID = data.GetInt("id").Value,
                    DiamondCost = data.GetInt("coins").Value,
                    IsAvailable = data.GetBool("active").Value,
                    ProductionMultiplier = (float)data.GetDouble("production_multi").Value,
                    FullRentTime = data.GetInt("renttime").Value
                };
                vassalConfigs.Add(vassalConfig);
            }

            ServantManager.InitializeConfig(vassalConfigs);
        }

        // The NPC list is optional. Each entry needs id, type and type_id, and the list goes to
        // SpecialOfferManager only when the key exists.
        if (jsonResponse.ContainsKey("npcs"))
        {
            JsonArray npcResponse = jsonResponse.GetArray("npcs");
            var npcs = new List<SpecialOfferManager.NPC>();

            foreach (JsonObject npcData in npcResponse)
            {
                var npc = new SpecialOfferManager.NPC()
                {
                    ID = npcData.GetInt("id").Value,
                    Type = npcData.GetString("type"),
                    TypeID = npcData.GetInt("type_id").Value
                };
                npcs.Add(npc);
            }

            SpecialOfferManager.SetNPCs(npcs);
        }

        // The two library arrays are independent: either may appear without the other. Each is
        // passed to LibraryManager as a raw JsonArray without parsing here.
        if (jsonResponse.ContainsKey("libraryPagesConfig"))
        {
            JsonArray libraryPagesConfig = jsonResponse.GetArray("libraryPagesConfig");
            LibraryManager.GetLibraryPagesConfigCallback(libraryPagesConfig);
        }
        if (jsonResponse.ContainsKey("libraryItemsConfig"))
        {
            JsonArray libraryItemsConfig = jsonResponse.GetArray("libraryItemsConfig");
            LibraryManager.GetLibraryItemsConfigCallback(libraryItemsConfig);
        }
    }

    /// <summary>
    /// Retrieves server options, which are used to toggle some game features.
    /// </summary>
    public static void GetOptionsCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();

        // Each of the four options falls back to false when its key is absent, so an empty options
        // object turns every one of them off.
        if (jsonResponse.ContainsKey("options"))
        {
            JsonObject options = jsonResponse.GetObject("options");

            if (options.ContainsKey("change_field"))
                GameManager.Settings.AllowAutomaticChangeOfField = options.GetBool("change_field").Value;
            else
                GameManager.Settings.AllowAutomaticChangeOfField = false;

            if (options.ContainsKey("instant_finish_all"))
                GameManager.Settings.AllowInstantFinishAll = options.GetBool("instant_finish_all").Value;
            else
                GameManager.Settings.AllowInstantFinishAll = false;

            if (options.ContainsKey("show_activeStoryQuests"))
                GameManager.Settings.ShowActiveQuests = options.GetBool("show_activeStoryQuests").Value;
            else
                GameManager.Settings.ShowActiveQuests = false;

            if (options.ContainsKey("personalizedAds"))
                VideoAdsManager.PersonalizedAds = options.GetBool("personalizedAds").Value;
            else
                VideoAdsManager.PersonalizedAds = false;

            // Ads are initialized only on this branch, after PersonalizedAds has been assigned, so
            // the flag is set before InitializeAds runs.
            VideoAdsManager.Instance.InitializeAds();
        }
        else //Crash handler - resets the options and sends them to the server
        {
            // Without an "options" object, the three game settings are set to false while
            // PersonalizedAds keeps its value and ads are not initialized. SetOptions is then
            // requested, and on success its callback requests the options again, which leads back
            // into this method.
            GameManager.Settings.AllowAutomaticChangeOfField = false;
            GameManager.Settings.AllowInstantFinishAll = false;
            GameManager.Settings.ShowActiveQuests = false;
            NetworkRequests.SetOptions();
        }
    }

    /// <summary>
    /// Debugging use for if the server saved the options (standard op)
    /// </summary>
    public static void SetOptionsCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();

        // A missing "optionsSaved" key skips both the refresh and the logging. On true the options
        // are fetched again, closing the round trip with GetOptionsCallback. On false only an
        // error is logged.
        if (jsonResponse.ContainsKey("optionsSaved"))
        {
            bool optionsSaved = jsonResponse.GetBool("optionsSaved").Value;

            if (optionsSaved)
                NetworkRequests.GetOptions();
            else
                Debug.LogError("Server could not save Game-Options");

            Debug.Log("Saved Options? " + optionsSaved + "\nGameManager.Settings.AllowInstantFinishAll = " + GameManager.Settings.AllowInstantFinishAll);
        }
    }

    /// <summary>
    /// Gets the Item and production recipe configuration - primarily for use of getting the data for shops(network-free)
    /// </summary>
    public static void GetConfigCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // "items" has no ContainsKey check and must be present.
        JsonArray itemArr = jsonResponse.GetArray("items");

        var itemList = new List<ProductionManager.Item>();
        var recipes = new List<ProductionManager.Recipe>();

        foreach (JsonObject item in itemArr)
        {
            // The key "thrashReward" is read as spelled and fills TrashReward. A missing "event"
            // gives EventID 0, and start_night and start_day become true only when exactly 1.
            // Amount always starts at 0.
            ProductionManager.Item itemRef = new ProductionManager.Item()
            {
                ItemID = item.GetInt("id").Value,
                Name = item.GetString("name"),
                Category = item.GetString("category"),
                Amount = 0,
                TrashReward = (float)item.GetDouble("thrashReward").Value,
                KudosReward = (float)item.GetDouble("kudosReward").Value,
                GuildTrashReward = (float)item.GetDouble("guildTrashReward").Value,
                HarvestExp = item.GetInt("harvest_xp").Value,
                ItemPrice = item.GetInt("money").Value,
                IsNightProduct = item.GetInt("start_night").Value == 1, 
                IsDayProduct = item.GetInt("start_day").Value == 1,
                EventID = item.ContainsKey("event") ? item.GetInt("event").Value : 0
            };
            itemList.Add(itemRef);

            // Items with IsOwnRecipe set get a recipe whose ID equals the item ID. Its single
            // ingredient is the item itself, and both the output item and the ingredient come from
            // ReturnCopy.
            if (itemRef.IsOwnRecipe)
            {
                ProductionManager.Recipe recipe = new ProductionManager.Recipe()
                {
                    ID = itemRef.ItemID,
                    Item = itemRef.ReturnCopy(),
                    Ingredients = new List<ProductionManager.Item>()
                };
                recipe.Item.Amount = item.GetInt("amount").Value;/* the amount received after production is done */
                recipe.Ingredients.Add(itemRef.ReturnCopy());         /* gets own ID */
                recipe.Ingredients[0].Amount = 1; /* always 1 for own */
                // minLevel, structure, duration and the amount read above are only needed for
                // these items, but must exist on them.
                recipe.Level = item.GetInt("minLevel").Value;
                recipe.BuildingID = item.GetInt("structure").Value;
                recipe.Duration = item.GetInt("duration").Value;
                recipes.Add(recipe);
            }
        }

        // These recipes are passed with true, before the item list is set.
        // GetProductionRecipesCallback later passes its own recipes with false.
        ProductionManager.SetRecipes(recipes, true);
        ProductionManager.SetItems(itemList);
    }

    /// <summary>
    /// Gets the normal production recipes.
    /// </summary>
    public static void GetProductionRecipesCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // "recipes" has no ContainsKey check and must be present.
        JsonArray recipeArr = jsonResponse.GetArray("recipes");
        
        var list = new List<ProductionManager.Recipe>();
        foreach (JsonObject entry in recipeArr)
        {
            var recipe = new ProductionManager.Recipe()
                {
                    ID = entry.GetInt("recipeID").Value,
                    Duration = entry.GetInt("duration").Value,
                    BuildingID = entry.GetInt("structureID").Value,
                    AnimalID = entry.GetInt("animalID").Value,
                    Level = entry.GetInt("level").Value
                };

            // The delegate reads itemID from the entry on every comparison. Find returns the first
            // item whose ItemID matches, or null when none does.
            ProductionManager.Item item = ProductionManager.Items.Find(
                delegate(ProductionManager.Item obj) { return (obj.ItemID == entry.GetInt("itemID").Value); });

            // Structure 22 recipes are only logged here. They continue through the loop and are
            // still added when their item is found.
            if (recipe.BuildingID == 22) // Barn
            {
                Debug.LogError("Config Error: Recipe ID " + recipe.ID + " shouldn't be there.");
            }
            // A missing item drops only this recipe. For example, an itemID of 999 with no
            // matching entry in Items logs an error, and the loop moves on to the next recipe.
            if (item == null)
            {
                Debug.LogError("Config Error: Recipe ID " + recipe.ID + " produces item ID " + entry.GetInt("itemID").Value + ", which isn't defined.");
                continue;
            }
            // The recipe's output is a ReturnCopy of the found item with the entry's amount. Its
            // ingredients come from ReturnItemList on the "ingredients" array.
            recipe.Item = item.ReturnCopy();
            recipe.Item.Amount = entry.GetInt("amount").Value;
            recipe.Ingredients = ReturnItemList(entry.GetArray("ingredients"));

            list.Add(recipe);
        }

        ProductionManager.SetRecipes(list, false); 
    }

    /// <summary>
    /// Parses the required "decorations" array into decoration types with their drop tables and
    /// passes all of them to DecorationManager in one call after the loop.
    /// </summary>
    public static void GetDecorationConfigCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();

		var decorationTypes = new List<DecorationManager.DecorationType>();

		JsonArray decorationArr = jsonResponse.GetArray ("decorations");
		foreach (JsonObject decorationData in decorationArr)
		{
			// "refill" is optional and defaults to 0; typeID, points and drop_amount are required.
			DecorationManager.DecorationType decorationType = new DecorationManager.DecorationType ()
			{
				ID = decorationData.GetInt ("typeID").Value,
				Exp = decorationData.GetInt ("points").Value,
				Amount = decorationData.GetInt ("drop_amount").Value,
                RefillMoneyCost = decorationData.ContainsKey("refill") 
                    ? decorationData.GetInt("refill").Value : 0,
				
				DropChances = new List<DecorationManager.DropChance> ()
			};
			JsonArray dropArr = decorationData.GetArray ("drops");
			foreach (JsonObject dropData in dropArr) 
			{
				// Drops whose chance is zero or negative are left out. For example, chances 30, 0
				// and 70 give two DropChance entries, 30 and 70. A drops array with only zero
				// chances still adds the type, with an empty DropChances list.
				if (dropData.GetInt ("chance").Value > 0) 
				{
					DecorationManager.DropChance dropChance = new DecorationManager.DropChance () 
					{
						ItemID = dropData.GetInt ("itemID").Value,
						Chance = dropData.GetInt ("chance").Value
					};
					decorationType.DropChances.Add (dropChance);
				}
			}
			decorationTypes.Add (decorationType);
		}
		DecorationManager.InitializeDecorationTypes (decorationTypes);
    }

    /// <summary>
    /// Forwards data to the TradingManager.
    /// </summary>
    /// <param name="response"></param>
    public static void GetTruckRentPricesCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // "truckPrices" is required, and each entry's coins value becomes Cost.
        JsonArray prices = jsonResponse.GetArray("truckPrices");

        var leasingTypes = new List<TradingManager.LeasingType>();

        foreach (JsonObject priceData in prices)
        {
            var leasingType = new TradingManager.LeasingType()
            {
                ID = priceData.GetInt("id").Value,
                TruckID = priceData.GetInt("truck_id").Value,
                Cost = priceData.GetInt("coins").Value,
                Duration = priceData.GetInt("duration").Value,
                Discount = priceData.GetInt("discount").Value
            };

            leasingTypes.Add(leasingType);
        }

        TradingManager.SetLeasingTypes(leasingTypes);
    }

    /// <summary>
    /// Forwards data to the ObstacleManager.
    /// </summary>
    /// <param name="response"></param>
    public static void GetObstaclePriceCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        // "obstacles" and "ruins" are both required and feed one list, with all obstacle entries
        // ahead of all ruin entries.
        JsonArray prices = jsonResponse.GetArray("obstacles");

        List<ObstacleManager.ObstacleType> obstacleTypes = new List<ObstacleManager.ObstacleType>();

        foreach (JsonObject priceData in prices)
        {
            var obstacleType = new ObstacleManager.ObstacleType()
            {
                ID = priceData.GetInt("typeID").Value,
                MoneyCost = priceData.GetInt("money").Value,
                CoinCost = priceData.GetInt("coins").Value,
                Items = ReturnItemList(priceData.GetArray("items"))
            };
            obstacleTypes.Add(obstacleType);
        }

        JsonArray ruinPrices = jsonResponse.GetArray("ruins");

        foreach (JsonObject priceData in ruinPrices)
        {
            // Ruin entries set NewID but no CoinCost, while obstacle entries set CoinCost but no
            // NewID; the unset field keeps its default value.
            var obstacleType = new ObstacleManager.ObstacleType()
            {
                ID = priceData.GetInt("typeID").Value,
                MoneyCost = priceData.GetInt("money").Value,
                Items = ReturnItemList(priceData.GetArray("items")),
                NewID = priceData.GetInt("newID").Value
            };
           obstacleTypes.Add(obstacleType);
        }

        // Obstacles and ruins are handed over together in a single call.
        ObstacleManager.SetTypeValues(obstacleTypes);
    }

    #endregion //Configuration-Scope Ends

    #region User Data

    /// <summary>
    /// Initializes the game after login - game size and user information.
    /// </summary>
    /// <param name="response"></param>
    public static void InitializeFarmCallback(IJsonResult response)
    {
        // ResetGame runs before any farm data is applied. The four parsers then read the same
        // response in the order profile, extensions, buildings, gifts.
        GameManager.ResetGame();
        GetUserProfileCallback(response);
        GetExtensionConfigurationCallback(response);
        GetFarmBuildingsCallback(response);
        GetGiftsCallback(response);
    }

    /// <summary>
    /// Initializes user data after login.
    /// </summary>
    /// <param name="response"></param>
    public static void GetUserProfileCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();

        // Every field except is_payment is required. HasFirstPayment is true only when is_payment
        // exists and equals 1.
        var data = new GameManager.PlayerData()
        {
            ID = jsonResponse.GetInt("user_id").Value,
            Money = jsonResponse.GetInt("money").Value,
            Coins = jsonResponse.GetInt("coins").Value,
            Level = jsonResponse.GetInt("level").Value,
            Experience = jsonResponse.GetInt("points").Value,
            ExperienceNextLevel = jsonResponse.GetInt("nextLevel").Value,
            ExperienceCurrentLevel = jsonResponse.GetInt("currentLevel").Value,
            Name = jsonResponse.GetString("name"),
            Avatar = jsonResponse.GetInt("avatar").Value,
            HasFirstPayment = jsonResponse.ContainsKey("is_payment") && jsonResponse.GetInt("is_payment") == 1
        };

        GameManager.UpdatePlayerData(data);
        // The device account name is set from the same name just placed in the player data.
        GameManager.SetDeviceAccountName(data.Name);

        // fl_block and msg_block become true only when they hold exactly 1.
        var stats = new StatsManager.Settings()
        {
            BlockFriendRequests = jsonResponse.GetInt("fl_block").Value == 1,
            BlockMessages = jsonResponse.GetInt("msg_block").Value == 1
        };
        StatsManager.UpdateSettings(stats);

        // The friend slot count comes from maxFriends, with 0 as the second argument.
        RelationsManager.SetSlots(jsonResponse.GetInt("maxFriends").Value, 0);
        TutorialManager.SetTutorial(jsonResponse.GetInt("tutorial").Value);
    }

    /// <summary>
    /// Instantiates how the farm will look after login.
    /// </summary>
    /// <param name="response"></param>
    public static void GetExtensionConfigurationCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        JsonArray extensionArr = jsonResponse.GetArray("extensions");
        
        var extensions = new List<ExtensionManager.ExtensionData>();
        foreach (JsonObject data in extensionArr)
        {
            // x and y are integers turned into a Vector2 position. "open" equal to 1 marks the
            // extension purchasable, while "owned" is read directly as a bool.
            var extension = new ExtensionManager.ExtensionData()
                {
                    ID = data.GetInt("extensionID").Value,
                    StartPos = new Vector2(data.GetInt("x").Value, data.GetInt("y").Value),
                    Owned = data.GetBool("owned").Value,
                    Purchasable = data.GetInt("open").Value == 1,
                    RuinIndex = data.GetInt("ruins").Value
                };
            extensions.Add(extension);
        }
        ExtensionManager.SetArea(extensions);
    }

    /// <summary>
    /// Gets structure configuration data and is forwarding it to the BuildingManager.
    /// </summary>
    /// <param name="response"></param>
    public static void GetFarmBuildingsCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();
        JsonArray structureArr = jsonResponse.GetArray("structures");

        var buildings = new List<BuildingManager.BuildingData>();
        var upgrades = new List<UpgradeManager.Upgrade>();

        foreach (JsonObject data in structureArr)
        {
            // Every structure becomes building data through ReturnBuildingData, whether or not it
            // has an upgrade.
            buildings.Add(ReturnBuildingData(data));

            if (data.ContainsKey("upgrade"))//Should come if upgradeable - precreates the data
            {
                UpgradeManager.Upgrade upgradeRef;
                JsonObject upg = data.GetObject("upgrade");

                // The upgrade is keyed by the structure's uniqueID, so each upgrade entry belongs
                // to exactly one structure from this array.
                upgradeRef = new UpgradeManager.Upgrade()
                {
                    BuildingID = data.GetInt("uniqueID").Value,
                    Money = upg.GetInt("money").Value,
                    Coins = upg.GetInt("coins").Value,
                    Items = ReturnItemList(upg.GetArray("items"))
                };
                if (upg.ContainsKey("newCapacity"))//Because it doesn't increase it for all buildings
                    upgradeRef.NewCapacity = upg.GetInt("newCapacity").Value;

                // When "newCapacity" is absent, NewCapacity keeps its default value.
                upgrades.Add(upgradeRef);
            }
        }

        // Buildings are initialized before the upgrade values are set.
        BuildingManager.InitializeBuildings(buildings);
        UpgradeManager.SetValues(upgrades);
    }

    /// <summary>
    /// Gets the user's personal gifts by the ID.
    /// </summary>
    /// <param name="response"></param>
    public static void GetGiftsCallback(IJsonResult response)
    {
        JsonObject jsonResponse = response.ToObject();

        if (jsonResponse.ContainsKey("gifts"))
        {
            JsonArray giftsResponse = jsonResponse.GetArray("gifts");
            var giftsList = new List<SpecialOfferManager.Gift>();

            // The counter caps the list at 20 gifts. With 25 entries, the first 20 are kept and
            // the loop breaks on the twentieth. An empty array still calls SetGifts with an empty
            // list.
            int giftCounter = 0;
            foreach (JsonObject giftEntry in giftsResponse)
            {
                var gift = new SpecialOfferManager.Gift()
                {
                    ID = giftEntry.GetInt("giftID").Value,
                    GiverName = giftEntry.GetString("fromUser")
                };

                giftsList.Add(gift);

                Debug.Log("Paymentitem\nGetGiftsCallback: Gift-ID: " + gift.ID);

                giftCounter += 1;

                if (giftCounter >= 20)
                    break;
            }

            // SetGifts is called only when "gifts" exists. Otherwise only a log line is written,
            // and gifts are not touched here.
            SpecialOfferManager.SetGifts(giftsList);
        }
        else 
            Debug.Log("Paymentitem\nGetGiftsCallback: No Gift in response");
    }

    #endregion //User Data Scope Ends

    #endregion //Callback-Methods
}
