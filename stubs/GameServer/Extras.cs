// Part of the stand-in for the game's server: story quests.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        #region Quests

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
