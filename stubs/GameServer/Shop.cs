// Part of the stand-in for the game's server: the shop.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// The shop entries of the data file, each with how many of it the farm has ("current",
        /// animals counted in their stables, ponies in the pony farm) and the level at which more may be built ("next",
        /// 0: the limit does not grow).
        /// </summary>
        [Request("shop__getShopInventory")]
        private JObject GetShopInventory(Player player, JObject data)
        {
            JArray entries = new JArray();
            foreach (JObject shopEntry in (JArray)config.Data["shop"])
            {
                JObject entry = (JObject)shopEntry.DeepClone();
                entry["current"] = ShopCount(player, config.Shop.Find(obj => obj.ShopID == (string)entry["shopID"]));
                entry["next"] = 0;
                entries.Add(entry);
            }
            return new JObject { ["data"] = entries };
        }
    }
}
