// Part of the stand-in for the game's server: the static game data, read from gamedata.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ItemAmount
    {
        public int ItemID;
        public int Amount;
    }

    /// <summary>
    /// An item. Crops carry their own recipe: one unit planted gives Amount after Duration.
    /// </summary>
    public class ItemType
    {
        public int ID;
        public string Name;
        public string Category;
        public int Money;
        [JsonProperty("harvest_xp")] public int HarvestXp;
        [JsonProperty("thrashReward")] public float TrashReward;
        public int Amount;
        public int MinLevel;
        public int Structure;
        public int Duration;
        [JsonProperty("start_day")] public int StartDay;
        [JsonProperty("start_night")] public int StartNight;

        /// <summary>
        /// The same split as the game's: these categories go to the silo, the rest to the shelter.
        /// </summary>
        public bool IsSilo => Category == "crop" || Category == "product" || Category == "fruit" || Category == "dish" || Category == "petfood";

        public bool IsOwnRecipe => Category == "crop" || Category == "fruit";
    }

    public class Recipe
    {
        [JsonProperty("recipeID")] public int ID;
        public int StructureID;
        public int AnimalID;
        public int Level;
        public int ItemID;
        public int Amount;
        public int Duration;
        public List<ItemAmount> Ingredients;
    }

    /// <summary>
    /// Level 1 is what a new building has; every further level is an upgrade with its cost.
    /// Capacity is set for storages.
    /// </summary>
    public class BuildingLevel
    {
        public int Level;
        public int? Capacity;
        public int Money;
        public int Coins;
        public List<ItemAmount> Items = new List<ItemAmount>();
    }

    public class BuildingType
    {
        public int Type;
        public string Name;
        /// <summary>main, silo, shelter, field, production, stable, obstacle, ruin, decoration, ...</summary>
        public string Kind;
        public int SizeX;
        public int SizeY;
        public bool Outside;
        public List<BuildingLevel> Levels = new List<BuildingLevel>();
    }

    public class LevelInfo
    {
        public int Level;
        public int Points;
        public int Money;
        public int Coins;
    }

    public class StartPlant
    {
        public int ItemID;
        public int StartedAgo;
    }

    public class StartAnimals
    {
        public int AnimalID;
        public int Amount;
    }

    public class StartStructure
    {
        public int Type;
        public int X;
        public int Y;
        public int Rotation;
        public List<StartPlant> Plants = new List<StartPlant>();
        public StartAnimals Animals;
    }

    public class StartValues
    {
        public string Name;
        public int Money;
        public int Coins;
        public int Level;
        public int Points;
        public int Avatar;
        public int MaxFriends;
        public int Tutorial;
        public List<ItemAmount> Items;
        public List<StartStructure> Structures;
        public List<int> Trucks;
        public int Customers;
        public int CustomerSlotPrice;
    }

    /// <summary>
    /// One of the other players the server holds from its start, on a starting farm with these
    /// values; Structures are built beside the starting ones, Items added to the starting stock.
    /// </summary>
    public partial class DataPlayerEntry
    {
        public int ID;
        public string Ssid;
        public string Name;
        public string Password;
        public int Level;
        public int Points;
        public int Money;
        public int Coins;
        public int Avatar;
        public List<StartStructure> Structures = new List<StartStructure>();
        public List<ItemAmount> Items = new List<ItemAmount>();
    }

    /// <summary>
    /// The farm is a grid of 4x4 plots; the plots in the corner ownedX by ownedY are owned from
    /// the start.
    /// </summary>
    public class ExtensionGrid
    {
        public int PlotsX;
        public int PlotsY;
        public int OwnedX;
        public int OwnedY;
    }

    public class CustomerOrder
    {
        public int Avatar;
        public int Money;
        public List<ItemAmount> Task;
    }

    public class VideoAdsConfig
    {
        public int PerDay;
        public int Cooldown;
        public List<VideoReward> ToolRewards;
        /// <summary>Diamonds for a full set of shards, one shard a video.</summary>
        public int ShardCoins;
        /// <summary>Shards the data file's players (by id) have collected.</summary>
        public Dictionary<int, int> PlayerShards = new Dictionary<int, int>();
    }

    public class VideoReward
    {
        public int ItemId;
        public int Amount;
    }

    public partial class Config
    {
        /// <summary>
        /// The data file as read; the tables the game takes as they are (decorations, prices,
        /// payment packages...) are sent from here.
        /// </summary>
        public JObject Data;

        public StartValues Start;
        public ExtensionGrid Extensions;
        public List<LevelInfo> Levels;
        public List<ItemType> Items;
        public List<Recipe> Recipes;
        public List<BuildingType> Buildings;
        public List<CustomerOrder> Customers;
        public VideoAdsConfig VideoAds;
        public List<DataPlayerEntry> Players;

        public static Config Load(string dataFile)
        {
            JObject data = JObject.Parse(File.ReadAllText(dataFile));
            Config config = new Config
            {
                Data = data,
                Start = data["start"].ToObject<StartValues>(),
                Extensions = data["extensions"].ToObject<ExtensionGrid>(),
                Levels = data["levels"].ToObject<List<LevelInfo>>(),
                Items = data["items"].ToObject<List<ItemType>>(),
                Recipes = data["recipes"].ToObject<List<Recipe>>(),
                Buildings = data["buildings"].ToObject<List<BuildingType>>(),
                Customers = data["customers"].ToObject<List<CustomerOrder>>(),
                VideoAds = data["videoAds"].ToObject<VideoAdsConfig>(),
                Players = data["players"].ToObject<List<DataPlayerEntry>>()
            };

            // A crop's own recipe has the crop's id, as the game builds it: one unit in, Amount out.
            foreach (ItemType item in config.Items)
            {
                if (item.IsOwnRecipe)
                {
                    config.Recipes.Add(new Recipe
                    {
                        ID = item.ID,
                        StructureID = item.Structure,
                        Level = item.MinLevel,
                        ItemID = item.ID,
                        Amount = item.Amount,
                        Duration = item.Duration,
                        Ingredients = new List<ItemAmount> { new ItemAmount { ItemID = item.ID, Amount = 1 } }
                    });
                }
            }
            return config;
        }

        public ItemType Item(int id)
        {
            return Items.Find(obj => obj.ID == id);
        }

        public BuildingType Building(int type)
        {
            return Buildings.Find(obj => obj.Type == type);
        }

        public BuildingLevel BuildingLevel(int type, int level)
        {
            BuildingType building = Building(type);
            return building == null ? null : building.Levels.Find(obj => obj.Level == level);
        }

        /// <summary>
        /// The highest level whose points are reached.
        /// </summary>
        public LevelInfo LevelFor(int points)
        {
            LevelInfo result = Levels[0];
            foreach (LevelInfo level in Levels)
            {
                if (level.Points <= points && level.Level > result.Level)
                {
                    result = level;
                }
            }
            return result;
        }

        public LevelInfo Level(int level)
        {
            return Levels.Find(obj => obj.Level == level);
        }
    }
}
