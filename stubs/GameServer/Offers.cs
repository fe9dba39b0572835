// Part of the stand-in for the game's server: special offers bought for diamonds, and the bonus a payment brings while a payment bonus runs.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// An offer of the data file ("specialOffers"), running for Seconds from the server's start
    /// for players of its level: its items, buildings and money for Price diamonds, once.
    /// </summary>
    public class SpecialOffer
    {
        public int ID;
        public string Name;
        [JsonProperty("is_special")] public int IsSpecial;
        public List<ItemAmount> Items = new List<ItemAmount>();
        public List<int> Structures = new List<int>();
        public int Money;
        public int Price;
        public int Level;
        public int Style;
        public string IconColor;
        public int Discount;
        public int Seconds;
    }

    /// <summary>
    /// The data file's "paymentBonus", running for Seconds from the server's start: a payment of
    /// at least Coins diamonds (without bonus) lets the player choose one of the buildings of
    /// Content ("60|31") as a gift, once.
    /// </summary>
    public class PaymentBonus
    {
        public int Coins;
        public int Seconds;
        public string Type;
        public string Content;
    }

    public partial class Player
    {
        public HashSet<int> BoughtOffers = new HashSet<int>();
        public bool PaymentBonusUsed;
        /// <summary>The buildings to choose from after a payment with bonus, until one is chosen.</summary>
        public List<int> PaymentBonusChoice;
    }

    public partial class Server
    {
        /// <summary>The server's start, from which the data file's offers run.</summary>
        private long? offersStart;

        #region Special offers

        [Request("shop__getSpecialOffers")]
        private JObject GetSpecialOffers(Player player, JObject data)
        {
            JObject reply = new JObject();
            AddSpecialOffers(player, reply);
            return reply;
        }

        /// <summary>
        /// The offers running for the player and not bought yet, with the seconds left, and the
        /// payment bonus while it runs and was not used.
        /// </summary>
        private void AddSpecialOffers(Player player, JObject reply)
        {
            JArray offers = new JArray();
            foreach (SpecialOffer offer in RunningOffers(player))
            {
                offers.Add(new JObject
                {
                    ["id"] = offer.ID,
                    ["name"] = offer.Name,
                    ["is_special"] = offer.IsSpecial,
                    ["items"] = ItemList(offer.Items),
                    ["structures"] = new JArray(offer.Structures.Select(type => new JObject { ["structureID"] = type, ["amount"] = 1 })),
                    ["money"] = offer.Money,
                    ["price"] = offer.Price,
                    ["level"] = offer.Level,
                    ["style"] = offer.Style,
                    ["iconcolor"] = offer.IconColor,
                    ["discount"] = offer.Discount,
                    ["remaining"] = OffersLeft(offer.Seconds),
                    ["timelimit"] = 0
                });
            }
            reply["specialOffer"] = offers;

            JArray bonuses = new JArray();
            PaymentBonus bonus = RunningPaymentBonus(player);
            if (bonus != null)
            {
                bonuses.Add(new JObject { ["coins"] = bonus.Coins, ["remaining"] = OffersLeft(bonus.Seconds), ["type"] = bonus.Type, ["content"] = bonus.Content });
            }
            reply["paymentbonus"] = bonuses;
        }

        private IEnumerable<SpecialOffer> RunningOffers(Player player)
        {
            return config.Data["specialOffers"].ToObject<List<SpecialOffer>>()
                .Where(offer => offer.Level <= player.Level && OffersLeft(offer.Seconds) > 0 && !player.BoughtOffers.Contains(offer.ID));
        }

        private long OffersLeft(int seconds)
        {
            offersStart = offersStart ?? now();
            return offersStart.Value + seconds - now();
        }

        /// <summary>
        /// Buys a running offer: its items and money as one gift, each building as a gift of its
        /// own. Too few diamonds, or an offer not running for the player, are refused.
        /// </summary>
        [Request("shop__buySpecialOffer")]
        private JObject BuySpecialOffer(Player player, JObject data)
        {
            SpecialOffer offer = RunningOffers(player).FirstOrDefault(obj => obj.ID == (int)data["offerID"]);
            if (offer == null || player.Coins < offer.Price)
            {
                return null;
            }

            player.Coins -= offer.Price;
            player.BoughtOffers.Add(offer.ID);
            if (offer.Items.Count > 0 || offer.Money > 0)
            {
                AddGift(player, new Gift { Items = offer.Items, Money = offer.Money });
            }
            foreach (int type in offer.Structures)
            {
                AddGift(player, new Gift { Structure = type });
            }
            return WithPlayer(player, new JObject { ["gifts"] = GiftList(player) });
        }

        #endregion

        #region Status

        /// <summary>
        /// The status keys of the offers, events and promotions: a payment bonus choice still
        /// open, the running calendar, the login bonus when due, the news and the app promoted,
        /// the events.
        /// </summary>
        private void AddOfferStatus(Player player, JObject reply)
        {
            AddPaymentBonus(player, 0, reply);
            AddCalendarStatus(reply);
            AddNewsStatus(reply);
            AddEventStatus(player, reply);
            if (LoginBonusDue(player))
            {
                reply["loginbonus"] = true;
            }
        }

        #endregion

        #region Payment bonus

        private PaymentBonus RunningPaymentBonus(Player player)
        {
            PaymentBonus bonus = config.Data["paymentBonus"].ToObject<PaymentBonus>();
            return player.PaymentBonusUsed || OffersLeft(bonus.Seconds) <= 0 ? null : bonus;
        }

        /// <summary>
        /// A paid package of at least the running bonus's diamonds brings the choice of its
        /// buildings ("bonusselect"), which stays in the status until one is chosen.
        /// </summary>
        private void AddPaymentBonus(Player player, int paidCoins, JObject reply)
        {
            PaymentBonus bonus = RunningPaymentBonus(player);
            if (bonus != null && paidCoins >= bonus.Coins)
            {
                player.PaymentBonusUsed = true;
                player.PaymentBonusChoice = bonus.Content.Split('|').Select(int.Parse).ToList();
            }
            if (player.PaymentBonusChoice != null)
            {
                reply["bonusselect"] = new JArray
                {
                    new JObject { ["id"] = 1, ["selectables"] = new JArray(player.PaymentBonusChoice.Select(type => type.ToString())) }
                };
            }
        }

        /// <summary>
        /// The building chosen after a payment with bonus goes onto the farm as a gift; a building
        /// that was not offered is refused.
        /// </summary>
        [Request("shop__selectPaymentBonus")]
        private JObject SelectPaymentBonus(Player player, JObject data)
        {
            int type = (int)data["buildingID"];
            if (player.PaymentBonusChoice == null || !player.PaymentBonusChoice.Contains(type))
            {
                return null;
            }
            player.PaymentBonusChoice = null;
            AddGift(player, new Gift { Structure = type });
            return new JObject { ["gifts"] = GiftList(player) };
        }

        #endregion
    }
}
