// Part of the stand-in for the game's server: the collect, cashback and friend-reward events.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// An event of the data file ("events"), from StartsIn to StartsIn + Seconds after the
    /// server's start, for players from MinLevel. A collect event ("collect") takes ItemID, which
    /// each field harvest brings while it runs; its milestones pay out as gifts after the end. A
    /// cashback event ("cashback") counts the diamonds spent while it runs and gives back the
    /// percent of the highest milestone reached. A friend-reward event ("decoration") has cards
    /// to turn for the points of the event buildings on friends' farms, one for each reward level
    /// reached, more for CardPrice diamonds.
    /// </summary>
    public class EventData
    {
        public int ID;
        public string Type;
        public string Name;
        public int ItemID;
        public int StartsIn;
        public int Seconds;
        public int MinLevel;
        public List<EventMilestone> Milestones = new List<EventMilestone>();
        public List<int> RewardLevels = new List<int>();
        public List<EventCard> Cards = new List<EventCard>();
        public int CardPrice;
    }

    public class EventMilestone
    {
        public int Amount;
        public int Money;
        public int Coins;
        public int Structure;
        public List<ItemAmount> Items = new List<ItemAmount>();
        public int? Cashback;
    }

    /// <summary>
    /// A campaign's change to an item (1: none): production time, worth, experience and amount.
    /// </summary>
    public class CampaignModifier
    {
        public int ItemID;
        public double Time = 1;
        public double Worth = 1;
        public double Xp = 1;
        public double Amount = 1;

        public JObject Entry()
        {
            return new JObject
            {
                ["itemID"] = ItemID,
                ["modifiers"] = new JObject { ["time"] = Time, ["worth"] = Worth, ["xp"] = Xp, ["amount"] = Amount }
            };
        }
    }

    /// <summary>Type is money, coins, points or item.</summary>
    public class EventCard
    {
        public int ID;
        public string Type;
        public int Item;
        public int Amount;
    }

    public partial class Player
    {
        /// <summary>Per collect or cashback event: the items given or the diamonds spent.</summary>
        public Dictionary<int, int> EventAmounts = new Dictionary<int, int>();
        public HashSet<int> EventsClaimed = new HashSet<int>();
        public HashSet<int> EventCardsOpened = new HashSet<int>();
    }

    public partial class Server
    {
        /// <summary>The server's start, from which the events run.</summary>
        private long? eventsStart;

        #region Events

        private long EventStart(EventData e)
        {
            eventsStart = eventsStart ?? now();
            return eventsStart.Value + e.StartsIn;
        }

        private long EventEnd(EventData e)
        {
            return EventStart(e) + e.Seconds;
        }

        /// <summary>
        /// The player's events: begun, and not claimed yet; a friend-reward event while it runs.
        /// </summary>
        private List<EventData> PlayerEvents(Player player)
        {
            return config.Data["events"].ToObject<List<EventData>>().Where(e => player.Level >= e.MinLevel && now() >= EventStart(e)
                && !player.EventsClaimed.Contains(e.ID) && (e.Type != "decoration" || now() < EventEnd(e))).ToList();
        }

        private EventData PlayerEvent(Player player, JObject data, string type)
        {
            return PlayerEvents(player).Find(e => e.ID == (int)data["eventID"] && e.Type == type);
        }

        private int EventAmount(Player player, EventData e)
        {
            int amount;
            return player.EventAmounts.TryGetValue(e.ID, out amount) ? amount : 0;
        }

        /// <summary>
        /// The status: events to ask for ("eventsRunning"), and the cashback events still to come
        /// ("upcomingEvents").
        /// </summary>
        private void AddEventStatus(Player player, JObject reply)
        {
            if (PlayerEvents(player).Count > 0)
            {
                reply["eventsRunning"] = true;
            }
            JArray upcoming = new JArray();
            foreach (EventData e in config.Data["events"].ToObject<List<EventData>>().Where(e => e.Type == "cashback" && player.Level >= e.MinLevel && now() < EventStart(e)))
            {
                upcoming.Add(new JObject { ["eventType"] = e.Type, ["eventID"] = e.ID, ["eventName"] = e.Name, ["eventStartIn"] = EventStart(e) - now() });
            }
            if (upcoming.Count > 0)
            {
                reply["upcomingEvents"] = upcoming;
            }
        }

        [Request("event__getEvents")]
        private JObject GetEvents(Player player, JObject data)
        {
            return new JObject { ["events"] = new JArray(PlayerEvents(player).Select(e => EventEntry(player, e))) };
        }

        /// <summary>
        /// An event with the seconds left, the player's amount (points for a friend-reward event)
        /// and its milestones, keyed "1", "2"... (or its reward levels and cards).
        /// </summary>
        private JObject EventEntry(Player player, EventData e)
        {
            JObject entry = new JObject
            {
                ["type"] = e.Type,
                ["eventID"] = e.ID,
                ["name"] = e.Name,
                ["end"] = Math.Max(0, EventEnd(e) - now()),
                ["user"] = new JObject { ["amount"] = e.Type == "decoration" ? player.EventPoints : EventAmount(player, e) }
            };
            JObject rewards = new JObject();
            if (e.Type == "decoration")
            {
                rewards["rewardData"] = new JArray(e.RewardLevels.Select(need => new JObject { ["need"] = need }));
                rewards["rewards"] = new JArray(e.Cards.Select(card => new JObject
                {
                    ["id"] = card.ID,
                    ["type"] = card.Type,
                    ["item"] = card.Item,
                    ["amount"] = card.Amount,
                    ["opened"] = player.EventCardsOpened.Contains(card.ID) ? 1 : 0
                }));
            }
            else
            {
                entry["eventdata"] = new JObject { ["itemID"] = e.ItemID };
                for (int i = 0; i < e.Milestones.Count; i++)
                {
                    EventMilestone milestone = e.Milestones[i];
                    JObject reward = new JObject
                    {
                        ["id"] = i,
                        ["tier"] = i,
                        ["amount"] = milestone.Amount,
                        ["money"] = milestone.Money,
                        ["coins"] = milestone.Coins,
                        ["structure"] = milestone.Structure,
                        ["items"] = ItemList(milestone.Items)
                    };
                    if (milestone.Cashback.HasValue)
                    {
                        reward["cashback"] = milestone.Cashback.Value;
                    }
                    rewards[(i + 1).ToString()] = reward;
                }
            }
            entry["rewards"] = rewards;
            return entry;
        }

        #endregion

        #region Collect event

        /// <summary>
        /// What a collection brings beside its items: more of them and more experience while a
        /// campaign changes the item, and, from a field, one item of each collect event running
        /// for the player.
        /// </summary>
        private void AddHarvestBonus(Player player, ItemType item, int amount, string kind, JArray itemChanges)
        {
            CampaignModifier modifier = config.Campaigns.Where(obj => player.Level >= obj.MinLevel && campaignsStart + obj.Duration > now())
                .SelectMany(obj => obj.Modifiers).FirstOrDefault(obj => obj.ItemID == item.ID);
            if (modifier != null)
            {
                int more = (int)Math.Round(amount * modifier.Amount, MidpointRounding.ToEven) - amount;
                player.AddItem(item.ID, more);
                itemChanges.Add(ItemChange(player, item.ID, more));
                AddPoints(player, (int)Math.Round(item.HarvestXp * modifier.Xp, MidpointRounding.ToEven) - item.HarvestXp);
            }
            foreach (EventData e in PlayerEvents(player).Where(e => e.Type == "collect" && now() < EventEnd(e) && kind == "field"))
            {
                player.AddItem(e.ItemID, 1);
                itemChanges.Add(ItemChange(player, e.ItemID, 1));
            }
        }

        /// <summary>
        /// Gives event items to the running event; more than the player has, or after the end,
        /// is refused.
        /// </summary>
        [Request("event__increaseCollectEvent")]
        private JObject IncreaseCollectEvent(Player player, JObject data)
        {
            EventData e = PlayerEvent(player, data, "collect");
            int amount = (int)data["amount"];
            if (e == null || now() >= EventEnd(e) || amount <= 0 || player.ItemAmount(e.ItemID) < amount)
            {
                return null;
            }
            player.AddItem(e.ItemID, -amount);
            player.EventAmounts[e.ID] = EventAmount(player, e) + amount;
            return new JObject
            {
                ["itemChanges"] = new JArray { ItemChange(player, e.ItemID, -amount) },
                ["eventID"] = e.ID,
                ["newAmount"] = player.EventAmounts[e.ID]
            };
        }

        /// <summary>
        /// After the end, each milestone reached comes as a gift, once.
        /// </summary>
        [Request("event__getEventRewards")]
        private JObject GetEventRewards(Player player, JObject data)
        {
            EventData e = PlayerEvent(player, data, "collect");
            if (e == null || now() < EventEnd(e))
            {
                return null;
            }
            player.EventsClaimed.Add(e.ID);
            foreach (EventMilestone milestone in e.Milestones.Where(obj => obj.Amount > 0 && obj.Amount <= EventAmount(player, e)))
            {
                AddGift(player, new Gift { Money = milestone.Money, Coins = milestone.Coins, Items = milestone.Items, Structure = milestone.Structure });
            }
            return new JObject { ["gifts"] = GiftList(player), ["eventID"] = e.ID };
        }

        #endregion

        #region Cashback event

        /// <summary>
        /// Diamonds a request took count for each cashback event running.
        /// </summary>
        private void CountDiamondsSpent(Player player, int coinsBefore)
        {
            if (player == null || player.Coins >= coinsBefore)
            {
                return;
            }
            foreach (EventData e in PlayerEvents(player).Where(e => e.Type == "cashback" && now() < EventEnd(e)))
            {
                player.EventAmounts[e.ID] = EventAmount(player, e) + coinsBefore - player.Coins;
            }
        }

        /// <summary>
        /// After the end, the percent of the highest milestone reached of the diamonds spent
        /// comes back, once.
        /// </summary>
        [Request("event__acceptEventCashbackRewards")]
        private JObject AcceptEventCashbackRewards(Player player, JObject data)
        {
            EventData e = PlayerEvent(player, data, "cashback");
            if (e == null || now() < EventEnd(e))
            {
                return null;
            }
            player.EventsClaimed.Add(e.ID);
            int spent = EventAmount(player, e);
            EventMilestone reached = e.Milestones.LastOrDefault(obj => obj.Amount <= spent);
            player.Coins += reached == null ? 0 : spent * reached.Cashback.Value / 100;
            return WithPlayer(player, new JObject());
        }

        #endregion

        #region Friend-reward event

        /// <summary>
        /// Turns the next card: free while the reward levels reached allow one more, else for
        /// diamonds (without them the answer is the price). Refused when every card is turned or
        /// the diamonds are too few.
        /// </summary>
        [Request("event__turnEventFriendRewardCard")]
        private JObject TurnEventFriendRewardCard(Player player, JObject data)
        {
            EventData e = PlayerEvent(player, data, "decoration");
            EventCard card = e?.Cards.Find(obj => !player.EventCardsOpened.Contains(obj.ID));
            if (card == null)
            {
                return null;
            }
            bool free = e.RewardLevels.Count(need => need <= player.EventPoints) > e.Cards.Count(obj => player.EventCardsOpened.Contains(obj.ID));
            if (!free && !(bool)data["withDiamonds"])
            {
                return new JObject { ["coinsPrice"] = e.CardPrice };
            }
            if (!free && player.Coins < e.CardPrice)
            {
                return null;
            }
            player.Coins -= free ? 0 : e.CardPrice;
            player.EventCardsOpened.Add(card.ID);
            return WithPlayer(player, new JObject { ["eventID"] = e.ID, ["rewardID"] = card.ID });
        }

        /// <summary>
        /// The turned cards' rewards go to the player, and the event starts again: points from 0,
        /// the cards shut. Refused while no card is turned.
        /// </summary>
        [Request("event__acceptEventFriendRewards")]
        private JObject AcceptEventFriendRewards(Player player, JObject data)
        {
            EventData e = PlayerEvent(player, data, "decoration");
            if (e == null || !e.Cards.Exists(obj => player.EventCardsOpened.Contains(obj.ID)))
            {
                return null;
            }
            JArray changes = new JArray();
            foreach (EventCard card in e.Cards.Where(obj => player.EventCardsOpened.Contains(obj.ID)))
            {
                switch (card.Type)
                {
                    case "money":
                        player.Money += card.Amount;
                        break;
                    case "coins":
                        player.Coins += card.Amount;
                        break;
                    case "points":
                        AddPoints(player, card.Amount);
                        break;
                    default:
                        player.AddItem(card.Item, card.Amount);
                        changes.Add(ItemChange(player, card.Item, card.Amount));
                        break;
                }
            }
            player.EventCardsOpened.Clear();
            player.EventPoints = 0;
            return WithPlayer(player, new JObject { ["itemChanges"] = changes, ["events"] = new JArray { EventEntry(player, e) } });
        }

        #endregion
    }
}
