// Part of the stand-in for the game's server: the helpers (servants) bought and put to work in buildings.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A helper of the player. It is idle (BuildingID 0) until put to work; its rent then runs
    /// until Ends (unix seconds), and it is gone.
    /// </summary>
    public class Vassal
    {
        public int ID;
        public int Type;
        public int BuildingID;
        public long Ends;
    }

    /// <summary>
    /// A helper type of the data file ("vassals"): its diamond price, rent time and what is left
    /// of a production's time where it works.
    /// </summary>
    public class VassalType
    {
        public int ID;
        public int Coins;
        public bool Active;
        [Newtonsoft.Json.JsonProperty("production_multi")] public double ProductionMulti;
        public int Renttime;
    }

    public partial class Player
    {
        public List<Vassal> Vassals = new List<Vassal>();
    }

    public partial class Server
    {
        /// <summary>The helper type that works in each kind of building, as the game pairs them.</summary>
        private static readonly Dictionary<string, int> vassalTypeOfKind = new Dictionary<string, int>
        {
            { "production", 1 }, { "stable", 2 }, { "field", 3 }, { "tavern", 4 }
        };

        #region Helpers

        /// <summary>
        /// Buys an idle helper of a type on offer for its diamonds; the game then offers to put
        /// it to work.
        /// </summary>
        [Request("servant__buyServant")]
        private JObject BuyServant(Player player, JObject data)
        {
            VassalType type = VassalTypes().Find(obj => obj.ID == (int)data["typeID"]);
            if (type == null || !type.Active || player.Coins < type.Coins)
            {
                return null;
            }
            player.Coins -= type.Coins;
            return WithPlayer(player, new JObject { ["newVassal"] = new JArray { VassalEntry(NewVassal(player, type.ID)) } });
        }

        /// <summary>A new idle helper of the type.</summary>
        private static Vassal NewVassal(Player player, int type)
        {
            Vassal vassal = new Vassal { ID = player.Vassals.Count == 0 ? 1 : player.Vassals[player.Vassals.Count - 1].ID + 1, Type = type };
            player.Vassals.Add(vassal);
            return vassal;
        }

        /// <summary>
        /// Puts an idle helper to work in a building of its kind that has none; its rent starts.
        /// </summary>
        [Request("servant__setServant")]
        private JObject SetServant(Player player, JObject data)
        {
            Vassal vassal = Vassals(player).Find(obj => obj.ID == (int)data["servantID"]);
            Structure structure = player.Structure((int)data["buildingID"]);
            int type;
            if (vassal == null || vassal.BuildingID != 0 || structure == null || !vassalTypeOfKind.TryGetValue(config.Building(structure.Type).Kind, out type)
                || type != vassal.Type || player.Vassals.Exists(obj => obj.BuildingID == structure.UniqueID))
            {
                return null;
            }
            vassal.BuildingID = structure.UniqueID;
            vassal.Ends = now() + VassalTypes().Find(obj => obj.ID == vassal.Type).Renttime;
            return new JObject { ["vassals"] = new JArray { VassalEntry(vassal) } };
        }

        /// <summary>
        /// The player's helpers whose rent is not over; those whose rent is over are gone.
        /// </summary>
        private List<Vassal> Vassals(Player player)
        {
            player.Vassals.RemoveAll(obj => obj.BuildingID != 0 && obj.Ends <= now());
            return player.Vassals;
        }

        /// <summary>
        /// The status reply's "vassals": every helper with the building it works in (0: idle) and
        /// the seconds of rent left (an idle one's whole rent).
        /// </summary>
        private JArray VassalList(Player player)
        {
            JArray list = new JArray();
            foreach (Vassal vassal in Vassals(player))
            {
                list.Add(VassalEntry(vassal));
            }
            return list;
        }

        private JObject VassalEntry(Vassal vassal)
        {
            long left = vassal.BuildingID == 0 ? VassalTypes().Find(obj => obj.ID == vassal.Type).Renttime : Math.Max(0, vassal.Ends - now());
            return new JObject { ["vassalID"] = vassal.ID, ["structure_id"] = vassal.BuildingID, ["end"] = left, ["type"] = vassal.Type };
        }

        /// <summary>
        /// A production's time in a building: shortened by the helper working there.
        /// </summary>
        private int WorkedDuration(Player player, int buildingID, int duration)
        {
            Vassal vassal = Vassals(player).Find(obj => obj.BuildingID == buildingID);
            return vassal == null ? duration : (int)Math.Round(duration * VassalTypes().Find(obj => obj.ID == vassal.Type).ProductionMulti);
        }

        private List<VassalType> VassalTypes()
        {
            return config.Data["vassals"].ToObject<List<VassalType>>();
        }

        #endregion
    }
}
