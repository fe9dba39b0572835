// Part of the stand-in for the game's server: the wildlife quests (the deer to feed, the cat, dog
// and unicorn to keep) and the player's pets.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The deer quest: what each feeding takes, how many feedings, the wait from one to the next,
    /// how long a feeding window stays open, and the experience at the end.
    /// </summary>
    public class DeerQuestConfig
    {
        public List<ItemAmount> Items;
        public int Feedings;
        public int Interval;
        public int Window;
        public int Points;
    }

    /// <summary>A pet quest: its reward ("money" or experience), the diamonds to keep the animal and its looks.</summary>
    public class PetQuestConfig
    {
        public string RewardType;
        public int Reward;
        public int Price;
        public int Looks;
    }

    /// <summary>
    /// The wildlife quests come one after the other in Order ("deer", "cat", "dog", "unicorn"),
    /// each Wait seconds after the one before; a new farm's first comes after FirstStart.
    /// </summary>
    public class WildlifeConfig
    {
        public int FirstStart;
        public int Wait;
        public List<string> Order;
        public DeerQuestConfig Deer;
        public Dictionary<string, PetQuestConfig> Pets;
    }

    /// <summary>
    /// The player's wildlife quest: its animal comes at StartsAt; a running deer quest has
    /// feedings left, the next feeding window opening at NextFeeding and closing at FeedingFail.
    /// </summary>
    public class WildlifeQuest
    {
        public string Type;
        public long StartsAt;
        public bool Running;
        public int FeedingsLeft;
        public long NextFeeding;
        public long FeedingFail;
        public int Look;
    }

    /// <summary>A pet of the player; it is awake, earning, until AwakeUntil and then sleeps until woken.</summary>
    public class Pet
    {
        public int ID;
        public string Type;
        public string Name;
        public int Look;
        public long AwakeUntil;
    }

    public partial class DataPlayerEntry
    {
        /// <summary>The wildlife quest the player has from the start, its animal there at once.</summary>
        public string Wildlife;
    }

    public partial class Config
    {
        public WildlifeConfig Wildlife => Data["wildlife"].ToObject<WildlifeConfig>();
    }

    public partial class Player
    {
        public WildlifeQuest Wildlife;
        public List<Pet> Pets = new List<Pet>();
        public int PetsGiven;
    }

    public partial class Server
    {
        #region Wildlife quests

        [Request("wildlife__getWildlifeQuest")]
        private JObject GetWildlifeQuest(Player player, JObject data)
        {
            JObject reply = new JObject();
            AddWildlife(player, reply);
            return reply;
        }

        [Request("wildlife__startDeerWildlifeQuest")]
        private JObject StartDeerWildlifeQuest(Player player, JObject data)
        {
            WildlifeQuest quest = StartingQuest(player, "deer");
            if (quest == null)
            {
                return null;
            }
            quest.FeedingsLeft = config.Wildlife.Deer.Feedings;
            quest.NextFeeding = now();
            quest.FeedingFail = now() + config.Wildlife.Deer.Window;
            JObject reply = new JObject();
            AddWildlife(player, reply);
            return reply;
        }

        [Request("wildlife__startCatWildlifeQuest")]
        private JObject StartCatWildlifeQuest(Player player, JObject data)
        {
            return StartPetQuest(player, "cat");
        }

        [Request("wildlife__startDogWildlifeQuest")]
        private JObject StartDogWildlifeQuest(Player player, JObject data)
        {
            return StartPetQuest(player, "dog");
        }

        [Request("wildlife__startPigWildlifeQuest")]
        private JObject StartPigWildlifeQuest(Player player, JObject data)
        {
            return StartPetQuest(player, "unicorn");
        }

        /// <summary>
        /// A feeding while its window is open takes the deer's items; with premium, the items
        /// missing are paid in diamonds. Items missing without premium are named with their
        /// diamond worth. The next window opens after the interval.
        /// </summary>
        [Request("wildlife__feedDeer")]
        private JObject FeedDeer(Player player, JObject data)
        {
            WildlifeQuest quest = CurrentWildlife(player);
            DeerQuestConfig deer = config.Wildlife.Deer;
            if (quest.Type != "deer" || !quest.Running || quest.FeedingsLeft <= 0 || quest.NextFeeding > now() || quest.FeedingFail <= now())
            {
                return null;
            }

            List<ItemAmount> missing = Lacking(player, deer.Items);
            bool withPremium = (bool)data["withPremium"];
            if (missing.Count > 0 && !withPremium)
            {
                return WithPlayer(player, new JObject { ["missing"] = ItemList(missing), ["coinsCost"] = CoinsFor(missing) });
            }
            if (missing.Count > 0 && player.Coins < CoinsFor(missing))
            {
                return null;
            }

            player.Coins -= missing.Count > 0 ? CoinsFor(missing) : 0;
            JArray changes = new JArray();
            TakeItems(player, deer.Items, changes);
            quest.FeedingsLeft--;
            quest.NextFeeding = now() + deer.Interval;
            quest.FeedingFail = quest.NextFeeding + deer.Window;
            JObject reply = new JObject { ["itemChanges"] = changes };
            AddWildlife(player, reply);
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The deer leaves: the player gave it up, or a feeding window closed unfed.
        /// </summary>
        [Request("wildlife__abortDeerWildlifeQuest")]
        private JObject AbortDeerWildlifeQuest(Player player, JObject data)
        {
            WildlifeQuest quest = CurrentWildlife(player);
            if (quest.Type != "deer" || !quest.Running)
            {
                return null;
            }
            NextWildlife(player);
            JObject reply = new JObject();
            AddWildlife(player, reply);
            return reply;
        }

        /// <summary>
        /// The deer fed its last time stays as the player's pet, named, and the quest pays its
        /// experience.
        /// </summary>
        [Request("wildlife__finishDeerWildlifeQuest")]
        private JObject FinishDeerWildlifeQuest(Player player, JObject data)
        {
            WildlifeQuest quest = CurrentWildlife(player);
            string name = (string)data["petName"];
            if (quest.Type != "deer" || !quest.Running || quest.FeedingsLeft > 0 || string.IsNullOrEmpty(name))
            {
                return null;
            }
            AddPoints(player, config.Wildlife.Deer.Points);
            NewPet(player, "deer", name, 1);
            NextWildlife(player);
            JObject reply = new JObject();
            AddWildlife(player, reply);
            return WithPlayer(player, reply);
        }

        [Request("wildlife__finishCatWildlifeQuest")]
        private JObject FinishCatWildlifeQuest(Player player, JObject data)
        {
            return FinishPetQuest(player, data, "cat", "newKitty");
        }

        [Request("wildlife__finishDogWildlifeQuest")]
        private JObject FinishDogWildlifeQuest(Player player, JObject data)
        {
            return FinishPetQuest(player, data, "dog", "newDog");
        }

        [Request("wildlife__finishPigWildlifeQuest")]
        private JObject FinishPigWildlifeQuest(Player player, JObject data)
        {
            return FinishPetQuest(player, data, "unicorn", "unicorn");
        }

        /// <summary>
        /// The pet quest starts once its animal is there: the look of the animal is drawn.
        /// </summary>
        private JObject StartPetQuest(Player player, string type)
        {
            WildlifeQuest quest = StartingQuest(player, type);
            if (quest == null)
            {
                return null;
            }
            quest.Look = new Random(player.ID * 100 + player.PetsGiven).Next(1, config.Wildlife.Pets[type].Looks + 1);
            JObject reply = new JObject();
            AddWildlife(player, reply);
            return reply;
        }

        /// <summary>
        /// The animal of the quest is kept, for its price and with its name, or let go for the
        /// quest's reward. The next quest comes after the wait.
        /// </summary>
        private JObject FinishPetQuest(Player player, JObject data, string type, string petKey)
        {
            WildlifeQuest quest = CurrentWildlife(player);
            PetQuestConfig pet = config.Wildlife.Pets[type];
            bool keep = (bool)data["keep"];
            string name = (string)data["petName"];
            if (quest.Type != type || !quest.Running || keep && (player.Coins < pet.Price || string.IsNullOrEmpty(name)))
            {
                return null;
            }

            JObject reply = new JObject();
            if (keep)
            {
                player.Coins -= pet.Price;
                reply[petKey] = PetEntry(NewPet(player, type, name, quest.Look));
            }
            else if (pet.RewardType == "money")
            {
                player.Money += pet.Reward;
            }
            else
            {
                AddPoints(player, pet.Reward);
            }
            NextWildlife(player);
            AddWildlife(player, reply);
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The player's quest if its animal is there and it has not started, else null.
        /// </summary>
        private WildlifeQuest StartingQuest(Player player, string type)
        {
            WildlifeQuest quest = CurrentWildlife(player);
            if (quest.Type != type || quest.StartsAt > now() || quest.Running)
            {
                return null;
            }
            quest.Running = true;
            return quest;
        }

        /// <summary>
        /// The player's wildlife quest: a new farm's first of the order comes after the first
        /// start; a player of the data file may have one there from the start.
        /// </summary>
        private WildlifeQuest CurrentWildlife(Player player)
        {
            if (player.Wildlife == null)
            {
                string type = config.Players.Find(obj => obj.ID == player.ID)?.Wildlife;
                player.Wildlife = new WildlifeQuest
                {
                    Type = type ?? config.Wildlife.Order[0],
                    StartsAt = now() + (type == null ? config.Wildlife.FirstStart : 0)
                };
            }
            return player.Wildlife;
        }

        /// <summary>The quest after the current one in the order, after the wait.</summary>
        private void NextWildlife(Player player)
        {
            List<string> order = config.Wildlife.Order;
            string next = order[(order.IndexOf(player.Wildlife.Type) + 1) % order.Count];
            player.Wildlife = new WildlifeQuest { Type = next, StartsAt = now() + config.Wildlife.Wait };
        }

        /// <summary>
        /// "wildlife": the quest's animal, the seconds until it comes and whether it runs; a
        /// running quest adds its state, "wildlifeQuest": the deer's feeding cost, the seconds
        /// until the next feeding window opens and closes, the feedings left and the experience;
        /// a pet's reward, look and price.
        /// </summary>
        private void AddWildlife(Player player, JObject reply)
        {
            WildlifeQuest quest = CurrentWildlife(player);
            reply["wildlife"] = new JObject
            {
                ["type"] = quest.Type,
                ["start"] = Math.Max(0, quest.StartsAt - now()),
                ["running"] = quest.Running ? 1 : 0
            };
            if (!quest.Running)
            {
                return;
            }
            if (quest.Type == "deer")
            {
                DeerQuestConfig deer = config.Wildlife.Deer;
                reply["wildlifeQuest"] = new JObject
                {
                    ["items"] = ItemList(deer.Items),
                    ["next_feeding"] = quest.FeedingsLeft > 0 ? Math.Max(0, quest.NextFeeding - now()) : 0,
                    ["next_feeding_fail"] = quest.FeedingsLeft > 0 ? quest.FeedingFail - now() : 0,
                    ["feed_amounts"] = quest.FeedingsLeft,
                    ["points"] = deer.Points
                };
            }
            else
            {
                PetQuestConfig pet = config.Wildlife.Pets[quest.Type];
                reply["wildlifeQuest"] = new JObject
                {
                    ["rewardType"] = pet.RewardType,
                    ["reward"] = pet.Reward,
                    ["type"] = quest.Look,
                    ["price"] = pet.Price
                };
            }
        }

        #endregion

        #region Pets

        [Request("wildlife__wakeUpPetCat")]
        private JObject WakeUpPetCat(Player player, JObject data)
        {
            return WakeUpPet(player, data, "cat", "cat");
        }

        [Request("wildlife__wakeUpPetDog")]
        private JObject WakeUpPetDog(Player player, JObject data)
        {
            return WakeUpPet(player, data, "dog", "dog");
        }

        [Request("wildlife__wakeUpPetPig")]
        private JObject WakeUpPetPig(Player player, JObject data)
        {
            return WakeUpPet(player, data, "unicorn", "unicorn");
        }

        /// <summary>
        /// A cat or dog renamed for the rename price.
        /// </summary>
        [Request("wildlife__renamePet")]
        private JObject RenamePet(Player player, JObject data)
        {
            string type = (string)data["petType"];
            Pet pet = RenamedPet(player, type, (int)data["petID"], (string)data["newName"]);
            return pet == null ? null : WithPlayer(player, new JObject { ["petType"] = type, ["petID"] = pet.ID, ["newName"] = pet.Name });
        }

        [Request("wildlife__renamePetPig")]
        private JObject RenamePetPig(Player player, JObject data)
        {
            Pet pet = RenamedPet(player, "unicorn", (int)data["petID"], (string)data["newName"]);
            return pet == null ? null : WithPlayer(player, new JObject { ["unicorn"] = new JObject { ["id"] = pet.ID, ["name"] = pet.Name } });
        }

        /// <summary>
        /// A sleeping pet woken pays what it earned while awake (a cat's or dog's money of one
        /// interval, a unicorn's inventory of its item) and is awake for the next interval.
        /// </summary>
        private JObject WakeUpPet(Player player, JObject data, string type, string key)
        {
            Pet pet = player.Pets.Find(obj => obj.Type == type && obj.ID == (int)data["petID"]);
            if (pet == null || pet.AwakeUntil > now())
            {
                return null;
            }
            JObject pets = (JObject)config.Data["pets"];
            JObject reply = new JObject();
            if (type != "unicorn")
            {
                player.Money += (int)(double)pets[type + "MoneyAmount"];
            }
            else
            {
                JToken unicorn = pets["unicorns"][0];
                reply["itemChanges"] = GiveItems(player, new[] { new ItemAmount { ItemID = (int)unicorn["item"], Amount = (int)unicorn["inventory"] } });
            }
            pet.AwakeUntil = now() + PetInterval(type);
            reply[key] = PetEntry(pet);
            return reply;
        }

        private Pet RenamedPet(Player player, string type, int petID, string name)
        {
            Pet pet = player.Pets.Find(obj => obj.Type == type && obj.ID == petID);
            int cost = (int)config.Data["pets"]["renameAnimalCost"];
            if (pet == null || string.IsNullOrEmpty(name) || player.Coins < cost)
            {
                return null;
            }
            player.Coins -= cost;
            pet.Name = name;
            return pet;
        }

        private Pet NewPet(Player player, string type, string name, int look)
        {
            Pet pet = new Pet { ID = ++player.PetsGiven, Type = type, Name = name, Look = look, AwakeUntil = now() + PetInterval(type) };
            player.Pets.Add(pet);
            return pet;
        }

        /// <summary>
        /// How long a pet stays awake: a cat's or dog's money interval, a unicorn's item time; a
        /// deer never sleeps.
        /// </summary>
        private long PetInterval(string type)
        {
            JObject pets = (JObject)config.Data["pets"];
            return type == "deer" ? int.MaxValue : type == "unicorn" ? (int)pets["unicorns"][0]["itemtime"] : (int)pets[type + "MoneyInterval"];
        }

        /// <summary>A pet with its name, its look and the seconds until it falls asleep.</summary>
        private JObject PetEntry(Pet pet)
        {
            return new JObject { ["id"] = pet.ID, ["name"] = pet.Name, ["type"] = pet.Look, ["sleep"] = Math.Max(0, pet.AwakeUntil - now()) };
        }

        /// <summary>The player's pets by kind, as the status carries them.</summary>
        private void AddPets(Player player, JObject reply)
        {
            foreach (KeyValuePair<string, string> kind in new Dictionary<string, string> { { "cat", "cats" }, { "dog", "dogs" }, { "deer", "deers" }, { "unicorn", "unicornList" } })
            {
                reply[kind.Value] = new JArray(player.Pets.Where(obj => obj.Type == kind.Key).Select(PetEntry));
            }
        }

        #endregion
    }
}
