// Part of the stand-in for the game's server: diamonds bought in the store and diamonds converted into money.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Player
    {
        /// <summary>The store receipts credited so far; the first makes the player a paying one.</summary>
        public HashSet<string> Receipts = new HashSet<string>();
    }

    public partial class Server
    {
        #region Payment

        /// <summary>
        /// A package of the data file ("paymentConfig") the store was paid for: its diamonds with
        /// the bonus go to the player. A purchase without a receipt, or with one credited before,
        /// is refused.
        /// </summary>
        [Request("shop__handlePayment")]
        private JObject HandlePayment(Player player, JObject data)
        {
            JToken package = Find(config.Data["paymentConfig"], "package_name", (string)data["packageID"]);
            string receipt = (string)data["receipt"];
            if (package == null || string.IsNullOrEmpty(receipt) || !player.Receipts.Add(receipt))
            {
                return null;
            }

            player.Coins += (int)package["bonus"];
            JObject reply = new JObject { ["is_payment"] = 1 };
            AddPaymentBonus(player, (int)package["base"], reply);
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The entry of a data file table whose key has the value.
        /// </summary>
        private static JToken Find(JToken table, string key, object value)
        {
            foreach (JToken entry in table)
            {
                if (entry[key].ToString() == value.ToString())
                {
                    return entry;
                }
            }
            return null;
        }

        #endregion

        #region Coin conversion

        /// <summary>
        /// A money package of the data file ("coinsPackages") for its diamonds; too few diamonds
        /// or an unknown package are refused.
        /// </summary>
        [Request("shop__buyMoneyPackage")]
        private JObject BuyMoneyPackage(Player player, JObject data)
        {
            JToken package = Find(config.Data["coinsPackages"], "id", (int)data["packageID"]);
            if (package == null || player.Coins < (int)package["coins"])
            {
                return null;
            }

            player.Coins -= (int)package["coins"];
            player.Money += (int)package["money"];
            return WithPlayer(player, new JObject());
        }

        #endregion
    }
}
