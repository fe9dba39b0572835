// Part of the stand-in for the game's server: the lighthouse's night.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Seconds a night lasts, and after it the seconds until the next one may start for free.
    /// </summary>
    public class NightConfig
    {
        public int Length;
        public int Cooldown;
    }

    public partial class Config
    {
        private NightConfig night;

        public NightConfig Night => night ?? (night = Data["night"].ToObject<NightConfig>());
    }

    public partial class Player
    {
        /// <summary>When the night ends (unix seconds); past it is day.</summary>
        public long NightEnds;
        /// <summary>When the next night may start for free.</summary>
        public long NextNight;
    }

    public partial class Server
    {
        #region Night

        /// <summary>
        /// The diamonds to start a night before the wait is over.
        /// </summary>
        [Request("farm__getSwitchToNightPrice")]
        private JObject GetSwitchToNightPrice(Player player, JObject data)
        {
            if (!IsLighthouse(player, data) || player.NextNight <= now())
            {
                return null;
            }
            return new JObject { ["skipNightCooldownPrice"] = SpeedUpCost(player.NextNight - now()) };
        }

        /// <summary>
        /// By day, once the wait is over, the night starts.
        /// </summary>
        [Request("farm__switchToNight")]
        private JObject SwitchToNight(Player player, JObject data)
        {
            if (!IsLighthouse(player, data) || IsNight(player) || player.NextNight > now())
            {
                return null;
            }
            return StartNight(player);
        }

        /// <summary>
        /// By day, while the wait is running, the night starts for diamonds.
        /// </summary>
        [Request("farm__switchToNightForCoins")]
        private JObject SwitchToNightForCoins(Player player, JObject data)
        {
            if (!IsLighthouse(player, data) || IsNight(player) || player.NextNight <= now() || player.Coins < SpeedUpCost(player.NextNight - now()))
            {
                return null;
            }
            player.Coins -= SpeedUpCost(player.NextNight - now());
            return StartNight(player);
        }

        /// <summary>
        /// The night ends now; the wait for the next one starts.
        /// </summary>
        [Request("farm__endNight")]
        private JObject EndNight(Player player, JObject data)
        {
            if (!IsLighthouse(player, data) || !IsNight(player))
            {
                return null;
            }
            player.NightEnds = now();
            player.NextNight = now() + config.Night.Cooldown;
            return new JObject();
        }

        private JObject StartNight(Player player)
        {
            player.NightEnds = now() + config.Night.Length;
            player.NextNight = player.NightEnds + config.Night.Cooldown;
            JObject reply = new JObject();
            AddNightStatus(player, reply);
            return WithPlayer(player, reply);
        }

        private const int LighthouseType = 186;

        private bool IsLighthouse(Player player, JObject data)
        {
            Structure lighthouse = player.Structure((int)data["buildingID"]);
            return lighthouse != null && lighthouse.Type == LighthouseType;
        }

        private bool IsNight(Player player)
        {
            return player.NightEnds > now();
        }

        /// <summary>
        /// Night-only items are made at night, day-only ones by day; those of both at any time.
        /// </summary>
        private bool FitsTimeOfDay(Player player, int itemID)
        {
            ItemType item = config.Item(itemID);
            bool night = IsNight(player);
            return !(night != (item.StartNight == 1) && night == (item.StartDay == 1));
        }

        /// <summary>
        /// The seconds until the night ends and until the next may start, for a farm with a
        /// lighthouse.
        /// </summary>
        private void AddNightStatus(Player player, JObject reply)
        {
            if (player.Structures.Exists(obj => obj.Type == LighthouseType))
            {
                reply["nightsEnd"] = Math.Max(0, player.NightEnds - now());
                reply["nextNightStart"] = Math.Max(0, player.NextNight - now());
            }
        }

        #endregion
    }
}
