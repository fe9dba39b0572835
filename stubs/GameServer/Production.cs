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

        private JObject StartReply(Player player, JObject data, string kind, string done, string fail)
        {
            int buildingID = (int)data["buildingID"];
            Recipe recipe;
            List<ItemAmount> missing;
            Production production = StartProduction(player, buildingID, (int)data["recipe"], kind, out recipe, out missing);

            JObject reply;
            if (production != null)
            {
                JArray changes = new JArray();
                foreach (ItemAmount ingredient in recipe.Ingredients)
                {
                    changes.Add(ItemChange(player, ingredient.ItemID, -ingredient.Amount));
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
        /// cases.
        /// </summary>
        private Production StartProduction(Player player, int buildingID, int recipeID, string kind, out Recipe recipe, out List<ItemAmount> missing)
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

            List<ItemAmount> lacking = new List<ItemAmount>();
            foreach (ItemAmount ingredient in recipe.Ingredients)
            {
                int have = player.ItemAmount(ingredient.ItemID);
                if (have < ingredient.Amount)
                {
                    lacking.Add(new ItemAmount { ItemID = ingredient.ItemID, Amount = ingredient.Amount - have });
                }
            }
            if (lacking.Count > 0)
            {
                missing = lacking;
                return null;
            }

            foreach (ItemAmount ingredient in recipe.Ingredients)
            {
                player.AddItem(ingredient.ItemID, -ingredient.Amount);
            }
            Production production = farms.NewProduction(buildingID, recipe.ID, recipe.ItemID, recipe.Duration, now());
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
                    : StartProduction(player, (int)parameters["buildingID"], (int)parameters["recipe"], kind, out recipe, out missing);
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
    }
}
