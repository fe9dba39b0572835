/*
 * Holds the client's production state (item stock, storage capacities, recipes, animals, ponies
 * and running productions) in static lists that the Set, Add and Remove methods replace or update.
 * Player actions such as opening the ring menu, producing, collecting, aborting, instant
 * finishing, donating and selling are checked against that state and then sent through
 * NetworkRequests. Several of these first run a coroutine that shows a wait screen until no
 * request or batch is in progress. Producing with enough ingredients deducts them at once and adds
 * a local production with ID -1; ChangeFakeToRealProductions later swaps it for the server's
 * record. Update counts each production's Duration down every frame, and OnLoadLevel resets the
 * animal, pony and production lists on every level load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using UnityEngine;

using Random = UnityEngine.Random;

public class ProductionManager : MonoBehaviour {
	#region Instance Variables

	/// <summary>
	/// Read by InitializeStockMenu and by CollectItemRequest, which subtracts the current silo
	/// total to get free space; only SetStock writes it.
	/// </summary>
	public static int SiloCapacity{ get; private set; }
	public static int ShelterCapacity{ get; private set; }

	/// <summary>
	/// Stays null until the first SetRecipes call creates it; afterwards SetRecipes replaces one
	/// group of recipes at a time.
	/// </summary>
	public static List<Recipe> Recipes{ get; private set; }
	/// <summary>
	/// SetItems swaps in the whole list; AddItemAmount and SetItemAmount change Amount on the
	/// entries in place.
	/// </summary>
	public static List<Item> Items{ get; private set; }
	public static List<Animal> Animals{ get; private set; }
	public static List<Pony> Ponys{ get; set; }
	/// <summary>
	/// Running productions of every building, including local entries with negative IDs; Update
	/// ticks each entry's Duration every frame.
	/// </summary>
	public static List<Production> Productions{ get; private set; }

	/// <summary>
	/// Set in Awake; the static methods use it to start coroutines and to reach the serialized
	/// sound clips, so Awake must run before any of them.
	/// </summary>
	private static ProductionManager instance;

	/// <summary>
	/// One clip from this list is picked at random with Random.Range(0, Count) each time a field is
	/// harvested.
	/// </summary>
	[SerializeField]
	private List<AudioClip> harvestFieldSounds;
	[SerializeField]
	private List<AudioClip> placeFieldSounds;
	[SerializeField]
	private List<AudioClip> collectProductSounds;
	[SerializeField]
	private AudioClip instantFinishSound;

	#endregion

	#region Public Methods

	/// <summary>
	/// Collects the recipes the selected building may offer and passes them to the ring menu
	/// coroutine; it does nothing when nothing is selected or the selected building has no instance
	/// ID.
	/// </summary>
	public static void InitializeRingMenu() {
		if (GameManager.SelectedBuilding == null || GameManager.SelectedBuilding.Data.ID == null) {
			return;
		}

		if (GameManager.SelectedBuilding.GetType() == typeof(BuildingField) || BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding)) {
			// A recipe is kept when its BuildingID equals the building's Type; event items
			// (EventID above 0) appear only while that event has time left, and guild-contest
			// items are hidden when the player has no guild. Example: EventID 0 passes; EventID 7
			// passes only if event 7 has TimeRemaining above 0.
			List<Recipe> recipes = Recipes.FindAll(obj => {
				if (obj.BuildingID == GameManager.SelectedBuilding.Data.Type) {
					EventManager.Event even = EventManager.Events.Find(e => e.ID == obj.Item.EventID && e.TimeRemaining > 0);
					if (even != null && even.Type == "guildcontest" && GuildManager.MyGuild == null) {
						return false;
					}
					return obj.Item.EventID <= 0 || even != null;
				}
				return false;
			});
			instance.StartCoroutine(InitializeRingMenuCoroutine(recipes));
		} else if (GameManager.SelectedBuilding.GetType() == typeof(BuildingStable)) {
			// Stables look up their animal by building instance ID, and recipes are matched by
			// AnimalID rather than by building type, with no guild check.
			Animal animal = Animals.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
			// An ID of 0 marks a stable whose last animal was removed (see RemoveAnimal), so it
			// opens the empty-stable window instead of the menu.
			if (animal != null && animal.ID != 0) {
				List<Recipe> recipes = Recipes.FindAll(obj => {
					if (obj.AnimalID == animal.ID) {
						return obj.Item.EventID <= 0 || EventManager.Events.Exists(e => e.ID == obj.Item.EventID && e.TimeRemaining > 0);
					}
					return false;
				});
				instance.StartCoroutine(InitializeRingMenuCoroutine(recipes));
			}
			else
			{
				GameManager.GetGUIElement(typeof(GUIEmptyStable)).Open();
			}
		} else if (GameManager.SelectedBuilding.GetType() == typeof(BuildingPonyStable)) {
			// Pony stables find their pony by building ID but filter recipes by building Type,
			// using the same event and guild rules as production buildings.
			Pony pony = Ponys.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
			if (pony != null && pony.ID != 0) {
				List<Recipe> recipes = Recipes.FindAll(obj => {
					if (obj.BuildingID == GameManager.SelectedBuilding.Data.Type) {
						EventManager.Event even = EventManager.Events.Find(e => e.ID == obj.Item.EventID && e.TimeRemaining > 0);
						if (even != null && even.Type == "guildcontest" && GuildManager.MyGuild == null) {
							return false;
						}
						return obj.Item.EventID <= 0 || even != null;
					}
					return false;
				});
				instance.StartCoroutine(InitializeRingMenuCoroutine(recipes));
			}
			else
			{
				GameManager.GetGUIElement(typeof(GUIEmptyStable)).Open();
			}
		}
	}
	/// <summary>
	/// When the production menu is not open yet, it waits out any running request behind the wait
	/// screen and then opens the pony stable or production menu; when it is already open, it only
	/// refreshes the ring menu.
	/// </summary>
	private static IEnumerator InitializeRingMenuCoroutine(List<Recipe> recipes) {
		if (GameManager.ActualGameState != GameManager.GameState.Production) {
			if (NetworkManager.RequestInProgress) {
				GameManager.ShowWaitForNetworkScreen (true);

				while (NetworkManager.RequestInProgress) {
					yield return null;
				}
				// One more frame passes after the request flag clears before the screen is hidden
				// and the menu is built.
				yield return null;

				GameManager.ShowWaitForNetworkScreen (false);
			}

			// The selection is checked again because it can change while the coroutine is waiting.
			if (GameManager.SelectedBuilding != null) {
				if (GameManager.SelectedBuilding is BuildingPonyStable) {
					GameManager.OpenPonystableMenu ();
				} else {
					GameManager.OpenProductionMenu ();
				}
			}
		}

		if (GameManager.SelectedBuilding != null) {
			// The pony ring menu takes only the recipes; the normal ring menu also receives this
			// building's running productions.
			List<Production> productions = Productions.FindAll(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID);
			if (GameManager.SelectedBuilding is BuildingPonyStable) {
				GUIRingMenuPony ringMenuPony = GameManager.GetGUIElement<GUIRingMenuPony>();
				ringMenuPony.Initialize(recipes);
			} else {
				GUIRingMenu ringMenu = (GUIRingMenu)GameManager.GetGUIElement(typeof(GUIRingMenu));
				ringMenu.Initialize(recipes, productions);
			}
		}
	}

	/// <summary>
	/// With isSilo true the silo items and SiloCapacity are shown; with false the shelter items and
	/// ShelterCapacity are shown.
	/// </summary>
	public static void InitializeStockMenu(bool isSilo) {
		instance.StartCoroutine(InitializeStockMenuCoroutine(isSilo));
	}
	private static IEnumerator InitializeStockMenuCoroutine(bool isSilo) {
		// Waits for both a single request and a request batch, so the storage menu shows amounts
		// that are already updated.
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
			GameManager.ShowWaitForNetworkScreen(true);

			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
				yield return null;
			}
			yield return null;

			GameManager.ShowWaitForNetworkScreen(false);
		}


		int capacity = isSilo ? SiloCapacity : ShelterCapacity;
		// Items with an Amount of 0 or less are left out of the list.
		List<Item> items = Items.FindAll(obj => obj.IsSilo == isSilo && obj.Amount > 0);
		GameManager.OpenStorageMenu();
		GUIStorageMenu storageMenu = (GUIStorageMenu)GameManager.GetGUIElement(typeof(GUIStorageMenu));
		storageMenu.Initialize(items, capacity);
	}

	/// <summary>
	/// Asks for the sale value of the selected stable's animal; the reply arrives through
	/// InitializeSellAnimalCallback.
	/// </summary>
	public static void InitializeSellAnimalMenuRequest() {
		if (GameManager.SelectedBuilding.Data.ID != null) {
			NetworkRequests.GetSellAnimalInfo(GameManager.SelectedBuilding.Data.ID.Value);
		}
	}
	/// <summary>
	/// Same as above for one pony slot; the slot is passed back through InitializeSellPonyCallback.
	/// </summary>
	public static void InitializeSellPonyMenuRequest (int slotID) {
		if (GameManager.SelectedBuilding.Data.ID != null) {
			NetworkRequests.GetPonySaleMoney(GameManager.SelectedBuilding.Data.ID.Value,slotID);
		}
	}
	/// <summary>
	/// Opens the delete dialog in Animal mode with the offered money; animals have no slot, so 0 is
	/// passed.
	/// </summary>
	public static void InitializeSellAnimalCallback(int money) {
		GUIDeleteBuilding gui = (GUIDeleteBuilding)GameManager.GetGUIElement(typeof(GUIDeleteBuilding));
		gui.Initialize(money, 0, GUIDeleteBuilding.DeleteType.Animal,0);
	}
	public static void InitializeSellPonyCallback(int money, int slotID) {
		GUIDeleteBuilding gui = (GUIDeleteBuilding)GameManager.GetGUIElement(typeof(GUIDeleteBuilding));
		gui.Initialize(money, 0, GUIDeleteBuilding.DeleteType.Pony, slotID);
	}

	/// <summary>
	/// Starts a production on the selected building when a slot is free, otherwise explains why it
	/// cannot.
	/// </summary>
	public static void ProduceItemRequest(Recipe recipe) {
		if (GameManager.SelectedBuilding == null) {
			return;
		}

		// Blocks the item when the current night state differs from its night flag and matches its
		// day flag. Example: at night, an item with IsNightProduct false and IsDayProduct true
		// gives true != false and true == true, so the lighthouse popup opens; an item with both
		// flags set passes.
		if (NightTimeManager.IsNightActive != recipe.Item.IsNightProduct && NightTimeManager.IsNightActive == recipe.Item.IsDayProduct) {
			NightTimeManager.OpenLighthousePopup();
			return;
		}


		// Free slots from GetAvailableSlots are compared with this building's productions, local
		// ones included. Example: a field has 4 slots, so with 3 productions it produces and with
		// 4 it goes to the else branch.
		if (GetAvailableSlots(GameManager.SelectedBuilding) > Productions.FindAll(obj => GameManager.SelectedBuilding.Data.ID.HasValue && obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value).Count) {
			bool hasEnoughItems = true;
			// The first missing or short ingredient clears hasEnoughItems, flushes the batched
			// requests and ends the check; the request is still sent below, with the flag false.
			foreach (Item ingredient in recipe.Ingredients) {
				Item siloItem = Items.Find(obj => obj.ItemID == ingredient.ItemID);
				if (siloItem == null || siloItem.Amount < ingredient.Amount) {
					hasEnoughItems = false;
					NetworkRequests.SendBatchedRequests();
					break;
				}
			}

			if (GameManager.SelectedBuilding is BuildingField) {
				if (hasEnoughItems) {
					// The local production and ingredient deduction happen only with enough items,
					// while the plant request is sent either way.
					CreateFakeProduction(recipe, GameManager.SelectedBuilding);
				}

				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.PlantField(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, hasEnoughItems);
				}

				if (GameManager.Settings.AllowAutomaticChangeOfField) {
					JumpToNextFreeField();
				}
			} else if (BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding)) {
				// If an ingredient would use up the last stock of a crop that nothing is growing,
				// the GUILastItem dialog opens instead and no request is sent from here.
				Item expItem = recipe.Ingredients.Find(IsLastAgricultureItem);
				if (expItem != null)
				{
					GUILastItem gui = (GUILastItem)GameManager.GetGUIElement(typeof(GUILastItem));
					gui.Initialize(expItem, recipe);
				}
				else
				{
					if (hasEnoughItems) {
						CreateFakeProduction(recipe, GameManager.SelectedBuilding);
					}

					if (GameManager.SelectedBuilding.Data.ID != null) {
						NetworkRequests.ProduceItem(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, hasEnoughItems);
					}
				}
			} else if (GameManager.SelectedBuilding is BuildingStable) {
				if (hasEnoughItems) {
					CreateFakeProduction(recipe, GameManager.SelectedBuilding);
				}

				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.FeedAnimal(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, hasEnoughItems);
				}
			}
		} else {
			if (GameManager.SelectedBuilding is BuildingField) {
				// A full field looks for any building of type 22 with a free slot; the jump offer
				// opens only when automatic field change is off, and the full-queue dialog opens
				// only when no such building exists.
				Building building = GetFreeBuilding(22);
				if (building != null) {
					if (!GameManager.Settings.AllowAutomaticChangeOfField) {
						((GUIJumpToNextBuilding)GameManager.GetGUIElement(typeof(GUIJumpToNextBuilding))).Initialize(building);
					}
				} else {
					((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.FieldNew);
				}
			} else if (BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding)) {
				// A building with a pending upgrade shows a different full-queue state than one
				// without.
				if (GameManager.SelectedBuilding.Data.ID != null && UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value) != null) {
					((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.BuildingUpgrade);
				} else {
					((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.BuildingNew);
				}
			} else if (GameManager.SelectedBuilding is BuildingStable) {
				((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.Animal);
			}
		}
	}

	/// <summary>
	/// Nothing opens when premiumCost is 0 or negative.
	/// </summary>
	public static void GetProduceWithPremiumCostCallback(List<Item> missingItems, int missingMoney, int uniqueID, int premiumCost, GUIProduceWithPremium.PremiumProductionType type, int? additionalID = null) {
		if (premiumCost > 0) {
			instance.StartCoroutine(GetProduceWithPremiumCostCallbackCoroutine(missingItems, missingMoney, uniqueID, premiumCost, type, additionalID));
		}
	}
	public static void GetPonyProduceWithPremiumCostCallback(List<Item> missingItems, int missingMoney, int uniqueID, int premiumCost, GUIProduceWithPremium.PremiumProductionType type, int recipeID, int slotID) {
		if (premiumCost > 0) {
			instance.StartCoroutine(GetPonyProduceWithPremiumCostCallbackCoroutine(missingItems, missingMoney, uniqueID, premiumCost, type, recipeID, slotID));
		}
	}
	/// <summary>
	/// Waits until network activity ends before opening the premium dialog, so it opens against
	/// settled state.
	/// </summary>
	private static IEnumerator GetProduceWithPremiumCostCallbackCoroutine(List<Item> missingItems, int missingMoney, int uniqueID, int premiumCost, GUIProduceWithPremium.PremiumProductionType type, int? additionalID = null) {
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
			GameManager.ShowWaitForNetworkScreen(true);

			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
				yield return null;
			}
			yield return null;

			GameManager.ShowWaitForNetworkScreen(false);
		}

		GUIProduceWithPremium gui = (GUIProduceWithPremium)GameManager.GetGUIElement(typeof(GUIProduceWithPremium));
		gui.Initialize(missingItems, missingMoney, uniqueID, premiumCost, type, additionalID);
	}
	private static IEnumerator GetPonyProduceWithPremiumCostCallbackCoroutine(List<Item> missingItems, int missingMoney, int uniqueID, int premiumCost, GUIProduceWithPremium.PremiumProductionType type, int recipeID, int slotID) {
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
			GameManager.ShowWaitForNetworkScreen(true);

			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
				yield return null;
			}
			yield return null;

			GameManager.ShowWaitForNetworkScreen(false);
		}

		GUIProduceWithPremium gui = (GUIProduceWithPremium)GameManager.GetGUIElement(typeof(GUIProduceWithPremium));
		gui.Initialize(missingItems, missingMoney, uniqueID, premiumCost, type, recipeID, slotID);
	}

	/// <summary>
	/// For Items, the request depends on the kind of selected building; every other type sends
	/// uniqueID straight to its request, and an unknown type throws.
	/// </summary>
	public static void ProduceWithPremiumRequest(int uniqueID, GUIProduceWithPremium.PremiumProductionType type, int? additionalID) {
		switch (type) {
		case GUIProduceWithPremium.PremiumProductionType.Items:
			if (GameManager.SelectedBuilding is BuildingField) {
				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.PlantFieldForPremium(GameManager.SelectedBuilding.Data.ID.Value, uniqueID);
				}
			} else if (BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding)) {
				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.ProduceItemForPremium(GameManager.SelectedBuilding.Data.ID.Value, uniqueID);
				}
			} else if (GameManager.SelectedBuilding is BuildingStable) {
				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.FeedAnimalForPremium(GameManager.SelectedBuilding.Data.ID.Value, uniqueID);
				}
			}
			break;
		case GUIProduceWithPremium.PremiumProductionType.Obstacle:
			NetworkRequests.DestroyObstacleForCoins(uniqueID);
			break;
		case GUIProduceWithPremium.PremiumProductionType.Upgrade:
			NetworkRequests.UpgradeBuildingForCoins(uniqueID);
			// Item data is requested again after a paid upgrade.
			NetworkRequests.GetItems();
			break;
		case GUIProduceWithPremium.PremiumProductionType.Extension:
			NetworkRequests.BuyExtensionForCoins(uniqueID);
			break;
		case GUIProduceWithPremium.PremiumProductionType.Ruin:
			NetworkRequests.StartRuinRenovationForCoins(uniqueID);
			break;
		case GUIProduceWithPremium.PremiumProductionType.Feed:
			NetworkRequests.FeedDeer(true);
			break;
		case GUIProduceWithPremium.PremiumProductionType.MarketplaceSlotUpgrade:
			// Without additionalID no marketplace request is sent.
			if (additionalID != null) {
				NetworkRequests.UpgradeMarketplaceSlotForCoins(uniqueID, additionalID.Value);
			}
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Production IDs already credited locally; nothing in this class removes entries, so each ID
	/// is credited at most once.
	/// </summary>
	private static List<int> productionsCollected = new List<int>();
	/// <summary>
	/// Finds the recipe by produced item, scales amount and experience by any campaign modifier,
	/// checks silo space, credits the player once and sends the collect request. Example: Amount 3
	/// with ModifierAmount 1.2 gives 3.6, which rounds to 4.
	/// </summary>
	public static void CollectItemRequest(Production production, Building building = null) {
		Recipe recipe = Recipes.Find(obj => production.ItemID == obj.Item.ItemID);
		if (recipe == null) {
			Debug.LogError("Recipe is null");
			return;
		}

		int amount = recipe.Item.Amount;
		int exp = recipe.Item.HarvestExp;

		CampaignManager.ItemModifier modifier = CampaignManager.GetItemModifierForItem(recipe.Item.ItemID);
		if (modifier != null) {
			amount = Mathf.RoundToInt(amount * modifier.ModifierAmount);
			exp = Mathf.RoundToInt(exp * modifier.ModifierExperience);
		}


		// Example: capacity 100 with 98 stored and amount 3 opens the full-storage dialog and
		// stops before anything is credited or sent.
		int freeSiloSpace = SiloCapacity - GetItemAmount(true);
		if (amount > freeSiloSpace) {
			GUIFullStorage gui = (GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage));
			gui.Initialize(true);

			return;
		}

		if (!Productions.Exists(obj => obj.ID == production.ID)) {
			Debug.LogError("No production available");
			return;
		}

		int productionID = production.ID;
		Production prod = Productions.Find(obj => obj.ID == productionID);

		bool buildingSet = building != null;
		if (!buildingSet) {
			// Without a given building, the production's own building is looked up by instance ID.
			building = BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == production.BuildingID);
		}

		// Credits items and experience, drops the production and plays the collect state change
		// only the first time an ID is seen; later calls still reach the network request below.
		if (!productionsCollected.Contains(productionID)) {
			AddItemAmount(recipe.Item.ItemID, amount, building);
			GameManager.AddExperience(exp, building.transform);
			productionsCollected.Add(productionID);
			Productions.Remove(prod);
			instance.ChangeProductionStates(building, ProductionType.Collect);
		}

		if (!buildingSet) {
			instance.ChangeProductionStates(building, ProductionType.Collect);
		}

		// The request type follows the kind of selected building, while the IDs come from the
		// production.
		if (GameManager.SelectedBuilding is BuildingField) {
			NetworkRequests.HarvestField(production.BuildingID, production.ID);
		} else if (BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding)) {
			NetworkRequests.CollectItem(production.BuildingID, production.ID);
		} else if (GameManager.SelectedBuilding is BuildingStable) {
			NetworkRequests.CollectAnimal(production.BuildingID, production.ID);
		}
	}
	/// <summary>
	/// Collects every finished production (Duration at or below 0) of one building, passing the
	/// building so lookups are skipped, then updates its state once more.
	/// </summary>
	public static void CollectItemRequest(Building building) {
		List<Production> productions = Productions.FindAll(obj => building.Data.ID.HasValue && obj.BuildingID == building.Data.ID.Value && obj.Duration <= 0);
		foreach (Production production in productions) {
			CollectItemRequest(production, building);
		}

		instance.ChangeProductionStates(building, ProductionType.Collect);
	}

	public static void AbortProductionRequest(Production production) {
		// Aborting is requested only for a tracked production with at least 5 seconds left.
		if (Productions.Exists(obj => obj.ID == production.ID) && production.Duration >= 5f) {
			NetworkRequests.AbortProduction(production.BuildingID, production.ID);
		}
	}
	/// <summary>
	/// Plays a place sound, removes the production, resets the building's state and rebuilds the
	/// ring menu if the production menu is open.
	/// </summary>
	public static void AbortProductionCallback(int buildingID, int productionID) {
		AudioManager.PlaySound(instance.placeFieldSounds[Random.Range(0, instance.placeFieldSounds.Count)]);

		Productions.RemoveAll(obj => obj.ID == productionID);
		BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == buildingID).ChangeState(Building.BuildingActionState.Production);
		if (GameManager.ActualGameState == GameManager.GameState.Production) {
			InitializeRingMenu();
		}
	}

	public static void DonateItemRequest(int itemID, int amount) {
		// Zero or negative amounts, and donations that would use up the last of an ungrown crop,
		// are refused.
		if (amount <= 0 || IsLastAgricultureItem(itemID, amount)) {
			return;
		}
		Item item = Items.Find(obj => obj.ItemID == itemID);
		if (item != null && item.Amount >= amount) {
			NetworkRequests.DonateItem(itemID, amount);
		}
	}
	/// <summary>
	/// Adds the amount exactly as given, then reopens the stock menu for the storage that holds the
	/// item.
	/// </summary>
	public static void DonateItemCallback(int itemID, int amount) {
		AudioManager.PlaySound(instance.collectProductSounds[Random.Range(0, instance.collectProductSounds.Count)]);

		AddItemAmount(itemID, amount);
		InitializeStockMenu(GetItem(itemID).IsSilo);
	}

	public static void SellAnimalRequest() {
		if (GameManager.SelectedBuilding.Data.ID != null) {
			NetworkRequests.SellAnimal(GameManager.SelectedBuilding.Data.ID.Value);
		}
	}

	public static void GetInstantFinishProductionCostRequest(Production production) {
		// Cost is requested only while more than 5 seconds remain.
		if (production != null && production.Duration > 5) {
			if (GameManager.SelectedBuilding is BuildingField) {
				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.GetInstantFinishCostForField(GameManager.SelectedBuilding.Data.ID.Value, production.ID);
				}
			} else if (BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding)) {
				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.GetInstantFinishCostForProduction(GameManager.SelectedBuilding.Data.ID.Value, production.ID);
				}
			} else if (GameManager.SelectedBuilding is BuildingStable) {
				if (GameManager.SelectedBuilding.Data.ID != null) {
					NetworkRequests.GetInstantFinishCostForAnimalProduction(GameManager.SelectedBuilding.Data.ID.Value, production.ID);
				}
			}
		}
	}

	public static void GetInstantFinishProductionCostCallback(int premium, int productionID, int completeInstantCost) {
		// With AllowInstantFinishAll on, it skips the dialog and finishes all productions at
		// completeInstantCost; otherwise the dialog opens only for a premium above 0.
		if (GameManager.Settings.AllowInstantFinishAll) {
			InstantFinishAllProductionsRequest(completeInstantCost, Productions.Find(obj => obj.ID == productionID));
		} else if (premium > 0) {
			GUIFinishImmediately gui = (GUIFinishImmediately)GameManager.GetGUIElement(typeof(GUIFinishImmediately));
			gui.Initialize(premium, completeInstantCost, Productions.Find(obj => obj.ID == productionID));
		}
	}

	public static void InstantFinishProductionRequest(int diamondCost, Production production) {
		// Compares the cost with the player's coins first; too few coins opens the
		// not-enough-currency window.
		if (diamondCost <= GameManager.Player.Coins) {
			if (production != null && production.Duration > 5) {
				instance.StartCoroutine(InstantFinishProductionRequestCoroutine(production));
			}
		} else {
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}
	}
	public static void InstantFinishAllProductionsRequest(int diamondCost, Production production) {
		if (diamondCost <= GameManager.Player.Coins) {
			if (production != null && production.Duration > 5) {
				instance.StartCoroutine(InstantFinishAllProductionsRequestCoroutine(production));
			}
		} else {
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}
	}
	private static IEnumerator InstantFinishAllProductionsRequestCoroutine(Production production) {
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
			GameManager.ShowWaitForNetworkScreen(true);

			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
				yield return null;
			}
			yield return null;

			GameManager.ShowWaitForNetworkScreen(false);
		}

		// Checked again after waiting, since Update keeps lowering Duration; the building comes
		// from the production rather than the selection.
		if (production != null && production.Duration > 5) {
			Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID != null && obj.Data.ID.Value == production.BuildingID);
			if (building != null) {
				if (building is BuildingField) {
					NetworkRequests.InstantFinishAllFields(production.BuildingID, production.ID);
				} else if(BuildingManager.IsProductionBuilding(building))  {
					NetworkRequests.InstantFinishAllProductions(production.BuildingID, production.ID);
				} else if (building is BuildingStable) {
					NetworkRequests.InstantFinishAllAnimalProductions(production.BuildingID, production.ID);
				}
			}
		}
	}
	private static IEnumerator InstantFinishProductionRequestCoroutine(Production production) {
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
			GameManager.ShowWaitForNetworkScreen(true);

			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
				yield return null;
			}
			yield return null;

			GameManager.ShowWaitForNetworkScreen(false);
		}

		if (production != null && production.Duration > 5) {
			Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID != null && obj.Data.ID.Value == production.BuildingID);
			if (building != null) {
				if (building is BuildingField) {
					NetworkRequests.InstantFinishField(production.BuildingID, production.ID);
				} else if (BuildingManager.IsProductionBuilding(building)) {
					NetworkRequests.InstantFinishProduction(production.BuildingID, production.ID);
				} else if (building is BuildingStable) {
					NetworkRequests.InstantFinishAnimalProduction(production.BuildingID, production.ID);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the list reference; later changes go to the new list.
	/// </summary>
	public static void SetItems(List<Item> allItems) {
		Items = allItems;
	}
	/// <summary>
	/// Overwrites the amount; an unknown item ID is ignored.
	/// </summary>
	public static void SetItemAmount(int itemID, int amount) {
		Item item = Items.Find(obj => obj.ItemID == itemID);
		if (item != null) {
			item.Amount = amount;
		}
	}
	public static void AddItemAmount(int itemID, int amount, int buildingID) {
		AddItemAmount(itemID, amount, BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == buildingID));
	}
	public static void SyncItemAmount(int itemID, int totalAmount) {
		SetItemAmount(itemID, totalAmount);
	}
	/// <summary>
	/// Adds amount (negative to deduct) to a known item, shows a flying display for gains and runs
	/// the delivery check for silo items. The display is anchored to the given building, then the
	/// last selected transform, then the camera front object; while visiting a friend it uses the
	/// Diamonds display type.
	/// </summary>
	public static void AddItemAmount(int itemID, int amount, Building building = null) {
		Item item = Items.Find(obj => obj.ItemID == itemID);
		if (item == null) {
			return;
		}

		item.Amount += amount;

		if (amount > 0) {
			Transform displayTransform = building == null ? GameManager.LastSelectedTransform ?? GameManager.CameraFrontObject : building.transform;
			if (displayTransform != null) {
				if (GameManager.ActualVisitedFriendID == null) {
					ObjectInfoDisplayManager.CreateFlyingDisplay(displayTransform, amount, "Icon_" + itemID, item.IsSilo ? ObjectInfoDisplayManager.FlyingDisplayType.SiloProduct : ObjectInfoDisplayManager.FlyingDisplayType.ShelterProduct, new Vector2(70f, 70f));
				} else {
					ObjectInfoDisplayManager.CreateFlyingDisplay(displayTransform, amount, "Icon_" + itemID, ObjectInfoDisplayManager.FlyingDisplayType.Diamonds, new Vector2(70f, 70f));
				}
			} else {
				Debug.LogWarning("No transform found for " + item.Name);
			}
		}

		if (item.IsSilo) {
			TradingManager.UpdateCustomerDeliveryCheck();
		}
	}

	/// <summary>
	/// Removes the recipes whose IsOwnRecipe equals hasOwnRecipe, then appends the new ones.
	/// Example: SetRecipes(list, true) replaces crop and fruit recipes and keeps all others.
	/// </summary>
	public static void SetRecipes(List<Recipe> recipes, bool hasOwnRecipe) {
		if (Recipes != null && Recipes.Count > 0) {
			Recipes.RemoveAll(obj => obj.Item.IsOwnRecipe == hasOwnRecipe);
		} else {
			Recipes = new List<Recipe>();
		}

		Recipes.AddRange(recipes);
	}

	public static void SetStock(int siloCapacity, int shelterCapacity) {
		SiloCapacity = siloCapacity;
		ShelterCapacity = shelterCapacity;
	}
	/// <summary>
	/// Sets only one of the two capacities, chosen by fromSilo.
	/// </summary>
	public static void SetStock(int capacity, bool fromSilo) {
		if(fromSilo) {
			SiloCapacity = capacity;
		} else {
			ShelterCapacity = capacity;
		}
	}

	public static void SetAnimals(List<Animal> animals) {
		Animals = animals;
	}
	/// <summary>
	/// Merges by stable: a new stable adds the record, an emptied one (ID 0) takes the new ID and
	/// amount, and an occupied one adds to its amount; the stable then switches to Shop state
	/// unless a friend is being visited.
	/// </summary>
	public static void AddAnimal(Animal animal) {
		Animal a = Animals.Find(obj => obj.BuildingID == animal.BuildingID);
		if (a == null) {
			Animals.Add(animal);
		} else if (a.ID == 0) {
			a.ID = animal.ID;
			a.Amount = animal.Amount;
		} else {
			a.Amount += animal.Amount;
		}

		if (GameManager.ActualVisitedFriendID == null) {
			BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == animal.BuildingID).ChangeState(Building.BuildingActionState.Shop);
		}
	}
	/// <summary>
	/// Removes one animal; the last one leaves the record with ID 0, Amount 0 and all skins 0, so
	/// the stable still has a record and InitializeRingMenu treats it as empty. Example: Amount 3
	/// becomes 2 and the menu refreshes; Amount 1 becomes ID 0 and the window closes.
	/// </summary>
	public static void RemoveAnimal(int buildingID) {
		Animal animal = Animals.Find(obj => obj.BuildingID == buildingID);
		if (animal.Amount > 1) {
			animal.Amount--;

			if (GameManager.ActualGameState == GameManager.GameState.Production) {
				InitializeRingMenu();
			}
		} else {
			animal.ID = 0;
			animal.Amount--;

			for (int i = 0; i < animal.Skins.Count; i++) {
				animal.Skins[i] = 0;
			}

			if (GameManager.ActualGameState == GameManager.GameState.Production) {
				GameManager.CloseOpenWindow(false);
			}
		}

		BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == animal.BuildingID).ChangeState(Building.BuildingActionState.Shop);
	}

	/// <summary>
	/// Fills each pony's FullTransitDuration from its customer's tour; only a non-empty list
	/// switches the pony questboard and every type-262 building to Pony state.
	/// </summary>
	public static void SetPonys(List<Pony> ponys) {
		Ponys = ponys;
		if (Ponys.Count > 0) {
			foreach (Pony newPony in Ponys) {
				PonyManager.Customer customer = PonyManager.Customers.Find(obj => obj.ID == newPony.CustomerID);
				if (customer != null) {
					newPony.FullTransitDuration = customer.Ponytour.Duration;
				}
			}
			BuildingPonyQuestboard.Instance.ChangeState (Building.BuildingActionState.Pony);
			var pentagon = BuildingManager.Buildings.FindAll (obj => obj.Data.Type == 262);
			foreach (Building building in pentagon) {
				building.ChangeState (Building.BuildingActionState.Pony);
			}
		}

	}

	/// <summary>
	/// A pony already on the same building and slot is ignored; otherwise it gets its tour duration
	/// and is added.
	/// </summary>
	public static void AddPony(Pony pony) {
		Pony o = Ponys.Find (obj => (obj.BuildingID == pony.BuildingID) && (obj.SlotID == pony.SlotID));
		if (o == null) {
			PonyManager.Customer customer = PonyManager.Customers.Find(obj => obj.ID == pony.CustomerID);
			if (customer != null) {
				pony.FullTransitDuration = customer.Ponytour.Duration;
			}
			Ponys.Add(pony);
		} else {
			return;
		}
		if (GameManager.ActualVisitedFriendID == null) {
			BuildingManager.Buildings.Find (obj => obj.Data.ID.HasValue && obj.Data.ID.Value == pony.BuildingID).ChangeState (Building.BuildingActionState.Shop);
		}

	}
	/// <summary>
	/// Removes by pony ID and closes the pony stable window if it is open; an unknown pony changes
	/// nothing.
	/// </summary>
	public static void RemovePony(Pony pony) {
		Pony p = Ponys.Find(obj => obj.ID == pony.ID);
		if(p != null) {
			Ponys.Remove(p);
			if (GameManager.ActualGameState == GameManager.GameState.Ponystable) {
				GameManager.CloseOpenWindow (false);
			}
		} else {
			return;
		}

		BuildingManager.Buildings.Find (obj => obj.Data.ID.HasValue && obj.Data.ID.Value == pony.BuildingID).ChangeState (Building.BuildingActionState.Shop);
	}


	/// <summary>
	/// Clears every production and resets each field, stable and production building to Production
	/// state.
	/// </summary>
	public static void DeleteAllProductions() {
		Productions.Clear();
		foreach (Building building in BuildingManager.Buildings) {
			if (building is BuildingField || building is BuildingStable || BuildingManager.IsProductionBuilding(building)) {
				building.ChangeState(Building.BuildingActionState.Production);
			}
		}

		if (GameManager.ActualGameState == GameManager.GameState.Production) {
			InitializeRingMenu();
		}
	}
	/// <summary>
	/// Replaces all productions of one building, local ones included, with the given list.
	/// </summary>
	public static void SetProduction(int buildingID, List<Production> productions, ProductionType productionType) {
		Productions.RemoveAll(obj => obj.BuildingID == buildingID);
		Productions.AddRange(productions);

		Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == buildingID);
		instance.ChangeProductionStates(building, productionType);
	}
	/// <summary>
	/// Each server production replaces the first local production (negative ID) with the same
	/// building and item. Example: two local wheat entries on one field are replaced in order by
	/// two server entries; a server entry with no local match is not added.
	/// </summary>
	public static void ChangeFakeToRealProductions(List<Production> productions) {
		if (productions != null && Productions != null) {
			foreach (Production production in productions) {
				int idx = Productions.FindIndex(obj => obj.ID < 0 && obj.BuildingID == production.BuildingID && obj.ItemID == production.ItemID);
				if (idx >= 0 && idx < Productions.Count) {
					Productions[idx] = production;
				}
			}

			if (GameManager.ActualGameState == GameManager.GameState.Production) {
				InitializeRingMenu();
			}
		}
	}
	/// <summary>
	/// Deducts the ingredients first, then adds a production with ID -1 and Started 0 when the
	/// building has an ID; the state update goes to the selected building.
	/// </summary>
	public static void CreateFakeProduction(Recipe recipe, Building building) {
		recipe.Ingredients.ForEach(obj => AddItemAmount(obj.ItemID, -obj.Amount, building));

		if (building.Data.ID.HasValue) {
			Production production = new Production {
				ID = -1,
				BuildingID = building.Data.ID.Value,
				Duration = recipe.Duration,
				ItemID = recipe.Item.ItemID,
				Started = 0
			};

			Productions.Add(production);
		}
		instance.ChangeProductionStates(GameManager.SelectedBuilding, ProductionType.Produce);
	}
	/// <summary>
	/// Sets Production state, plays the sound for the type and rebuilds the ring menu only if this
	/// building is the one open in the production menu; Initialization plays no sound.
	/// </summary>
	private void ChangeProductionStates(Building building, ProductionType productionType) {
		building.ChangeState(Building.BuildingActionState.Production);
		switch (productionType) {
		case ProductionType.Produce:
			AudioManager.PlaySound(placeFieldSounds[Random.Range(0, placeFieldSounds.Count)]);
			break;
		case ProductionType.Collect:
			if (building is BuildingField) {
				// Two random harvest clips are played, with second arguments drawn from 0 to 0.25
				// and from 0.25 to 0.5.
				AudioManager.PlaySound(harvestFieldSounds[Random.Range(0, harvestFieldSounds.Count)], Random.value * 0.25f);
				AudioManager.PlaySound(harvestFieldSounds[Random.Range(0, harvestFieldSounds.Count)], 0.25f + Random.value * 0.25f);
			} else if (building is BuildingStable) {
				((BuildingStable)building).PlayAnimalSound();
			} else {
				AudioManager.PlaySound(collectProductSounds[Random.Range(0, collectProductSounds.Count)]);
			}
			break;
		case ProductionType.InstantFinish:
			AudioManager.PlaySound(instantFinishSound);
			break;
		}
		if (GameManager.ActualGameState == GameManager.GameState.Production) {
			if(building.Data.ID != null && GameManager.SelectedBuilding != null && GameManager.SelectedBuilding.Data.ID != null){
				if(GameManager.SelectedBuilding.Data.ID.Value == building.Data.ID.Value) {
					InitializeRingMenu();
				}
			}

		}
	}

	public static string GetItemName(int itemID) {
		Item item = Items.Find(obj => obj.ItemID == itemID);

		return item != null ? item.Name : "Unknown Item";
	}

	public static Item GetItem(int itemID) {
		return Items.Find(obj => obj.ItemID == itemID);
	}

	/// <summary>
	/// Fields always have 4 slots, stables one per animal (0 when there is none) and other
	/// buildings one per level. Example: a level 3 building runs 3 productions at once.
	/// </summary>
	public static int GetAvailableSlots(Building building) {
		if (building is BuildingField) {
			return 4;
		}
		if (building is BuildingStable) {
			Animal animal = Animals.Find(obj => building.Data.ID.HasValue && obj.BuildingID == building.Data.ID.Value);
			return animal != null ? animal.Amount : 0;
		} 
		return building.Data.Level;
	}

	public static bool IsLastAgricultureItem(Item item) {
		return IsLastAgricultureItem(item.ItemID, item.Amount);
	}
	/// <summary>
	/// True only for a crop whose stock equals the amount exactly while nothing is producing it.
	/// Example: wheat stock 2, recipe needs 2, no wheat growing gives true.
	/// </summary>
	public static bool IsLastAgricultureItem(int itemID, int amount) {
		Item siloItem = GetItem(itemID);
		return siloItem.Category == "crop" && siloItem.Amount == amount && !Productions.Exists(obj => obj.ItemID == siloItem.ItemID);
	}

	/// <summary>
	/// Sums the amounts of silo items (true) or shelter items (false); with no matching items it
	/// returns 0.
	/// </summary>
	public static int GetItemAmount(bool fromSilo) {
		int amount = 0;
		List<Item> items = Items.FindAll(obj => obj.IsSilo == fromSilo);
		if (items.Count > 0) {
			items.ForEach(obj => amount += obj.Amount);
		}

		return amount;
	}

	/// <summary>
	/// Prefers a building of the recipe's type or animal with a free slot, then any stable with
	/// that animal, a building already producing the item or any building of the type; items
	/// without a recipe fall back to a tree decoration's building.
	/// </summary>
	public static Building GetFreeBuildingFromItem(int itemID) {
		Recipe recipe = Recipes.Find(obj => obj.Item.ItemID == itemID);
		if (recipe != null) {
			Building building = GetFreeBuilding(recipe.IsAnimalProduction ? recipe.AnimalID : recipe.BuildingID, recipe.IsAnimalProduction);
			if (building == null) {
				if (recipe.IsAnimalProduction) {
					Animal animal = Animals.Find(obj => obj.ID == recipe.AnimalID);
					if (animal != null) {
						building = BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == animal.BuildingID);
					}
				} else {
					Production production = Productions.Find(obj => obj.ItemID == itemID);
					building = production == null
								   ? BuildingManager.Buildings.Find(obj => obj.Data.Type == recipe.BuildingID)
								   : BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == production.BuildingID);
				}
			}
			return building;
		}

		DecorationManager.Decoration tree = DecorationManager.Decorations.Find(obj => obj is DecorationManager.TreeDecoration && ((DecorationManager.TreeDecoration)obj).ItemID == itemID);
		if (tree != null) {
			return BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == tree.BuildingID);
		}

		return null;
	}
	/// <summary>
	/// Gathers candidate buildings by animal ID or by building type and returns the first whose
	/// productions are fewer than its slots, or null.
	/// </summary>
	public static Building GetFreeBuilding(int id, bool isAnimalID = false) {
		List<Building> buildings = null;

		if (isAnimalID) {
			foreach (Animal animal in Animals.FindAll(obj => obj.ID == id)) {
				if (buildings == null) {
					buildings = new List<Building>();
				}
				buildings.AddRange(BuildingManager.Buildings.FindAll(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == animal.BuildingID));
			}
		} else {
			buildings = BuildingManager.Buildings.FindAll(obj => obj.Data.Type == id);
		}

		if (buildings != null && buildings.Count > 0) {
			foreach (Building building in buildings) {
				if (GetAvailableSlots(building) > Productions.FindAll(obj => building.Data.ID.HasValue && obj.BuildingID == building.Data.ID.Value).Count) {
					return building;
				}
			}
		}

		return null;
	}

	public static void JumpToNextFreeField() {
		// Moves only when the selected field is exactly at its 4-production limit, closing the
		// window, acting on the free field and centering the camera on it.
		if (Productions.FindAll(obj => GameManager.SelectedBuilding.Data.ID.HasValue && obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value).Count == 4) {
			Building building = GetFreeBuilding(22);
			if (building != null) {
				GameManager.CloseOpenWindow(false);
				building.Action(false);
				CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z), 1f, 5f);
			}
		}
	}

	#endregion

	#region Callbacks

	void Awake() {
		// Registers OnLoadLevel so the production lists exist before Update runs.
		instance = this;
		GameManager.OnLoadLevel += OnLoadLevel;
	}

	void Update() {
		foreach (Production production in Productions) {
			CheckForProductionDuration(production);
		}
	}

	private static void OnLoadLevel() {
		Animals = new List<Animal>();
		Ponys = new List<Pony>();
		Productions = new List<Production>();
	}

	/// <summary>
	/// Counts Duration down and Started up by frame time until Duration reaches -1, then resets the
	/// building state once. Example: Duration 0.5 and a frame of 1.6 s gives -1.1, so the state
	/// changes and the entry is no longer ticked; a finished entry stays between 0 and -1 for about
	/// a second.
	/// </summary>
	private static void CheckForProductionDuration(Production production) {
		if (production == null) {
			return;
		}

		if (production.Duration > -1) {
			production.Duration -= Time.deltaTime;
			if (production.Started.HasValue) {
				production.Started += Time.deltaTime;
			}

			if (production.Duration <= -1) {
				Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.HasValue && obj.Data.ID.Value == production.BuildingID);
				if (building != null) {
					building.ChangeState(Building.BuildingActionState.Production);
				}
			}
		}
	}

	#endregion

	#region [Models]
	/// <summary>
	/// IsSilo holds for crop, product, fruit, dish and petfood; every other category counts as
	/// shelter storage. IsOwnRecipe covers crop and fruit only.
	/// </summary>
	[Serializable]
	public class Item
	{
		public bool IsSilo
		{
			get
			{
				return Category == "crop" || Category == "product" || Category == "fruit" || Category == "dish" || Category == "petfood";
			}
		}
		public bool IsOwnRecipe
		{
			get
			{
				return Category == "crop" || Category == "fruit";
			}
		}

		public string Name;
		public int ItemID;
		public int Amount;
		public string Category;
		public float TrashReward;
		public float KudosReward;
		public float GuildTrashReward;
		public int HarvestExp;
		public int ItemPrice;
		public bool IsNightProduct;
		public bool IsDayProduct;
		public int EventID;

		/// <summary>
		/// The copy leaves Amount, KudosReward and GuildTrashReward at their defaults.
		/// </summary>
		public Item ReturnCopy()
		{
			return new Item
			{
				ItemID = ItemID,
				Name = Name,
				Category = Category,
				TrashReward = TrashReward,
				HarvestExp = HarvestExp,
				ItemPrice = ItemPrice,
				IsNightProduct = IsNightProduct,
				IsDayProduct = IsDayProduct,
				EventID = EventID
			};
		}
	}
	[Serializable]
	public class Recipe
	{
		public bool IsAnimalProduction
		{
			get
			{
				// Any AnimalID above 0 makes this an animal production.
				return AnimalID > 0;
			}
		}

		public int ID;
		public Item Item;
		public List<Item> Ingredients;
		public int Duration;
		public int BuildingID;
		public int AnimalID;
		public int Level;
	}
	/// <summary>
	/// Duration counts down in seconds of frame time, ID -1 marks a local entry, and Started counts
	/// up only when set.
	/// </summary>
	public class Production
	{
		public int ID;
		public int BuildingID;
		public int ItemID;
		public double Duration;
		public double? Started;
	}
	public class Animal
	{
		public int ID;
		public int BuildingID;
		public int Amount;
		public List<int> Skins;
	}
	public class Pony
	{
		public int ID;
		public int PonyID;
		public int TourLevel;
		public string Name;
		public int BuildingID;
		public int SlotID;
		public int Energy;
		public int RecipeID;
		public double FeedEnd;
		public int FeedDuration;
		public int Skin;
		public int CustomerID;
		public double TransitDuration;
		public double FullTransitDuration;
		public PonyDisplay Object;
	}
	public class Ponytour
	{
		public int ID;
		public int CustomerID;
		public int TourLevel;
		public double Duration;
		public int Fatigue;
		public int Money;
		public int Points;
		public double Return;
		public int SkipCost;
	}
	#endregion

	#region [Enum]

	/// <summary>
	/// Chooses which sound ChangeProductionStates plays; Initialization has no case there.
	/// </summary>
	public enum ProductionType
	{
		Collect,
		Produce,
		InstantFinish,
		Initialization
	}

	#endregion

}
