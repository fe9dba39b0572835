// Part of the stand-in for the game's server: events and story quests.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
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
