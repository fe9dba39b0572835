// Part of the stand-in for the game's server: the skins bought and worn by animals, ponies and buildings.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A skin of the data file ("skinConfig") for an animal, a pony or a building type; Shop 0
    /// marks one the shop does not sell.
    /// </summary>
    public class SkinEntry
    {
        public int ID;
        public string ReferenceTable;
        public int ReferenceId;
        public int Money;
        public int Coins;
        public int Shop;
    }

    public partial class Player
    {
        /// <summary>The skins bought.</summary>
        public List<int> Skins = new List<int>();
        /// <summary>Per stable, the skin each of its animals wears (0: its own look).</summary>
        public Dictionary<int, List<int>> AnimalSkins = new Dictionary<int, List<int>>();
        public Dictionary<int, string> StructureSkins = new Dictionary<int, string>();
    }

    public partial class Server
    {
        #region Skins

        [Request("skin__getSkinModConfig")]
        private JObject GetSkinModConfig(Player player, JObject data)
        {
            return new JObject { ["skinConfig"] = config.Data["skinConfig"].DeepClone() };
        }

        [Request("skin__getAvailableSkinMods")]
        private JObject GetAvailableSkinMods(Player player, JObject data)
        {
            return new JObject { ["availableSkins"] = new JArray(player.Skins) };
        }

        /// <summary>
        /// Buys a skin the shop sells, for its money, or its diamonds when it costs no money.
        /// </summary>
        [Request("skin__buySkinMod")]
        private JObject BuySkinMod(Player player, JObject data)
        {
            SkinEntry skin = SkinEntries().Find(obj => obj.ID == (int)data["skinID"]);
            int money = skin == null ? 0 : skin.Money;
            int coins = skin == null || money > 0 ? 0 : skin.Coins;
            if (skin == null || skin.Shop != 1 || player.Skins.Contains(skin.ID) || !CanPay(player, money, coins))
            {
                return null;
            }
            player.Money -= money;
            player.Coins -= coins;
            player.Skins.Add(skin.ID);
            return WithPlayer(player, GetAvailableSkinMods(player, data));
        }

        /// <summary>
        /// The skin of each animal of a stable, "|" between them: each the animal's own look (0)
        /// or a bought skin for that animal.
        /// </summary>
        [Request("skin__updateAnimalSkinData")]
        private JObject UpdateAnimalSkinData(Player player, JObject data)
        {
            Structure stable = player.Structure((int)data["buildingID"]);
            List<int> skins = ((string)data["skinData"]).Split('|').Select(obj => int.TryParse(obj, out int id) ? id : -1).ToList();
            if (stable == null || stable.AnimalAmount == 0 || skins.Count != stable.AnimalAmount || !skins.All(obj => Wearable(player, obj, "animal", stable.AnimalID)))
            {
                return null;
            }
            player.AnimalSkins[stable.UniqueID] = skins;
            return new JObject { ["animalSkinData"] = AnimalSkinData(player, stable), ["uniqueId"] = stable.UniqueID };
        }

        /// <summary>
        /// A pony wears its own look (0) or a bought pony skin.
        /// </summary>
        [Request("skin__updatePonySkinData")]
        private JObject UpdatePonySkinData(Player player, JObject data)
        {
            Pony pony = Ponies(player).Find(obj => obj.ID == (int)data["ponyID"]);
            int skin = (int)data["skin"];
            if (pony == null || !Wearable(player, skin, "pony", 0))
            {
                return null;
            }
            pony.Skin = skin;
            return new JObject { ["pony"] = new JObject { ["uniqueId"] = pony.ID, ["skin"] = skin } };
        }

        /// <summary>
        /// A building's skins as the game sends them; kept for the building.
        /// </summary>
        [Request("skin__updateStructureSkinData")]
        private JObject UpdateStructureSkinData(Player player, JObject data)
        {
            Structure structure = player.Structure((int)data["buildingID"]);
            if (structure == null)
            {
                return null;
            }
            player.StructureSkins[structure.UniqueID] = (string)data["skinData"];
            return new JObject();
        }

        /// <summary>
        /// The look of each animal of a stable, "|" between them; an animal without a skin
        /// chosen wears its own (0).
        /// </summary>
        private string AnimalSkinData(Player player, Structure stable)
        {
            List<int> skins;
            player.AnimalSkins.TryGetValue(stable.UniqueID, out skins);
            return string.Join("|", Enumerable.Range(0, stable.AnimalAmount).Select(i => skins != null && i < skins.Count ? skins[i] : 0));
        }

        /// <summary>
        /// The own look (0), or a bought skin of the table for that reference (any pony).
        /// </summary>
        private bool Wearable(Player player, int skinID, string table, int referenceID)
        {
            return skinID == 0 || (player.Skins.Contains(skinID)
                && SkinEntries().Exists(obj => obj.ID == skinID && obj.ReferenceTable == table && (table == "pony" || obj.ReferenceId == referenceID)));
        }

        private List<SkinEntry> SkinEntries()
        {
            return config.Data["skinConfig"].ToObject<List<SkinEntry>>();
        }

        #endregion
    }
}
