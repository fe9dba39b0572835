// Part of the stand-in for the game's server: the gift event on friends' farms (presents and the event building).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The data file's "giftEvent", running from the server's start for Seconds: on each friend's
    /// farm the first building of type Building carries a present, which the visitor may buy once
    /// from Presents (the prices with the event's discount PriceMulti taken off); it goes to the
    /// friend as a gift box and gives the visitor Hearts. The friends' buildings of
    /// EventBuilding.Type are the event's buildings: a click gives event points, then waits for
    /// its cooldown.
    /// </summary>
    public class GiftEvent
    {
        public int Seconds;
        public int Building;
        public double PriceMulti;
        public int Hearts;
        public List<FriendPresent> Presents = new List<FriendPresent>();
        public EventBuildingData EventBuilding;
    }

    /// <summary>A present as the game lists it; type is items or diamonds.</summary>
    public class FriendPresent
    {
        public int ID;
        public string Type;
        [Newtonsoft.Json.JsonProperty("type_id")] public int TypeID;
        public int Amount;
        [Newtonsoft.Json.JsonProperty("price_money")] public int PriceMoney;
        [Newtonsoft.Json.JsonProperty("price_coins")] public int PriceCoins;
    }

    public class EventBuildingData
    {
        public int EventID;
        public int Type;
        public int Cooldown;
        public int Points;
    }

    public partial class Player
    {
        /// <summary>The friends who got a present from the player in the gift event.</summary>
        public HashSet<int> PresentsGiven = new HashSet<int>();
        /// <summary>When each event building on a friend's farm may be clicked again.</summary>
        public Dictionary<int, long> EventBuildingsReady = new Dictionary<int, long>();
        public int EventPoints;
    }

    public partial class Server
    {
        private GiftEvent giftEvent;
        private long giftEventEnds;

        #region Gift event

        private void AddGiftEvent()
        {
            giftEvent = config.Data["giftEvent"].ToObject<GiftEvent>();
            giftEventEnds = now() + giftEvent.Seconds;
        }

        /// <summary>
        /// While the event runs, a friend's farm shows the present ("gift": still to give) and the
        /// event buildings' cooldowns ("decoEventTimer").
        /// </summary>
        private void AddFriendFarmEvents(Player player, Player host, Structure structure, JObject entry)
        {
            if (now() >= giftEventEnds || !player.Friends.Contains(host.ID))
            {
                return;
            }
            if (structure == host.Structures.Find(obj => obj.Type == giftEvent.Building))
            {
                entry["gift"] = !player.PresentsGiven.Contains(host.ID);
            }
            if (structure.Type == giftEvent.EventBuilding.Type)
            {
                entry["decoEventTimer"] = EventBuildingCooldown(player, structure.UniqueID);
            }
        }

        [Request("friend__getPossibleFriendPresents")]
        private JObject GetPossibleFriendPresents(Player player, JObject data)
        {
            return new JObject { ["possibleGifts"] = config.Data["giftEvent"]["presents"].DeepClone(), ["priceMulti"] = giftEvent.PriceMulti };
        }

        /// <summary>
        /// Buys a present for the friend whose farm has the building: it waits on the friend's
        /// farm as a gift box from the player, and the player gains hearts. Refused after the
        /// event, for a friend who has one from the player already, and when the money or
        /// diamonds are too few.
        /// </summary>
        [Request("friend__giveFriendPresent")]
        private JObject GiveFriendPresent(Player player, JObject data)
        {
            int buildingID = (int)data["buildingID"];
            Player host = players.Values.FirstOrDefault(obj => obj.Structure(buildingID) != null);
            FriendPresent present = giftEvent.Presents.Find(obj => obj.ID == (int)data["presentID"]);
            if (now() >= giftEventEnds || host == null || present == null || !player.Friends.Contains(host.ID) || player.PresentsGiven.Contains(host.ID)
                || player.Money < present.PriceMoney || player.Coins < present.PriceCoins)
            {
                return null;
            }

            player.Money -= present.PriceMoney;
            player.Coins -= present.PriceCoins;
            player.PresentsGiven.Add(host.ID);
            Gift gift = new Gift { From = player.Name };
            if (present.Type == "diamonds")
            {
                gift.Coins = present.Amount;
            }
            else
            {
                gift.Items.Add(new ItemAmount { ItemID = present.TypeID, Amount = present.Amount });
            }
            AddGift(host, gift);
            player.Hearts = Math.Min(friendsData.MaxHearts, player.Hearts + giftEvent.Hearts);
            return WithPlayer(player, new JObject { ["heartsGained"] = giftEvent.Hearts, ["uniqueID"] = buildingID });
        }

        /// <summary>
        /// The event building on a friend's farm: event points and a new cooldown. While the
        /// cooldown runs only the time left is answered.
        /// </summary>
        [Request("event__clickEventBuilding")]
        private JObject ClickEventBuilding(Player player, JObject data)
        {
            Player host = PlayerByID((int)data["friendID"]);
            int buildingID = (int)data["buildingID"];
            Structure structure = host == null ? null : host.Structure(buildingID);
            if (now() >= giftEventEnds || structure == null || structure.Type != giftEvent.EventBuilding.Type || !player.Friends.Contains(host.ID))
            {
                return null;
            }

            JObject reply = new JObject { ["uniqueID"] = buildingID };
            if (EventBuildingCooldown(player, buildingID) <= 0)
            {
                player.EventPoints += giftEvent.EventBuilding.Points;
                player.EventBuildingsReady[buildingID] = now() + giftEvent.EventBuilding.Cooldown;
                reply["eventID"] = giftEvent.EventBuilding.EventID;
                reply["newAmount"] = player.EventPoints;
            }
            reply["decoEventTimer"] = EventBuildingCooldown(player, buildingID);
            return reply;
        }

        private long EventBuildingCooldown(Player player, int buildingID)
        {
            long ready;
            return player.EventBuildingsReady.TryGetValue(buildingID, out ready) ? Math.Max(0, ready - now()) : 0;
        }

        #endregion
    }
}
