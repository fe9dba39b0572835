// Part of the stand-in for the game's server: the pony farm's ponies, their feeding, and the pony board's ride customers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>A kind of pony and the highest tour level it rides.</summary>
    public class PonyType
    {
        public int PonyID;
        public int MaxTourLevel;
    }

    /// <summary>A pony a pony farm has from the start.</summary>
    public class StartPony
    {
        public int PonyID;
        public string Name;
        public int Energy;
    }

    /// <summary>
    /// A ride a customer asks for: its badge and level, how long it lasts, what it pays, the energy
    /// it takes from the pony and the weekly points it brings.
    /// </summary>
    public class PonyTour
    {
        public int TourID;
        public int TourLevel;
        public int Length;
        public int Money;
        public int Energy;
        public int Points;
    }

    public class PonyWeekPoints
    {
        public int Player;
        public int Points;
    }

    /// <summary>
    /// The ponies: their kinds, those a pony farm starts with, the board's slots at the start and
    /// the diamonds each further one costs, the seconds until a new customer comes, the customers'
    /// rides (taken in turn) and the other players' points of this week.
    /// </summary>
    public class PonyConfig
    {
        public List<PonyType> Types;
        public List<StartPony> Start;
        public int BoardSlots;
        public List<int> SlotPrices;
        public int Cooldown;
        public List<PonyTour> Tours;
        public List<PonyWeekPoints> Ranking;
    }

    /// <summary>
    /// A pony in its pony farm's slot: hungry below zero energy; eating Recipe until FeedEnds,
    /// riding with a customer until RideEnds.
    /// </summary>
    public class Pony
    {
        public int ID;
        public int PonyID;
        public int BuildingID;
        public int SlotID;
        public string Name;
        public int Energy;
        public int RecipeID;
        public long FeedEnds;
        public int FeedDuration;
        public int CustomerID;
        public long RideEnds;
        /// <summary>The skin it wears; 0: its own look.</summary>
        public int Skin;
    }

    /// <summary>A customer of the pony board, there from ArrivesAt; on tour until Returns.</summary>
    public class PonyRider
    {
        public int ID;
        public int Slot;
        public PonyTour Tour;
        public long ArrivesAt;
        public bool OnTour;
        public long Returns;
    }

    public partial class Config
    {
        private PonyConfig ponies;

        public PonyConfig Ponies => ponies ?? (ponies = Data["ponies"].ToObject<PonyConfig>());
    }

    public partial class Player
    {
        /// <summary>The ponies and the board's customers; null until first asked about.</summary>
        public List<Pony> Ponies;
        public List<PonyRider> PonyRiders;
        public int PonyBoardSlots;
        public int PonyRiderCount;
        /// <summary>Weekly ride points by year * 100 + week; null until first asked for.</summary>
        public Dictionary<int, int> PonyPoints;
    }

    public partial class Server
    {
        #region Ponies

        private const int PonyFarmType = 262;

        [Request("pony__getPonyFarmOverview")]
        private JObject GetPonyFarmOverview(Player player, JObject data)
        {
            return new JObject { ["ponyList"] = PonyList(Ponies(player)) };
        }

        /// <summary>
        /// Feeds a hungry pony that is neither eating nor riding: the recipe's ingredients go and
        /// it eats until the recipe's time is over, then has the recipe's amount more energy.
        /// Missing ingredients answer "feedFail" with their price in diamonds.
        /// </summary>
        [Request("pony__feedPony")]
        private JObject FeedPony(Player player, JObject data)
        {
            return Feed(player, (int)data["buildingID"], (int)data["slotID"], (int)data["recipe"], false);
        }

        [Request("pony__feedPonyForPremium")]
        private JObject FeedPonyForPremium(Player player, JObject data)
        {
            return Feed(player, (int)data["uniqueID"], (int)data["slotID"], (int)data["additionalID"], true);
        }

        private JObject Feed(Player player, int buildingID, int slotID, int recipeID, bool forCoins)
        {
            Pony pony = Ponies(player).Find(obj => obj.BuildingID == buildingID && obj.SlotID == slotID);
            Recipe recipe = config.Recipes.Find(obj => obj.ID == recipeID && obj.StructureID == PonyFarmType);
            if (pony == null || recipe == null || recipe.Level > player.Level || pony.Energy >= 0 || pony.RecipeID > 0 || pony.RideEnds > now())
            {
                return null;
            }

            List<ItemAmount> missing = Lacking(player, recipe.Ingredients);
            int coins = missing.Count > 0 ? CoinsFor(missing) : 0;
            if (missing.Count > 0 && !forCoins)
            {
                return WithPlayer(player, new JObject
                {
                    ["response"] = "feedFail",
                    ["uniqueId"] = buildingID,
                    ["slot"] = slotID,
                    ["recipeID"] = recipe.ID,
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
            pony.RecipeID = recipe.ID;
            pony.FeedDuration = recipe.Duration;
            pony.FeedEnds = now() + recipe.Duration;
            return WithPlayer(player, new JObject { ["itemChanges"] = changes, ["ponyList"] = PonyList(new[] { pony }) });
        }

        [Request("pony__getPonyAccelerateFeedingMoney")]
        private JObject GetPonyAccelerateFeedingMoney(Player player, JObject data)
        {
            Pony pony = EatingPony(player, data);
            return pony == null ? null : new JObject { ["coinsCost"] = SpeedUpCost(pony.FeedEnds - now()) };
        }

        /// <summary>
        /// The pony has eaten at once, for diamonds.
        /// </summary>
        [Request("pony__ponyAccelerateFeeding")]
        private JObject PonyAccelerateFeeding(Player player, JObject data)
        {
            Pony pony = EatingPony(player, data);
            if (pony == null || player.Coins < SpeedUpCost(pony.FeedEnds - now()))
            {
                return null;
            }
            player.Coins -= SpeedUpCost(pony.FeedEnds - now());
            pony.FeedEnds = now();
            return WithPlayer(player, new JObject { ["ponyList"] = PonyList(Ponies(player).Where(obj => obj == pony)) });
        }

        /// <summary>
        /// The pony stops eating; the ingredients come back.
        /// </summary>
        [Request("pony__stopPonyFeeding")]
        private JObject StopPonyFeeding(Player player, JObject data)
        {
            Pony pony = EatingPony(player, data);
            if (pony == null)
            {
                return null;
            }
            JArray changes = GiveItems(player, config.Recipes.Find(obj => obj.ID == pony.RecipeID).Ingredients);
            pony.RecipeID = 0;
            pony.FeedEnds = 0;
            return WithPlayer(player, new JObject { ["itemChanges"] = changes, ["ponyList"] = PonyList(new[] { pony }) });
        }

        private Pony EatingPony(Player player, JObject data)
        {
            return Ponies(player).Find(obj => obj.BuildingID == (int)data["buildingID"] && obj.SlotID == (int)data["slotID"] && obj.RecipeID > 0);
        }

        /// <summary>
        /// The ponies of the player's pony farm: on the first look those it starts with; a pony
        /// whose meal is over has its energy.
        /// </summary>
        private List<Pony> Ponies(Player player)
        {
            if (player.Ponies == null)
            {
                player.Ponies = new List<Pony>();
                foreach (Structure farm in player.Structures.Where(obj => obj.Type == PonyFarmType))
                {
                    foreach (StartPony start in config.Ponies.Start)
                    {
                        player.Ponies.Add(new Pony
                        {
                            ID = farm.UniqueID * 10 + player.Ponies.Count(obj => obj.BuildingID == farm.UniqueID) + 1,
                            PonyID = start.PonyID,
                            BuildingID = farm.UniqueID,
                            SlotID = player.Ponies.Count(obj => obj.BuildingID == farm.UniqueID) + 1,
                            Name = start.Name,
                            Energy = start.Energy
                        });
                    }
                }
            }
            foreach (Pony pony in player.Ponies.Where(obj => obj.RecipeID > 0 && obj.FeedEnds <= now()))
            {
                pony.Energy += config.Recipes.Find(obj => obj.ID == pony.RecipeID).Amount;
                pony.RecipeID = 0;
            }
            return player.Ponies;
        }

        /// <summary>
        /// A pony of the shop moves into the first free slot of the pony farm.
        /// </summary>
        private JObject BuyPony(Player player, ShopItem entry)
        {
            Structure farm = player.Structures.Find(obj => obj.Type == PonyFarmType);
            List<Pony> ponies = Ponies(player);
            int slot = 1;
            while (ponies.Exists(obj => obj.BuildingID == farm.UniqueID && obj.SlotID == slot))
            {
                slot++;
            }
            Pony pony = new Pony
            {
                ID = ponies.Count == 0 ? farm.UniqueID * 10 + 1 : ponies.Max(obj => obj.ID) + 1,
                PonyID = entry.TypeID,
                BuildingID = farm.UniqueID,
                SlotID = slot,
                Name = entry.Name
            };
            ponies.Add(pony);
            return new JObject { ["response"] = "buyPony", ["uniqueId"] = farm.UniqueID, ["uniquePonyId"] = pony.ID, ["slot"] = slot, ["ponyID"] = pony.PonyID, ["skinInfo"] = pony.Skin };
        }

        private JArray PonyList(IEnumerable<Pony> ponies)
        {
            JArray list = new JArray();
            foreach (Pony pony in ponies)
            {
                bool riding = pony.RideEnds > now();
                list.Add(new JObject
                {
                    ["uniqueId"] = pony.ID,
                    ["ponyId"] = pony.PonyID,
                    ["max_tour_level"] = config.Ponies.Types.Find(obj => obj.PonyID == pony.PonyID).MaxTourLevel,
                    ["buildingId"] = pony.BuildingID,
                    ["slotId"] = pony.SlotID,
                    ["name"] = pony.Name,
                    ["skin"] = pony.Skin,
                    ["energy"] = pony.Energy,
                    ["return"] = riding ? pony.RideEnds - now() : 0,
                    ["recipe"] = pony.RecipeID,
                    ["feedEnd"] = pony.RecipeID > 0 ? pony.FeedEnds - now() : 0,
                    ["feedDuration"] = pony.FeedDuration,
                    ["customer"] = riding ? pony.CustomerID : 0
                });
            }
            return list;
        }

        #endregion

        #region Pony rides

        [Request("pony__getPonyCustomers")]
        private JObject GetPonyCustomers(Player player, JObject data)
        {
            return new JObject { ["customerList"] = RiderList(player) };
        }

        [Request("pony__getPonySlotUpgradeCost")]
        private JObject GetPonySlotUpgradeCost(Player player, JObject data)
        {
            return BoardConfig(player, new JObject());
        }

        /// <summary>
        /// A rested pony of a high enough kind takes a customer who is there on his ride; it
        /// loses the ride's energy and both are away for the ride's length.
        /// </summary>
        [Request("pony__startPonyRide")]
        private JObject StartPonyRide(Player player, JObject data)
        {
            Pony pony = Ponies(player).Find(obj => obj.ID == (int)data["ponyID"]);
            PonyRider rider = Riders(player).Find(obj => obj.Slot == (int)data["slot"]);
            if (pony == null || rider == null || rider.OnTour || rider.ArrivesAt > now() || pony.Energy < 0 || pony.RecipeID > 0
                || pony.RideEnds > now() || config.Ponies.Types.Find(obj => obj.PonyID == pony.PonyID).MaxTourLevel < rider.Tour.TourLevel)
            {
                return null;
            }
            rider.OnTour = true;
            rider.Returns = now() + rider.Tour.Length;
            pony.RideEnds = rider.Returns;
            pony.CustomerID = rider.ID;
            pony.Energy -= rider.Tour.Energy;
            return new JObject { ["pony"] = PonyList(new[] { pony })[0], ["customer"] = RiderEntry(rider) };
        }

        /// <summary>
        /// Pays each customer back from his ride: money and weekly points; a new customer comes to
        /// his slot after the wait.
        /// </summary>
        [Request("pony__collectPonyCash")]
        private JObject CollectPonyCash(Player player, JObject data)
        {
            foreach (PonyRider rider in Riders(player).Where(obj => obj.OnTour && obj.Returns <= now()).ToList())
            {
                player.Money += rider.Tour.Money;
                player.PonyPoints[Week(now())] = WeekPoints(player, Week(now())) + rider.Tour.Points;
                ReplaceRider(player, rider);
            }
            return WithPlayer(player, new JObject { ["currentPonyPoints"] = WeekPoints(player, Week(now())), ["customerList"] = RiderList(player) });
        }

        /// <summary>
        /// A customer who is not on his ride leaves; the next comes after the wait.
        /// </summary>
        [Request("pony__dismissPonyCustomer")]
        private JObject DismissPonyCustomer(Player player, JObject data)
        {
            PonyRider rider = Riders(player).Find(obj => obj.ID == (int)data["customerID"]);
            if (rider == null || rider.OnTour)
            {
                return null;
            }
            ReplaceRider(player, rider);
            return new JObject { ["customerList"] = RiderList(player) };
        }

        [Request("pony__getPonySkipCooldownCost")]
        private JObject GetPonySkipCooldownCost(Player player, JObject data)
        {
            PonyRider rider = Riders(player).Find(obj => obj.Slot == (int)data["slotID"] && obj.ArrivesAt > now());
            return rider == null ? null : new JObject { ["slot"] = rider.Slot, ["skipCustomerPrice"] = SpeedUpCost(rider.ArrivesAt - now()) };
        }

        /// <summary>
        /// The customer on his way is there at once, for diamonds.
        /// </summary>
        [Request("pony__ponySkipCooldown")]
        private JObject PonySkipCooldown(Player player, JObject data)
        {
            PonyRider rider = Riders(player).Find(obj => obj.Slot == (int)data["slotID"] && obj.ArrivesAt > now());
            if (rider == null || player.Coins < SpeedUpCost(rider.ArrivesAt - now()))
            {
                return null;
            }
            player.Coins -= SpeedUpCost(rider.ArrivesAt - now());
            rider.ArrivesAt = now();
            return WithPlayer(player, new JObject { ["customer"] = RiderEntry(rider) });
        }

        [Request("pony__skipPonyTravelCost")]
        private JObject SkipPonyTravelCost(Player player, JObject data)
        {
            PonyRider rider = RidingRider(player, data);
            return rider == null ? null : new JObject { ["shortenRidePrice"] = SpeedUpCost(rider.Returns - now()) };
        }

        /// <summary>
        /// The ride is over at once, for diamonds; pony and customer are back.
        /// </summary>
        [Request("pony__skipPonyTravelTime")]
        private JObject SkipPonyTravelTime(Player player, JObject data)
        {
            PonyRider rider = RidingRider(player, data);
            if (rider == null || player.Coins < SpeedUpCost(rider.Returns - now()))
            {
                return null;
            }
            player.Coins -= SpeedUpCost(rider.Returns - now());
            rider.Returns = now();
            Pony pony = Ponies(player).Find(obj => obj.CustomerID == rider.ID);
            JObject reply = WithPlayer(player, new JObject { ["customer"] = RiderEntry(rider) });
            if (pony != null)
            {
                pony.RideEnds = now();
                reply["pony"] = PonyList(new[] { pony })[0];
            }
            return reply;
        }

        /// <summary>
        /// One more board slot for diamonds while the price list has one; a customer comes to it
        /// after the wait.
        /// </summary>
        [Request("pony__addPonyBoardSlot")]
        private JObject AddPonyBoardSlot(Player player, JObject data)
        {
            Riders(player);
            int price = BoardSlotPrice(player);
            if (player.PonyRiders == null || price <= 0 || player.Coins < price)
            {
                return null;
            }
            player.Coins -= price;
            player.PonyBoardSlots++;
            player.PonyRiders.Add(NewRider(player, player.PonyBoardSlots, now() + config.Ponies.Cooldown));
            return WithPlayer(player, BoardConfig(player, new JObject()));
        }

        /// <summary>
        /// The ride ranking of a week over every player with points in it, best first.
        /// </summary>
        [Request("pony__getPonyRideRanking")]
        private JObject GetPonyRideRanking(Player player, JObject data)
        {
            int week = (int)data["year"] * 100 + (int)data["week"];
            JArray ranking = new JArray();
            foreach (Player ranked in players.Values.Where(obj => WeekPoints(obj, week) > 0).OrderByDescending(obj => WeekPoints(obj, week)))
            {
                ranking.Add(new JObject { ["rank"] = ranking.Count + 1, ["name"] = ranked.Name, ["points"] = WeekPoints(ranked, week) });
            }
            return new JObject { ["ponyRanking"] = ranking };
        }

        private PonyRider RidingRider(Player player, JObject data)
        {
            return Riders(player).Find(obj => obj.Slot == (int)data["slot"] && obj.OnTour && obj.Returns > now());
        }

        /// <summary>
        /// The board's customers: with a pony farm, on the first look one in each slot, there.
        /// </summary>
        private List<PonyRider> Riders(Player player)
        {
            if (player.PonyRiders == null && player.Structures.Exists(obj => obj.Type == PonyFarmType))
            {
                player.PonyRiders = new List<PonyRider>();
                player.PonyBoardSlots = config.Ponies.BoardSlots;
                for (int slot = 1; slot <= player.PonyBoardSlots; slot++)
                {
                    player.PonyRiders.Add(NewRider(player, slot, now()));
                }
            }
            return player.PonyRiders ?? new List<PonyRider>();
        }

        private JArray RiderList(Player player)
        {
            return new JArray(Riders(player).Select(RiderEntry));
        }

        private void ReplaceRider(Player player, PonyRider rider)
        {
            player.PonyRiders[player.PonyRiders.IndexOf(rider)] = NewRider(player, rider.Slot, now() + config.Ponies.Cooldown);
        }

        private PonyRider NewRider(Player player, int slot, long arrivesAt)
        {
            PonyTour tour = config.Ponies.Tours[player.PonyRiderCount % config.Ponies.Tours.Count];
            player.PonyRiderCount++;
            return new PonyRider { ID = player.PonyRiderCount, Slot = slot, Tour = tour, ArrivesAt = arrivesAt };
        }

        /// <summary>
        /// A customer with the seconds until he comes ("spawn") and the diamonds to skip them, his
        /// ride, and while on it the seconds until he is back.
        /// </summary>
        private JObject RiderEntry(PonyRider rider)
        {
            JObject entry = new JObject
            {
                ["customerId"] = rider.ID,
                ["slot"] = rider.Slot,
                ["accepted"] = rider.OnTour,
                ["spawn"] = Math.Max(0, rider.ArrivesAt - now()),
                ["tour_id"] = rider.Tour.TourID,
                ["tour_level"] = rider.Tour.TourLevel,
                ["length"] = rider.Tour.Length,
                ["money"] = rider.Tour.Money,
                ["energy"] = rider.Tour.Energy,
                ["points"] = rider.Tour.Points,
                ["return"] = rider.OnTour ? Math.Max(0, rider.Returns - now()) : 0
            };
            if (rider.ArrivesAt > now())
            {
                entry["skip"] = SpeedUpCost(rider.ArrivesAt - now());
            }
            return entry;
        }

        private int BoardSlotPrice(Player player)
        {
            int bought = player.PonyBoardSlots - config.Ponies.BoardSlots;
            return bought < config.Ponies.SlotPrices.Count ? config.Ponies.SlotPrices[bought] : 0;
        }

        private JObject BoardConfig(Player player, JObject reply)
        {
            Riders(player);
            reply["nextSlotUpgrade"] = BoardSlotPrice(player);
            reply["ponyBoardSlots"] = player.PonyBoardSlots;
            reply["currentPonyPoints"] = WeekPoints(player, Week(now()));
            return reply;
        }

        /// <summary>
        /// The week of a time as year * 100 + ISO week.
        /// </summary>
        private static int Week(long time)
        {
            DateTime date = DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime;
            return ISOWeek.GetYear(date) * 100 + ISOWeek.GetWeekOfYear(date);
        }

        /// <summary>
        /// A player's points of a week; the other players of the data file have theirs in the week
        /// their points are first asked for.
        /// </summary>
        private int WeekPoints(Player player, int week)
        {
            if (player.PonyPoints == null)
            {
                PonyWeekPoints start = config.Ponies.Ranking.Find(obj => obj.Player == player.ID);
                player.PonyPoints = new Dictionary<int, int> { [Week(now())] = start == null ? 0 : start.Points };
            }
            int points;
            return player.PonyPoints.TryGetValue(week, out points) ? points : 0;
        }

        #endregion
    }
}
