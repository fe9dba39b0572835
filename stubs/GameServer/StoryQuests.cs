// Part of the stand-in for the game's server: the story quests, counted from the player's farm.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>A goal of a story quest: of the structure, animal or item Id, have Need.</summary>
    public class StoryGoal
    {
        public int Id;
        public int Need;
    }

    public class StoryReward
    {
        public int Money;
        public int Coins;
        public int Points;
        public List<ItemAmount> Items;
    }

    /// <summary>
    /// A story quest of the data file, with up to two structures, an animal and three items to
    /// have, keyed as the game reads them ("structure_1", "animal", "item_1"...), and its reward.
    /// The quests open one after the other: the next once the one before is rewarded.
    /// </summary>
    public class StoryQuest
    {
        public int Id;
        public Dictionary<string, StoryGoal> Goals;
        public StoryReward Reward;
    }

    public partial class Config
    {
        public List<StoryQuest> StoryQuests => Data["storyQuests"].ToObject<List<StoryQuest>>();
    }

    public partial class Player
    {
        public HashSet<int> StoryRewarded = new HashSet<int>();
        /// <summary>The finished story quests the status has named.</summary>
        public HashSet<int> StoryAnnounced = new HashSet<int>();
    }

    public partial class Server
    {
        #region Story quests

        [Request("quest__getStoryQuestOverview")]
        private JObject GetStoryQuestOverview(Player player, JObject data)
        {
            JObject reply = new JObject();
            AddStoryQuests(player, reply);
            return reply;
        }

        /// <summary>
        /// A finished quest pays its reward once; the next quest opens ("newStorytask").
        /// </summary>
        [Request("quest__getStoryQuestReward")]
        private JObject GetStoryQuestReward(Player player, JObject data)
        {
            StoryQuest quest = OpenStoryQuests(player).Find(obj => obj.Id == (int)data["storyQuestID"]);
            if (quest == null || player.StoryRewarded.Contains(quest.Id) || !StoryFinished(player, quest))
            {
                return null;
            }

            JArray changes = GiveItems(player, quest.Reward.Items ?? new List<ItemAmount>());
            player.Money += quest.Reward.Money;
            player.Coins += quest.Reward.Coins;
            AddPoints(player, quest.Reward.Points);
            player.StoryRewarded.Add(quest.Id);

            JObject reply = new JObject { ["storyQuestID"] = quest.Id, ["itemChanges"] = changes };
            StoryQuest next = OpenStoryQuests(player).LastOrDefault();
            if (next != null && !player.StoryRewarded.Contains(next.Id))
            {
                reply["newStorytask"] = new JArray { new JObject { ["id"] = next.Id } };
            }
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The open quests with each goal's need and what the farm has of it, and their rewards.
        /// </summary>
        private void AddStoryQuests(Player player, JObject reply)
        {
            JArray quests = new JArray();
            JArray details = new JArray();
            foreach (StoryQuest quest in OpenStoryQuests(player))
            {
                JObject entry = new JObject
                {
                    ["id"] = quest.Id,
                    ["quest_id"] = quest.Id,
                    ["rewarded"] = player.StoryRewarded.Contains(quest.Id) ? 1 : 0,
                    ["finished"] = StoryFinished(player, quest) ? 1 : 0
                };
                foreach (KeyValuePair<string, StoryGoal> goal in quest.Goals)
                {
                    entry[goal.Key + "_id"] = goal.Value.Id;
                    entry[goal.Key + "_need"] = goal.Value.Need;
                    entry[goal.Key + "_have"] = StoryHave(player, goal.Key, goal.Value.Id);
                }
                quests.Add(entry);
                details.Add(new JObject
                {
                    ["id"] = quest.Id,
                    ["reward_money"] = quest.Reward.Money,
                    ["reward_coins"] = quest.Reward.Coins,
                    ["reward_points"] = quest.Reward.Points,
                    ["reward_items"] = ItemList(quest.Reward.Items ?? new List<ItemAmount>())
                });
            }
            reply["storytasks"] = quests;
            reply["taskDetails"] = details;
        }

        /// <summary>
        /// The status names a quest that has become finished once ("storyFinished").
        /// </summary>
        private void AddStoryStatus(Player player, JObject reply)
        {
            List<StoryQuest> finished = OpenStoryQuests(player)
                .Where(obj => !player.StoryRewarded.Contains(obj.Id) && !player.StoryAnnounced.Contains(obj.Id) && StoryFinished(player, obj))
                .ToList();
            if (finished.Count > 0)
            {
                finished.ForEach(obj => player.StoryAnnounced.Add(obj.Id));
                reply["storyFinished"] = 1;
            }
        }

        /// <summary>The rewarded quests and the first one not rewarded yet.</summary>
        private List<StoryQuest> OpenStoryQuests(Player player)
        {
            List<StoryQuest> all = config.StoryQuests;
            int open = all.FindIndex(obj => !player.StoryRewarded.Contains(obj.Id));
            return open < 0 ? all : all.Take(open + 1).ToList();
        }

        private bool StoryFinished(Player player, StoryQuest quest)
        {
            return quest.Goals.All(goal => StoryHave(player, goal.Key, goal.Value.Id) >= goal.Value.Need);
        }

        /// <summary>
        /// What the farm has toward a goal: its structures of the type, its animals of the kind, or
        /// the item in stock.
        /// </summary>
        private int StoryHave(Player player, string goal, int id)
        {
            if (goal.StartsWith("structure"))
            {
                return player.Structures.Count(obj => obj.Type == id);
            }
            if (goal == "animal")
            {
                return player.Structures.Where(obj => obj.AnimalID == id).Sum(obj => obj.AnimalAmount);
            }
            return player.ItemAmount(id);
        }

        #endregion
    }
}
