// Part of the stand-in for the game's server: storage, planting, producing, feeding and harvesting.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        #region Storage

        [Request("production__getItems")]
        private JObject GetItems(Player player, JObject data)
        {
            JObject reply = new JObject();
            AddStorage(player, reply);
            return reply;
        }

        /// <summary>
        /// "silo" and "shelter": every item of the kind with its stock (zeros too, so the game
        /// drops what is gone) and the capacity of the storage building's level.
        /// </summary>
        private void AddStorage(Player player, JObject reply)
        {
            reply["silo"] = new JObject { ["items"] = StockList(player, true), ["maxAmount"] = Capacity(player, true) };
            reply["shelter"] = new JObject { ["items"] = StockList(player, false), ["maxAmount"] = Capacity(player, false) };
        }

        private JArray StockList(Player player, bool silo)
        {
            JArray list = new JArray();
            foreach (ItemType item in config.Items.Where(obj => obj.IsSilo == silo))
            {
                list.Add(new JObject { ["itemID"] = item.ID, ["amount"] = player.ItemAmount(item.ID) });
            }
            return list;
        }

        private int Capacity(Player player, bool silo)
        {
            Structure storage = player.Structures.Find(obj => config.Building(obj.Type).Kind == (silo ? "silo" : "shelter"));
            return storage == null ? 0 : config.BuildingLevel(storage.Type, storage.Level).Capacity ?? 0;
        }

        private int Stored(Player player, bool silo)
        {
            return config.Items.Where(obj => obj.IsSilo == silo).Sum(obj => player.ItemAmount(obj.ID));
        }

        /// <summary>
        /// Gives items of the stock away for experience: the item's reward per unit, the total
        /// rounded down. Refused for none or more than there is.
        /// </summary>
        [Request("production__donateItem")]
        private JObject DonateItem(Player player, JObject data)
        {
            ItemType item = config.Item((int)data["itemID"]);
            int amount = (int)data["amount"];
            if (item == null || amount <= 0 || amount > player.ItemAmount(item.ID))
            {
                return null;
            }
            player.AddItem(item.ID, -amount);
            AddPoints(player, (int)Math.Floor(item.TrashReward * amount));
            return WithPlayer(player, new JObject { ["itemChanges"] = new JArray { ItemChange(player, item.ID, -amount) } });
        }

        #endregion

        #region Starting a production

        /// <summary>
        /// Plants a crop on a field (the recipe is the crop's id). Answers "plantSeed" with the
        /// seed taken and the field's plantings, or "plantSeedFail" with what is missing.
        /// </summary>
        [Request("production__plantField")]
        private JObject PlantField(Player player, JObject data)
        {
            return StartReply(player, data, "field", "plantSeed", "plantSeedFail");
        }

        [Request("production__produceItem")]
        private JObject ProduceItem(Player player, JObject data)
        {
            return StartReply(player, data, "production", "produce", "productionFail");
        }

        [Request("production__feedAnimal")]
        private JObject FeedAnimal(Player player, JObject data)
        {
            return StartReply(player, data, "stable", "feed", "feedFail");
        }

        /// <summary>
        /// The same with diamonds for what is missing: the recipe is the one the "...Fail" reply
        /// named (its "recipeID", sent back as "uniqueID").
        /// </summary>
        [Request("production__plantFieldForPremium")]
        private JObject PlantFieldForPremium(Player player, JObject data)
        {
            return StartReply(player, data, "field", "plantSeed", "plantSeedFail", true);
        }

        [Request("production__produceItemForPremium")]
        private JObject ProduceItemForPremium(Player player, JObject data)
        {
            return StartReply(player, data, "production", "produce", "productionFail", true);
        }

        [Request("production__feedAnimalForPremium")]
        private JObject FeedAnimalForPremium(Player player, JObject data)
        {
            return StartReply(player, data, "stable", "feed", "feedFail", true);
        }

        private JObject StartReply(Player player, JObject data, string kind, string done, string fail, bool premium = false)
        {
            int buildingID = (int)data["buildingID"];
            int recipeID = (int)data[premium ? "uniqueID" : "recipe"];
            Recipe recipe = config.Recipes.Find(obj => obj.ID == recipeID);
            Dictionary<int, int> before = recipe == null ? null : recipe.Ingredients.ToDictionary(obj => obj.ItemID, obj => player.ItemAmount(obj.ItemID));
            List<ItemAmount> missing;
            Production production = StartProduction(player, buildingID, recipeID, kind, premium, out recipe, out missing);

            JObject reply;
            if (production != null)
            {
                JArray changes = new JArray();
                foreach (ItemAmount ingredient in recipe.Ingredients)
                {
                    changes.Add(ItemChange(player, ingredient.ItemID, player.ItemAmount(ingredient.ItemID) - before[ingredient.ItemID]));
                }
                reply = new JObject
                {
                    ["response"] = done,
                    ["uniqueID"] = buildingID,
                    ["itemChanges"] = changes,
                    ["all"] = ProductionList(player, buildingID, kind == "field")
                };
            }
            else if (missing != null)
            {
                reply = new JObject
                {
                    ["response"] = fail,
                    ["uniqueID"] = buildingID,
                    ["recipeID"] = recipe.ID,
                    ["missing"] = ItemList(missing),
                    ["coinsCost"] = CoinsFor(missing)
                };
            }
            else
            {
                return null;
            }
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// Starts the recipe in the building when the building is the player's and of the kind,
        /// the recipe belongs to it (a stable's to its animal), the level is reached and a slot is
        /// free (fields have 4, a building one per level, a stable one per animal). Takes the
        /// ingredients, or gives the missing ones when the stock is short; null in both failing
        /// cases. With premium, the missing ones are paid in diamonds (refused when too few) and
        /// what there is of them is taken.
        /// </summary>
        private Production StartProduction(Player player, int buildingID, int recipeID, string kind, bool premium, out Recipe recipe, out List<ItemAmount> missing)
        {
            missing = null;
            recipe = config.Recipes.Find(obj => obj.ID == recipeID);
            Structure structure = player.Structure(buildingID);
            if (recipe == null || structure == null || config.Building(structure.Type).Kind != kind || recipe.Level > player.Level)
            {
                return null;
            }

            int slots;
            if (kind == "stable")
            {
                if (structure.AnimalAmount <= 0 || recipe.AnimalID != structure.AnimalID)
                {
                    return null;
                }
                slots = structure.AnimalAmount;
            }
            else
            {
                if (recipe.StructureID != structure.Type)
                {
                    return null;
                }
                slots = kind == "field" ? 4 : structure.Level;
            }
            if (player.Productions.Count(obj => obj.BuildingID == buildingID) >= slots)
            {
                return null;
            }

            List<ItemAmount> lacking = Lacking(player, recipe.Ingredients);
            if (lacking.Count > 0 && !premium)
            {
                missing = lacking;
                return null;
            }
            if (lacking.Count > 0)
            {
                if (player.Coins < CoinsFor(lacking))
                {
                    return null;
                }
                player.Coins -= CoinsFor(lacking);
            }

            foreach (ItemAmount ingredient in recipe.Ingredients)
            {
                player.AddItem(ingredient.ItemID, -Math.Min(ingredient.Amount, player.ItemAmount(ingredient.ItemID)));
            }
            Production production = farms.NewProduction(buildingID, recipe.ID, recipe.ItemID, WorkedDuration(player, buildingID, recipe.Duration), now());
            player.Productions.Add(production);
            return production;
        }

        /// <summary>
        /// Diamonds in place of missing items: their money worth at the exchange rate, at least
        /// one per item kind.
        /// </summary>
        private int CoinsFor(List<ItemAmount> missing)
        {
            int moneyPerCoin = (int)config.Data["moneyPerCoin"];
            return missing.Sum(obj => Math.Max(1, (int)Math.Ceiling(obj.Amount * config.Item(obj.ItemID).Money / (double)moneyPerCoin)));
        }

        /// <summary>
        /// Plantings, productions and feedings the game collected, run in order. The new ones go
        /// back per building (crops as "newCrops", the others as "newProductions") so the game can
        /// replace its placeholders; any that fail are named in "warnings".
        /// </summary>
        [Request("production__sendBatchedRequests")]
        private JObject SendBatchedRequests(Player player, JObject data)
        {
            Dictionary<int, JArray> crops = new Dictionary<int, JArray>();
            Dictionary<int, JArray> products = new Dictionary<int, JArray>();
            JArray warnings = new JArray();

            foreach (JObject request in (JArray)data["requests"])
            {
                string function = (string)request["request"];
                JObject parameters = (JObject)request["data"];
                string kind = function == "production__plantField" ? "field"
                    : function == "production__produceItem" ? "production"
                    : function == "production__feedAnimal" ? "stable" : null;

                Recipe recipe;
                List<ItemAmount> missing;
                Production production = kind == null ? null
                    : StartProduction(player, (int)parameters["buildingID"], (int)parameters["recipe"], kind, false, out recipe, out missing);
                if (production == null)
                {
                    warnings.Add(function);
                    continue;
                }

                Dictionary<int, JArray> lists = kind == "field" ? crops : products;
                if (!lists.ContainsKey(production.BuildingID))
                {
                    lists[production.BuildingID] = new JArray();
                }
                lists[production.BuildingID].Add(ProductionEntry(production, kind == "field"));
            }

            JObject reply = new JObject
            {
                ["newCrops"] = new JArray(crops.Select(obj => new JObject { ["uniqueID"] = obj.Key, ["crops"] = obj.Value })),
                ["newProductions"] = new JArray(products.Select(obj => new JObject { ["uniqueID"] = obj.Key, ["productions"] = obj.Value }))
            };
            if (warnings.Count > 0)
            {
                reply["warnings"] = warnings;
            }
            return WithPlayer(player, reply);
        }

        #endregion

        #region Collecting

        [Request("production__harvestField")]
        private JObject HarvestField(Player player, JObject data)
        {
            return Collect(player, data, "field");
        }

        [Request("production__collectItem")]
        private JObject CollectItem(Player player, JObject data)
        {
            return Collect(player, data, "production");
        }

        [Request("production__collectAnimal")]
        private JObject CollectAnimal(Player player, JObject data)
        {
            return Collect(player, data, "stable");
        }

        /// <summary>
        /// Takes a finished production of the building into storage and gives its experience.
        /// The reply carries the change with the new stock and the building's productions left.
        /// When the production is not there or not done, or the storage is full (then with the
        /// storage warning), nothing changes and the reply says so: a change of 0 and the
        /// productions as they are.
        /// </summary>
        private JObject Collect(Player player, JObject data, string kind)
        {
            int buildingID = (int)data["buildingID"];
            int productionID = (int)data["production"];
            Structure structure = player.Structure(buildingID);
            if (structure == null || config.Building(structure.Type).Kind != kind)
            {
                return null;
            }

            Production production = player.Productions.Find(obj => obj.ID == productionID && obj.BuildingID == buildingID);
            JObject reply = new JObject { ["uniqueID"] = buildingID };
            if (production != null)
            {
                Recipe recipe = config.Recipes.Find(obj => obj.ID == production.RecipeID);
                ItemType item = config.Item(production.ItemID);
                bool done = production.Start + production.Duration <= now();
                bool fits = Stored(player, item.IsSilo) + recipe.Amount <= Capacity(player, item.IsSilo);

                if (done && fits)
                {
                    player.Productions.Remove(production);
                    player.AddItem(item.ID, recipe.Amount);
                    AddPoints(player, item.HarvestXp);
                    reply["itemChanges"] = new JArray { ItemChange(player, item.ID, recipe.Amount) };
                    AddHarvestBonus(player, item, recipe.Amount, kind, (JArray)reply["itemChanges"]);
                }
                else
                {
                    if (done)
                    {
                        reply["warning"] = item.IsSilo ? "silo full" : "shelter";
                    }
                    reply["itemChanges"] = new JArray { ItemChange(player, item.ID, 0) };
                }
            }
            reply["all"] = ProductionList(player, buildingID, kind == "field");
            return WithPlayer(player, reply);
        }

        #endregion

        #region Speeding up and aborting

        [Request("production__getInstantFinishCostForField")]
        private JObject GetInstantFinishCostForField(Player player, JObject data)
        {
            return InstantFinishCost(player, data, "field");
        }

        [Request("production__getInstantFinishCostForProduction")]
        private JObject GetInstantFinishCostForProduction(Player player, JObject data)
        {
            return InstantFinishCost(player, data, "production");
        }

        [Request("production__getInstantFinishCostForAnimalProduction")]
        private JObject GetInstantFinishCostForAnimalProduction(Player player, JObject data)
        {
            return InstantFinishCost(player, data, "stable");
        }

        /// <summary>
        /// The diamonds to finish the production now ("cost") and to finish every running one of
        /// the building ("completeInstantCost"); a field names its production "plantID".
        /// </summary>
        private JObject InstantFinishCost(Player player, JObject data, string kind)
        {
            Production production = RunningProduction(player, data, kind);
            if (production == null)
            {
                return null;
            }
            return new JObject
            {
                ["uniqueID"] = production.BuildingID,
                [kind == "field" ? "plantID" : "productionID"] = production.ID,
                ["cost"] = InstantFinishCoins(production),
                ["completeInstantCost"] = RunningProductions(player, production.BuildingID).Sum(obj => InstantFinishCoins(obj))
            };
        }

        [Request("production__instantFinishField")]
        private JObject InstantFinishField(Player player, JObject data)
        {
            return InstantFinish(player, data, "field", false);
        }

        [Request("production__instantFinishProduction")]
        private JObject InstantFinishProduction(Player player, JObject data)
        {
            return InstantFinish(player, data, "production", false);
        }

        [Request("production__instantFinishAnimalProduction")]
        private JObject InstantFinishAnimalProduction(Player player, JObject data)
        {
            return InstantFinish(player, data, "stable", false);
        }

        [Request("production__instantFinishAllFields")]
        private JObject InstantFinishAllFields(Player player, JObject data)
        {
            return InstantFinish(player, data, "field", true);
        }

        [Request("production__instantFinishAllProductions")]
        private JObject InstantFinishAllProductions(Player player, JObject data)
        {
            return InstantFinish(player, data, "production", true);
        }

        [Request("production__instantFinishAllAnimalProductions")]
        private JObject InstantFinishAllAnimalProductions(Player player, JObject data)
        {
            return InstantFinish(player, data, "stable", true);
        }

        /// <summary>
        /// Finishes the production, or with all every running one of its building, for the
        /// diamonds of the time left; refused when the diamonds are too few.
        /// </summary>
        private JObject InstantFinish(Player player, JObject data, string kind, bool all)
        {
            Production production = RunningProduction(player, data, kind);
            if (production == null)
            {
                return null;
            }
            List<Production> finished = all ? RunningProductions(player, production.BuildingID) : new List<Production> { production };
            int cost = finished.Sum(obj => InstantFinishCoins(obj));
            if (cost > player.Coins)
            {
                return null;
            }
            player.Coins -= cost;
            finished.ForEach(obj => obj.Start = now() - obj.Duration);
            return WithPlayer(player, new JObject
            {
                ["uniqueID"] = production.BuildingID,
                ["all"] = ProductionList(player, production.BuildingID, kind == "field")
            });
        }

        /// <summary>
        /// Stops a production that has 5 seconds or more left and gives its ingredients back;
        /// otherwise a warning and nothing changes.
        /// </summary>
        [Request("production__abortProduction")]
        private JObject AbortProduction(Player player, JObject data)
        {
            int buildingID = (int)data["buildingID"];
            Production production = player.Productions.Find(obj => obj.ID == (int)data["production"] && obj.BuildingID == buildingID);
            if (production == null || production.Start + production.Duration - now() < 5)
            {
                return new JObject { ["warning"] = "production finished" };
            }
            player.Productions.Remove(production);
            return new JObject
            {
                ["uniqueID"] = buildingID,
                ["productionID"] = production.ID,
                ["itemChanges"] = GiveItems(player, config.Recipes.Find(obj => obj.ID == production.RecipeID).Ingredients)
            };
        }

        /// <summary>The player's production of the request's building and kind that is still running.</summary>
        private Production RunningProduction(Player player, JObject data, string kind)
        {
            int buildingID = (int)data["buildingID"];
            Structure structure = player.Structure(buildingID);
            if (structure == null || config.Building(structure.Type).Kind != kind)
            {
                return null;
            }
            return RunningProductions(player, buildingID).Find(obj => obj.ID == (int)data["production"]);
        }

        private List<Production> RunningProductions(Player player, int buildingID)
        {
            return player.Productions.FindAll(obj => obj.BuildingID == buildingID && obj.Start + obj.Duration > now());
        }

        /// <summary>
        /// The diamonds to finish a production now.
        /// </summary>
        private int InstantFinishCoins(Production production)
        {
            return FinishCoins(production.Start + production.Duration - now());
        }

        /// <summary>
        /// One diamond for each started period of the seconds left (the data file's
        /// "instantFinishSecondsPerCoin").
        /// </summary>
        private int FinishCoins(long secondsLeft)
        {
            return (int)Math.Ceiling(secondsLeft / (double)(int)config.Data["instantFinishSecondsPerCoin"]);
        }

        #endregion
    }
}
