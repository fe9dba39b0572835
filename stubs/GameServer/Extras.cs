// Part of the stand-in for the game's server: skins, video ads, pony farm, events and story quests.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        #region Skins

        [Request("skin__getSkinModConfig")]
        private JObject GetSkinModConfig(Player player, JObject data)
        {
            return new JObject { ["skinConfig"] = config.Data["skinConfig"].DeepClone() };
        }

        /// <summary>
        /// The skins the player bought: none yet.
        /// </summary>
        [Request("skin__getAvailableSkinMods")]
        private JObject GetAvailableSkinMods(Player player, JObject data)
        {
            return new JObject { ["availableSkins"] = new JArray() };
        }

        #endregion

        #region Video ads

        /// <summary>
        /// Videos left today, and now once the wait after the last one is over; the rewards of the
        /// day in order, the first ones received as many as videos were watched.
        /// </summary>
        [Request("ads__videoAdsGetStatus")]
        private JObject VideoAdsGetStatus(Player player, JObject data)
        {
            VideoAdsConfig ads = config.VideoAds;
            long cooldown = Math.Max(0, player.NextVideoAt - now());
            int today = Math.Max(0, ads.PerDay - player.VideosWatched);

            JArray rewards = new JArray();
            for (int i = 0; i < ads.ToolRewards.Count; i++)
            {
                rewards.Add(new JObject
                {
                    ["itemId"] = ads.ToolRewards[i].ItemId,
                    ["amount"] = ads.ToolRewards[i].Amount,
                    ["received"] = i < player.VideosWatched ? 1 : 0
                });
            }
            return new JObject
            {
                ["videosNow"] = cooldown > 0 ? 0 : today,
                ["videosToday"] = today,
                ["cooldown"] = cooldown,
                ["coinShards"] = player.CoinShards,
                ["toolRewards"] = rewards
            };
        }

        #endregion

        #region Pony farm

        /// <summary>
        /// Ride customers of the pony farm: none without one.
        /// </summary>
        [Request("pony__getPonyCustomers")]
        private JObject GetPonyCustomers(Player player, JObject data)
        {
            return new JObject { ["customerList"] = new JArray() };
        }

        /// <summary>
        /// Ponies of the player: none yet.
        /// </summary>
        [Request("pony__getPonyFarmOverview")]
        private JObject GetPonyFarmOverview(Player player, JObject data)
        {
            return new JObject { ["ponyList"] = new JArray() };
        }

        #endregion

        #region Events and quests

        /// <summary>
        /// Events running: none.
        /// </summary>
        [Request("event__getEvents")]
        private JObject GetEvents(Player player, JObject data)
        {
            return new JObject { ["events"] = new JArray() };
        }

        [Request("quest__getStoryQuestOverview")]
        private JObject GetStoryQuestOverview(Player player, JObject data)
        {
            JObject reply = new JObject();
            AddStoryQuests(reply);
            return reply;
        }

        /// <summary>
        /// The player's story quests and their rewards: none yet.
        /// </summary>
        private void AddStoryQuests(JObject reply)
        {
            reply["storytasks"] = new JArray();
            reply["taskDetails"] = new JArray();
        }

        #endregion
    }
}
