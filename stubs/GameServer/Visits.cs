// Part of the stand-in for the game's server: visits to other players' farms, the pins there and the log of visits.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The pins a visitor clicked on a host's farm on one day (yyyy-MM-dd); the visit is complete
    /// once every pin of the day is clicked.
    /// </summary>
    public class FriendVisit
    {
        public int VisitorID;
        public int HostID;
        public string Date;
        public int Pins;
    }

    public partial class Server
    {
        private readonly List<FriendVisit> visits = new List<FriendVisit>();

        #region Visits

        /// <summary>
        /// The farm of another player as a visitor sees it: its plots and buildings, what grows
        /// and lives there and whether a building produces, and the pins left to the visitor
        /// today (on a friend's farm only).
        /// </summary>
        [Request("friend__visitFriend")]
        private JObject VisitFriend(Player player, JObject data)
        {
            Player host = PlayerByID((int)data["friendID"]);
            if (host == null || host == player)
            {
                return null;
            }

            JArray structures = new JArray();
            foreach (Structure structure in host.Structures)
            {
                BuildingType type = config.Building(structure.Type);
                JObject entry = new JObject
                {
                    ["uniqueID"] = structure.UniqueID,
                    ["type_id"] = structure.Type,
                    ["x"] = structure.X,
                    ["y"] = structure.Y,
                    ["rotation"] = structure.Rotation,
                    ["sizeX"] = type.SizeX,
                    ["sizeY"] = type.SizeY,
                    ["isOutside"] = type.Outside ? 1 : 0
                };
                List<Production> productions = host.Productions.Where(obj => obj.BuildingID == structure.UniqueID).ToList();
                if (type.Kind == "field")
                {
                    entry["production"] = new JArray(productions.Select(obj => new JObject { ["crop_id"] = obj.ItemID }));
                }
                else if (type.Kind == "production")
                {
                    entry["produces"] = productions.Count > 0;
                }
                else if (type.Kind == "stable" && structure.AnimalAmount > 0)
                {
                    entry["animals"] = new JObject
                    {
                        ["animal_id"] = structure.AnimalID,
                        ["animal_count"] = structure.AnimalAmount,
                        ["skins"] = string.Join("|", Enumerable.Repeat("0", structure.AnimalAmount))
                    };
                }
                AddFriendFarmEvents(player, host, structure, entry);
                structures.Add(entry);
            }
            return new JObject
            {
                ["extensions"] = Extensions(host),
                ["structures"] = structures,
                ["remaining_pins"] = PinsLeft(player, host)
            };
        }

        /// <summary>
        /// A pin on a friend's farm: the reward of the day's next pin and friend hearts (up to the
        /// most a player may hold). Refused when no pin is left today.
        /// </summary>
        [Request("friend__clickVisitedFriendPin")]
        private JObject ClickVisitedFriendPin(Player player, JObject data)
        {
            Player host = PlayerByID((int)data["friendID"]);
            if (host == null || PinsLeft(player, host) <= 0)
            {
                return null;
            }
            JArray changes = new JArray();
            ClickPin(player, host, changes);
            return WithPlayer(player, new JObject
            {
                ["itemChanges"] = changes,
                ["newAmount"] = player.Hearts,
                ["remaining_pins"] = PinsLeft(player, host)
            });
        }

        private void ClickPin(Player player, Player host, JArray changes)
        {
            FriendVisit visit = TodaysVisit(player.ID, host.ID);
            if (visit == null)
            {
                visit = new FriendVisit { VisitorID = player.ID, HostID = host.ID, Date = Day(0) };
                visits.Add(visit);
            }
            PinReward reward = friendsData.Pins[visit.Pins++];
            player.Money += reward.Money;
            AddPoints(player, reward.Points);
            if (reward.Amount > 0)
            {
                player.AddItem(reward.ItemID, reward.Amount);
                changes.Add(ItemChange(player, reward.ItemID, reward.Amount));
            }
            player.Hearts = Math.Min(friendsData.MaxHearts, player.Hearts + friendsData.HeartsPerPin);
        }

        /// <summary>
        /// Clicks, for diamonds, every pin left today on all friends' farms. Refused when every
        /// friend is visited already or the diamonds are too few.
        /// </summary>
        [Request("friend__instantFinishAllVisits")]
        private JObject InstantFinishAllVisits(Player player, JObject data)
        {
            int cost = (int)config.Data["clickAllPinsCost"];
            List<Player> hosts = player.Friends.Select(PlayerByID).Where(obj => PinsLeft(player, obj) > 0).ToList();
            if (hosts.Count == 0 || player.Coins < cost)
            {
                return null;
            }

            player.Coins -= cost;
            JArray clicks = new JArray();
            foreach (Player host in hosts)
            {
                while (PinsLeft(player, host) > 0)
                {
                    ClickPin(player, host, clicks);
                }
            }
            // One change per item, with the stock after all of them.
            JArray changes = new JArray();
            foreach (IGrouping<int, JToken> item in clicks.GroupBy(obj => (int)obj["itemID"]))
            {
                changes.Add(ItemChange(player, item.Key, item.Sum(obj => (int)obj["amount"])));
            }
            return WithPlayer(player, new JObject { ["itemChanges"] = changes });
        }

        /// <summary>
        /// The last seven days with a friend: whether the player and whether the friend completed
        /// a visit to the other.
        /// </summary>
        [Request("friend__getFriendVisitLog")]
        private JObject GetFriendVisitLog(Player player, JObject data)
        {
            int friendID = (int)data["playerID"];
            JObject list = new JObject();
            for (int day = 0; day < 7; day++)
            {
                string date = Day(-day);
                list[date] = new JObject { ["user"] = Visited(player.ID, friendID, date), ["friend"] = Visited(friendID, player.ID, date) };
            }
            return new JObject { ["list"] = list };
        }

        /// <summary>
        /// Today's visits between the player and a friend, as RelationsManager.VisitStatus counts
        /// them: 1 the player visited, 2 the friend visited, 3 both.
        /// </summary>
        private int VisitStatus(Player player, int friendID, string date)
        {
            return (Visited(player.ID, friendID, date) ? 1 : 0) + (Visited(friendID, player.ID, date) ? 2 : 0);
        }

        private bool Visited(int visitorID, int hostID, string date)
        {
            return visits.Exists(obj => obj.VisitorID == visitorID && obj.HostID == hostID && obj.Date == date && obj.Pins >= friendsData.Pins.Count);
        }

        private FriendVisit TodaysVisit(int visitorID, int hostID)
        {
            string today = Day(0);
            return visits.Find(obj => obj.VisitorID == visitorID && obj.HostID == hostID && obj.Date == today);
        }

        /// <summary>
        /// Each day a friend's farm has as many pins as the data file has pin rewards.
        /// </summary>
        private int PinsLeft(Player player, Player host)
        {
            FriendVisit visit = TodaysVisit(player.ID, host.ID);
            return player.Friends.Contains(host.ID) ? friendsData.Pins.Count - (visit == null ? 0 : visit.Pins) : 0;
        }

        /// <summary>
        /// The date (yyyy-MM-dd, UTC) that many days from today on the server's clock.
        /// </summary>
        private string Day(int offset)
        {
            return DateTimeOffset.FromUnixTimeSeconds(now()).UtcDateTime.Date.AddDays(offset).ToString("yyyy-MM-dd");
        }

        #endregion
    }
}
