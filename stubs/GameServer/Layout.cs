// Part of the stand-in for the game's server: buying from the shop, moving, demolishing, selling animals, upgrading, extending,
// clearing obstacles and renovating ruins.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// An entry of the shop: a building type, an animal (category 5) kept in the stable type
    /// Required, or a toolbox (category 6) holding Tools. Limit is how many the farm may have,
    /// Shop 0 an entry the shop does not sell.
    /// </summary>
    public class ShopItem
    {
        public string ShopID;
        public int TypeID;
        public string Name;
        public int Category;
        public int Level;
        public int Required;
        public int? Limit;
        public int Shop = 1;
        public ItemCost Cost;
        public List<ItemAmount> Tools;

        public bool IsAnimal => Category == 5;
    }

    /// <summary>
    /// Clearing an obstacle type or renovating a ruin type (which becomes NewID): its price and
    /// the seconds it takes.
    /// </summary>
    public class ObstacleCost
    {
        public int TypeID;
        public int Money;
        public int Coins;
        public List<ItemAmount> Items = new List<ItemAmount>();
        public int Duration;
        public int NewID;
    }

    public partial class Player
    {
        /// <summary>Obstacles and ruins being cleared: building id, and when it is done (unix seconds).</summary>
        public Dictionary<int, long> Clearings = new Dictionary<int, long>();
    }

    public class ItemCost
    {
        public int Money;
        public int Coins;
    }

    public partial class Config
    {
        private List<ShopItem> shop;

        public List<ShopItem> Shop => shop ?? (shop = Data["shop"].ToObject<List<ShopItem>>());
    }

    public partial class Farms
    {
        /// <summary>
        /// A new building of the player, not yet placed (at -1, -1) until the game moves it.
        /// </summary>
        public Structure NewStructure(Player player, int type)
        {
            Structure structure = new Structure { UniqueID = nextStructureID++, Type = type, X = -1, Y = -1 };
            player.Structures.Add(structure);
            return structure;
        }
    }

    public partial class Server
    {
        #region Buying

        /// <summary>
        /// What a shop entry holds or makes: a stable its animals, a field or building the items
        /// of its recipes; other entries no info.
        /// </summary>
        [Request("shop__getShopBuildingInfo")]
        private JObject GetShopBuildingInfo(Player player, JObject data)
        {
            ShopItem entry = config.Shop.Find(obj => obj.ShopID == (string)data["shopEntry"]);
            if (entry == null)
            {
                return null;
            }
            JObject reply = new JObject();
            string kind = entry.IsAnimal || entry.Tools != null ? null : config.Building(entry.TypeID).Kind;
            if (entry.Tools != null)
            {
                reply["info"] = new JObject { ["tools"] = ItemList(entry.Tools) };
            }
            else if (kind == "stable")
            {
                reply["info"] = new JObject { ["animals"] = new JArray(config.Shop.Where(obj => obj.IsAnimal && obj.Required == entry.TypeID).Select(obj => obj.TypeID.ToString())) };
            }
            else if (kind == "field" || kind == "production")
            {
                reply["info"] = new JObject { ["products"] = new JArray(config.Recipes.Where(obj => obj.StructureID == entry.TypeID).Select(obj => obj.ItemID.ToString()).Distinct()) };
            }
            return reply;
        }

        /// <summary>
        /// Buys a shop entry when the level is reached, the building it needs stands, the farm
        /// has fewer than its limit and the money (or the coins, when it costs coins) are there.
        /// An animal joins the stable of the type it needs, keeping no other animal, that holds the
        /// fewest; a toolbox's tools go into the shelter; a building waits unplaced until the game
        /// moves it to a free spot.
        /// </summary>
        [Request("shop__buyBuilding")]
        private JObject BuyBuilding(Player player, JObject data)
        {
            ShopItem entry = config.Shop.Find(obj => obj.ShopID == (string)data["shopEntry"]);
            if (entry == null || entry.Shop != 1 || entry.Level > player.Level || !CanPay(player, entry.Cost.Money, entry.Cost.Coins)
                || (entry.Required > 0 && !player.Structures.Exists(obj => obj.Type == entry.Required))
                || (entry.Limit.HasValue && ShopCount(player, entry) >= entry.Limit.Value))
            {
                return null;
            }

            JObject reply;
            if (entry.IsAnimal && entry.Required == PonyFarmType)
            {
                reply = BuyPony(player, entry);
            }
            else if (entry.Tools != null)
            {
                reply = new JObject { ["response"] = "buyToolbox", ["itemChanges"] = GiveItems(player, entry.Tools) };
            }
            else if (entry.IsAnimal)
            {
                Structure stable = player.Structures.Where(obj => obj.Type == entry.Required && (obj.AnimalID == entry.TypeID || obj.AnimalAmount == 0))
                    .OrderBy(obj => obj.AnimalAmount).FirstOrDefault();
                if (stable == null)
                {
                    return null;
                }
                stable.AnimalID = entry.TypeID;
                stable.AnimalAmount++;
                reply = new JObject
                {
                    ["response"] = "buyAnimal",
                    ["animalID"] = entry.TypeID,
                    ["uniqueID"] = stable.UniqueID,
                    ["skinInfo"] = AnimalSkinData(player, stable)
                };
            }
            else
            {
                BuildingType type = config.Building(entry.TypeID);
                Structure structure = farms.NewStructure(player, type.Type);
                reply = new JObject
                {
                    ["response"] = "buyBuilding",
                    ["uniqueID"] = structure.UniqueID,
                    ["typeID"] = type.Type,
                    ["sizeX"] = type.SizeX,
                    ["sizeY"] = type.SizeY,
                    ["name"] = type.Name
                };
                if (type.Outside)
                {
                    reply["isOutside"] = true;
                }
                JObject upgrade = UpgradeCost(structure);
                if (upgrade != null)
                {
                    reply["upgrade"] = upgrade;
                }
            }
            player.Money -= entry.Cost.Money;
            player.Coins -= entry.Cost.Coins;
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// How many of a shop entry the farm has: animals counted in their stables, ponies in the
        /// pony farm.
        /// </summary>
        private int ShopCount(Player player, ShopItem entry)
        {
            return entry.IsAnimal && entry.Required == PonyFarmType ? Ponies(player).Count
                : entry.IsAnimal ? player.Structures.Where(obj => obj.AnimalID == entry.TypeID).Sum(obj => obj.AnimalAmount)
                : player.Structures.Count(obj => obj.Type == entry.TypeID);
        }

        private static bool CanPay(Player player, int money, int coins)
        {
            return player.Money >= money && player.Coins >= coins;
        }

        /// <summary>
        /// The game found no free spot for the buildings just bought: they go and their price is
        /// paid back. The reply carries the gifts waiting, as the game reads them here.
        /// </summary>
        [Request("farm__informServerThatThereIsNoSpaceToPlace")]
        private JObject InformServerThatThereIsNoSpaceToPlace(Player player, JObject data)
        {
            foreach (Structure structure in player.Structures.Where(obj => obj.X < 0 && !config.Building(obj.Type).Outside).ToList())
            {
                ShopItem entry = config.Shop.Find(obj => obj.TypeID == structure.Type && !obj.IsAnimal);
                player.Money += entry.Cost.Money;
                player.Coins += entry.Cost.Coins;
                player.Structures.Remove(structure);
            }
            return WithPlayer(player, GetGifts(player, data));
        }

        #endregion

        #region Moving and demolishing

        /// <summary>
        /// Moves a building when every cell of it, turned by the rotation, lies on an owned plot
        /// and on no other building; outside buildings stand at 999, 999 on their lot. A spot
        /// that is not free is refused with a warning, and the game loads the farm again.
        /// </summary>
        [Request("farm__moveBuilding")]
        private JObject MoveBuilding(Player player, JObject data)
        {
            Structure structure = player.Structure((int)data["buildingID"]);
            if (structure == null)
            {
                return null;
            }
            int x = (int)data["x"];
            int y = (int)data["y"];
            int rotation = (int)data["rotation"];
            bool outside = config.Building(structure.Type).Outside;
            if (outside ? x != 999 || y != 999 : !IsFree(player, structure, x, y, rotation))
            {
                return new JObject { ["warning"] = "position blocked" };
            }
            structure.X = x;
            structure.Y = y;
            structure.Rotation = rotation;
            return WithPlayer(player, new JObject());
        }

        private bool IsFree(Player player, Structure moved, int x, int y, int rotation)
        {
            int[] size = Size(moved.Type, rotation);
            for (int cellX = x; cellX < x + size[0]; cellX++)
            {
                for (int cellY = y; cellY < y + size[1]; cellY++)
                {
                    if (cellX < 0 || cellY < 0 || !player.OwnedExtensions.Contains(farms.ExtensionID(cellX / 4, cellY / 4))
                        || player.Structures.Exists(obj => obj != moved && Covers(obj, cellX, cellY)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool Covers(Structure structure, int cellX, int cellY)
        {
            int[] size = Size(structure.Type, structure.Rotation);
            return !config.Building(structure.Type).Outside && cellX >= structure.X && cellX < structure.X + size[0] && cellY >= structure.Y && cellY < structure.Y + size[1];
        }

        /// <summary>
        /// Width and depth of a building type; a quarter or three quarters turn swaps them.
        /// </summary>
        private int[] Size(int type, int rotation)
        {
            BuildingType building = config.Building(type);
            return rotation % 2 == 0 ? new[] { building.SizeX, building.SizeY } : new[] { building.SizeY, building.SizeX };
        }

        /// <summary>
        /// A building the shop sells can be demolished for half its price, in the currency it
        /// was bought with; any other (the farmhouse, the storages) is refused.
        /// </summary>
        [Request("farm__getDestroyBuildingRefundAmount")]
        private JObject GetDestroyBuildingRefundAmount(Player player, JObject data)
        {
            ItemCost refund = Refund(player, (int)data["buildingID"]);
            return refund == null ? null : new JObject { ["refunds"] = new JObject { ["money"] = refund.Money, ["coins"] = refund.Coins } };
        }

        [Request("farm__destroyBuilding")]
        private JObject DestroyBuilding(Player player, JObject data)
        {
            int buildingID = (int)data["buildingID"];
            ItemCost refund = Refund(player, buildingID);
            if (refund == null)
            {
                return null;
            }
            player.Structures.Remove(player.Structure(buildingID));
            player.Productions.RemoveAll(obj => obj.BuildingID == buildingID);
            player.Money += refund.Money;
            player.Coins += refund.Coins;
            return WithPlayer(player, new JObject());
        }

        private ItemCost Refund(Player player, int buildingID)
        {
            Structure structure = player.Structure(buildingID);
            ShopItem entry = structure == null ? null : config.Shop.Find(obj => obj.TypeID == structure.Type && !obj.IsAnimal);
            return entry == null ? null : new ItemCost { Money = entry.Cost.Money / 2, Coins = entry.Cost.Coins / 2 };
        }

        #endregion

        #region Selling animals and ponies

        /// <summary>
        /// An animal of a stable sells for half its shop price.
        /// </summary>
        [Request("production__getSellAnimalInfo")]
        private JObject GetSellAnimalInfo(Player player, JObject data)
        {
            ShopItem animal = StableAnimal(player, (int)data["buildingID"]);
            return animal == null ? null : new JObject { ["refundMoney"] = animal.Cost.Money / 2 };
        }

        /// <summary>
        /// One animal leaves the stable; the last one leaves it empty for any animal.
        /// </summary>
        [Request("production__sellAnimal")]
        private JObject SellAnimal(Player player, JObject data)
        {
            int buildingID = (int)data["buildingID"];
            ShopItem animal = StableAnimal(player, buildingID);
            if (animal == null)
            {
                return null;
            }
            Structure stable = player.Structure(buildingID);
            stable.AnimalAmount--;
            if (stable.AnimalAmount == 0)
            {
                stable.AnimalID = 0;
            }
            player.Money += animal.Cost.Money / 2;
            return WithPlayer(player, new JObject { ["uniqueID"] = buildingID });
        }

        /// <summary>
        /// A pony sells for the data file's price of its kind; one that eats or rides is not sold
        /// now (a warning).
        /// </summary>
        [Request("pony__getPonySaleMoney")]
        private JObject GetPonySaleMoney(Player player, JObject data)
        {
            Pony pony = Ponies(player).Find(obj => obj.BuildingID == (int)data["buildingID"] && obj.SlotID == (int)data["slotID"]);
            if (pony == null)
            {
                return null;
            }
            return PonyBusy(pony) ? new JObject { ["warning"] = "pony is busy" } : new JObject { ["refundMoney"] = PonySaleMoney(pony), ["slot"] = pony.SlotID };
        }

        /// <summary>
        /// The pony leaves its slot for its price.
        /// </summary>
        [Request("pony__sellPony")]
        private JObject SellPony(Player player, JObject data)
        {
            Pony pony = Ponies(player).Find(obj => obj.BuildingID == (int)data["buildingID"] && obj.SlotID == (int)data["slotID"]);
            if (pony == null || PonyBusy(pony))
            {
                return null;
            }
            player.Ponies.Remove(pony);
            player.Money += PonySaleMoney(pony);
            return WithPlayer(player, new JObject { ["uniqueId"] = pony.BuildingID, ["slot"] = pony.SlotID });
        }

        private bool PonyBusy(Pony pony)
        {
            return pony.RecipeID > 0 || pony.RideEnds > now();
        }

        private int PonySaleMoney(Pony pony)
        {
            return (int)config.Data["ponySaleMoney"].First(obj => (int)obj["ponyID"] == pony.PonyID)["money"];
        }

        /// <summary>
        /// The shop entry of the animals the stable keeps; null without animals.
        /// </summary>
        private ShopItem StableAnimal(Player player, int buildingID)
        {
            Structure stable = player.Structure(buildingID);
            return stable == null || stable.AnimalAmount <= 0 ? null : config.Shop.Find(obj => obj.IsAnimal && obj.TypeID == stable.AnimalID);
        }

        #endregion

        #region Upgrading

        /// <summary>
        /// The building's next level, paid with its items, money and diamonds: a production
        /// building gets a slot more, a storage its new capacity. When items or money are missing
        /// the reply names them and what they are worth in diamonds.
        /// </summary>
        [Request("farm__upgradeBuilding")]
        private JObject UpgradeBuilding(Player player, JObject data)
        {
            return Upgrade(player, (int)data["buildingID"], false);
        }

        /// <summary>
        /// The upgrade with what is missing paid in diamonds.
        /// </summary>
        [Request("farm__upgradeBuildingForCoins")]
        private JObject UpgradeBuildingForCoins(Player player, JObject data)
        {
            return Upgrade(player, (int)data["uniqueID"], true);
        }

        private JObject Upgrade(Player player, int buildingID, bool forCoins)
        {
            Structure structure = player.Structure(buildingID);
            BuildingLevel next = structure == null ? null : config.BuildingLevel(structure.Type, structure.Level + 1);
            if (next == null)
            {
                return null;
            }

            JArray changes = new JArray();
            if (!TakeCost(player, next.Items, next.Money, next.Coins, forCoins, changes))
            {
                if (forCoins || player.Coins < next.Coins)
                {
                    return null;
                }
                return WithPlayer(player, Missing(player, new JObject { ["response"] = "upgradeFail", ["uniqueID"] = buildingID }, next.Items, next.Money));
            }

            structure.Level++;
            JObject reply = new JObject
            {
                ["response"] = "upgradeBuilding",
                ["uniqueID"] = buildingID,
                ["upgradeLevel"] = structure.Level,
                ["itemChanges"] = changes
            };
            if (next.Capacity.HasValue)
            {
                reply["capacity"] = next.Capacity.Value;
            }
            JObject upgrade = UpgradeCost(structure);
            if (upgrade != null)
            {
                reply["upgrade"] = upgrade;
            }
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The cost of a building's next level, and the capacity a storage gets with it; null
        /// at the last level.
        /// </summary>
        private JObject UpgradeCost(Structure structure)
        {
            BuildingLevel upgrade = config.BuildingLevel(structure.Type, structure.Level + 1);
            if (upgrade == null)
            {
                return null;
            }
            JObject cost = new JObject
            {
                ["money"] = upgrade.Money,
                ["coins"] = upgrade.Coins,
                ["items"] = ItemList(upgrade.Items)
            };
            if (upgrade.Capacity.HasValue)
            {
                cost["newCapacity"] = upgrade.Capacity.Value;
            }
            return cost;
        }

        #endregion

        #region Extending the farm

        /// <summary>
        /// The price of the next plot: the data file's prices in the order the plots are bought,
        /// the last one for every further plot.
        /// </summary>
        [Request("farm__getExtensionPrice")]
        private JObject GetExtensionPrice(Player player, JObject data)
        {
            BuildingLevel price = ExtensionPrice(player);
            return new JObject { ["next"] = new JObject { ["money"] = price.Money, ["items"] = ItemList(price.Items), ["coins"] = price.Coins } };
        }

        /// <summary>
        /// Buys a plot beside an owned one at its price; when items or money are missing the reply
        /// names them and their diamond worth.
        /// </summary>
        [Request("farm__buyExtension")]
        private JObject BuyExtension(Player player, JObject data)
        {
            return Extend(player, (int)data["extensionID"], false);
        }

        /// <summary>
        /// The plot with what is missing paid in diamonds.
        /// </summary>
        [Request("farm__buyExtensionForCoins")]
        private JObject BuyExtensionForCoins(Player player, JObject data)
        {
            return Extend(player, (int)data["uniqueID"], true);
        }

        private JObject Extend(Player player, int extensionID, bool forCoins)
        {
            ExtensionGrid grid = config.Extensions;
            int x = (extensionID - 1) % grid.PlotsX;
            int y = (extensionID - 1) / grid.PlotsX;
            if (extensionID < 1 || y >= grid.PlotsY || player.OwnedExtensions.Contains(extensionID)
                || !(OwnsPlot(player, x - 1, y) || OwnsPlot(player, x + 1, y) || OwnsPlot(player, x, y - 1) || OwnsPlot(player, x, y + 1)))
            {
                return null;
            }

            BuildingLevel price = ExtensionPrice(player);
            JArray changes = new JArray();
            if (!TakeCost(player, price.Items, price.Money, price.Coins, forCoins, changes))
            {
                if (forCoins || player.Coins < price.Coins)
                {
                    return null;
                }
                return WithPlayer(player, Missing(player, new JObject { ["response"] = "extensionFail", ["extensionID"] = extensionID }, price.Items, price.Money));
            }
            player.OwnedExtensions.Add(extensionID);
            return WithPlayer(player, new JObject
            {
                ["response"] = "buyExtension",
                ["extensionID"] = extensionID,
                ["itemChanges"] = changes,
                ["structures"] = new JArray()
            });
        }

        private BuildingLevel ExtensionPrice(Player player)
        {
            List<BuildingLevel> prices = config.Data["extensionPrices"].ToObject<List<BuildingLevel>>();
            int bought = player.OwnedExtensions.Count - config.Extensions.OwnedX * config.Extensions.OwnedY;
            return prices[Math.Min(bought, prices.Count - 1)];
        }

        #endregion

        #region Obstacles and ruins

        /// <summary>
        /// Clears an obstacle for its tools and money: it goes once the data file's time is over
        /// and it is tapped. When tools or money are missing the reply names them and their
        /// diamond worth.
        /// </summary>
        [Request("farm__destroyObstacle")]
        private JObject DestroyObstacle(Player player, JObject data)
        {
            return StartClearing(player, (int)data["buildingID"], "obstacle", false);
        }

        [Request("farm__destroyObstacleForCoins")]
        private JObject DestroyObstacleForCoins(Player player, JObject data)
        {
            return StartClearing(player, (int)data["uniqueID"], "obstacle", true);
        }

        /// <summary>
        /// Renovates a ruin once the player has the level of the ruin's shop entry, for its tools
        /// and money; it becomes its building once the time is over and it is tapped.
        /// </summary>
        [Request("farm__startRuinRenovation")]
        private JObject StartRuinRenovation(Player player, JObject data)
        {
            return StartClearing(player, (int)data["buildingID"], "ruin", false);
        }

        [Request("farm__startRuinRenovationForCoins")]
        private JObject StartRuinRenovationForCoins(Player player, JObject data)
        {
            return StartClearing(player, (int)data["uniqueID"], "ruin", true);
        }

        private JObject StartClearing(Player player, int buildingID, string kind, bool forCoins)
        {
            Structure structure = player.Structure(buildingID);
            ObstacleCost cost = structure == null ? null : Clearing(structure.Type, kind);
            ShopItem ruinEntry = kind == "ruin" && cost != null ? config.Shop.Find(obj => obj.TypeID == structure.Type) : null;
            if (cost == null || player.Clearings.ContainsKey(buildingID) || (ruinEntry != null && ruinEntry.Level > player.Level))
            {
                return null;
            }

            JArray changes = new JArray();
            if (!TakeCost(player, cost.Items, cost.Money, cost.Coins, forCoins, changes))
            {
                if (forCoins || player.Coins < cost.Coins)
                {
                    return null;
                }
                return WithPlayer(player, Missing(player, new JObject { ["response"] = kind == "ruin" ? "renovatingFail" : "destroyFail", ["uniqueID"] = buildingID }, cost.Items, cost.Money));
            }
            player.Clearings[buildingID] = now() + cost.Duration;
            JObject reply = new JObject { ["itemChanges"] = changes };
            if (kind == "ruin")
            {
                reply["response"] = "renovatingSuccess";
                reply["ruinData"] = new JObject { ["unique_id"] = buildingID, ["finishtime"] = cost.Duration };
            }
            else
            {
                reply["response"] = "destroyObstacle";
                reply["uniqueID"] = buildingID;
                reply["end"] = cost.Duration;
            }
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// A cleared obstacle goes.
        /// </summary>
        [Request("farm__finishObstacle")]
        private JObject FinishObstacle(Player player, JObject data)
        {
            int buildingID = (int)data["buildingID"];
            if (!Cleared(player, buildingID, "obstacle"))
            {
                return null;
            }
            player.Structures.Remove(player.Structure(buildingID));
            return WithPlayer(player, new JObject { ["uniqueID"] = buildingID });
        }

        /// <summary>
        /// A renovated ruin becomes its building, on its first level.
        /// </summary>
        [Request("farm__finishRuinRenovation")]
        private JObject FinishRuinRenovation(Player player, JObject data)
        {
            int buildingID = (int)data["buildingID"];
            if (!Cleared(player, buildingID, "ruin"))
            {
                return null;
            }
            Structure structure = player.Structure(buildingID);
            structure.Type = Clearing(structure.Type, "ruin").NewID;
            JObject reply = new JObject { ["ruinChange"] = new JObject { ["uniqueID"] = buildingID, ["newStructureID"] = structure.Type } };
            JObject upgrade = UpgradeCost(structure);
            if (upgrade != null)
            {
                reply["upgrade"] = upgrade;
            }
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The clearing's end is over: it is taken from the running ones.
        /// </summary>
        private bool Cleared(Player player, int buildingID, string kind)
        {
            Structure structure = player.Structure(buildingID);
            long end;
            if (structure == null || config.Building(structure.Type).Kind != kind || !player.Clearings.TryGetValue(buildingID, out end) || end > now())
            {
                return false;
            }
            player.Clearings.Remove(buildingID);
            return true;
        }

        /// <summary>
        /// Diamonds for the time left of a clearing, at the rate productions are finished at.
        /// </summary>
        [Request("farm__getInstantFinishCostForObstacle")]
        private JObject GetInstantFinishCostForObstacle(Player player, JObject data)
        {
            int? price = ClearingFinishCoins(player, (int)data["buildingID"], "obstacle");
            return price == null ? null : new JObject { ["price"] = price.Value };
        }

        [Request("farm__getInstantFinishCostForRuin")]
        private JObject GetInstantFinishCostForRuin(Player player, JObject data)
        {
            int? price = ClearingFinishCoins(player, (int)data["buildingID"], "ruin");
            return price == null ? null : new JObject { ["price"] = price.Value };
        }

        /// <summary>
        /// Ends a clearing now for its diamonds; too few diamonds are refused.
        /// </summary>
        [Request("farm__instantFinishObstacle")]
        private JObject InstantFinishObstacle(Player player, JObject data)
        {
            return InstantFinishClearing(player, (int)data["buildingID"], "obstacle");
        }

        [Request("farm__instantFinishRuin")]
        private JObject InstantFinishRuin(Player player, JObject data)
        {
            return InstantFinishClearing(player, (int)data["buildingID"], "ruin");
        }

        private JObject InstantFinishClearing(Player player, int buildingID, string kind)
        {
            int? price = ClearingFinishCoins(player, buildingID, kind);
            if (price == null || player.Coins < price.Value)
            {
                return null;
            }
            player.Coins -= price.Value;
            player.Clearings[buildingID] = now();
            return WithPlayer(player, new JObject { ["uniqueID"] = buildingID });
        }

        private int? ClearingFinishCoins(Player player, int buildingID, string kind)
        {
            Structure structure = player.Structure(buildingID);
            long end;
            if (structure == null || config.Building(structure.Type).Kind != kind || !player.Clearings.TryGetValue(buildingID, out end))
            {
                return null;
            }
            return FinishCoins(Math.Max(0, end - now()));
        }

        /// <summary>
        /// The farm overview's part of an obstacle or ruin being cleared: its seconds left.
        /// </summary>
        private bool AddClearing(Player player, Structure structure, JObject entry)
        {
            long end;
            if (!player.Clearings.TryGetValue(structure.UniqueID, out end))
            {
                return false;
            }
            long left = Math.Max(0, end - now());
            if (config.Building(structure.Type).Kind == "ruin")
            {
                entry["ruins"] = new JArray { new JObject { ["finishtime"] = left } };
            }
            else
            {
                entry["obstacles"] = new JArray { new JObject { ["time"] = left } };
            }
            return true;
        }

        /// <summary>
        /// The data file's cost and time of clearing an obstacle type ("obstacles") or renovating
        /// a ruin type ("ruins"); null for another kind of building.
        /// </summary>
        private ObstacleCost Clearing(int type, string kind)
        {
            return config.Building(type).Kind != kind ? null
                : config.Data[kind == "ruin" ? "ruins" : "obstacles"].ToObject<List<ObstacleCost>>().Find(obj => obj.TypeID == type);
        }

        #endregion

        #region Costs

        /// <summary>
        /// Takes a cost of items, money and diamonds, its changes of stock into changes. forCoins
        /// pays the items and money missing in diamonds on top. False, with nothing taken, when
        /// it cannot be paid.
        /// </summary>
        private bool TakeCost(Player player, List<ItemAmount> items, int money, int coins, bool forCoins, JArray changes)
        {
            List<ItemAmount> lacking = Lacking(player, items);
            int missingMoney = Math.Max(0, money - player.Money);
            int coinsCost = coins + (forCoins ? MissingCoins(lacking, missingMoney) : 0);
            if ((!forCoins && (lacking.Count > 0 || missingMoney > 0)) || player.Coins < coinsCost)
            {
                return false;
            }
            TakeItems(player, items, changes);
            player.Money -= money - missingMoney;
            player.Coins -= coinsCost;
            return true;
        }

        /// <summary>
        /// Adds to a refusal what of a cost is missing ("missing": items and money) and its worth
        /// in diamonds ("coinsCost").
        /// </summary>
        private JObject Missing(Player player, JObject reply, List<ItemAmount> items, int money)
        {
            List<ItemAmount> lacking = Lacking(player, items);
            int missingMoney = Math.Max(0, money - player.Money);
            reply["missing"] = new JObject { ["items"] = ItemList(lacking), ["money"] = missingMoney };
            reply["coinsCost"] = MissingCoins(lacking, missingMoney);
            return reply;
        }

        /// <summary>
        /// Missing items at their diamond worth, missing money at the exchange rate, rounded up.
        /// </summary>
        private int MissingCoins(List<ItemAmount> lacking, int missingMoney)
        {
            return CoinsFor(lacking) + (int)Math.Ceiling(missingMoney / (double)(int)config.Data["moneyPerCoin"]);
        }

        #endregion
    }
}
