// Part of the stand-in for the game's server: friends, friend requests and ignored players, the search for players.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The data file's "friends": the price of a friend slot in diamonds; the friendships, the
    /// requests (from, to) and the completed visits between its players; who sends a request to
    /// every new player; the friend hearts a player starts with; the rewards of the pins on a
    /// friend's farm (the n-th pin of a day gives the n-th); and the heart reward cards: one card
    /// may be turned for each of RewardLevels the hearts reach, each further one for CardPrice
    /// diamonds, and the cards turn up Rewards in their order.
    /// </summary>
    public class FriendsData
    {
        public int SlotPrice;
        public List<List<string>> Friendships = new List<List<string>>();
        public List<List<string>> Invites = new List<List<string>>();
        public List<string> NewPlayerInvites = new List<string>();
        public List<DataVisit> Visits = new List<DataVisit>();
        public Dictionary<string, int> Hearts = new Dictionary<string, int>();
        public List<PinReward> Pins = new List<PinReward>();
        public int HeartsPerPin;
        public int MaxHearts;
        public List<int> RewardLevels = new List<int>();
        public int CardPrice;
        public List<HeartReward> Rewards = new List<HeartReward>();
    }

    /// <summary>A reward card: type is money, coins, points or item (Item names it).</summary>
    public class HeartReward
    {
        public int ID;
        public string Type;
        public int Item;
        public int Amount;
    }

    public class DataVisit
    {
        public string From;
        public string To;
        public int DaysAgo;
    }

    public class PinReward
    {
        public int Money;
        public int Points;
        public int ItemID;
        public int Amount;
    }

    public partial class Player
    {
        public HashSet<int> Friends = new HashSet<int>();
        /// <summary>The players whose friend request waits for an answer, in the order they came.</summary>
        public List<int> InvitesFrom = new List<int>();
        /// <summary>Players whose friend requests, and whose messages, the player refuses.</summary>
        public HashSet<int> BlockedRequests = new HashSet<int>();
        public HashSet<int> BlockedMessages = new HashSet<int>();
        /// <summary>Friend hearts, earned on friends' farms.</summary>
        public int Hearts;
        /// <summary>The reward cards turned since the rewards were last taken.</summary>
        public List<int> OpenedRewards = new List<int>();
    }

    public partial class Server
    {
        private FriendsData friendsData;

        #region Friends

        /// <summary>
        /// The data file's friendships, requests, visits and hearts between its players.
        /// </summary>
        private void AddDataFriends()
        {
            friendsData = config.Data["friends"].ToObject<FriendsData>();
            foreach (List<string> pair in friendsData.Friendships)
            {
                MakeFriends(FindByName(pair[0]), FindByName(pair[1]));
            }
            foreach (List<string> invite in friendsData.Invites)
            {
                FindByName(invite[1]).InvitesFrom.Add(FindByName(invite[0]).ID);
            }
            foreach (DataVisit visit in friendsData.Visits)
            {
                visits.Add(new FriendVisit { VisitorID = FindByName(visit.From).ID, HostID = FindByName(visit.To).ID, Date = Day(-visit.DaysAgo), Pins = friendsData.Pins.Count });
            }
            foreach (KeyValuePair<string, int> hearts in friendsData.Hearts)
            {
                FindByName(hearts.Key).Hearts = hearts.Value;
            }
        }

        /// <summary>
        /// What waits for a new player: the data file's friend requests and messages.
        /// </summary>
        private void Welcome(Player player)
        {
            foreach (string name in friendsData.NewPlayerInvites)
            {
                player.InvitesFrom.Add(FindByName(name).ID);
            }
            WelcomeMessages(player);
        }

        private static void MakeFriends(Player one, Player other)
        {
            one.Friends.Add(other.ID);
            other.Friends.Add(one.ID);
            one.InvitesFrom.Remove(other.ID);
            other.InvitesFrom.Remove(one.ID);
        }

        private Player PlayerByID(int id)
        {
            return players.Values.FirstOrDefault(obj => obj.ID == id);
        }

        /// <summary>
        /// The friends (with today's visits), the requests received and sent, the ignored
        /// players and the price of one more friend slot.
        /// </summary>
        [Request("friend__getRelationList")]
        private JObject GetRelationList(Player player, JObject data)
        {
            JArray friends = new JArray();
            foreach (int id in player.Friends)
            {
                JObject friend = Related(PlayerByID(id));
                friend["visitStatus"] = VisitStatus(player, id, Day(0));
                friends.Add(friend);
            }
            return new JObject
            {
                ["friends"] = friends,
                ["invites"] = new JArray(player.InvitesFrom.Select(id => Related(PlayerByID(id)))),
                ["ownInvites"] = new JArray(players.Values.Where(obj => obj.InvitesFrom.Contains(player.ID)).Select(Related)),
                ["blocks"] = new JArray(player.BlockedRequests.Union(player.BlockedMessages).Select(id => Related(PlayerByID(id)))),
                ["slotPrice"] = friendsData.SlotPrice
            };
        }

        [Request("friend__getRelationListSilent")]
        private JObject GetRelationListSilent(Player player, JObject data)
        {
            return GetRelationList(player, data);
        }

        private static JObject Related(Player other)
        {
            return new JObject { ["userID"] = other.ID, ["userName"] = other.Name, ["userAvatar"] = other.Avatar, ["userLevel"] = other.Level };
        }

        /// <summary>
        /// Sends a friend request to the player of that name. Refused with a warning: no such
        /// player, the player self, a friend already, a request already sent or received, a full
        /// friend list, or a player who refuses the player's requests (or all requests).
        /// </summary>
        [Request("friend__requestFriend")]
        private JObject RequestFriend(Player player, JObject data)
        {
            Player other = FindByName((string)data["playerName"]);
            string warning = other == null ? "playerNotFound"
                : other == player ? "ownName"
                : player.Friends.Contains(other.ID) ? "alreadyFriends"
                : other.InvitesFrom.Contains(player.ID) ? "alreadyInvited"
                : player.InvitesFrom.Contains(other.ID) ? "inviteReceived"
                : player.Friends.Count >= player.MaxFriends ? "friendListFull"
                : other.FriendListBlocked || other.BlockedRequests.Contains(player.ID) ? "requestsBlocked"
                : null;
            if (warning != null)
            {
                return new JObject { ["warning"] = warning };
            }
            other.InvitesFrom.Add(player.ID);
            return new JObject();
        }

        /// <summary>
        /// A request received becomes a friendship, while the friend list has room.
        /// </summary>
        [Request("friend__acceptFriendRequest")]
        private JObject AcceptFriendRequest(Player player, JObject data)
        {
            Player other = PlayerByID((int)data["playerID"]);
            if (other == null || !player.InvitesFrom.Contains(other.ID))
            {
                return new JObject { ["warning"] = "noInvite" };
            }
            if (player.Friends.Count >= player.MaxFriends)
            {
                return new JObject { ["warning"] = "friendListFull" };
            }
            MakeFriends(player, other);
            return new JObject();
        }

        [Request("friend__declineFriendRequest")]
        private JObject DeclineFriendRequest(Player player, JObject data)
        {
            return player.InvitesFrom.Remove((int)data["playerID"]) ? new JObject() : new JObject { ["warning"] = "noInvite" };
        }

        /// <summary>
        /// Takes back a request the player sent.
        /// </summary>
        [Request("friend__cancelFriendRequest")]
        private JObject CancelFriendRequest(Player player, JObject data)
        {
            Player other = PlayerByID((int)data["playerID"]);
            return other != null && other.InvitesFrom.Remove(player.ID) ? new JObject() : new JObject { ["warning"] = "noInvite" };
        }

        /// <summary>
        /// Ends a friendship on both sides; the former friend's requests and messages may be
        /// refused from now on.
        /// </summary>
        [Request("friend__cancelFriendship")]
        private JObject CancelFriendship(Player player, JObject data)
        {
            Player other = PlayerByID((int)data["playerID"]);
            if (other == null || !player.Friends.Remove(other.ID))
            {
                return new JObject { ["warning"] = "noFriend" };
            }
            other.Friends.Remove(player.ID);
            Block(player, other, (bool)data["blockRequests"], (bool)data["blockMessages"]);
            return new JObject();
        }

        /// <summary>
        /// Ignores the player of that name: the requests and messages asked for are refused, and
        /// a request of theirs goes.
        /// </summary>
        [Request("friend__blockPlayer")]
        private JObject BlockPlayer(Player player, JObject data)
        {
            Player other = FindByName((string)data["playerName"]);
            if (other == null || other == player)
            {
                return new JObject { ["warning"] = other == null ? "playerNotFound" : "ownName" };
            }
            Block(player, other, (bool)data["blockRequests"], (bool)data["blockMessages"]);
            player.InvitesFrom.Remove(other.ID);
            return new JObject();
        }

        private static void Block(Player player, Player other, bool requests, bool messages)
        {
            if (requests)
            {
                player.BlockedRequests.Add(other.ID);
            }
            if (messages)
            {
                player.BlockedMessages.Add(other.ID);
            }
        }

        [Request("friend__unblockPlayer")]
        private JObject UnblockPlayer(Player player, JObject data)
        {
            int id = (int)data["playerID"];
            if ((bool)data["unblockRequests"])
            {
                player.BlockedRequests.Remove(id);
            }
            if ((bool)data["unblockMessages"])
            {
                player.BlockedMessages.Remove(id);
            }
            return new JObject();
        }

        /// <summary>
        /// One more friend slot for diamonds; refused when they are too few.
        /// </summary>
        [Request("friend__addFriendSlot")]
        private JObject AddFriendSlot(Player player, JObject data)
        {
            if (player.Coins < friendsData.SlotPrice)
            {
                return null;
            }
            player.Coins -= friendsData.SlotPrice;
            player.MaxFriends++;
            return WithPlayer(player, new JObject { ["maxFriends"] = player.MaxFriends, ["slotPrice"] = friendsData.SlotPrice });
        }

        #endregion

        #region Friend hearts

        /// <summary>
        /// The hearts and the reward cards, those turned already marked.
        /// </summary>
        [Request("friend__getFriendRewardData")]
        private JObject GetFriendRewardData(Player player, JObject data)
        {
            JArray rewards = new JArray();
            foreach (HeartReward reward in friendsData.Rewards)
            {
                rewards.Add(new JObject { ["id"] = reward.ID, ["type"] = reward.Type, ["item"] = reward.Item, ["amount"] = reward.Amount, ["opened"] = player.OpenedRewards.Contains(reward.ID) ? 1 : 0 });
            }
            return new JObject { ["friendRewards"] = new JArray { new JObject { ["amount"] = player.Hearts, ["rewards"] = rewards } } };
        }

        /// <summary>
        /// Turns the next card: free while the hearts' levels allow one more, else for diamonds
        /// (without them the answer is "openFail" with the price). Refused when every card is
        /// turned or the diamonds are too few.
        /// </summary>
        [Request("friend__turnFriendRewardCard")]
        private JObject TurnFriendRewardCard(Player player, JObject data)
        {
            HeartReward reward = friendsData.Rewards.Find(obj => !player.OpenedRewards.Contains(obj.ID));
            bool free = friendsData.RewardLevels.Count(obj => obj <= player.Hearts) > player.OpenedRewards.Count;
            if (reward == null || (!free && (bool)data["withDiamonds"] && player.Coins < friendsData.CardPrice))
            {
                return null;
            }
            if (!free && !(bool)data["withDiamonds"])
            {
                return new JObject { ["response"] = "openFail", ["cost"] = friendsData.CardPrice };
            }
            if (!free)
            {
                player.Coins -= friendsData.CardPrice;
            }
            player.OpenedRewards.Add(reward.ID);
            return WithPlayer(player, new JObject { ["rewardID"] = reward.ID });
        }

        /// <summary>
        /// The turned cards' rewards go to the player, and the hearts start again from 0.
        /// Refused while no card is turned.
        /// </summary>
        [Request("friend__acceptFriendRewards")]
        private JObject AcceptFriendRewards(Player player, JObject data)
        {
            if (player.OpenedRewards.Count == 0)
            {
                return null;
            }
            JArray changes = new JArray();
            foreach (HeartReward reward in friendsData.Rewards.Where(obj => player.OpenedRewards.Contains(obj.ID)))
            {
                switch (reward.Type)
                {
                    case "money":
                        player.Money += reward.Amount;
                        break;
                    case "coins":
                        player.Coins += reward.Amount;
                        break;
                    case "points":
                        AddPoints(player, reward.Amount);
                        break;
                    default:
                        player.AddItem(reward.Item, reward.Amount);
                        changes.Add(ItemChange(player, reward.Item, reward.Amount));
                        break;
                }
            }
            player.OpenedRewards.Clear();
            player.Hearts = 0;
            return WithPlayer(player, new JObject { ["itemChanges"] = changes });
        }

        #endregion

        #region Search

        /// <summary>
        /// The other players whose name holds the text, whatever its case.
        /// </summary>
        [Request("friend__searchPlayers")]
        private JObject SearchPlayers(Player player, JObject data)
        {
            string text = ((string)data["playerName"]).ToLowerInvariant();
            IEnumerable<Player> found = players.Values.Where(obj => obj != player && obj.Name.ToLowerInvariant().Contains(text));
            return new JObject { ["list"] = new JArray(found.OrderBy(obj => obj.Name).Select(obj => new JObject { ["id"] = obj.ID, ["name"] = obj.Name })) };
        }

        /// <summary>
        /// Players to ask: those who are neither the player nor a friend nor asked already.
        /// </summary>
        [Request("friend__getRandomSearchSuggestion")]
        private JObject GetRandomSearchSuggestion(Player player, JObject data)
        {
            IEnumerable<Player> strangers = players.Values.Where(obj => obj != player && !player.Friends.Contains(obj.ID) && !obj.InvitesFrom.Contains(player.ID));
            return new JObject
            {
                ["list"] = new JArray(strangers.OrderBy(obj => obj.ID).Select(obj => new JObject { ["id"] = obj.ID, ["name"] = obj.Name, ["level"] = obj.Level, ["points"] = obj.Points }))
            };
        }

        #endregion
    }
}
