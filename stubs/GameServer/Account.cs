// Part of the stand-in for the game's server: the account requests (status, options, login data,
// password, the web portal and support addresses).
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// The status the game polls: unread mails, open friend invites, friend hearts, the
        /// marketplaces with money or a delivered wish waiting, the player's servants (an absent
        /// key would clear them), the achievements newly reached and the player block.
        /// </summary>
        [Request("user__getUserStatusUpdate")]
        private JObject GetUserStatusUpdate(Player player, JObject data)
        {
            JObject reply = new JObject
            {
                ["mails"] = UnreadMails(player),
                ["invites"] = player.InvitesFrom.Count,
                ["friendpoints"] = player.Hearts,
                ["vassals"] = VassalList(player)
            };
            AddMarketStatus(player, reply);
            AddNewAchievements(player, reply);
            AddTavernStatus(player, reply);
            AddNightStatus(player, reply);
            AddNewspaper(player, reply);
            AddQuestStatus(player, reply);
            AddOfferStatus(player, reply);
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

        /// <summary>
        /// Whether an account has this name and password, before the game logs in with them.
        /// </summary>
        [Request("user__checkLoginData")]
        private JObject CheckLoginData(Player player, JObject data)
        {
            Player account = FindByName((string)data["username"]);
            return new JObject { ["result"] = account != null && account.Password == (string)data["password"] };
        }

        /// <summary>
        /// A new password; the player then logs in with the name and this password. An empty one
        /// is refused.
        /// </summary>
        [Request("user__changePassword")]
        private JObject ChangePassword(Player player, JObject data)
        {
            string password = (string)data["password"];
            bool result = !string.IsNullOrEmpty(password);
            if (result)
            {
                player.Password = password;
            }
            return new JObject { ["result"] = result, ["password"] = password };
        }

        /// <summary>
        /// The web portal's page where this player deletes the account.
        /// </summary>
        [Request("user__portalDeleteAccount")]
        private JObject PortalDeleteAccount(Player player, JObject data)
        {
            return new JObject { ["url"] = (string)config.Data["links"]["deleteAccount"] + "?user=" + player.ID };
        }

        /// <summary>
        /// The support page, with the player's id for the support team.
        /// </summary>
        [Request("user__getSupportlink")]
        private JObject GetSupportlink(Player player, JObject data)
        {
            return new JObject { ["supportLink"] = (string)config.Data["links"]["support"] + "?user=" + player.ID };
        }
    }
}
