// Part of the stand-in for the game's server: the tasks of the characters who visit the farm.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A task of the data file: the character who brings it, its kind ("produce": bring Goal of
    /// the item Specific; "customer": serve Goal customers at the trading post) and its reward.
    /// </summary>
    public class TaskType
    {
        public int Npc;
        public string TextType;
        public int Specific;
        public int Goal;
        public int Points;
        public int Money;
        public int Coins;
        public int Item;
        public int Amount;
    }

    /// <summary>
    /// The tasks' rules: the wait before the next character comes, when the first characters of
    /// a new farm come, and the tasks in the order they are given.
    /// </summary>
    public class TasksConfig
    {
        public int Cooldown;
        public List<int> Starts;
        public List<TaskType> List;
    }

    /// <summary>A task given to the player; its character comes at StartsAt.</summary>
    public class PlayerTask
    {
        public int ID;
        public TaskType Type;
        public long StartsAt;
        /// <summary>Customers the player had served when the task came.</summary>
        public int ServedBefore;
    }

    public partial class Config
    {
        public TasksConfig Tasks => Data["tasks"].ToObject<TasksConfig>();
    }

    public partial class Player
    {
        /// <summary>The tasks on the farm; null until the first is given.</summary>
        public List<PlayerTask> GivenTasks;
        public int TasksGiven;
    }

    public partial class Server
    {
        #region Tasks

        /// <summary>
        /// A task whose goal is reached is done: a produce task's items leave, the reward is paid,
        /// and the next task's character comes after the cooldown. Refused before that.
        /// </summary>
        [Request("quest__finishTask")]
        private JObject FinishTask(Player player, JObject data)
        {
            PlayerTask task = PlayerTasks(player).Find(obj => obj.ID == (int)data["taskID"]);
            if (task == null || task.StartsAt > now() || TaskProgress(player, task) < task.Type.Goal)
            {
                return null;
            }

            JArray changes = new JArray();
            if (task.Type.TextType == "produce")
            {
                player.AddItem(task.Type.Specific, -task.Type.Goal);
                changes.Add(ItemChange(player, task.Type.Specific, -task.Type.Goal));
            }
            if (task.Type.Amount > 0)
            {
                player.AddItem(task.Type.Item, task.Type.Amount);
                changes.Add(ItemChange(player, task.Type.Item, task.Type.Amount));
            }
            player.Money += task.Type.Money;
            player.Coins += task.Type.Coins;
            AddPoints(player, task.Type.Points);
            player.Tasks++;
            NextTask(player, task);
            return WithPlayer(player, new JObject { ["tasks"] = TaskList(player), ["itemChanges"] = changes });
        }

        /// <summary>
        /// The character leaves without the task done; the next comes after the cooldown.
        /// </summary>
        [Request("quest__cancelTaskRequest")]
        private JObject CancelTask(Player player, JObject data)
        {
            PlayerTask task = PlayerTasks(player).Find(obj => obj.ID == (int)data["taskID"]);
            if (task == null || task.StartsAt > now())
            {
                return null;
            }
            NextTask(player, task);
            return new JObject { ["tasks"] = TaskList(player) };
        }

        /// <summary>
        /// Diamonds to call a character on his way at once: the fourth root of the minutes left.
        /// </summary>
        [Request("quest__getTaskTimerCost")]
        private JObject GetTaskTimerCost(Player player, JObject data)
        {
            PlayerTask task = PlayerTasks(player).Find(obj => obj.ID == (int)data["taskID"]);
            return task == null || task.StartsAt <= now() ? null : new JObject { ["cost"] = SkipCost(task.StartsAt - now()) };
        }

        [Request("quest__skipTaskTimer")]
        private JObject SkipTaskTimer(Player player, JObject data)
        {
            PlayerTask task = PlayerTasks(player).Find(obj => obj.ID == (int)data["taskID"]);
            if (task == null || task.StartsAt <= now() || player.Coins < SkipCost(task.StartsAt - now()))
            {
                return null;
            }
            player.Coins -= SkipCost(task.StartsAt - now());
            task.StartsAt = now();
            return WithPlayer(player, new JObject { ["tasks"] = TaskList(player) });
        }

        /// <summary>
        /// The player's tasks; a farm without any gets the first ones of the data file, their
        /// characters coming at the starting times.
        /// </summary>
        private List<PlayerTask> PlayerTasks(Player player)
        {
            if (player.GivenTasks == null)
            {
                player.GivenTasks = config.Tasks.Starts.Select(start => GiveTask(player, now() + start)).ToList();
            }
            return player.GivenTasks;
        }

        /// <summary>The next task of the data file in the place of one that is over.</summary>
        private void NextTask(Player player, PlayerTask task)
        {
            player.GivenTasks[player.GivenTasks.IndexOf(task)] = GiveTask(player, now() + config.Tasks.Cooldown);
        }

        private PlayerTask GiveTask(Player player, long startsAt)
        {
            List<TaskType> list = config.Tasks.List;
            player.TasksGiven++;
            return new PlayerTask
            {
                ID = player.TasksGiven,
                Type = list[(player.TasksGiven - 1) % list.Count],
                StartsAt = startsAt,
                ServedBefore = player.Quests
            };
        }

        /// <summary>
        /// How far a task is: the items of a produce task in stock, or the customers served since
        /// the task came.
        /// </summary>
        private int TaskProgress(Player player, PlayerTask task)
        {
            return task.Type.TextType == "produce" ? player.ItemAmount(task.Type.Specific) : player.Quests - task.ServedBefore;
        }

        /// <summary>
        /// Each task with its kind, goal and progress, its reward, its character and the seconds
        /// until he comes.
        /// </summary>
        private JArray TaskList(Player player)
        {
            JArray list = new JArray();
            foreach (PlayerTask task in PlayerTasks(player))
            {
                list.Add(new JObject
                {
                    ["task_id"] = task.ID,
                    ["textType"] = task.Type.TextType,
                    ["specific"] = task.Type.Specific,
                    ["current"] = Math.Min(TaskProgress(player, task), task.Type.Goal),
                    ["goal"] = task.Type.Goal,
                    ["points"] = task.Type.Points,
                    ["money"] = task.Type.Money,
                    ["coins"] = task.Type.Coins,
                    ["item"] = task.Type.Item,
                    ["amount"] = task.Type.Amount,
                    ["npc"] = task.Type.Npc,
                    ["start"] = Math.Max(0, task.StartsAt - now()),
                    ["isStdTask"] = 0
                });
            }
            return list;
        }

        /// <summary>
        /// What the status carries of the customers and quests: the campaigns, the tasks, a story
        /// quest newly finished and the pets.
        /// </summary>
        private void AddQuestStatus(Player player, JObject reply)
        {
            reply["periodicEvents"] = Campaigns(player);
            reply["tasks"] = TaskList(player);
            AddStoryStatus(player, reply);
            AddPets(player, reply);
        }

        #endregion
    }
}
