// Part of the stand-in for the game's server: fruit trees and the decorations that drop items.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A tree's or decoration's timer. A tree grows from Started and has Cycles harvests left; a
    /// decoration can be worked from ReadyAt on and has been worked Cycles times since its refill.
    /// </summary>
    public class DecorationState
    {
        public long Started;
        public long ReadyAt;
        public int Cycles;
    }

    /// <summary>A fruit tree: its harvests and the dead tree it turns into after the last.</summary>
    public class TreeType
    {
        public int TypeID;
        public int Cycles;
        public int DeadTypeID;
    }

    /// <summary>
    /// A decoration that drops items: its experience, how many draws, the drops with their
    /// chance in percent, the seconds until it can be worked again; a refillable one can be
    /// worked MaxCycles times, then refilled for Refill money.
    /// </summary>
    public class DecorationType
    {
        public int TypeID;
        public int Points;
        [Newtonsoft.Json.JsonProperty("drop_amount")] public int DropAmount;
        public List<DropChance> Drops;
        public int Cooldown;
        public int MaxCycles;
        public int Refill;
    }

    public class DropChance
    {
        public int ItemID;
        public int Chance;
    }

    public partial class Player
    {
        /// <summary>By structure id; a tree or decoration not in here is ready, with all its harvests.</summary>
        public Dictionary<int, DecorationState> Decorations = new Dictionary<int, DecorationState>();
    }

    public partial class Server
    {
        private readonly Random dropRandom = new Random();

        private TreeType Tree(int type)
        {
            return config.Data["trees"].ToObject<List<TreeType>>().Find(obj => obj.TypeID == type);
        }

        private DecorationType Decoration(int type)
        {
            return config.Data["decorations"].ToObject<List<DecorationType>>().Find(obj => obj.TypeID == type);
        }

        /// <summary>The fruit a tree bears: the item whose own recipe grows on the tree's type.</summary>
        private ItemType Fruit(int treeType)
        {
            return config.Items.Find(obj => obj.Category == "fruit" && obj.Structure == treeType);
        }

        private DecorationState StateOf(Player player, Structure structure)
        {
            DecorationState state;
            if (!player.Decorations.TryGetValue(structure.UniqueID, out state))
            {
                TreeType tree = Tree(structure.Type);
                state = new DecorationState { Cycles = tree == null ? 0 : tree.Cycles };
                player.Decorations[structure.UniqueID] = state;
            }
            return state;
        }

        /// <summary>
        /// The farm overview's part of a tree ("bushes": seconds left, seconds grown, harvests
        /// left) or of a decoration that drops items ("decoration": seconds left and times worked,
        /// a refillable one with "maxCycles"). False for any other structure.
        /// </summary>
        private bool AddDecorationOverview(Player player, Structure structure, JObject entry)
        {
            if (Tree(structure.Type) != null)
            {
                DecorationState tree = StateOf(player, structure);
                entry["bushes"] = new JArray
                {
                    new JObject
                    {
                        ["time"] = Math.Max(0, tree.Started + Fruit(structure.Type).Duration - now()),
                        ["started"] = Math.Min(now() - tree.Started, Fruit(structure.Type).Duration),
                        ["cycles"] = tree.Cycles
                    }
                };
                return true;
            }
            DecorationType decoration = Decoration(structure.Type);
            if (decoration == null)
            {
                return false;
            }
            DecorationState state = StateOf(player, structure);
            entry["decoration"] = new JArray { new JObject { ["time"] = Math.Max(0, state.ReadyAt - now()), ["cycle"] = state.Cycles } };
            if (decoration.MaxCycles > 0)
            {
                entry["maxCycles"] = decoration.MaxCycles;
            }
            return true;
        }

        #region Trees

        /// <summary>
        /// Picks a ripe tree: its fruit goes into the silo (refused with the silo warning when it
        /// does not fit), it grows again, and after its last harvest it becomes its dead form.
        /// </summary>
        [Request("farm__harvestBush")]
        private JObject HarvestBush(Player player, JObject data)
        {
            Structure structure = player.Structure((int)data["buildingID"]);
            TreeType tree = structure == null ? null : Tree(structure.Type);
            if (tree == null)
            {
                return null;
            }
            DecorationState state = StateOf(player, structure);
            ItemType fruit = Fruit(structure.Type);
            if (state.Started + fruit.Duration > now())
            {
                return null;
            }

            JObject reply = new JObject { ["uniqueID"] = structure.UniqueID };
            if (Stored(player, true) + fruit.Amount > Capacity(player, true))
            {
                reply["warning"] = "silo";
                return WithPlayer(player, reply);
            }
            player.AddItem(fruit.ID, fruit.Amount);
            AddPoints(player, fruit.HarvestXp);
            state.Started = now();
            state.Cycles--;
            reply["itemChanges"] = new JArray { ItemChange(player, fruit.ID, fruit.Amount) };
            reply["cooldown"] = fruit.Duration;
            if (state.Cycles <= 0)
            {
                structure.Type = tree.DeadTypeID;
                player.Decorations.Remove(structure.UniqueID);
                reply["treeCycle"] = new JObject { ["newStructureID"] = tree.DeadTypeID };
            }
            return WithPlayer(player, reply);
        }

        [Request("farm__getInstantFinishCostForTree")]
        private JObject GetInstantFinishCostForTree(Player player, JObject data)
        {
            Structure structure = GrowingTree(player, data);
            return structure == null ? null : new JObject { ["uniqueID"] = structure.UniqueID, ["cost"] = TreeFinishCoins(player, structure) };
        }

        /// <summary>
        /// Makes a growing tree ripe for the diamonds of its time left; refused when they are too few.
        /// </summary>
        [Request("farm__instantFinishTree")]
        private JObject InstantFinishTree(Player player, JObject data)
        {
            Structure structure = GrowingTree(player, data);
            if (structure == null || TreeFinishCoins(player, structure) > player.Coins)
            {
                return null;
            }
            player.Coins -= TreeFinishCoins(player, structure);
            StateOf(player, structure).Started = now() - Fruit(structure.Type).Duration;
            return WithPlayer(player, new JObject { ["uniqueID"] = structure.UniqueID });
        }

        private Structure GrowingTree(Player player, JObject data)
        {
            Structure structure = player.Structure((int)data["buildingID"]);
            if (structure == null || Tree(structure.Type) == null)
            {
                return null;
            }
            return StateOf(player, structure).Started + Fruit(structure.Type).Duration > now() ? structure : null;
        }

        private int TreeFinishCoins(Player player, Structure structure)
        {
            return FinishCoins(StateOf(player, structure).Started + Fruit(structure.Type).Duration - now());
        }

        #endregion

        #region Decorations

        [Request("farm__workDecoration")]
        private JObject WorkDecoration(Player player, JObject data)
        {
            return Work(player, data, false);
        }

        [Request("farm__workRefillableDecoration")]
        private JObject WorkRefillableDecoration(Player player, JObject data)
        {
            return Work(player, data, true);
        }

        /// <summary>
        /// Works a ready decoration (a refillable one while it has cycles left): each draw gives
        /// one of its drops by their chances, or nothing; the experience is its points. Drops that
        /// do not fit into their storage refuse it with the storage's warning.
        /// </summary>
        private JObject Work(Player player, JObject data, bool refillable)
        {
            Structure structure = player.Structure((int)data["buildingID"]);
            DecorationType decoration = structure == null ? null : Decoration(structure.Type);
            if (decoration == null || (decoration.MaxCycles > 0) != refillable)
            {
                return null;
            }
            DecorationState state = StateOf(player, structure);
            if (state.ReadyAt > now() || (refillable && state.Cycles >= decoration.MaxCycles))
            {
                return null;
            }

            List<ItemAmount> drops = new List<ItemAmount>();
            for (int i = 0; i < decoration.DropAmount; i++)
            {
                int draw = dropRandom.Next(100);
                DropChance drop = decoration.Drops.FirstOrDefault(obj => (draw -= obj.Chance) < 0);
                if (drop != null)
                {
                    drops.Add(new ItemAmount { ItemID = drop.ItemID, Amount = 1 });
                }
            }
            JObject reply = new JObject { ["uniqueID"] = structure.UniqueID };
            foreach (bool silo in new[] { true, false })
            {
                if (Stored(player, silo) + drops.Count(obj => config.Item(obj.ItemID).IsSilo == silo) > Capacity(player, silo))
                {
                    reply["warning"] = silo ? "silo" : "shelter";
                    return WithPlayer(player, reply);
                }
            }

            JArray changes = new JArray();
            foreach (ItemAmount drop in drops)
            {
                player.AddItem(drop.ItemID, drop.Amount);
                changes.Add(ItemChange(player, drop.ItemID, drop.Amount));
            }
            AddPoints(player, decoration.Points);
            state.ReadyAt = now() + decoration.Cooldown;
            state.Cycles++;
            reply["itemChanges"] = changes;
            reply["ready"] = decoration.Cooldown;
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// Refills a used-up refillable decoration for its money: it can be worked again at once.
        /// </summary>
        [Request("farm__refillDecoration")]
        private JObject RefillDecoration(Player player, JObject data)
        {
            Structure structure = player.Structure((int)data["buildingID"]);
            DecorationType decoration = structure == null ? null : Decoration(structure.Type);
            if (decoration == null || decoration.MaxCycles == 0 || StateOf(player, structure).Cycles < decoration.MaxCycles || player.Money < decoration.Refill)
            {
                return null;
            }
            player.Money -= decoration.Refill;
            player.Decorations[structure.UniqueID] = new DecorationState { ReadyAt = now() };
            return WithPlayer(player, new JObject
            {
                ["uniqueID"] = structure.UniqueID,
                ["ready"] = 0,
                ["cycle"] = 0,
                ["cycleMax"] = decoration.MaxCycles
            });
        }

        #endregion
    }
}
