// Part of the stand-in for the game's server: the gift boxes waiting on the player's farm.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A gift box on the farm; what it holds goes to the player when it is opened. From is the
    /// giver's name the box shows, if any.
    /// </summary>
    public class Gift
    {
        public int ID;
        public string From;
        public int Money;
        public int Coins;
        public List<ItemAmount> Items = new List<ItemAmount>();
        /// <summary>A building type the box holds (0: none); opened, it waits to be placed.</summary>
        public int Structure;
        /// <summary>A helper type the box holds (0: none); opened, the helper waits idle.</summary>
        public int Vassal;
        /// <summary>A skin the box holds (0: none); opened, the player owns it.</summary>
        public int Skin;
    }

    /// <summary>
    /// A gift of the data file ("gifts"), waiting for the player To of the data file's players.
    /// </summary>
    public class DataGift : Gift
    {
        public int To;
    }

    public partial class Player
    {
        public List<Gift> Gifts = new List<Gift>();
    }

    public partial class Server
    {
        private int nextGiftID = 1;

        #region Gifts

        /// <summary>
        /// Puts a gift box on the player's farm: a reward, a bought offer. The game fetches the
        /// boxes with GetGifts.
        /// </summary>
        private void AddGift(Player player, Gift gift)
        {
            gift.ID = nextGiftID++;
            player.Gifts.Add(gift);
        }

        /// <summary>
        /// The data file's players get their gifts and video shards at the start; those away for
        /// days have their login bonus due.
        /// </summary>
        private void AddDataPlayerOffers()
        {
            foreach (Player player in players.Values)
            {
                int value;
                if (config.VideoAds.PlayerShards.TryGetValue(player.ID, out value))
                {
                    player.CoinShards = value;
                }
                if (LoginBonus().AbsentDays.TryGetValue(player.ID, out value))
                {
                    player.AbsentDays = value;
                    player.BonusDueDay = 0;
                }
            }
            foreach (DataGift gift in config.Data["gifts"].ToObject<List<DataGift>>())
            {
                foreach (Player player in players.Values)
                {
                    if (player.ID == gift.To)
                    {
                        AddGift(player, gift);
                    }
                }
            }
        }

        [Request("shop__getGifts")]
        private JObject GetGifts(Player player, JObject data)
        {
            return new JObject { ["gifts"] = GiftList(player) };
        }

        /// <summary>
        /// The boxes with their giver's name.
        /// </summary>
        private static JArray GiftList(Player player)
        {
            JArray list = new JArray();
            foreach (Gift gift in player.Gifts)
            {
                list.Add(new JObject { ["giftID"] = gift.ID, ["fromUser"] = gift.From });
            }
            return list;
        }

        /// <summary>
        /// Opens a box: its items go into storage, its money and diamonds to the player, its
        /// building onto the farm for the game to place, its helper and skin to the player, and
        /// the box is gone. A box that is not there (opened before) is refused.
        /// </summary>
        [Request("shop__openGift")]
        private JObject OpenGift(Player player, JObject data)
        {
            Gift gift = player.Gifts.Find(obj => obj.ID == (int)data["giftID"]);
            if (gift == null)
            {
                return null;
            }

            player.Gifts.Remove(gift);
            player.Money += gift.Money;
            player.Coins += gift.Coins;
            JObject reply = new JObject { ["giftId"] = gift.ID, ["itemChanges"] = GiveItems(player, gift.Items) };
            if (gift.Structure != 0)
            {
                BuildingType type = config.Building(gift.Structure);
                reply["response"] = "structureGift";
                reply["uniqueID"] = farms.NewStructure(player, type.Type).UniqueID;
                reply["typeID"] = type.Type;
                reply["sizeX"] = type.SizeX;
                reply["sizeY"] = type.SizeY;
                reply["name"] = type.Name;
                reply["isOutside"] = type.Outside;
            }
            if (gift.Vassal != 0)
            {
                reply["newVassal"] = new JArray { VassalEntry(NewVassal(player, gift.Vassal)) };
            }
            if (gift.Skin != 0 && !player.Skins.Contains(gift.Skin))
            {
                player.Skins.Add(gift.Skin);
                reply["availableSkins"] = new JArray(player.Skins);
            }
            return WithPlayer(player, reply);
        }

        #endregion
    }
}
