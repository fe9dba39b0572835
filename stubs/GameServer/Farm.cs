// Part of the stand-in for the game's server: one player's account and farm, kept in memory.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Structure
    {
        public int UniqueID;
        public int Type;
        public int X;
        public int Y;
        public int Rotation;
        public int Level = 1;
        /// <summary>For stables: the animal kept and how many.</summary>
        public int AnimalID;
        public int AnimalAmount;
    }

    /// <summary>
    /// A crop growing on a field, or an item made in a building or by animals. It is done at
    /// Start + Duration (unix seconds).
    /// </summary>
    public class Production
    {
        public int ID;
        public int BuildingID;
        public int RecipeID;
        public int ItemID;
        public long Start;
        public int Duration;
    }

    /// <summary>A customer at the trading post; he waits there from ArrivesAt on.</summary>
    public class Customer
    {
        public int ID;
        public int Avatar;
        public int Money;
        public long ArrivesAt;
        public List<ItemAmount> Task;
    }

    public class Truck
    {
        public int ID;
        /// <summary>Money on board, paid out once the truck is back.</summary>
        public int Money;
        public long ReturnsAt;
        public int TripTime;
        /// <summary>0 for the own truck, otherwise when the lease ends.</summary>
        public long LeaseEnds;
    }

    public partial class Player
    {
        public int ID;
        /// <summary>The session id the game sends with every request; a device logs in with it.</summary>
        public string Ssid;
        public string Name;
        public string Password;
        public long LoginTime;

        public int Money;
        public int Coins;
        public int Level;
        public int Points;
        public int Avatar;
        public int MaxFriends;
        public int Tutorial;

        /// <summary>The game settings; null until the game has sent them once.</summary>
        public JObject Options;

        public List<Structure> Structures = new List<Structure>();
        public HashSet<int> OwnedExtensions = new HashSet<int>();
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        public List<Production> Productions = new List<Production>();
        public List<Customer> Customers = new List<Customer>();
        public int NextCustomerSlotPrice;
        public List<Truck> Trucks = new List<Truck>();

        public int VideosWatched;
        public long NextVideoAt;
        public int CoinShards;

        public int ItemAmount(int itemID)
        {
            int amount;
            return Items.TryGetValue(itemID, out amount) ? amount : 0;
        }

        public void AddItem(int itemID, int amount)
        {
            Items[itemID] = ItemAmount(itemID) + amount;
        }

        public Structure Structure(int uniqueID)
        {
            return Structures.Find(obj => obj.UniqueID == uniqueID);
        }
    }

    /// <summary>
    /// Creates new farms from the start values and keeps the running ids of structures,
    /// productions and customers.
    /// </summary>
    public partial class Farms
    {
        private readonly Config config;
        private int nextPlayerID = 1;
        private int nextStructureID = 1001;
        private int nextProductionID = 1;
        private int nextCustomerID = 1;

        public Farms(Config config)
        {
            this.config = config;
        }

        public Player NewPlayer(string ssid, string name, string password, long now)
        {
            StartValues start = config.Start;
            Player player = new Player
            {
                ID = nextPlayerID++,
                Ssid = ssid,
                Password = password,
                Money = start.Money,
                Coins = start.Coins,
                Level = start.Level,
                Points = start.Points,
                Avatar = start.Avatar,
                MaxFriends = start.MaxFriends,
                Tutorial = start.Tutorial,
                NextCustomerSlotPrice = start.CustomerSlotPrice
            };
            player.Name = name ?? start.Name + player.ID;

            foreach (ItemType item in config.Items)
            {
                player.Items[item.ID] = 0;
            }
            foreach (ItemAmount item in start.Items)
            {
                player.AddItem(item.ItemID, item.Amount);
            }

            for (int x = 0; x < config.Extensions.OwnedX; x++)
            {
                for (int y = 0; y < config.Extensions.OwnedY; y++)
                {
                    player.OwnedExtensions.Add(ExtensionID(x, y));
                }
            }

            AddStructures(player, start.Structures, now);

            for (int i = 0; i < start.Customers && i < config.Customers.Count; i++)
            {
                player.Customers.Add(NewCustomer(config.Customers[i], now));
            }
            foreach (int truckID in start.Trucks)
            {
                player.Trucks.Add(new Truck { ID = truckID });
            }
            return player;
        }

        /// <summary>
        /// A player of the data file: a starting farm with the entry's values and buildings added.
        /// Its ids come from its own range (player id, structures from id * 1000), so a new device's
        /// farm is numbered the same whoever else the server holds.
        /// </summary>
        public Player DataPlayer(DataPlayerEntry entry, long now)
        {
            int playerID = nextPlayerID;
            int structureID = nextStructureID;
            nextPlayerID = entry.ID;
            nextStructureID = entry.ID * 1000 + 1;

            Player player = NewPlayer(entry.Ssid, entry.Name, entry.Password, now);
            player.Level = entry.Level;
            player.Points = entry.Points;
            player.Money = entry.Money;
            player.Coins = entry.Coins;
            player.Avatar = entry.Avatar;
            player.Quests = entry.Quests;
            player.Tasks = entry.Tasks;
            player.Tutorial = entry.Tutorial;
            AddStructures(player, entry.Structures, now);
            foreach (ItemAmount item in entry.Items)
            {
                player.AddItem(item.ItemID, item.Amount);
            }

            nextPlayerID = playerID;
            nextStructureID = structureID;
            return player;
        }

        private void AddStructures(Player player, List<StartStructure> structures, long now)
        {
            foreach (StartStructure entry in structures)
            {
                Structure structure = new Structure
                {
                    UniqueID = nextStructureID++,
                    Type = entry.Type,
                    X = entry.X,
                    Y = entry.Y,
                    Rotation = entry.Rotation
                };
                if (entry.Animals != null)
                {
                    structure.AnimalID = entry.Animals.AnimalID;
                    structure.AnimalAmount = entry.Animals.Amount;
                }
                player.Structures.Add(structure);

                foreach (StartPlant plant in entry.Plants)
                {
                    ItemType crop = config.Item(plant.ItemID);
                    player.Productions.Add(NewProduction(structure.UniqueID, crop.ID, crop.ID, crop.Duration, now - plant.StartedAgo));
                }
            }
        }

        public Production NewProduction(int buildingID, int recipeID, int itemID, int duration, long start)
        {
            return new Production
            {
                ID = nextProductionID++,
                BuildingID = buildingID,
                RecipeID = recipeID,
                ItemID = itemID,
                Duration = duration,
                Start = start
            };
        }

        public Customer NewCustomer(CustomerOrder order, long arrivesAt)
        {
            return new Customer
            {
                ID = nextCustomerID++,
                Avatar = order.Avatar,
                Money = order.Money,
                ArrivesAt = arrivesAt,
                Task = order.Task
            };
        }

        /// <summary>
        /// Plots are numbered from 1, row by row along y.
        /// </summary>
        public int ExtensionID(int plotX, int plotY)
        {
            return 1 + plotY * config.Extensions.PlotsX + plotX;
        }
    }
}
