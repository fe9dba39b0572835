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

    /// <summary>
    /// The ship's or plane's rules: how long a customer stays and the wait for the next, the
    /// experience a unit of his worth buys, and the first customer's order.
    /// </summary>
    public class ShipConfig
    {
        public int Cooldown;
        public int Stay;
        public double ExpToMoney;
        public ShipFirstOrder First;
    }

    public class ShipFirstOrder
    {
        public List<ItemAmount> Items;
        public int Worth;
    }

    /// <summary>A campaign of the data file: from the server's start for Duration seconds.</summary>
    public class CampaignEntry
    {
        public bool Customer;
        public int Duration;
        public int MinLevel;
        public List<CampaignModifier> Modifiers = new List<CampaignModifier>();
    }

    /// <summary>The ship's or plane's customer; he is there from ArrivesAt until LeavesAt.</summary>
    public class ShipCustomer
    {
        public List<ItemAmount> Items;
        public int Worth;
        public long ArrivesAt;
        public long LeavesAt;
    }

    public partial class Player
    {
        /// <summary>The ship's ("wholesale") and the plane's ("periodic") customer.</summary>
        public Dictionary<string, ShipCustomer> ShipOrders = new Dictionary<string, ShipCustomer>();
        public int ShipOrdersDrawn;
        public int CustomersDrawn;
    }

    public partial class Config
    {
        public TradingConfig Trading => Data["trading"].ToObject<TradingConfig>();

        public ShipConfig Ship(string kind) => Data[kind].ToObject<ShipConfig>();

        public List<CampaignEntry> Campaigns => Data["campaigns"].ToObject<List<CampaignEntry>>();

        public List<TruckPrice> TruckPrices => Data["truckPrices"].ToObject<List<TruckPrice>>();
    }

    public partial class Farms
    {
        /// <summary>
        /// A customer whose order is drawn from the items the player can make at his level: one
        /// kind (the customer's card shows one), one to three of it, paid at twice its worth. The draw follows the count
        /// of customers the player had, so a farm sees the same customers each time it is played.
        /// </summary>
        public Customer DrawCustomer(Player player, long arrivesAt)
        {
            Random random = new Random(player.ID * 1000 + player.CustomersDrawn++);
            List<ItemType> unlocked = config.Items
                .Where(item => config.Recipes.Exists(recipe => recipe.ItemID == item.ID && recipe.Level <= player.Level))
                .OrderBy(item => random.Next())
                .Take(1)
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
            Truck truck = player.Trucks.Find(AtHome);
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
            player.Quests++;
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

        /// <summary>A truck that is back and may drive: the own one, or a leased one whose lease runs.</summary>
        private bool AtHome(Truck truck)
        {
            return truck.ReturnsAt <= now() && (truck.LeaseEnds == 0 || truck.LeaseEnds > now());
        }

        /// <summary>
        /// Each truck with its money on board, the seconds until it is back and its trip time,
        /// and the seconds left on its lease; a truck at home first, as the game sends the first
        /// listed. A leased truck whose lease has run out goes once it is back and empty.
        /// </summary>
        private JArray Trucks(Player player)
        {
            player.Trucks.RemoveAll(obj => obj.LeaseEnds != 0 && obj.LeaseEnds <= now() && obj.ReturnsAt <= now() && obj.Money == 0);
            JArray list = new JArray();
            foreach (Truck truck in player.Trucks.OrderBy(obj => AtHome(obj) ? 0 : 1))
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

        #region Ship and plane

        /// <summary>
        /// The ship's customer: the one on his way or anchored, or the next once he has left.
        /// </summary>
        [Request("trading__getWholesaleCustomer")]
        private JObject GetWholesaleCustomer(Player player, JObject data)
        {
            return new JObject { ["specialCustomer"] = ShipOrder(player, "wholesale") };
        }

        [Request("trading__serveWholesaleCustomer")]
        private JObject ServeWholesaleCustomer(Player player, JObject data)
        {
            return ServeOrder(player, "wholesale", (int)data["experience"]);
        }

        [Request("trading__dismissWholesaleCustomer")]
        private JObject DismissWholesaleCustomer(Player player, JObject data)
        {
            return DismissOrder(player, "wholesale");
        }

        [Request("trading__getSkipWholesaleCustomerCooldownPrice")]
        private JObject GetSkipWholesaleCustomerCooldownPrice(Player player, JObject data)
        {
            return SkipOrderPrice(player, "wholesale");
        }

        [Request("trading__skipWholesaleCustomerCooldown")]
        private JObject SkipWholesaleCustomerCooldown(Player player, JObject data)
        {
            return SkipOrderCooldown(player, "wholesale");
        }

        /// <summary>
        /// The plane's customer, while a campaign with a customer runs.
        /// </summary>
        [Request("trading__getPeriodicCustomer")]
        private JObject GetPeriodicCustomer(Player player, JObject data)
        {
            JObject reply = new JObject();
            if (CampaignCustomer(player))
            {
                reply["periodicCustomer"] = ShipOrder(player, "periodic");
            }
            return reply;
        }

        [Request("trading__servePeriodicCustomer")]
        private JObject ServePeriodicCustomer(Player player, JObject data)
        {
            return CampaignCustomer(player) ? ServeOrder(player, "periodic", (int)data["experience"]) : null;
        }

        [Request("trading__dismissPeriodicCustomer")]
        private JObject DismissPeriodicCustomer(Player player, JObject data)
        {
            return CampaignCustomer(player) ? DismissOrder(player, "periodic") : null;
        }

        [Request("trading__getSkipPeriodicCustomerCooldownPrice")]
        private JObject GetSkipPeriodicCustomerCooldownPrice(Player player, JObject data)
        {
            return CampaignCustomer(player) ? SkipOrderPrice(player, "periodic") : null;
        }

        [Request("trading__skipPeriodicCustomerCooldown")]
        private JObject SkipPeriodicCustomerCooldown(Player player, JObject data)
        {
            return CampaignCustomer(player) ? SkipOrderCooldown(player, "periodic") : null;
        }

        /// <summary>
        /// The customer takes his order: the items leave, and his worth is paid as the player
        /// split it, the experience at the exchange rate and the rest as money. Refused before he
        /// is there, with items missing, or for more experience than his worth buys. He then
        /// leaves, and the next comes after the cooldown.
        /// </summary>
        private JObject ServeOrder(Player player, string kind, int experience)
        {
            ShipCustomer customer = CurrentOrder(player, kind);
            ShipConfig rules = config.Ship(kind);
            if (customer.ArrivesAt > now() || experience < 0 || experience > customer.Worth * rules.ExpToMoney
                || customer.Items.Exists(item => player.ItemAmount(item.ItemID) < item.Amount))
            {
                return null;
            }

            JArray changes = new JArray();
            foreach (ItemAmount item in customer.Items)
            {
                player.AddItem(item.ItemID, -item.Amount);
                changes.Add(ItemChange(player, item.ItemID, -item.Amount));
            }
            player.Money += customer.Worth - (int)Math.Floor(experience / rules.ExpToMoney);
            AddPoints(player, experience);
            player.ShipOrders[kind] = DrawOrder(player, rules, now() + rules.Cooldown);
            JObject reply = new JObject { ["itemChanges"] = changes };
            reply[kind == "wholesale" ? "specialCustomer" : "periodicCustomer"] = ShipOrder(player, kind);
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The anchored customer leaves unserved; the next comes after the cooldown.
        /// </summary>
        private JObject DismissOrder(Player player, string kind)
        {
            ShipConfig rules = config.Ship(kind);
            if (CurrentOrder(player, kind).ArrivesAt > now())
            {
                return null;
            }
            player.ShipOrders[kind] = DrawOrder(player, rules, now() + rules.Cooldown);
            JObject reply = new JObject();
            reply[kind == "wholesale" ? "specialCustomer" : "periodicCustomer"] = ShipOrder(player, kind);
            return reply;
        }

        private JObject SkipOrderPrice(Player player, string kind)
        {
            ShipCustomer customer = CurrentOrder(player, kind);
            return customer.ArrivesAt > now() ? new JObject { ["skipPrice"] = SkipCost(customer.ArrivesAt - now()) } : null;
        }

        /// <summary>
        /// The customer on his way is there at once, for the diamonds his wait costs.
        /// </summary>
        private JObject SkipOrderCooldown(Player player, string kind)
        {
            ShipCustomer customer = CurrentOrder(player, kind);
            if (customer.ArrivesAt <= now() || player.Coins < SkipCost(customer.ArrivesAt - now()))
            {
                return null;
            }
            player.Coins -= SkipCost(customer.ArrivesAt - now());
            customer.LeavesAt = now() + config.Ship(kind).Stay;
            customer.ArrivesAt = now();
            JObject reply = new JObject();
            reply[kind == "wholesale" ? "specialCustomer" : "periodicCustomer"] = ShipOrder(player, kind);
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The customer of the ship or plane: the first one of the data file, there from the
        /// start; after one has left unserved, the next comes after the cooldown.
        /// </summary>
        private ShipCustomer CurrentOrder(Player player, string kind)
        {
            ShipConfig rules = config.Ship(kind);
            ShipCustomer customer;
            if (!player.ShipOrders.TryGetValue(kind, out customer))
            {
                customer = new ShipCustomer { Items = rules.First.Items, Worth = rules.First.Worth, ArrivesAt = now(), LeavesAt = now() + rules.Stay };
                player.ShipOrders[kind] = customer;
            }
            else if (customer.LeavesAt <= now())
            {
                customer = DrawOrder(player, rules, now() + rules.Cooldown);
                player.ShipOrders[kind] = customer;
            }
            return customer;
        }

        /// <summary>
        /// An order drawn from the items the player can make at his level: two or three kinds,
        /// three to six of each, worth three times their price. The draw follows the count of
        /// orders the player had, so a farm sees the same orders each time it is played.
        /// </summary>
        private ShipCustomer DrawOrder(Player player, ShipConfig rules, long arrivesAt)
        {
            Random random = new Random(player.ID * 1000 + player.ShipOrdersDrawn++);
            List<ItemAmount> items = config.Items
                .Where(item => config.Recipes.Exists(recipe => recipe.ItemID == item.ID && recipe.Level <= player.Level))
                .OrderBy(item => random.Next())
                .Take(random.Next(2, 4))
                .Select(item => new ItemAmount { ItemID = item.ID, Amount = random.Next(3, 7) })
                .ToList();
            return new ShipCustomer
            {
                Items = items,
                Worth = items.Sum(item => 3 * item.Amount * config.Item(item.ItemID).Money),
                ArrivesAt = arrivesAt,
                LeavesAt = arrivesAt + rules.Stay
            };
        }

        /// <summary>
        /// The order, its worth, the seconds until the customer is there and until he leaves,
        /// and the experience a unit of money buys.
        /// </summary>
        private JObject ShipOrder(Player player, string kind)
        {
            ShipCustomer customer = CurrentOrder(player, kind);
            return new JObject
            {
                ["items"] = ItemList(customer.Items),
                ["worth"] = customer.Worth,
                ["start"] = Math.Max(0, customer.ArrivesAt - now()),
                ["end"] = customer.LeavesAt - now(),
                ["expToMoney"] = config.Ship(kind).ExpToMoney
            };
        }

        #endregion

        #region Campaigns

        /// <summary>The server's start, from which the data file's campaigns run.</summary>
        private long? campaignsStart;

        /// <summary>
        /// The campaigns running for the player, with the seconds left; "garrara" marks one with
        /// the plane's customer. They run from the server's start, for players of their level.
        /// </summary>
        private JArray Campaigns(Player player)
        {
            campaignsStart = campaignsStart ?? now();
            JArray list = new JArray();
            foreach (CampaignEntry campaign in config.Campaigns.Where(obj => player.Level >= obj.MinLevel && campaignsStart + obj.Duration > now()))
            {
                JObject entry = new JObject { ["garrara"] = campaign.Customer ? 1 : 0, ["end"] = campaignsStart + campaign.Duration - now() };
                if (campaign.Modifiers.Count > 0)
                {
                    entry["eventdata"] = new JArray(campaign.Modifiers.Select(modifier => modifier.Entry()));
                }
                list.Add(entry);
            }
            return list;
        }

        private bool CampaignCustomer(Player player)
        {
            return Campaigns(player).Any(obj => (int)obj["garrara"] == 1);
        }

        #endregion
    }
}
