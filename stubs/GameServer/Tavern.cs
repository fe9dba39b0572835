// Part of the stand-in for the game's server: the tavern, its guests and the dishes served to them.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A guest the tavern receives: the dish he orders (a tavern recipe) and what he pays for it.
    /// </summary>
    public class TavernOrder
    {
        public int Recipe;
        public int Money;
    }

    /// <summary>
    /// The tavern: seats at the start and the coins each further seat costs, the seconds until a
    /// new guest arrives and how long he waits, the tip bonus each paying guest adds and its
    /// limit, and the guests' orders, taken in turn.
    /// </summary>
    public class TavernConfig
    {
        public int Seats;
        public List<int> SeatPrices;
        public int Arrival;
        public int Stay;
        public double TipStep;
        public double TipMax;
        public List<TavernOrder> Guests;
    }

    /// <summary>
    /// A guest of the tavern, there from ArrivesAt until LeavesAt unless served; Dish is the
    /// dish being made for him.
    /// </summary>
    public class TavernGuest
    {
        public int ID;
        public int RecipeID;
        public int ItemID;
        public int Money;
        public long ArrivesAt;
        public long LeavesAt;
        public Production Dish;
    }

    public partial class Config
    {
        private TavernConfig tavern;

        public TavernConfig Tavern => tavern ?? (tavern = Data["tavern"].ToObject<TavernConfig>());
    }

    public partial class Player
    {
        /// <summary>The tavern's guests; null until the tavern is first asked about.</summary>
        public List<TavernGuest> TavernGuests;
        public int TavernSeats;
        public double TavernTip;
        /// <summary>Guests the tavern has had, for the next one's id and order.</summary>
        public int TavernGuestCount;
    }

    public partial class Server
    {
        #region Tavern

        [Request("tavern__getTavernOverview")]
        private JObject GetTavernOverview(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            return tavern == null ? null : TavernOverview(player, new JObject());
        }

        /// <summary>
        /// Serves a guest who is there and has no dish yet, when a place in the kitchen is free
        /// (one per level) and the night-only or day-only dish fits the time of day: "produce" with
        /// the ingredients taken, or "productionFail" with what is missing and its price in coins.
        /// </summary>
        [Request("tavern__startTavernProduction")]
        private JObject StartTavernProduction(Player player, JObject data)
        {
            return ServeGuest(player, Tavern(player, data), (int)data["customerID"], false);
        }

        /// <summary>
        /// Serves the guest with diamonds in place of the missing ingredients.
        /// </summary>
        [Request("tavern__startTavernProductionForCoins")]
        private JObject StartTavernProductionForCoins(Player player, JObject data)
        {
            Structure tavern = player.Structure((int)data["uniqueID"]);
            return ServeGuest(player, tavern != null && tavern.Type == TavernType ? tavern : null, (int)data["additionalID"], true);
        }

        private JObject ServeGuest(Player player, Structure tavern, int guestID, bool forCoins)
        {
            if (tavern == null)
            {
                return null;
            }
            TavernGuest guest = TavernGuests(player).Find(obj => obj.ID == guestID);
            Recipe recipe = guest == null ? null : config.Recipes.Find(obj => obj.ID == guest.RecipeID);
            if (guest == null || guest.Dish != null || guest.ArrivesAt > now() || recipe.Level > player.Level
                || TavernGuests(player).Count(obj => obj.Dish != null) >= tavern.Level || !FitsTimeOfDay(player, recipe.ItemID))
            {
                return null;
            }

            List<ItemAmount> missing = Lacking(player, recipe.Ingredients);
            int coins = missing.Count > 0 ? CoinsFor(missing) : 0;
            if (missing.Count > 0 && !forCoins)
            {
                return WithPlayer(player, new JObject
                {
                    ["response"] = "productionFail",
                    ["customerID"] = guest.ID,
                    ["missing"] = ItemList(missing),
                    ["coinsCost"] = coins
                });
            }
            if (player.Coins < coins)
            {
                return null;
            }

            player.Coins -= coins;
            JArray changes = new JArray();
            TakeItems(player, recipe.Ingredients, changes);
            guest.Dish = farms.NewProduction(tavern.UniqueID, recipe.ID, recipe.ItemID, recipe.Duration, now());
            return WithPlayer(player, TavernOverview(player, new JObject { ["response"] = "produce", ["itemChanges"] = changes }));
        }

        /// <summary>
        /// Pays the guests whose dish is done (only the one of the production when it is given):
        /// their money and the tip on it, and the dish's experience. Each paying guest raises the
        /// tip, and a new guest is on his way to the seat.
        /// </summary>
        [Request("tavern__cashTavernCustomers")]
        private JObject CashTavernCustomers(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            if (tavern == null)
            {
                return null;
            }
            int? productionID = (int?)data["productionID"];
            foreach (TavernGuest guest in TavernGuests(player).ToList())
            {
                if (guest.Dish != null && guest.Dish.Start + guest.Dish.Duration <= now() && (productionID == null || guest.Dish.ID == productionID))
                {
                    player.Money += guest.Money + (int)Math.Floor(guest.Money * player.TavernTip);
                    AddPoints(player, config.Item(guest.ItemID).HarvestXp);
                    player.TavernTip = Math.Min(config.Tavern.TipMax, player.TavernTip + config.Tavern.TipStep);
                    ReplaceGuest(player, guest, now());
                }
            }
            return WithPlayer(player, TavernOverview(player, new JObject()));
        }

        /// <summary>
        /// The diamonds to finish one dish now, and all that are being made.
        /// </summary>
        [Request("tavern__getFinishTavernProductionCost")]
        private JObject GetFinishTavernProductionCost(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            TavernGuest guest = tavern == null ? null : TavernGuests(player).Find(obj => obj.Dish != null && obj.Dish.ID == (int)data["productionID"]);
            if (guest == null)
            {
                return null;
            }
            return new JObject
            {
                ["productionID"] = guest.Dish.ID,
                ["cost"] = FinishCost(guest.Dish),
                ["completeInstantCost"] = TavernGuests(player).Where(obj => obj.Dish != null).Sum(obj => FinishCost(obj.Dish))
            };
        }

        [Request("tavern__finishTavernProduction")]
        private JObject FinishTavernProduction(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            return tavern == null ? null : FinishDishes(player, tavern, TavernGuests(player).Where(obj => obj.Dish != null && obj.Dish.ID == (int)data["productionID"]));
        }

        [Request("tavern__finishAllTavernProductions")]
        private JObject FinishAllTavernProductions(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            return tavern == null ? null : FinishDishes(player, tavern, TavernGuests(player).Where(obj => obj.Dish != null));
        }

        /// <summary>
        /// Finishes the dishes for their diamonds; too few diamonds, or nothing to finish, refuse.
        /// </summary>
        private JObject FinishDishes(Player player, Structure tavern, IEnumerable<TavernGuest> guests)
        {
            List<Production> dishes = guests.Select(obj => obj.Dish).Where(obj => obj.Start + obj.Duration > now()).ToList();
            int cost = dishes.Sum(FinishCost);
            if (dishes.Count == 0 || player.Coins < cost)
            {
                return null;
            }
            player.Coins -= cost;
            dishes.ForEach(obj => obj.Start = now() - obj.Duration);
            return WithPlayer(player, TavernOverview(player, new JObject()));
        }

        /// <summary>
        /// A guest who is there and not served leaves; the next one is on his way.
        /// </summary>
        [Request("tavern__dismissTavernCustomer")]
        private JObject DismissTavernCustomer(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            TavernGuest guest = tavern == null ? null : TavernGuests(player).Find(obj => obj.ID == (int)data["customerID"]);
            if (guest == null || guest.Dish != null || guest.ArrivesAt > now())
            {
                return null;
            }
            ReplaceGuest(player, guest, now());
            return TavernOverview(player, new JObject());
        }

        [Request("tavern__getSkipTavernCustomerWaitTimeCost")]
        private JObject GetSkipTavernCustomerWaitTimeCost(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            TavernGuest guest = tavern == null ? null : TavernGuests(player).Find(obj => obj.ID == (int)data["customerID"]);
            return guest == null || guest.ArrivesAt <= now() ? null : new JObject { ["customerSkipPrice"] = SpeedUpCost(guest.ArrivesAt - now()) };
        }

        /// <summary>
        /// A guest on his way arrives at once, for diamonds.
        /// </summary>
        [Request("tavern__skipTavernCustomerWaitTime")]
        private JObject SkipTavernCustomerWaitTime(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            TavernGuest guest = tavern == null ? null : TavernGuests(player).Find(obj => obj.ID == (int)data["customerID"]);
            if (guest == null || guest.ArrivesAt <= now() || player.Coins < SpeedUpCost(guest.ArrivesAt - now()))
            {
                return null;
            }
            player.Coins -= SpeedUpCost(guest.ArrivesAt - now());
            guest.LeavesAt -= guest.ArrivesAt - now();
            guest.ArrivesAt = now();
            return WithPlayer(player, new JObject());
        }

        /// <summary>
        /// One more seat for its diamonds, while the price list has one; a guest comes to it.
        /// </summary>
        [Request("tavern__upgradeTavern")]
        private JObject UpgradeTavern(Player player, JObject data)
        {
            Structure tavern = Tavern(player, data);
            if (tavern == null)
            {
                return null;
            }
            int price = SeatPrice(player);
            if (price <= 0 || player.Coins < price)
            {
                return null;
            }
            player.Coins -= price;
            player.TavernSeats++;
            player.TavernGuests.Add(NewGuest(player, now() + config.Tavern.Arrival));
            return WithPlayer(player, TavernOverview(player, new JObject()));
        }

        private const int TavernType = 212;

        private Structure Tavern(Player player, JObject data)
        {
            Structure tavern = player.Structure((int)data["buildingID"]);
            return tavern != null && tavern.Type == TavernType ? tavern : null;
        }

        /// <summary>
        /// The guests as they are now: on the first look every seat has a guest; a guest not
        /// served by the time he leaves gives his seat to the next, who arrives after the wait.
        /// </summary>
        private List<TavernGuest> TavernGuests(Player player)
        {
            if (player.TavernGuests == null)
            {
                player.TavernGuests = new List<TavernGuest>();
                player.TavernSeats = config.Tavern.Seats;
                for (int i = 0; i < player.TavernSeats; i++)
                {
                    player.TavernGuests.Add(NewGuest(player, now()));
                }
            }
            foreach (TavernGuest guest in player.TavernGuests.Where(obj => obj.Dish == null && obj.LeavesAt <= now()).ToList())
            {
                ReplaceGuest(player, guest, guest.LeavesAt);
            }
            return player.TavernGuests;
        }

        private void ReplaceGuest(Player player, TavernGuest guest, long leftAt)
        {
            player.TavernGuests[player.TavernGuests.IndexOf(guest)] = NewGuest(player, leftAt + config.Tavern.Arrival);
        }

        private TavernGuest NewGuest(Player player, long arrivesAt)
        {
            TavernOrder order = config.Tavern.Guests[player.TavernGuestCount % config.Tavern.Guests.Count];
            player.TavernGuestCount++;
            return new TavernGuest
            {
                ID = player.TavernGuestCount,
                RecipeID = order.Recipe,
                ItemID = config.Recipes.Find(obj => obj.ID == order.Recipe).ItemID,
                Money = order.Money,
                ArrivesAt = arrivesAt,
                LeavesAt = arrivesAt + config.Tavern.Stay
            };
        }

        /// <summary>
        /// The price of the next seat; 0 once every seat is bought.
        /// </summary>
        private int SeatPrice(Player player)
        {
            int bought = player.TavernSeats - config.Tavern.Seats;
            return bought < config.Tavern.SeatPrices.Count ? config.Tavern.SeatPrices[bought] : 0;
        }

        /// <summary>
        /// The dishes being made ("all"), the guests with the seconds until they arrive and leave,
        /// the tip and the next seat's price.
        /// </summary>
        private JObject TavernOverview(Player player, JObject reply)
        {
            JArray dishes = new JArray();
            JArray guests = new JArray();
            foreach (TavernGuest guest in TavernGuests(player))
            {
                if (guest.Dish != null)
                {
                    JObject dish = ProductionEntry(guest.Dish, false);
                    dish["recipeID"] = guest.Dish.RecipeID;
                    dish["customer_id"] = guest.ID;
                    dishes.Add(dish);
                }
                guests.Add(new JObject
                {
                    ["customerID"] = guest.ID,
                    ["spawnTime"] = Math.Max(0, guest.ArrivesAt - now()),
                    ["leaveTime"] = Math.Max(0, guest.LeavesAt - now()),
                    ["item"] = guest.ItemID,
                    ["recipe"] = guest.RecipeID,
                    ["money"] = guest.Money,
                    ["served"] = guest.Dish != null ? 1 : 0
                });
            }
            reply["all"] = dishes;
            reply["tavernCustomers"] = guests;
            reply["currentBonusPercent"] = player.TavernTip;
            reply["moreCustomersPrice"] = SeatPrice(player);
            return reply;
        }

        /// <summary>
        /// The tavern's state in the status reply, for a farm with a tavern.
        /// </summary>
        private void AddTavernStatus(Player player, JObject reply)
        {
            if (player.Structures.Exists(obj => obj.Type == TavernType))
            {
                TavernOverview(player, reply);
            }
        }

        /// <summary>
        /// Diamonds to skip a wait: one for each ten minutes begun.
        /// </summary>
        private static int SpeedUpCost(long seconds)
        {
            return Math.Max(1, (int)Math.Ceiling(seconds / 600.0));
        }

        private int FinishCost(Production production)
        {
            return SpeedUpCost(production.Start + production.Duration - now());
        }

        #endregion
    }
}
