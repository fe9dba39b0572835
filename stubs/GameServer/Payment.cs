// Part of the stand-in for the game's server: diamonds bought in the store and diamonds converted into money.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        #region Coin conversion

        /// <summary>
        /// A money package of the data file ("coinsPackages") for its diamonds; too few diamonds
        /// or an unknown package are refused.
        /// </summary>
        [Request("shop__buyMoneyPackage")]
        private JObject BuyMoneyPackage(Player player, JObject data)
        {
            JToken package = null;
            foreach (JToken entry in config.Data["coinsPackages"])
            {
                if ((int)entry["id"] == (int)data["packageID"])
                {
                    package = entry;
                }
            }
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
