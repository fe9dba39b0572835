/*
 * Turns server JSON replies about buildings, animals, fields, decorations, servants and the pony
 * stable into calls on the client's managers and dialogs. Each handler converts its IJsonResult
 * with ToObject, picks a path from the "response" string or from which keys are present, and
 * passes the parsed values on to ProductionManager, BuildingManager, DecorationManager,
 * UpgradeManager, ServantManager, PonyManager or a GUI element. Item changes usually go through
 * AddItems and then SyncItems. Most handlers also pass the same object to UpdateRepeatingData.
 * Several premium and stop handlers reuse another handler on the same response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class NetworkCallbacks
{
    #region Decoratios

    /// <summary>
    /// Compared with the "response" string in BuyBuildingCallback; this one, STRUCTURE_GIFT and
    /// PAY_BONUS_STRUCTURE all take the same placement path there.
    /// </summary>
    const string BUY_BUILDING = "buyBuilding";

	const string STRUCTURE_GIFT = "structureGift";
	const string PAY_BONUS_STRUCTURE = "payBonusStructure";

	#endregion

	#region Animals/ Tree/ Field/ Pony Stable

	/// <summary>
	/// BUY_ANIMAL and BUY_PONY pick branches in BuyBuildingCallback, PLANT_SEED is checked by
	/// PlantFieldCallback and PRODUCE by ProduceItemCallback.
	/// </summary>
	const string BUY_ANIMAL = "buyAnimal";
    const string PLANT_SEED = "plantSeed";
    const string PRODUCE = "produce";

    const string BUY_PONY = "buyPony";
    #endregion

    #region Server Functions

	/// <summary>
	/// Handles the replies for every kind of shop purchase and dispatches on "response": ponies,
	/// animals, placeable structures and toolboxes each get their own branch. An unmatched response
	/// string skips the switch, but the upgrade block and UpdateRepeatingData still run.
	/// </summary>
	public static void BuyBuildingCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();
		// placed becomes false only when PlaceBuildingFromShop rejects the building; then
		// UpdateRepeatingData is skipped for this reply, while the upgrade block below still runs.
		bool placed = true;
		switch (jObject.GetString("response"))
		{
			case BUY_PONY:
				//Warning für doppelte Tiere löschen
				if (jObject.ContainsKey("warning"))
				{
					// A pony reply that carries "warning" leaves the method at once, so neither
					// the upgrade block nor UpdateRepeatingData runs for it.
					return;
				}
				// Pony replies spell the building key "uniqueId", while the other branches and the
				// upgrade block below read "uniqueID".
				ProductionManager.AddPony(new ProductionManager.Pony()
				{
					BuildingID = jObject.GetInt("uniqueId").Value,
					ID = jObject.GetInt("uniquePonyId").Value,
					SlotID = jObject.GetInt("slot").Value,
					PonyID = jObject.GetInt("ponyID").Value,
					Skin = jObject.GetInt("skinInfo").Value
				});
				break;
			case BUY_ANIMAL:
                // Only this exact warning text takes the retry path. Any other warning falls
                // through to the normal add-animal branch.
                if (jObject.ContainsKey("warning") && jObject.GetString("warning") == "removed wrong barn entry")
                {
                    string flatId = jObject.GetString("id");
                    // The flat id is passed on as a string and the purchase is started again
                    // through the coroutine, so no animal is added from this reply.
                    GameManager.StartBuyAnimalCoroutine(flatId);
                }
                else
                {
                    List<int> skinIds = new List<int>();

                    // skinInfo is a pipe-separated list of integers, for example "3|7|7" gives the
                    // skin list [3, 7, 7]. Each segment must parse as an int, otherwise int.Parse
                    // throws a FormatException.
                    string[] varNames = jObject.GetString("skinInfo").Split('|');
                    foreach (var v in varNames)
                    {
                        skinIds.Add(int.Parse(v));
                    }

                    // Each purchase reply adds one animal with Amount 1, and its skins come from
                    // the parsed list.
                    ProductionManager.Animal animal = new ProductionManager.Animal
                    {
                        ID = jObject.GetInt("animalID").Value,
                        BuildingID = jObject.GetInt("uniqueID").Value,
                        Amount = 1,
                        Skins = skinIds
                    };

                    ProductionManager.AddAnimal(animal);
                }
                break;
            case BUY_BUILDING:
			case PAY_BONUS_STRUCTURE:
			case STRUCTURE_GIFT:
				// New structures always start at Level 1. Name and isOutside are set only when the
				// reply has those keys, otherwise they keep the BuildingData defaults.
				BuildingManager.BuildingData data = new BuildingManager.BuildingData()
				{
					ID = jObject.GetInt("uniqueID").Value,
					Type = jObject.GetInt("typeID").Value,
					Size = new Vector2(jObject.GetInt("sizeX").Value, jObject.GetInt("sizeY").Value),
					Level = 1
				};
				if (jObject.ContainsKey("name"))
				{
					data.Name = jObject.GetString("name");
				}
				if (jObject.ContainsKey("isOutside"))
				{
					data.isOutside = jObject.GetBool("isOutside").Value;
				}
				placed = BuildingManager.PlaceBuildingFromShop(data);
				break;
			// A toolbox purchase changes only the inventory. Nothing is placed, and placed stays
			// true.
			case "buyToolbox":
				if (jObject.ContainsKey("itemChanges"))
				{
					AddItems(jObject.GetArray("itemChanges"));
				}
				break;
		}
        // Runs for every response type that reaches this point. The building id comes from the
        // top-level "uniqueID" key, not from the upgrade object.
        if (jObject.ContainsKey("upgrade"))
        {
            JsonObject upgradeData = jObject.GetObject("upgrade");
            UpgradeManager.Upgrade upgrade = new UpgradeManager.Upgrade
            {
                BuildingID = jObject.GetInt("uniqueID").Value,
                Money = upgradeData.GetInt("money").Value,
                Coins = upgradeData.GetInt("coins").Value,
                Items = ReturnItemList(upgradeData.GetArray("items"))
            };
            UpgradeManager.SetValues(upgrade);
        }
        // Placement failure (placed false) keeps the shared repeating data from being applied to a
        // building that was not placed.
        if (placed)
		{
			UpdateRepeatingData(jObject);
		}
	}

	/// <summary>
	/// Applies the result of an upgrade request. "upgradeBuilding" updates the stored next-upgrade
	/// costs, the level and the capacity. "upgradeFail" opens the premium dialog for the missing
	/// resources. Any other response does nothing.
	/// </summary>
	public static void UpgradeBuildingCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        if (jObject.GetString("response") == "upgradeBuilding")
        {
            int buildingId = jObject.GetInt("uniqueID").Value;
            // If the reply has an "upgrade" object, those are the costs of the next upgrade and
            // they are stored. Without it the building's stored upgrade is removed, which is the
            // path taken when no further upgrade is offered.
            if (jObject.ContainsKey("upgrade"))
            {
                UpgradeManager.Upgrade upgrade = new UpgradeManager.Upgrade();
                JsonObject upgradeData = jObject.GetObject("upgrade");
                upgrade.BuildingID = buildingId;
                upgrade.Money = upgradeData.GetInt("money").Value;
                upgrade.Coins = upgradeData.GetInt("coins").Value;
                upgrade.Items = ReturnItemList(upgradeData.GetArray("items"));
                // newCapacity is optional. When it is absent, the Upgrade keeps its default value
                // for that field.
                if (upgradeData.ContainsKey("newCapacity"))
                {
                    upgrade.NewCapacity = upgradeData.GetInt("newCapacity").Value;
                }
                UpgradeManager.SetValues(upgrade);
            }
            else
            {
                UpgradeManager.RemoveUpgrade(buildingId);
            }

            // Capacity is optional. Null is passed when the reply has none, so the callee can tell
            // "no capacity change" apart from a value.
            if (jObject.ContainsKey("capacity"))
            {
                UpgradeManager.UpgradeBuildingCallback(buildingId, jObject.GetInt("upgradeLevel").Value, jObject.GetInt("capacity").Value);
            }
            else
            {
                UpgradeManager.UpgradeBuildingCallback(buildingId, jObject.GetInt("upgradeLevel").Value, null);
            }
            if (jObject.ContainsKey("itemChanges"))
            {
                AddItems(jObject.GetArray("itemChanges"));
            }
            UpdateRepeatingData(jObject);
        }
        else if (jObject.GetString("response") == "upgradeFail")
        {
            // "missing" describes the shortfall. Its item list is null when the server sent no
            // "items", while "money" must be there because coinMiss.Value is read directly.
            JsonObject missing = jObject.GetObject("missing");
            List<ProductionManager.Item> items = (missing.ContainsKey("items")) ? ReturnItemList(missing.GetArray("items")) : null;
            int? coinMiss = missing.GetInt("money");
            // Sends the shortfall, the building id and the premium coin cost to the shared
            // premium-production dialog, marked as an Upgrade so it is not treated as a normal
            // production.
            ProductionManager.GetProduceWithPremiumCostCallback(items, coinMiss.Value, jObject.GetInt("uniqueID").Value, jObject.GetInt("coinsCost").Value, GUIProduceWithPremium.PremiumProductionType.Upgrade);
        }
    }

	/// <summary>
	/// Only forwards the refund amount that the sell-animal dialog shows. Nothing is removed and no
	/// repeating data is applied here.
	/// </summary>
	public static void GetSellAnimalInfoCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();
		ProductionManager.InitializeSellAnimalCallback(jObject.GetInt("refundMoney").Value);
	}

	public static void SellAnimalCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();
		// Removes the animal by the building's unique id in the reply, and only then applies the
		// repeating data.
		ProductionManager.RemoveAnimal(jObject.GetInt("uniqueID").Value);
		UpdateRepeatingData(jObject);
	}

	/// <summary>
	/// A "warning" means the server did not accept the move. The open window is closed without a
	/// save flag, and the farm overview and the building list are requested again so the client
	/// returns to the server's layout.
	/// </summary>
	public static void MoveBuildingCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();

		if (jObject.ContainsKey("warning"))
		{
			GameManager.CloseOpenWindow(false);

            NetworkRequests.GetFarmOverview();
            NetworkRequests.GetFarmBuildings();
		}

		// Only the presence of "gifts" matters here. Its contents are not read, and the gift list
		// is fetched again in a separate request.
		if (jObject.ContainsKey("gifts"))
		{
			NetworkRequests.GetGifts(); 
		}

		UpdateRepeatingData(jObject);
	}

	public static void GetDestroyBuildingRefundAmountCallback(IJsonResult response)
	{
		// Both refund values sit inside the nested "refunds" object, not at the top level.
		JsonObject jObject = response.ToObject().GetObject("refunds");
		BuildingManager.GetDeleteRefundAmountCallback(jObject.GetInt("money").Value, jObject.GetInt("coins").Value);
	}

	public static void DestroyBuildingCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();
		UpdateRepeatingData(jObject);
	}

	public static void InformServerThatThereIsNoSpaceToPlaceCallback(IJsonResult response)
	{
		// Applies the repeating data first, then passes the raw response to GetGiftsCallback,
		// which parses the gift data from it on its own.
		JsonObject jObject = response.ToObject();
		UpdateRepeatingData(jObject);
		GetGiftsCallback(response);
	}

	/// <summary>
	/// Handles the reply to planting a seed. On success the items are applied and the field's
	/// productions are rebuilt from "all". "plantSeedFail" goes to the premium path.
	/// UpdateRepeatingData runs on every path, even for an unmatched response.
	/// </summary>
	public static void PlantFieldCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if(jObject.GetString("response") == PLANT_SEED)
        {

            if (jObject.ContainsKey("itemChanges"))
            {
                AddItems(jObject.GetArray("itemChanges"));
                // AddItems applies the item changes to the client inventory, and SyncItems is then
                // called with the same array. The produce and feed handlers follow this same
                // pairing.
                SyncItems(jObject.GetArray("itemChanges"));
            }
            // The reply's "all" array holds the field's complete production list, and
            // SetProduction replaces the building's productions with it under the Produce type.
            ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value,
                GetFieldProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.Produce);

        }
        else if (jObject.GetString("response") == "plantSeedFail")
        {
            SetProductionWithPremium(jObject);
        }
        
        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Finishes a planting that was paid with premium currency. Item changes go only through
    /// SyncItems, not through AddItems. After that, either the next free field is selected
    /// automatically or the player is told what to do next.
    /// </summary>
    public static void PlantFieldForPremiumCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if (jObject.ContainsKey("itemChanges"))
        {
            SyncItems(jObject.GetArray("itemChanges"));
        }

        ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value,
                GetFieldProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.Produce);

        UpdateRepeatingData(jObject);

        if(GameManager.Settings.AllowAutomaticChangeOfField)
        {
            ProductionManager.JumpToNextFreeField();
        }
        else
        {
            // This path needs GameManager.SelectedBuilding to be set. Its productions are counted
            // after SetProduction has replaced them above.
            List<ProductionManager.Production> productionOnField = ProductionManager.Productions.FindAll(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID);
            // Only a count of exactly four starts the follow-up. With fewer productions nothing
            // more happens.
            if (productionOnField.Count == 4)
            {
                Building freeBuilding = ProductionManager.GetFreeBuilding(22, false);
                // If a free building is found, a dialog offers to jump to it. If none is found,
                // the full-queue dialog opens in its FieldNew state.
                if (freeBuilding != null)
                {
                    GUIJumpToNextBuilding gui = (GUIJumpToNextBuilding)GameManager.GetGUIElement(typeof(GUIJumpToNextBuilding));
                    gui.Initialize(freeBuilding);
                }
                else
                {
                    GUIFullQueue guiFullQueue = (GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue));
                    guiFullQueue.Initialize(GUIFullQueue.GUIFullQueueState.FieldNew);
                }
            }
        }
    }

    /// <summary>
    /// Handles a field harvest. The building id is passed to AddItems together with the changes,
    /// and the rebuilt production list is applied under the Collect type, which tells it apart from
    /// the Produce type used for planting.
    /// </summary>
    public static void HarvestFieldCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if (jObject.ContainsKey("itemChanges"))
        {
            AddItems(jObject.GetArray("itemChanges"), jObject.GetInt("uniqueID").Value);
            SyncItems(jObject.GetArray("itemChanges"));
        }
        // "all" is optional here. Without it the field's productions are left as they are.
        if (jObject.ContainsKey("all"))
        {
            ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value,
                GetFieldProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.Collect);
        }
        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Unlike PlantFieldCallback, this checks first that "response" exists. A reply without it only
    /// has its repeating data applied.
    /// </summary>
    public static void ProduceItemCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        if (jObject.ContainsKey("response"))
        {
            if (jObject.GetString("response") == PRODUCE)
            {
                if (jObject.ContainsKey("itemChanges"))
                {
                    AddItems(jObject.GetArray("itemChanges"));
                    SyncItems(jObject.GetArray("itemChanges"));
                }

                // GetItemProductions parses "all" as production-building items, while the field
                // and animal handlers use their own parsers for the same key.
                ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value,
                    GetItemProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.Produce);

            }
            else if (jObject.GetString("response") == "productionFail")
            {
                SetProductionWithPremium(jObject);
            }
        }
        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Reuses ProduceItemCallback, which already calls UpdateRepeatingData on a freshly converted
    /// object. The call below then applies the repeating data a second time.
    /// </summary>
    public static void ProduceItemForPremiumCallback(IJsonResult response)
    {       
        ProduceItemCallback(response);
        JsonObject jObject = response.ToObject();       
        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Collects finished items from a production building. It mirrors HarvestFieldCallback but
    /// parses "all" with GetItemProductions.
    /// </summary>
    public static void CollectItemCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if (jObject.ContainsKey("itemChanges"))
        {
            AddItems(jObject.GetArray("itemChanges"), jObject.GetInt("uniqueID").Value);
            SyncItems(jObject.GetArray("itemChanges"));
        }
        if (jObject.ContainsKey("all"))
        {
            ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value,
                GetItemProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.Collect);
        }
        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Handles feeding animals. "feed" applies the items and, if "all" is present, rebuilds the
    /// animal productions. "feedFail" goes to the premium path. Repeating data is applied on every
    /// path.
    /// </summary>
    public static void FeedAnimalCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();

		if (jObject.GetString("response") == "feed")
		{

			if (jObject.ContainsKey("itemChanges"))
			{
				AddItems(jObject.GetArray("itemChanges"));
				SyncItems(jObject.GetArray("itemChanges"));
			}
			if (jObject.ContainsKey("all"))
			{
				ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value,
					GetAnimalProductions(jObject.GetInt("uniqueID").Value,
					jObject.GetArray("all")),
					ProductionManager.ProductionType.Produce);
			}
		}
		else if (jObject.GetString("response") == "feedFail")
		{
			SetProductionWithPremium(jObject);
		}

		UpdateRepeatingData(jObject);
	}

	/// <summary>
	/// Reuses FeedAnimalCallback, so the repeating data is applied inside that handler and again
	/// below.
	/// </summary>
	public static void FeedAnimalForPremiumCallback(IJsonResult response)
	{
		FeedAnimalCallback(response);
		JsonObject jObject = response.ToObject();
		UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Collects animal products. The building id goes to AddItems, and "all" is parsed with
    /// GetAnimalProductions under the Collect type.
    /// </summary>
    public static void CollectAnimalCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if (jObject.ContainsKey("itemChanges"))
        {
            AddItems(jObject.GetArray("itemChanges"), jObject.GetInt("uniqueID").Value);
            SyncItems(jObject.GetArray("itemChanges"));
        }
        if (jObject.ContainsKey("all"))
        {
            ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value,
                GetAnimalProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.Collect);
        }
        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Harvests a bush or tree decoration. The item list goes to DecorationManager together with
    /// the "cooldown" value, and SyncItems is then called with the same changes.
    /// </summary>
    public static void HarvestBushCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();
		int uniqueId = jObject.GetInt("uniqueID").Value;

		if (jObject.ContainsKey("itemChanges"))
		{
			DecorationManager.CollectDecorationItemCallback(uniqueId, jObject.GetDouble("cooldown").Value, ReturnItemList(jObject.GetArray("itemChanges")));
			SyncItems(jObject.GetArray("itemChanges"));
		}
		// A "treeCycle" object swaps the placed structure for the one given by newStructureID
		// under the same unique id.
		if (jObject.ContainsKey("treeCycle"))
		{
			BuildingManager.ChangeBuilding(uniqueId, jObject.GetObject("treeCycle").GetInt("newStructureID").Value);
		}
		UpdateRepeatingData(jObject);
		// The "silo" warning is checked only after the repeating data has been applied, and it
		// opens the full-storage dialog with true. WorkDecorationCallback uses false for its
		// "shelter" warning.
		if (jObject.ContainsKey("warning") && jObject.GetString("warning") == "silo")
		{
			GUIFullStorage gui = (GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage));
			gui.Initialize(true);
		}
	}
	/// <summary>
	/// Like HarvestBushCallback, but the time value comes from "ready" instead of "cooldown", and
	/// there is no tree-cycle step.
	/// </summary>
	public static void WorkDecorationCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();
		// This check uses Contains, while the other handlers in this class use ContainsKey.
		if (jObject.Contains("itemChanges"))
		{
			DecorationManager.CollectDecorationItemCallback(jObject.GetInt("uniqueID").Value, jObject.GetDouble("ready").Value, ReturnItemList(jObject.GetArray("itemChanges")));
			SyncItems(jObject.GetArray("itemChanges"));
		}

		UpdateRepeatingData(jObject);

		if (jObject.ContainsKey("warning") && jObject.GetString("warning") == "shelter")
		{
			GUIFullStorage gui = (GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage));
			gui.Initialize(false);
		}
	}

    /// <summary>
    /// Repeating data is applied before the decoration is refilled with its ready time and its
    /// current and maximum cycle counts.
    /// </summary>
    public static void RefillDecorationCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        UpdateRepeatingData(jObject);
        DecorationManager.RefillDecorationCallback(jObject.GetInt("uniqueID").Value, jObject.GetDouble("ready").Value, jObject.GetInt("cycle").Value, jObject.GetInt("cycleMax").Value);
    }

    /// <summary>
    /// Each item change goes to ProductionManager one at a time with its id and amount. AddItems is
    /// not called, only SyncItems on the whole array.
    /// </summary>
    public static void DonateItemCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if (jObject.ContainsKey("itemChanges"))
        {
            JsonArray itemChanges = jObject.GetArray("itemChanges");
            foreach (JsonObject itemChange in itemChanges)
            {
                ProductionManager.DonateItemCallback(itemChange.GetInt("itemID").Value, itemChange.GetInt("amount").Value);
            }
            SyncItems(jObject.GetArray("itemChanges"));
        }

        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Any "warning" makes the whole reply a no-op. On success the items are returned to the
    /// building and the production is removed by its id. No repeating data is applied on either
    /// path.
    /// </summary>
    public static void AbortProductionCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if (!jObject.ContainsKey("warning"))
        {

            if (jObject.ContainsKey("itemChanges"))
            {
                AddItems(jObject.GetArray("itemChanges"), jObject.GetInt("uniqueID").Value);
                SyncItems(jObject.GetArray("itemChanges"));
            }
            ProductionManager.AbortProductionCallback(jObject.GetInt("uniqueID").Value, jObject.GetInt("productionID").Value);

        }
    }

    public static void GetInstantFinishCostForProductionCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        // completeInstantCost is optional and defaults to 0, so the cost callback always gets a
        // value even when the server leaves it out.
        int upgradeCost = 0;
        if (jObject.ContainsKey("completeInstantCost"))
        {
            upgradeCost = jObject.GetInt("completeInstantCost").Value;
        }

        // Passes the instant-finish cost, the production id and the optional completion cost to
        // ProductionManager. This method only prices the finish, and
        // InstantFinishProductionCallback applies it.
        ProductionManager.GetInstantFinishProductionCostCallback(jObject.GetInt("cost").Value, jObject.GetInt("productionID").Value, upgradeCost);
    }

    public static void InstantFinishProductionCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        if (jObject.ContainsKey("all"))
        {
            // Rebuilds the productions under the InstantFinish type, and only when "all" is
            // present.
            ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value, GetItemProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.InstantFinish);
        }
        UpdateRepeatingData(jObject);
    }

    public static void GetInstantFinishCostForFieldCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        int upgradeCost = 0;
        if (jObject.ContainsKey("completeInstantCost"))
        {
            upgradeCost = jObject.GetInt("completeInstantCost").Value;
        }

        // For fields the production id is read from "plantID", while the item and animal variants
        // read "productionID". All three pass it through the same ProductionManager callback.
        ProductionManager.GetInstantFinishProductionCostCallback(jObject.GetInt("cost").Value, jObject.GetInt("plantID").Value, upgradeCost);
    }

    public static void InstantFinishFieldCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        if (jObject.ContainsKey("all"))
        {
            ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value, GetFieldProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.InstantFinish);
        }
        UpdateRepeatingData(jObject);
    }

    public static void GetInstantFinishCostForAnimalProductionCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        int upgradeCost = 0;
        if (jObject.ContainsKey("completeInstantCost"))
        {
            upgradeCost = jObject.GetInt("completeInstantCost").Value;
        }

        ProductionManager.GetInstantFinishProductionCostCallback(jObject.GetInt("cost").Value, jObject.GetInt("productionID").Value, upgradeCost);
    }

    public static void InstantFinishAnimalProductionCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        if (jObject.ContainsKey("all"))
        {
            ProductionManager.SetProduction(jObject.GetInt("uniqueID").Value, GetAnimalProductions(jObject.GetInt("uniqueID").Value, jObject.GetArray("all")), ProductionManager.ProductionType.InstantFinish);
        }
        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Trees are priced per decoration. The unique id stands in for a production id, and there is
    /// no optional completion cost.
    /// </summary>
    public static void GetInstantFinishCostForTreeCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        DecorationManager.GetInstantFinishProductionCostCallback(jObject.GetInt("cost").Value, jObject.GetInt("uniqueID").Value);
    }

    public static void InstantFinishTreeCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        // Tells DecorationManager to finish the decoration by its unique id alone. No item or
        // production data is read from this reply.
        DecorationManager.InstantFinishProductionCallback(jObject.GetInt("uniqueID").Value);
        UpdateRepeatingData(jObject);
    }

	public static void BuyServantCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();

		// "vassals" is read first. "newVassal" is used only when "vassals" is absent, so when both
		// are present only "vassals" is applied.
		if (jObject.ContainsKey("vassals"))
		{
			ServantManager.AddServants(ReturnServants(jObject.GetArray("vassals")));
		}
		else if (jObject.ContainsKey("newVassal"))
		{
			ServantManager.AddServants(ReturnServants(jObject.GetArray("newVassal")));
		}
		UpdateRepeatingData(jObject);
	}

	/// <summary>
	/// Replaces the servant data through ChangeServants when "vassals" is present. This is the one
	/// servant handler that applies no repeating data.
	/// </summary>
	public static void SetServantCallback(IJsonResult response)
	{
		JsonObject jObject = response.ToObject();

		if (jObject.ContainsKey("vassals"))
		{
			ServantManager.ChangeServants(ReturnServants(jObject.GetArray("vassals")));
		}
	}

    public static void InstantFinishAllVisitsCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        // Items stay null when the reply has no "itemChanges", and FinishAllVisitsCallback
        // receives that null. "money" and "points" are both required.
        List<ProductionManager.Item> items = null;
        if (jObject.ContainsKey("itemChanges"))
        {
            items = ReturnItemList(jObject.GetArray("itemChanges"));
            AddItems(jObject.GetArray("itemChanges"));
        }
        int moneyConsumption = jObject.GetInt("money").Value;
        RelationsManager.FinishAllVisitsCallback(moneyConsumption, jObject.GetInt("points").Value, items);
        UpdateRepeatingData(jObject);
    }

    public static void ClickEventBuildingCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        // Both conditions below are independent, and each one needs both of its keys. A reply with
        // only one key of a pair skips that update.
        if(jObject.ContainsKey("decoEventTimer") && jObject.ContainsKey("uniqueID"))
        {
            VisitFriendManager.ChangeFriendFarmEventBuilding(jObject.GetInt("uniqueID").Value, jObject.GetInt("decoEventTimer").Value);
        }

        if(jObject.ContainsKey("eventID") && jObject.ContainsKey("newAmount"))
        {
            EventManager.ChangeFriendRewardEventPoints(jObject.GetInt("eventID").Value, jObject.GetInt("newAmount").Value);
        }
    }

    #region Pony Stable

    /// <summary>
    /// Loads the whole stable. It builds a list of all ponies and hands it to SetPonys in one call,
    /// while the feed handlers below pass ponies to PonyManager one at a time. A "warning" leaves
    /// everything unchanged.
    /// </summary>
    public static void GetPonyOverviewCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        if (jObject.ContainsKey("warning"))
        {
            return;
        }
        JsonArray ponyList = jObject.GetArray("ponyList");

        List<ProductionManager.Pony> ponys = new List<ProductionManager.Pony>();
        foreach (JsonObject pony in ponyList)
        {
            ProductionManager.Pony objPony = new ProductionManager.Pony();

            objPony.ID = pony.GetInt("uniqueId").Value;
            objPony.PonyID = pony.GetInt("ponyId").Value;
            objPony.TourLevel = pony.GetInt("max_tour_level").Value;
            objPony.BuildingID = pony.GetInt("buildingId").Value;
            objPony.SlotID = pony.GetInt("slotId").Value;
            objPony.Name = pony.GetString("name");
            objPony.Skin = pony.GetInt("skin").Value;
            objPony.Energy = pony.GetInt("energy").Value;
            // Positive return times get one extra unit, for example 30 becomes 31, while 0 and
            // negative values stay as they are. The same parsing appears in the three feed
            // handlers, so all four copies must be kept in step.
            objPony.TransitDuration = pony.GetInt("return").Value <= 0 ? pony.GetInt("return").Value : pony.GetInt("return").Value +1;
            objPony.RecipeID = pony.GetInt("recipe").Value;
            // FeedEnd gets the same +1 only when it is positive, for example 120 becomes 121, and
            // 0 stays 0.
            objPony.FeedEnd = pony.GetInt("feedEnd").Value > 0 ? pony.GetInt("feedEnd").Value +1 : pony.GetInt("feedEnd").Value;
			// feedDuration is optional. When it is absent, FeedDuration keeps the Pony default.
			if (pony.ContainsKey("feedDuration"))
			{
				objPony.FeedDuration = pony.GetInt("feedDuration").Value;
			}
			objPony.CustomerID = pony.GetInt("customer").Value;

            ponys.Add(objPony);
        }

        ProductionManager.SetPonys(ponys);
    }

    public static void SellPonyCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        int building = jObject.GetInt("uniqueId").Value;
        int slot = jObject.GetInt("slot").Value;

        // A pony is found by its building and slot, not by its unique id. If none matches, the
        // method returns before UpdateRepeatingData.
        ProductionManager.Pony pony = ProductionManager.Ponys.Find(obj => obj.BuildingID == building && obj.SlotID == slot);
        if (pony == null)
            return;

        ProductionManager.RemovePony(pony);

        UpdateRepeatingData(jObject);
    }

    public static void GetPonySaleMoneyCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        // A "warning" reply opens nothing. Otherwise the refund and the slot start the sell
        // dialog.
        if (!jObject.ContainsKey("warning"))
        {
            ProductionManager.InitializeSellPonyCallback(jObject.GetInt("refundMoney").Value, jObject.GetInt("slot").Value);
        }
    }

    public static void FeedPonyCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        // "feedFail" opens the premium path and returns at once, so this reply never reaches
        // UpdateRepeatingData.
        if (jObject.ContainsKey("response") && jObject.GetString("response") == "feedFail")
        {
            SetPonyProductionWithPremium(jObject);
            return;
        }
        else
        {
            // On the success path items go only through AddItems, without SyncItems, and each pony
            // in "ponyList" is parsed and passed to PonyManager on its own.
            if (jObject.ContainsKey("itemChanges"))
            {
                AddItems(jObject.GetArray("itemChanges"));
            }
            if (jObject.ContainsKey("ponyList"))
            {
                JsonArray ponyList = jObject.GetArray("ponyList");
                foreach (JsonObject pony in ponyList)
                {

                    ProductionManager.Pony objPony = new ProductionManager.Pony();
                    objPony.ID = pony.GetInt("uniqueId").Value;
                    objPony.PonyID = pony.GetInt("ponyId").Value;
                    objPony.TourLevel = pony.GetInt("max_tour_level").Value;
                    objPony.BuildingID = pony.GetInt("buildingId").Value;
                    objPony.SlotID = pony.GetInt("slotId").Value;
                    objPony.Name = pony.GetString("name");
                    objPony.Skin = pony.GetInt("skin").Value;
                    objPony.Energy = pony.GetInt("energy").Value;
                    objPony.TransitDuration = pony.GetInt("return").Value <= 0 ? pony.GetInt("return").Value : pony.GetInt("return").Value + 1;
                    objPony.RecipeID = pony.GetInt("recipe").Value;
                    objPony.FeedEnd = pony.GetInt("feedEnd").Value > 0 ? pony.GetInt("feedEnd").Value + 1 : pony.GetInt("feedEnd").Value;
					if (pony.ContainsKey("feedDuration"))
					{
						objPony.FeedDuration = pony.GetInt("feedDuration").Value;
					}
					objPony.CustomerID = pony.GetInt("customer").Value;

                    PonyManager.SetPonyDataCallback(objPony);
                }
            }
        }

        UpdateRepeatingData(jObject);
    }

    /// <summary>
    /// Same as the success branch of FeedPonyCallback, but with no fail check.
    /// StopPonyFeedingCallback also uses it.
    /// </summary>
    public static void FeedPonyForPremiumCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();

        if (jObject.ContainsKey("itemChanges"))
        {
            AddItems(jObject.GetArray("itemChanges"));
        }
        if (jObject.ContainsKey("ponyList"))
        {
            JsonArray ponyList = jObject.GetArray("ponyList");
            foreach (JsonObject pony in ponyList)
            {

                ProductionManager.Pony objPony = new ProductionManager.Pony();
                objPony.ID = pony.GetInt("uniqueId").Value;
                objPony.PonyID = pony.GetInt("ponyId").Value;
                objPony.TourLevel = pony.GetInt("max_tour_level").Value;
                objPony.BuildingID = pony.GetInt("buildingId").Value;
                objPony.SlotID = pony.GetInt("slotId").Value;
                objPony.Name = pony.GetString("name");
                objPony.Skin = pony.GetInt("skin").Value;
                objPony.Energy = pony.GetInt("energy").Value;
                objPony.TransitDuration = pony.GetInt("return").Value <= 0 ? pony.GetInt("return").Value : pony.GetInt("return").Value + 1;
                objPony.RecipeID = pony.GetInt("recipe").Value;
                objPony.FeedEnd = pony.GetInt("feedEnd").Value > 0 ? pony.GetInt("feedEnd").Value + 1 : pony.GetInt("feedEnd").Value;
				if (pony.ContainsKey("feedDuration"))
				{
					objPony.FeedDuration = pony.GetInt("feedDuration").Value;
				}
				objPony.CustomerID = pony.GetInt("customer").Value;

                PonyManager.SetPonyDataCallback(objPony);
            }
        }
        UpdateRepeatingData(jObject);
    }
    public static void GetPonyAccelerateFeedingMoneyCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        // The accelerate dialog opens only when the reply carries "coinsCost". Otherwise nothing
        // is shown.
        if (jObject.ContainsKey("coinsCost"))
        {
            int coinsCost = jObject.GetInt("coinsCost").Value;

            GUIPonyAccelerate gui = (GUIPonyAccelerate)GameManager.GetGUIElement(typeof(GUIPonyAccelerate));
                gui.Initialize(coinsCost);
        }
    }

    /// <summary>
    /// Applies updated pony data after a speed-up. Unlike the feed handlers, it reads no item
    /// changes.
    /// </summary>
    public static void PonyAccelerateFeedingCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        if (jObject.ContainsKey("ponyList"))
        {
            JsonArray ponyList = jObject.GetArray("ponyList");
            foreach (JsonObject pony in ponyList)
            {

                ProductionManager.Pony objPony = new ProductionManager.Pony();
                objPony.ID = pony.GetInt("uniqueId").Value;
                objPony.PonyID = pony.GetInt("ponyId").Value;
                objPony.TourLevel = pony.GetInt("max_tour_level").Value;
                objPony.BuildingID = pony.GetInt("buildingId").Value;
                objPony.SlotID = pony.GetInt("slotId").Value;
                objPony.Name = pony.GetString("name");
                objPony.Skin = pony.GetInt("skin").Value;
                objPony.Energy = pony.GetInt("energy").Value;
                objPony.TransitDuration = pony.GetInt("return").Value <= 0 ? pony.GetInt("return").Value : pony.GetInt("return").Value + 1;
                objPony.RecipeID = pony.GetInt("recipe").Value;
                objPony.FeedEnd = pony.GetInt("feedEnd").Value > 0 ? pony.GetInt("feedEnd").Value + 1 : pony.GetInt("feedEnd").Value;
				if (pony.ContainsKey("feedDuration"))
				{
					objPony.FeedDuration = pony.GetInt("feedDuration").Value;
				}
				objPony.CustomerID = pony.GetInt("customer").Value;

                PonyManager.SetPonyDataCallback(objPony);
            }
        }

        UpdateRepeatingData(jObject);
    }

    public static void StopPonyFeedingCallback(IJsonResult response)
    {
        JsonObject jObject = response.ToObject();
        // Only a reply with both "itemChanges" and "ponyList" is processed, by passing it to
        // FeedPonyForPremiumCallback, which also applies the repeating data. Any other reply is
        // ignored.
        if (jObject.ContainsKey("itemChanges") && jObject.ContainsKey("ponyList"))
        FeedPonyForPremiumCallback(response);
    }
    #endregion

    #endregion
}
