// Part of the stand-in for the game's server: the account requests (status, options).
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// The status the game polls: unread mails, open friend invites, the player's servants
        /// (an absent key would clear them) and the player block.
        /// </summary>
        [Request("user__getUserStatusUpdate")]
        private JObject GetUserStatusUpdate(Player player, JObject data)
        {
            JObject reply = new JObject
            {
                ["mails"] = 0,
                ["invites"] = 0,
                ["vassals"] = new JArray()
            };
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The settings last sent by the game. Before the first SetOptions there are none, and
        /// the game answers with its own.
        /// </summary>
        [Request("user__getOptions")]
        private JObject GetOptions(Player player, JObject data)
        {
            JObject reply = new JObject();
            if (player.Options != null)
            {
                reply["options"] = player.Options.DeepClone();
            }
            return reply;
        }

        [Request("user__setOptions")]
        private JObject SetOptions(Player player, JObject data)
        {
            player.Options = new JObject
            {
                ["change_field"] = (bool)data["change_field"],
                ["instant_finish_all"] = (bool)data["instant_finish_all"],
                ["show_activeStoryQuests"] = (bool)data["show_activeStoryQuests"],
                ["personalizedAds"] = (bool)data["personalizedAds"]
            };
            return new JObject { ["optionsSaved"] = true };
        }
    }
}
