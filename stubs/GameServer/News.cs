// Part of the stand-in for the game's server: the news the game shows once, and the cross-promotion of another app.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A news entry of the data file ("news"), begun StartedDaysAgo days before the server's start
    /// and running for Days; type payment shows the payment button.
    /// </summary>
    public class NewsEntry
    {
        public int NewsID;
        public string Headline;
        public string Text;
        public string Image;
        public bool Daily;
        public int Interval;
        public int StartDelay;
        public string Type;
        public int StartedDaysAgo;
        public int Days;
    }

    public partial class Server
    {
        /// <summary>The server's start, from which the news run.</summary>
        private long? newsStart;

        #region News and cross-promotion

        private IEnumerable<NewsEntry> RunningNews()
        {
            newsStart = newsStart ?? now();
            return config.Data["news"].ToObject<List<NewsEntry>>().Where(news => NewsEnd(news) > now());
        }

        private long NewsEnd(NewsEntry news)
        {
            return newsStart.Value + (news.Days - news.StartedDaysAgo) * 86400L;
        }

        /// <summary>
        /// The status names the running news ("newsIds") and the app promoted ("advertisement").
        /// </summary>
        private void AddNewsStatus(JObject reply)
        {
            reply["newsIds"] = new JArray(RunningNews().Select(news => news.NewsID));
            reply["advertisement"] = config.Data["crossPromotion"].DeepClone();
        }

        /// <summary>
        /// A running news entry with its start and end (unix seconds).
        /// </summary>
        [Request("news__getNews")]
        private JObject GetNews(Player player, JObject data)
        {
            NewsEntry news = RunningNews().FirstOrDefault(obj => obj.NewsID == (int)data["newsID"]);
            if (news == null)
            {
                return null;
            }
            return new JObject
            {
                ["newsId"] = news.NewsID,
                ["start"] = NewsEnd(news) - news.Days * 86400L,
                ["end"] = NewsEnd(news),
                ["headline"] = news.Headline,
                ["text"] = news.Text,
                ["image"] = news.Image,
                ["daily"] = news.Daily,
                ["interval"] = news.Interval,
                ["startDelay"] = news.StartDelay,
                ["type"] = news.Type
            };
        }

        #endregion
    }
}
