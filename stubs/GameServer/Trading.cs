// Part of the stand-in for the game's server: the trading post's trucks and customers.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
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

        /// <summary>
        /// Each truck with its money on board, the seconds until it is back and its trip time,
        /// and the seconds left on its lease.
        /// </summary>
        private JArray Trucks(Player player)
        {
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
        /// Each customer with his pay, the seconds until he arrives, his face and his order. The
        /// diamond price to skip the wait is the fourth root of the minutes left, rounded down,
        /// as the game reckons it while counting down.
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
                    ["skip"] = (int)Math.Floor(Math.Pow(wait / 60.0, 0.25)),
                    ["task"] = ItemList(customer.Task)
                });
            }
            return list;
        }
    }
}
