// Part of the stand-in for the game's server: the entry point, the dispatch on the request name and the session.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Marks a handler with the request name ("area__action") it answers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RequestAttribute : Attribute
    {
        public readonly string Name;

        public RequestAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Answers the game's requests in-process. A request is the form field "data" holding
    /// {"request": "area__action", "data": {...}}; the reply is gzip-compressed JSON.
    /// </summary>
    public partial class Server
    {
        private readonly Config config;
        private readonly Func<long> now;
        private readonly Farms farms;
        private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        private readonly Dictionary<string, Func<Player, JObject, JObject>> handlers;

        /// <param name="dataFile">Path of the static game data (JSON).</param>
        /// <param name="now">The game's clock as unix seconds.</param>
        public Server(string dataFile, Func<long> now)
        {
            config = Config.Load(dataFile);
            this.now = now;
            farms = new Farms(config);
            foreach (DataPlayerEntry entry in config.Players)
            {
                Player player = farms.DataPlayer(entry, now());
                players[player.Ssid] = player;
            }
            AddDataPlayerOffers();
            AddDataFriends();
            AddDataMessages();
            AddGiftEvent();
            AddDataMarkets();
            AddDataGuilds();

            handlers = new Dictionary<string, Func<Player, JObject, JObject>>();
            foreach (MethodInfo method in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                RequestAttribute request = method.GetCustomAttribute<RequestAttribute>();
                if (request != null)
                {
                    handlers[request.Name] = (Func<Player, JObject, JObject>)method.CreateDelegate(typeof(Func<Player, JObject, JObject>), this);
                }
            }
        }

        /// <summary>
        /// The form fields of one POST; returns the gzip-compressed JSON reply body. Login makes
        /// the session; every other request needs the "ssid" of one. An unknown request, an
        /// unknown session or a request the state refuses answers {"response": "error"}.
        /// </summary>
        public byte[] Handle(IDictionary<string, string> form)
        {
            JObject request = JObject.Parse(form["data"]);
            string function = (string)request["request"];
            JObject data = (JObject)request["data"] ?? new JObject();

            JObject reply = null;
            Func<Player, JObject, JObject> handler;
            Player player = PlayerOf(data);
            if (function == "user__login")
            {
                reply = Login(data);
            }
            else if (handlers.TryGetValue(function, out handler) && player != null)
            {
                int coins = player.Coins;
                reply = handler(player, data);
                CountDiamondsSpent(player, coins);
            }
            return Compress((reply ?? Error()).ToString(Formatting.None));
        }

        private Player PlayerOf(JObject data)
        {
            Player player;
            string ssid = (string)data["ssid"];
            return ssid != null && players.TryGetValue(ssid, out player) ? player : null;
        }

        private static JObject Error()
        {
            return new JObject { ["response"] = "error" };
        }

        private static byte[] Compress(string text)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(memory, CompressionMode.Compress))
                {
                    byte[] bytes = new UTF8Encoding(false).GetBytes(text);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return memory.ToArray();
            }
        }

        #region Login

        /// <summary>
        /// A device logs in with its ssid, an account with name and password. A device or name
        /// seen for the first time gets a new player with the starting farm; a known name with
        /// another password is refused. Productions, plantings and feedings may be batched.
        /// </summary>
        private JObject Login(JObject data)
        {
            Player player;
            string username = (string)data["username"];
            if (username != null)
            {
                string password = (string)data["password"];
                player = FindByName(username);
                if (player == null)
                {
                    player = farms.NewPlayer("account-" + username, username, password, now());
                    players[player.Ssid] = player;
                    Welcome(player);
                }
                else if (player.Password != password)
                {
                    return null;
                }
            }
            else
            {
                string ssid = (string)data["ssid"];
                if (string.IsNullOrEmpty(ssid))
                {
                    return null;
                }
                if (!players.TryGetValue(ssid, out player))
                {
                    player = farms.NewPlayer(ssid, null, null, now());
                    players[ssid] = player;
                    Welcome(player);
                }
            }

            player.LoginTime = now();
            return new JObject
            {
                ["ssid"] = player.Ssid,
                ["lt"] = player.LoginTime,
                ["groupRequests"] = 1
            };
        }

        private Player FindByName(string name)
        {
            foreach (Player player in players.Values)
            {
                if (player.Name == name)
                {
                    return player;
                }
            }
            return null;
        }

        /// <summary>
        /// A new login time; the game then loads everything again.
        /// </summary>
        [Request("user__refreshLT")]
        private JObject RefreshLoginTimer(Player player, JObject data)
        {
            player.LoginTime = now();
            return new JObject { ["lt"] = player.LoginTime };
        }

        #endregion

        #region Shared reply parts

        /// <summary>
        /// The player block most replies carry: money, coins, experience and level with the
        /// experience of this level and the next, and the reward of this level and its unlocks
        /// (the game reads them when the level has risen).
        /// </summary>
        private JObject WithPlayer(Player player, JObject reply)
        {
            LevelInfo level = config.Level(player.Level);
            LevelInfo next = config.Level(player.Level + 1) ?? level;
            reply["money"] = player.Money;
            reply["coins"] = player.Coins;
            reply["points"] = player.Points;
            reply["level"] = player.Level;
            reply["currentLevel"] = level.Points;
            reply["nextLevel"] = next.Points;
            reply["levelUpMoney"] = level.Money;
            reply["levelUpCoins"] = level.Coins;
            AddLevelUp(player, reply);
            return reply;
        }

        /// <summary>
        /// Adds experience; each level reached pays its money and coins.
        /// </summary>
        private void AddPoints(Player player, int points)
        {
            player.Points += points;
            LevelInfo reached = config.LevelFor(player.Points);
            while (player.Level < reached.Level)
            {
                player.Level++;
                LevelInfo level = config.Level(player.Level);
                player.Money += level.Money;
                player.Coins += level.Coins;
            }
        }

        private static JArray ItemList(IEnumerable<ItemAmount> items)
        {
            JArray list = new JArray();
            foreach (ItemAmount item in items)
            {
                list.Add(new JObject { ["itemID"] = item.ItemID, ["amount"] = item.Amount });
            }
            return list;
        }

        /// <summary>
        /// An entry of "itemChanges": the change and the new stock.
        /// </summary>
        private static JObject ItemChange(Player player, int itemID, int amount)
        {
            return new JObject { ["itemID"] = itemID, ["amount"] = amount, ["totalAmount"] = player.ItemAmount(itemID) };
        }

        /// <summary>
        /// What the stock lacks of the items: each short item with the amount missing.
        /// </summary>
        private static List<ItemAmount> Lacking(Player player, List<ItemAmount> items)
        {
            return items.Where(obj => player.ItemAmount(obj.ItemID) < obj.Amount)
                .Select(obj => new ItemAmount { ItemID = obj.ItemID, Amount = obj.Amount - player.ItemAmount(obj.ItemID) }).ToList();
        }

        /// <summary>
        /// Takes the items from the stock, as many of each as there are (what is missing was paid in
        /// diamonds), and adds each change to changes.
        /// </summary>
        private static void TakeItems(Player player, List<ItemAmount> items, JArray changes)
        {
            foreach (ItemAmount item in items)
            {
                int taken = Math.Min(item.Amount, player.ItemAmount(item.ItemID));
                player.AddItem(item.ItemID, -taken);
                changes.Add(ItemChange(player, item.ItemID, -taken));
            }
        }

        /// <summary>
        /// Puts the items into the stock and gives back each change, as "itemChanges".
        /// </summary>
        private static JArray GiveItems(Player player, IEnumerable<ItemAmount> items)
        {
            JArray changes = new JArray();
            foreach (ItemAmount item in items)
            {
                player.AddItem(item.ItemID, item.Amount);
                changes.Add(ItemChange(player, item.ItemID, item.Amount));
            }
            return changes;
        }

        #endregion
    }
}
