// Part of the stand-in for the game's server: the trading post's trucks and customers.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The trading post's rules: how many customers may wait, how long a new one takes to come
    /// and a truck's trip, the diamonds a further slot costs more than the one before, and the
    /// diamonds that bring a truck home at once.
    /// </summary>
    public class TradingConfig
    {
        public int MaxCustomers;
        public int CustomerWait;
        public int TruckTime;
        public int SlotPriceStep;
        public int SkipTruckCost;
    }

    public class TruckPrice
    {
        public int ID;
        [Newtonsoft.Json.JsonProperty("truck_id")] public int TruckID;
        public int Coins;
        public int Duration;
    }

    public partial class Config
    {
        public TradingConfig Trading => Data["trading"].ToObject<TradingConfig>();

        public List<TruckPrice> TruckPrices => Data["truckPrices"].ToObject<List<TruckPrice>>();
    }

    public partial class Farms
    {
        /// <summary>
        /// A customer whose order is drawn from the items the player can make at his level: one or
        /// two kinds, one to three of each, paid at twice their worth. The draw follows the
        /// customer's id, so a farm sees the same customers each time it is played.
        /// </summary>
        public Customer DrawCustomer(Player player, long arrivesAt)
        {
            Random random = new Random(nextCustomerID);
            List<ItemType> unlocked = config.Items
                .Where(item => config.Recipes.Exists(recipe => recipe.ItemID == item.ID && recipe.Level <= player.Level))
                .OrderBy(item => random.Next())
                .Take(random.Next(1, 3))
                .ToList();
            List<ItemAmount> task = unlocked.Select(item => new ItemAmount { ItemID = item.ID, Amount = random.Next(1, 4) }).ToList();
            CustomerOrder order = new CustomerOrder
            {
                Avatar = random.Next(1, 6),
                Money = task.Sum(item => 2 * item.Amount * config.Item(item.ItemID).Money),
                Task = task
            };
            return NewCustomer(order, arrivesAt);
        }
    }

    public partial class Server
    {
        #region Trading post

        [Request("trading__getTrucks")]
        private JObject GetTrucks(Player player, JObject data)
        {
            return new JObject { ["trucks"] = Trucks(player) };
        }

        [Request("trading__getCustomers")]
        private JObject GetCustomers(Player player, JObject data)
        {
            return new JObject { ["quests"] = Quests(player), ["nextSlotPrice"] = player.NextCustomerSlotPrice };
        }

        /// <summary>
        /// A waiting customer whose whole order is in stock takes it: the items leave, his pay
        /// goes on the first truck at home (the own one, or a leased one whose lease runs), which
        /// drives off, and the next customer comes after the wait. Refused when he is not there
        /// yet, items are missing or no truck is at home.
        /// </summary>
        [Request("trading__serveCustomer")]
        private JObject ServeCustomer(Player player, JObject data)
        {
            Customer customer = player.Customers.Find(obj => obj.ID == (int)data["questID"]);
            Truck truck = player.Trucks.Find(obj => obj.ReturnsAt <= now() && (obj.LeaseEnds == 0 || obj.LeaseEnds > now()));
            if (customer == null || customer.ArrivesAt > now() || truck == null || customer.Task.Exists(item => player.ItemAmount(item.ItemID) < item.Amount))
            {
                return null;
            }

            JArray changes = new JArray();
            foreach (ItemAmount item in customer.Task)
            {
                player.AddItem(item.ItemID, -item.Amount);
                changes.Add(ItemChange(player, item.ItemID, -item.Amount));
            }
            truck.Money += customer.Money;
            truck.TripTime = config.Trading.TruckTime;
            truck.ReturnsAt = now() + truck.TripTime;
            ReplaceCustomer(player, customer);
            return WithPlayer(player, new JObject { ["itemChanges"] = changes, ["trucks"] = Trucks(player), ["quests"] = Quests(player) });
        }

        /// <summary>
        /// The money of the trucks that are back goes to the player.
        /// </summary>
        [Request("trading__getTruckMoney")]
        private JObject GetTruckMoney(Player player, JObject data)
        {
            foreach (Truck truck in player.Trucks.Where(obj => obj.ReturnsAt <= now()))
            {
                player.Money += truck.Money;
                truck.Money = 0;
            }
            return WithPlayer(player, new JObject { ["trucks"] = Trucks(player) });
        }

        /// <summary>
        /// The customer leaves unserved; his slot waits for the next one.
        /// </summary>
        [Request("trading__dismissCustomer")]
        private JObject DismissCustomer(Player player, JObject data)
        {
            Customer customer = player.Customers.Find(obj => obj.ID == (int)data["questID"]);
            if (customer == null)
            {
                return null;
            }
            ReplaceCustomer(player, customer);
            return WithPlayer(player, new JObject { ["quests"] = Quests(player) });
        }

        /// <summary>
        /// The customer on his way comes at once, for the diamonds his wait costs.
        /// </summary>
        [Request("trading__skipCustomerCooldown")]
        private JObject SkipCustomerCooldown(Player player, JObject data)
        {
            Customer customer = player.Customers.Find(obj => obj.ID == (int)data["questID"]);
            if (customer == null || customer.ArrivesAt <= now() || player.Coins < SkipCost(customer.ArrivesAt - now()))
            {
                return null;
            }
            player.Coins -= SkipCost(customer.ArrivesAt - now());
            customer.ArrivesAt = now();
            return WithPlayer(player, new JObject { ["quests"] = Quests(player) });
        }

        /// <summary>
        /// One more slot, with a customer in it at once; the next slot costs more. Refused
        /// without the diamonds or when every slot is open.
        /// </summary>
        [Request("trading__buyCustomerSlot")]
        private JObject BuyCustomerSlot(Player player, JObject data)
        {
            if (player.Coins < player.NextCustomerSlotPrice || player.Customers.Count >= config.Trading.MaxCustomers)
            {
                return null;
            }
            player.Coins -= player.NextCustomerSlotPrice;
            player.NextCustomerSlotPrice += config.Trading.SlotPriceStep;
            player.Customers.Add(farms.DrawCustomer(player, now()));
            return WithPlayer(player, new JObject { ["nextSlotPrice"] = player.NextCustomerSlotPrice, ["quests"] = Quests(player) });
        }

        /// <summary>
        /// Leases a truck for the price's time, or lengthens the lease of the one already there.
        /// </summary>
        [Request("trading__rentTruck")]
        private JObject RentTruck(Player player, JObject data)
        {
            TruckPrice price = config.TruckPrices.Find(obj => obj.ID == (int)data["rentalID"]);
            if (price == null || player.Coins < price.Coins)
            {
                return null;
            }
            player.Coins -= price.Coins;
            Truck truck = player.Trucks.Find(obj => obj.ID == price.TruckID);
            if (truck == null)
            {
                truck = new Truck { ID = price.TruckID };
                player.Trucks.Add(truck);
            }
            truck.LeaseEnds = Math.Max(truck.LeaseEnds, now()) + price.Duration;
            return WithPlayer(player, new JObject { ["trucks"] = Trucks(player) });
        }

        /// <summary>
        /// A truck on its way is back at once, for diamonds.
        /// </summary>
        [Request("trading__skipTruckTravelTime")]
        private JObject SkipTruckTravelTime(Player player, JObject data)
        {
            Truck truck = player.Trucks.Find(obj => obj.ID == (int)data["truckID"]);
            if (truck == null || truck.ReturnsAt <= now() || player.Coins < config.Trading.SkipTruckCost)
            {
                return null;
            }
            player.Coins -= config.Trading.SkipTruckCost;
            truck.ReturnsAt = now();
            return WithPlayer(player, new JObject { ["trucks"] = Trucks(player) });
        }

        /// <summary>
        /// A new customer in the old one's slot, on his way for the customer wait.
        /// </summary>
        private void ReplaceCustomer(Player player, Customer customer)
        {
            player.Customers[player.Customers.IndexOf(customer)] = farms.DrawCustomer(player, now() + config.Trading.CustomerWait);
        }

        /// <summary>
        /// Diamonds to skip a wait: the fourth root of the minutes left, rounded down, as the game
        /// reckons it while counting down.
        /// </summary>
        private static int SkipCost(long seconds)
        {
            return (int)Math.Floor(Math.Pow(seconds / 60.0, 0.25));
        }

        /// <summary>
        /// Each truck with its money on board, the seconds until it is back and its trip time,
        /// and the seconds left on its lease. A leased truck whose lease has run out goes once it
        /// is back and empty.
        /// </summary>
        private JArray Trucks(Player player)
        {
            player.Trucks.RemoveAll(obj => obj.LeaseEnds != 0 && obj.LeaseEnds <= now() && obj.ReturnsAt <= now() && obj.Money == 0);
            JArray list = new JArray();
            foreach (Truck truck in player.Trucks)
            {
                list.Add(new JObject
                {
                    ["truckID"] = truck.ID,
                    ["money"] = truck.Money,
                    ["return"] = Math.Max(0, truck.ReturnsAt - now()),
                    ["truckTime"] = truck.TripTime,
                    ["rental"] = truck.LeaseEnds == 0 ? 0 : Math.Max(0, truck.LeaseEnds - now())
                });
            }
            return list;
        }

        /// <summary>
        /// Each customer with his pay, the seconds until he arrives, his face, his order and the
        /// diamonds to skip his wait.
        /// </summary>
        private JArray Quests(Player player)
        {
            JArray list = new JArray();
            foreach (Customer customer in player.Customers)
            {
                long wait = Math.Max(0, customer.ArrivesAt - now());
                list.Add(new JObject
                {
                    ["questID"] = customer.ID,
                    ["money"] = customer.Money,
                    ["start"] = wait,
                    ["avatar"] = customer.Avatar,
                    ["skip"] = SkipCost(wait),
                    ["task"] = ItemList(customer.Task)
                });
            }
            return list;
        }

        #endregion

        /// <summary>
        /// The ship's customer: none is on its way.
        /// </summary>
        [Request("trading__getWholesaleCustomer")]
        private JObject GetWholesaleCustomer(Player player, JObject data)
        {
            return new JObject();
        }

        /// <summary>
        /// The plane's customer: none is on its way.
        /// </summary>
        [Request("trading__getPeriodicCustomer")]
        private JObject GetPeriodicCustomer(Player player, JObject data)
        {
            return new JObject();
        }
    }
}
