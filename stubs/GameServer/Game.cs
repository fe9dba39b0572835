// Part of the stand-in for the game's server: the load requests (game data, texts, farm, game state).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        #region Game

        /// <summary>
        /// The static game data, as the data file holds it: items (crops with their own recipe),
        /// recipes, decorations, truck rents, obstacle and ruin prices, pet values, prices and
        /// packages, servant types and their offer ids.
        /// </summary>
        [Request("game__initializeGame")]
        private JObject InitializeGame(Player player, JObject data)
        {
            JObject file = config.Data;
            JObject reply = new JObject();
            foreach (string key in new[] { "items", "recipes", "decorations", "truckPrices", "obstacles", "ruins",
                "clickAllPinsCost", "moneyPerCoin", "marketFee", "paymentConfig", "coinsPackages", "vassals", "npcs",
                "libraryPagesConfig", "libraryItemsConfig" })
            {
                reply[key] = file[key].DeepClone();
            }
            foreach (JProperty pet in ((JObject)file["pets"]).Properties())
            {
                reply[pet.Name] = pet.Value.DeepClone();
            }
            return reply;
        }

        /// <summary>
        /// The texts of the language (the game sends its code in capitals, "EN"); English for a
        /// language the data file has none for.
        /// </summary>
        [Request("game__getTranslation")]
        private JObject GetTranslation(Player player, JObject data)
        {
            JObject texts = (JObject)config.Data["texts"];
            JToken language = texts[((string)data["language"] ?? "en").ToLowerInvariant()] ?? texts["en"];
            return new JObject { ["translations"] = language.DeepClone() };
        }

        /// <summary>
        /// The running state of the own farm: productions and animals, storage, tasks, trucks and
        /// customers, the ship's customer, offers, story quests and the wildlife quest.
        /// </summary>
        [Request("game__refreshGameState")]
        private JObject RefreshGameState(Player player, JObject data)
        {
            JObject reply = new JObject
            {
                ["lt"] = player.LoginTime,
                ["data"] = FarmOverview(player),
                ["tasks"] = TaskList(player),
                ["trucks"] = Trucks(player),
                ["quests"] = Quests(player),
                ["nextSlotPrice"] = player.NextCustomerSlotPrice,
                ["specialCustomer"] = ShipOrder(player, "wholesale")
            };
            AddStorage(player, reply);
            AddSpecialOffers(player, reply);
            AddAbsenceReward(player, reply);
            AddStoryQuests(player, reply);
            AddWildlife(player, reply);
            return reply;
        }

        #endregion

        #region Farm

        /// <summary>
        /// The player's profile, the farm's plots, its buildings and the gifts waiting.
        /// </summary>
        [Request("farm__initializeFarm")]
        private JObject InitializeFarm(Player player, JObject data)
        {
            LevelInfo level = config.Level(player.Level);
            LevelInfo next = config.Level(player.Level + 1) ?? level;
            return new JObject
            {
                ["user_id"] = player.ID,
                ["name"] = player.Name,
                ["avatar"] = player.Avatar,
                ["money"] = player.Money,
                ["coins"] = player.Coins,
                ["level"] = player.Level,
                ["points"] = player.Points,
                ["currentLevel"] = level.Points,
                ["nextLevel"] = next.Points,
                ["is_payment"] = player.Receipts.Count > 0 ? 1 : 0,
                ["fl_block"] = player.FriendListBlocked ? 1 : 0,
                ["msg_block"] = player.MessagesBlocked ? 1 : 0,
                ["maxFriends"] = player.MaxFriends,
                ["tutorial"] = player.Tutorial,
                ["extensions"] = Extensions(player),
                ["structures"] = Structures(player),
                ["gifts"] = GiftList(player)
            };
        }

        [Request("farm__getFarmOverview")]
        private JObject GetFarmOverview(Player player, JObject data)
        {
            return new JObject { ["data"] = FarmOverview(player) };
        }

        [Request("farm__getFarmBuildings")]
        private JObject GetFarmBuildings(Player player, JObject data)
        {
            return new JObject { ["structures"] = Structures(player) };
        }

        /// <summary>
        /// Every plot of the grid: owned, or open to buy; the game offers those beside an owned one.
        /// </summary>
        private JArray Extensions(Player player)
        {
            ExtensionGrid grid = config.Extensions;
            JArray list = new JArray();
            for (int y = 0; y < grid.PlotsY; y++)
            {
                for (int x = 0; x < grid.PlotsX; x++)
                {
                    bool owned = player.OwnedExtensions.Contains(farms.ExtensionID(x, y));
                    list.Add(new JObject
                    {
                        ["extensionID"] = farms.ExtensionID(x, y),
                        ["x"] = x * 4,
                        ["y"] = y * 4,
                        ["owned"] = owned,
                        ["open"] = owned ? 0 : 1,
                        ["ruins"] = 0
                    });
                }
            }
            return list;
        }

        private bool OwnsPlot(Player player, int x, int y)
        {
            ExtensionGrid grid = config.Extensions;
            return x >= 0 && y >= 0 && x < grid.PlotsX && y < grid.PlotsY && player.OwnedExtensions.Contains(farms.ExtensionID(x, y));
        }

        /// <summary>
        /// The buildings with their place and level; one that can be upgraded carries the cost
        /// of its next level (and a storage the capacity it gets).
        /// </summary>
        private JArray Structures(Player player)
        {
            JArray list = new JArray();
            foreach (Structure structure in player.Structures)
            {
                BuildingType type = config.Building(structure.Type);
                JObject entry = new JObject
                {
                    ["uniqueID"] = structure.UniqueID,
                    ["type_id"] = structure.Type,
                    ["name"] = type.Name,
                    ["x"] = structure.X,
                    ["y"] = structure.Y,
                    ["sizeX"] = type.SizeX,
                    ["sizeY"] = type.SizeY,
                    ["rotation"] = structure.Rotation,
                    ["level"] = structure.Level
                };
                if (type.Outside)
                {
                    entry["outside"] = true;
                }
                JObject upgrade = UpgradeCost(structure);
                if (upgrade != null)
                {
                    entry["upgrade"] = upgrade;
                }
                list.Add(entry);
            }
            return list;
        }

        /// <summary>
        /// Per field, production building and stable: its productions (fields as "plants",
        /// buildings as "products", stables as "barn") and a stable's animals; per tree and
        /// decoration that drops items, its timer; per obstacle or ruin being cleared, its time
        /// left.
        /// </summary>
        private JArray FarmOverview(Player player)
        {
            JArray list = new JArray();
            foreach (Structure structure in player.Structures)
            {
                string kind = config.Building(structure.Type).Kind;
                JObject entry = new JObject { ["uniqueID"] = structure.UniqueID };
                if (kind == "field")
                {
                    entry["plants"] = ProductionList(player, structure.UniqueID, true);
                }
                else if (kind == "production")
                {
                    entry["products"] = ProductionList(player, structure.UniqueID, false);
                }
                else if (kind == "stable")
                {
                    entry["barn"] = ProductionList(player, structure.UniqueID, false);
                    if (structure.AnimalAmount > 0)
                    {
                        entry["animals"] = new JArray
                        {
                            new JObject
                            {
                                ["animal_id"] = structure.AnimalID,
                                ["animal_amount"] = structure.AnimalAmount,
                                ["skins"] = AnimalSkinData(player, structure)
                            }
                        };
                    }
                }
                else if (!AddDecorationOverview(player, structure, entry) && !AddClearing(player, structure, entry))
                {
                    continue;
                }
                list.Add(entry);
            }
            return list;
        }

        /// <summary>
        /// A building's productions with the seconds left and the seconds since they started;
        /// fields name them plantID/end/start, the others productionID/time/started.
        /// </summary>
        private JArray ProductionList(Player player, int buildingID, bool field)
        {
            JArray list = new JArray();
            foreach (Production production in player.Productions.Where(obj => obj.BuildingID == buildingID))
            {
                list.Add(ProductionEntry(production, field));
            }
            return list;
        }

        private JObject ProductionEntry(Production production, bool field)
        {
            long left = Math.Max(0, production.Start + production.Duration - now());
            long since = now() - production.Start;
            return new JObject
            {
                [field ? "plantID" : "productionID"] = production.ID,
                ["itemID"] = production.ItemID,
                [field ? "end" : "time"] = left,
                [field ? "start" : "started"] = since
            };
        }

        #endregion
    }
}
