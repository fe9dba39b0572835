// Part of the stand-in for the game's server: the newspaper and its rewards.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A newspaper page: its layout (1: one picture, 2: two, 3: the pony ride ranking of the
    /// week), texts, pictures on the CDN, "payment" for a page about diamond packages, and the
    /// reward a player collects once.
    /// </summary>
    public class NewspaperPage
    {
        public int NewsID;
        public int Style;
        public string Headline;
        public string Headline2;
        public string Text;
        public string Image;
        public string Image2;
        public string Type;
        public int Money;
        public int Coins;
    }

    public partial class Config
    {
        private List<NewspaperPage> newspaper;

        public List<NewspaperPage> Newspaper => newspaper ?? (newspaper = Data["newspaper"].ToObject<List<NewspaperPage>>());
    }

    public partial class Player
    {
        /// <summary>The newspaper pages whose reward the player has collected.</summary>
        public HashSet<int> NewspaperRewards = new HashSet<int>();
    }

    public partial class Server
    {
        #region Newspaper

        [Request("news__getNewspaper")]
        private JObject GetNewspaper(Player player, JObject data)
        {
            JObject reply = new JObject();
            AddNewspaper(player, reply);
            return reply;
        }

        /// <summary>
        /// A page's money or diamonds, once.
        /// </summary>
        [Request("news__getNewspaperReward")]
        private JObject GetNewspaperReward(Player player, JObject data)
        {
            NewspaperPage page = config.Newspaper.Find(obj => obj.NewsID == (int)data["newsID"]);
            if (page == null || !player.NewspaperRewards.Add(page.NewsID))
            {
                return null;
            }
            player.Money += page.Money;
            player.Coins += page.Coins;
            return WithPlayer(player, new JObject());
        }

        /// <summary>
        /// The pages with whether the player has their reward ("userStatus"); the ranking page
        /// names this week, "year: 2024 week 07", the week the game asks the ranking for.
        /// </summary>
        private void AddNewspaper(Player player, JObject reply)
        {
            JArray pages = new JArray();
            foreach (NewspaperPage page in config.Newspaper)
            {
                int week = Week(now());
                JObject entry = JObject.FromObject(new
                {
                    newsId = page.NewsID,
                    style = page.Style,
                    headline = page.Headline,
                    headline2 = page.Headline2,
                    text = page.Style == 3 ? string.Format("year: {0} week {1:00}", week / 100, week % 100) : page.Text,
                    image = page.Image,
                    image2 = page.Image2,
                    money = page.Money,
                    coins = page.Coins,
                    userStatus = player.NewspaperRewards.Contains(page.NewsID)
                });
                if (page.Type != null)
                {
                    entry["type"] = page.Type;
                }
                pages.Add(entry);
            }
            reply["newsList"] = pages;
        }

        #endregion
    }
}
