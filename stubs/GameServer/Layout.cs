// Part of the stand-in for the game's server: buying from the shop, moving, demolishing and selling.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// An entry of the shop: a building type, or an animal (category 5) kept in the stable type
    /// Required. Limit is how many the farm may have, Shop 0 an entry the shop does not sell.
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

        public bool IsAnimal => Category == 5;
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
            string kind = entry.IsAnimal ? null : config.Building(entry.TypeID).Kind;
            if (kind == "stable")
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
        /// An animal joins a stable of the type it needs that keeps no other animal; a building
        /// waits unplaced until the game moves it to a free spot.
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
            if (entry.IsAnimal)
            {
                Structure stable = player.Structures.Find(obj => obj.Type == entry.Required && (obj.AnimalID == entry.TypeID || obj.AnimalAmount == 0));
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
                    ["skinInfo"] = string.Join("|", Enumerable.Repeat("0", stable.AnimalAmount))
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
        /// How many of a shop entry the farm has: animals counted in their stables.
        /// </summary>
        private static int ShopCount(Player player, ShopItem entry)
        {
            return entry.IsAnimal
                ? player.Structures.Where(obj => obj.AnimalID == entry.TypeID).Sum(obj => obj.AnimalAmount)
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

        #region Upgrading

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
    }
}
