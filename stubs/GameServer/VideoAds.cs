// Part of the stand-in for the game's server: rewarded video ads, their daily rewards and the diamond shards.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Player
    {
        /// <summary>The day (days since 1970) VideosWatched counts.</summary>
        public long VideoDay;
    }

    public partial class Server
    {
        #region Video ads

        private const int ShardsPerSet = 15;

        /// <summary>
        /// Videos left today, and now once the wait after the last one is over; the rewards of the
        /// day in order, the first ones received as many as videos were watched.
        /// </summary>
        [Request("ads__videoAdsGetStatus")]
        private JObject VideoAdsGetStatus(Player player, JObject data)
        {
            VideoAdsConfig ads = config.VideoAds;
            if (player.VideoDay != now() / 86400)
            {
                player.VideoDay = now() / 86400;
                player.VideosWatched = 0;
            }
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

        /// <summary>
        /// A video watched to the end: the day's next reward waits as a gift, a shard is added and
        /// the wait until the next video starts. Refused while no video is available.
        /// </summary>
        [Request("ads__videoAdsWatchedVideo")]
        private JObject VideoAdsWatchedVideo(Player player, JObject data)
        {
            JObject status = VideoAdsGetStatus(player, data);
            if ((int)status["videosNow"] <= 0)
            {
                return null;
            }

            VideoReward reward = config.VideoAds.ToolRewards[player.VideosWatched % config.VideoAds.ToolRewards.Count];
            AddGift(player, new Gift { Items = new List<ItemAmount> { new ItemAmount { ItemID = reward.ItemId, Amount = reward.Amount } } });
            player.VideosWatched++;
            player.CoinShards++;
            player.NextVideoAt = now() + config.VideoAds.Cooldown;
            status = VideoAdsGetStatus(player, data);
            status["gifts"] = GiftList(player);
            return status;
        }

        /// <summary>
        /// A full set of shards becomes diamonds; fewer are refused.
        /// </summary>
        [Request("ads__videoAdsExchangeShards")]
        private JObject VideoAdsExchangeShards(Player player, JObject data)
        {
            if (player.CoinShards < ShardsPerSet)
            {
                return null;
            }
            player.CoinShards -= ShardsPerSet;
            player.Coins += config.VideoAds.ShardCoins;
            return WithPlayer(player, VideoAdsGetStatus(player, data));
        }

        #endregion
    }
}
