// Part of the stand-in for the game's server: the profile (stats, name, avatar, privacy), the
// achievements, the level-up's unlocks, the tutorial and the highscore.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// An achievement of the data file: reached once the player's count of its kind (level,
    /// fields, animals, extensions) comes to the threshold; its reward is paid when it is claimed.
    /// </summary>
    public class AchievementType
    {
        public int ID;
        public string Name;
        public int Level;
        public int Threshold;
        public int Money;
        public int Coins;
        public int Points;
    }

    public partial class DataPlayerEntry
    {
        public int Quests;
        public int Tasks;
        /// <summary>The tutorial step; 0 (done) unless the entry names one.</summary>
        public int Tutorial;
    }

    public partial class Player
    {
        /// <summary>Customers served and tasks done, counted in the highscore.</summary>
        public int Quests;
        public int Tasks;
        public bool FriendListBlocked;
        public bool MessagesBlocked;
        public HashSet<int> DeliveredAchievements = new HashSet<int>();
        /// <summary>The reached achievements the status has named since the login at AnnouncedAt.</summary>
        public HashSet<int> AnnouncedAchievements = new HashSet<int>();
        public long AnnouncedAt;
        /// <summary>The level the last player block told the game; null before the first.</summary>
        public int? LevelSeen;
    }

    public partial class Config
    {
        private List<AchievementType> achievements;

        public List<AchievementType> Achievements
        {
            get { return achievements ?? (achievements = Data["achievements"].ToObject<List<AchievementType>>()); }
        }
    }

    public partial class Server
    {
        #region Profile

        /// <summary>
        /// The counts of the stats tab, from the player's farm.
        /// </summary>
        [Request("user__getUserStats")]
        private JObject GetUserStats(Player player, JObject data)
        {
            return new JObject
            {
                ["structureAmount"] = player.Structures.Count(obj => config.Building(obj.Type).Kind != "obstacle" && config.Building(obj.Type).Kind != "ruin"),
                ["questAmount"] = player.Quests,
                ["taskAmount"] = player.Tasks,
                ["achievementAmount"] = config.Achievements.Count(obj => Reached(player, obj)),
                ["animalAmount"] = AchievementCount(player, "animals"),
                ["extensionAmount"] = player.OwnedExtensions.Count,
                ["decoAmount"] = player.Structures.Count(obj => config.Building(obj.Type).Kind == "decoration"),
                ["friendAmount"] = player.Friends.Count
            };
        }

        /// <summary>
        /// A new name: refused with a warning when another player has it, when it is shorter than
        /// three characters, holds other characters than letters, digits, "_", "-" and spaces, or
        /// is a number. The player block comes along, so the HUD shows the name.
        /// </summary>
        [Request("user__changeUserName")]
        private JObject ChangeUserName(Player player, JObject data)
        {
            string name = ((string)data["newName"] ?? string.Empty).Trim();
            string warning = null;
            if (players.Values.Any(obj => obj != player && obj.Name == name))
            {
                warning = "not unique";
            }
            else if (name.Length < 3)
            {
                warning = "too short";
            }
            else if (!name.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == ' '))
            {
                warning = "special chars";
            }
            else if (name.All(char.IsDigit))
            {
                warning = "number";
            }
            JObject reply = new JObject { ["username"] = name };
            if (warning != null)
            {
                reply["warning"] = warning;
            }
            else
            {
                player.Name = name;
            }
            return WithPlayer(player, reply);
        }

        [Request("user__changeUserAvatar")]
        private JObject ChangeUserAvatar(Player player, JObject data)
        {
            player.Avatar = (int)data["avatar"];
            return new JObject { ["avatar"] = player.Avatar };
        }

        [Request("user__blockFriendList")]
        private JObject BlockFriendList(Player player, JObject data)
        {
            player.FriendListBlocked = (bool)data["block"];
            return new JObject { ["fl_block"] = player.FriendListBlocked ? 1 : 0 };
        }

        [Request("user__blockMessages")]
        private JObject BlockMessages(Player player, JObject data)
        {
            player.MessagesBlocked = (bool)data["block"];
            return new JObject { ["msg_block"] = player.MessagesBlocked ? 1 : 0 };
        }

        #endregion

        #region Achievements

        /// <summary>
        /// Every achievement with the player's count, whether it is reached and whether its reward
        /// was claimed. The status then names only those reached after this list.
        /// </summary>
        [Request("user__getAchievements")]
        private JObject GetAchievements(Player player, JObject data)
        {
            AddNewAchievements(player, new JObject());
            JArray list = new JArray();
            foreach (AchievementType achievement in config.Achievements)
            {
                JObject entry = AchievementEntry(player, achievement);
                entry["amount"] = AchievementCount(player, achievement.Name);
                list.Add(entry);
            }
            return new JObject { ["achievements"] = list };
        }

        /// <summary>
        /// Claims a reached achievement once: its money, coins and experience are paid.
        /// </summary>
        [Request("user__earnAchievement")]
        private JObject EarnAchievement(Player player, JObject data)
        {
            AchievementType achievement = config.Achievements.Find(obj => obj.ID == (int)data["achievementID"]);
            if (achievement == null || !Reached(player, achievement) || player.DeliveredAchievements.Contains(achievement.ID))
            {
                return new JObject { ["warning"] = "not available" };
            }
            player.DeliveredAchievements.Add(achievement.ID);
            player.Money += achievement.Money;
            player.Coins += achievement.Coins;
            AddPoints(player, achievement.Points);
            JObject reply = new JObject
            {
                ["achievement"] = new JObject
                {
                    ["id"] = achievement.ID,
                    ["name"] = achievement.Name,
                    ["level"] = achievement.Level,
                    ["points"] = achievement.Points,
                    ["money"] = achievement.Money,
                    ["coins"] = achievement.Coins
                }
            };
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// For the status: the achievements reached and not claimed that neither it nor the list
        /// has named since the login. The game shows the badge whenever the key is there, so it is
        /// left out when there are none.
        /// </summary>
        private void AddNewAchievements(Player player, JObject reply)
        {
            if (player.AnnouncedAt != player.LoginTime)
            {
                player.AnnouncedAchievements.Clear();
                player.AnnouncedAt = player.LoginTime;
            }
            JArray list = new JArray();
            foreach (AchievementType achievement in config.Achievements)
            {
                if (Reached(player, achievement) && !player.DeliveredAchievements.Contains(achievement.ID) && player.AnnouncedAchievements.Add(achievement.ID))
                {
                    list.Add(AchievementEntry(player, achievement));
                }
            }
            if (list.Count > 0)
            {
                reply["achievements"] = list;
            }
        }

        private JObject AchievementEntry(Player player, AchievementType achievement)
        {
            return new JObject
            {
                ["id"] = achievement.ID,
                ["name"] = achievement.Name,
                ["type"] = achievement.Name,
                ["level"] = achievement.Level,
                ["threshold"] = achievement.Threshold,
                ["money"] = achievement.Money,
                ["coins"] = achievement.Coins,
                ["points"] = achievement.Points,
                ["earned"] = Reached(player, achievement),
                ["delivered"] = player.DeliveredAchievements.Contains(achievement.ID) ? 1 : 0,
                ["googleHash"] = string.Empty,
                ["steam"] = string.Empty
            };
        }

        private bool Reached(Player player, AchievementType achievement)
        {
            return AchievementCount(player, achievement.Name) >= achievement.Threshold;
        }

        private int AchievementCount(Player player, string kind)
        {
            switch (kind)
            {
                case "level":
                    return player.Level;
                case "fields":
                    return player.Structures.Count(obj => config.Building(obj.Type).Kind == "field");
                case "animals":
                    return player.Structures.Sum(obj => obj.AnimalAmount);
                default:
                    return player.OwnedExtensions.Count;
            }
        }

        #endregion

        #region Level-up

        /// <summary>
        /// For the player block: when the level has risen since the last one, what the new levels
        /// unlock (items; the shop's buildings, and its animals in category 5) and the level's item
        /// rewards (none in the data file).
        /// </summary>
        private void AddLevelUp(Player player, JObject reply)
        {
            int seen = player.LevelSeen ?? player.Level;
            player.LevelSeen = player.Level;
            if (player.Level <= seen)
            {
                return;
            }
            JArray items = new JArray();
            foreach (ItemType item in config.Items.Where(obj => obj.MinLevel > seen && obj.MinLevel <= player.Level))
            {
                items.Add(new JObject { ["id"] = item.ID, ["name"] = item.Name });
            }
            JArray buildings = new JArray();
            JArray animals = new JArray();
            foreach (JToken entry in config.Data["shop"].Where(obj => (int)obj["level"] > seen && (int)obj["level"] <= player.Level))
            {
                ((int)entry["category"] == 5 ? animals : buildings).Add(new JObject { ["id"] = entry["typeID"], ["name"] = entry["name"] });
            }
            reply["unlocks"] = new JObject { ["items"] = items, ["buildings"] = buildings, ["animals"] = animals };
            reply["levelUpItems"] = new JArray();
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// The step the game has shown is done: the player keeps the next one, or 0 after the last
        /// of the data file's steps. Another step than the kept one changes nothing.
        /// </summary>
        [Request("user__finishTutorialStep")]
        private JObject FinishTutorialStep(Player player, JObject data)
        {
            if ((int)data["step"] == player.Tutorial && player.Tutorial > 0)
            {
                player.Tutorial = player.Tutorial < (int)config.Data["tutorialSteps"] ? player.Tutorial + 1 : 0;
            }
            return new JObject { ["tutorial"] = player.Tutorial };
        }

        #endregion

        #region Highscore

        /// <summary>
        /// All players ranked by experience ("score"), customers ("quests") or tasks, a page of
        /// them: the asked one, or the one with the named player (none when no one has the name).
        /// </summary>
        [Request("friend__getHighscore")]
        private JObject GetHighscore(Player player, JObject data)
        {
            string sorting = (string)data["sorting"];
            int perPage = (int)config.Data["highscorePageSize"];
            List<Player> ranking = players.Values
                .OrderByDescending(obj => sorting == "quests" ? obj.Quests : sorting == "tasks" ? obj.Tasks : obj.Points)
                .ThenBy(obj => obj.ID)
                .ToList();
            int page = (int?)data["page"] ?? 0;
            if (data["playerName"] != null)
            {
                int index = ranking.FindIndex(obj => obj.Name == (string)data["playerName"]);
                page = index < 0 ? -1 : index / perPage;
            }

            JArray list = new JArray();
            for (int i = page * perPage; i >= 0 && i < ranking.Count && i < (page + 1) * perPage; i++)
            {
                Player entry = ranking[i];
                list.Add(new JObject
                {
                    ["name"] = entry.Name,
                    ["rank"] = i + 1,
                    ["level"] = entry.Level,
                    ["points"] = entry.Points,
                    ["quests"] = entry.Quests,
                    ["tasks"] = entry.Tasks,
                    ["blocked"] = entry.FriendListBlocked ? 1 : 0
                });
            }
            return new JObject
            {
                ["ranking"] = list,
                ["pages"] = (ranking.Count + perPage - 1) / perPage,
                ["curPage"] = System.Math.Max(page, 0)
            };
        }

        #endregion
    }
}
