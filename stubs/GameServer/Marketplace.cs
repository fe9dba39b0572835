// Part of the stand-in for the game's server: the marketplaces, their offers and wishes, and the friends buying and delivering.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The data file's "marketplace": a new marketplace's sale and wish slots and their size; the
    /// diamonds each further slot costs; the slot upgrades in order; after how many seconds the
    /// player Buyer of the data file buys an offer put in, or delivers a wish; and the
    /// marketplaces of the data file's players, with their sign, offers and wishes (an entry with
    /// After is bought or delivered that many seconds after the server's start).
    /// </summary>
    public class MarketplaceData
    {
        public int Slots;
        public int WishSlots;
        public int Size;
        public List<int> SlotPrices = new List<int>();
        public List<int> WishSlotPrices = new List<int>();
        public List<SlotUpgrade> Upgrades = new List<SlotUpgrade>();
        public int SellAfter;
        public int DeliverAfter;
        public string Buyer;
        public List<DataMarket> Markets = new List<DataMarket>();
    }

    public class SlotUpgrade
    {
        public int Size;
        public int Money;
        public int Coins;
        public List<ItemAmount> Items = new List<ItemAmount>();
    }

    public class DataMarket
    {
        public string Player;
        public string Message;
        public List<DataMarketEntry> Offers = new List<DataMarketEntry>();
        public List<DataMarketEntry> Wishes = new List<DataMarketEntry>();
    }

    public class DataMarketEntry
    {
        public int ItemID;
        public int Amount;
        public int Price;
        public int? After;
    }

    /// <summary>
    /// A marketplace building: its sign, sale and wish slots, and the money of sold offers waiting
    /// for its owner.
    /// </summary>
    public class Market
    {
        public int BuildingID;
        public Player Owner;
        public string Message = string.Empty;
        public List<MarketSlot> Slots = new List<MarketSlot>();
        public List<MarketSlot> WishSlots = new List<MarketSlot>();
        public int Money;
    }

    /// <summary>
    /// A slot, empty while ItemID is 0. A wish is Delivered once someone has brought its items.
    /// The Buyer buys the offer, or delivers the wish, at DueAt.
    /// </summary>
    public class MarketSlot
    {
        public int ID;
        public int Upgrades;
        public int Size;
        public int ItemID;
        public int Amount;
        public int Price;
        public bool Delivered;
        public long? DueAt;

        public void Clear()
        {
            ItemID = 0;
            Amount = 0;
            Price = 0;
            Delivered = false;
            DueAt = null;
        }
    }

    public partial class Server
    {
        private MarketplaceData marketplaceData;
        private readonly Dictionary<int, Market> markets = new Dictionary<int, Market>();

        #region Marketplace

        private void AddDataMarkets()
        {
            marketplaceData = config.Data["marketplace"].ToObject<MarketplaceData>();
            foreach (DataMarket data in marketplaceData.Markets)
            {
                Player owner = FindByName(data.Player);
                Market market = MarketOf(owner, owner.Structures.Find(obj => config.Building(obj.Type).Kind == "marketplace").UniqueID);
                market.Message = data.Message;
                Fill(market.Slots, data.Offers);
                Fill(market.WishSlots, data.Wishes);
            }
        }

        private void Fill(List<MarketSlot> slots, List<DataMarketEntry> entries)
        {
            for (int i = 0; i < entries.Count && i < slots.Count; i++)
            {
                slots[i].ItemID = entries[i].ItemID;
                slots[i].Amount = entries[i].Amount;
                slots[i].Price = entries[i].Price;
                slots[i].DueAt = now() + entries[i].After;
            }
        }

        /// <summary>
        /// The owner's marketplace building's market, made with the starting slots the first time.
        /// Null when the building is no marketplace of the owner.
        /// </summary>
        private Market MarketOf(Player owner, int buildingID)
        {
            Structure structure = owner.Structure(buildingID);
            if (structure == null || config.Building(structure.Type).Kind != "marketplace")
            {
                return null;
            }
            Market market;
            if (!markets.TryGetValue(buildingID, out market))
            {
                market = new Market { BuildingID = buildingID, Owner = owner };
                for (int i = 0; i < marketplaceData.Slots + marketplaceData.WishSlots; i++)
                {
                    (i < marketplaceData.Slots ? market.Slots : market.WishSlots).Add(new MarketSlot { ID = i + 1, Size = marketplaceData.Size });
                }
                markets[buildingID] = market;
            }
            Settle(market);
            return market;
        }

        /// <summary>
        /// What the Buyer did by now: an offer due is bought (its money waits for the owner), a
        /// wish due is delivered (the Buyer gets its price).
        /// </summary>
        private void Settle(Market market)
        {
            Player buyer = FindByName(marketplaceData.Buyer);
            foreach (MarketSlot slot in market.Slots.Where(obj => obj.ItemID > 0 && obj.DueAt <= now()))
            {
                market.Money += slot.Price;
                buyer.Money -= slot.Price;
                buyer.AddItem(slot.ItemID, slot.Amount);
                slot.Clear();
            }
            foreach (MarketSlot slot in market.WishSlots.Where(obj => obj.ItemID > 0 && !obj.Delivered && obj.DueAt <= now()))
            {
                buyer.Money += slot.Price;
                slot.Delivered = true;
                slot.DueAt = null;
            }
        }

        /// <summary>
        /// The status' marketplace part: the player's marketplaces with money waiting, and those
        /// with a delivered wish.
        /// </summary>
        private void AddMarketStatus(Player player, JObject reply)
        {
            List<Market> own = player.Structures.Select(obj => MarketOf(player, obj.UniqueID)).Where(obj => obj != null).ToList();
            reply["markets"] = new JArray(own.Where(obj => obj.Money > 0).Select(obj => new JObject { ["uniqueID"] = obj.BuildingID }));
            reply["marketItems"] = new JArray(own.Where(obj => obj.WishSlots.Exists(slot => slot.Delivered)).Select(obj => new JObject { ["uniqueID"] = obj.BuildingID }));
        }

        /// <summary>
        /// A marketplace's slots (a wish slot marked), each with its size, the upgrade it may get
        /// and what it holds; the prices of one more slot of each kind.
        /// </summary>
        private JObject MarketReply(Market market, JObject reply)
        {
            JArray inventory = new JArray();
            foreach (MarketSlot slot in market.Slots.Concat(market.WishSlots))
            {
                JObject entry = new JObject { ["slot_id"] = slot.ID, ["isWish"] = market.WishSlots.Contains(slot) ? 1 : 0, ["size"] = slot.Size };
                if (slot.Upgrades < marketplaceData.Upgrades.Count)
                {
                    SlotUpgrade upgrade = marketplaceData.Upgrades[slot.Upgrades];
                    entry["upgrade"] = new JObject { ["newSize"] = upgrade.Size, ["money"] = upgrade.Money, ["coins"] = upgrade.Coins, ["items"] = ItemList(upgrade.Items) };
                }
                if (slot.ItemID > 0)
                {
                    entry["inventory"] = new JObject { ["itemID"] = slot.ItemID, ["amount"] = slot.Amount, ["price"] = slot.Price, ["isDelivered"] = slot.Delivered ? 1 : 0 };
                }
                inventory.Add(entry);
            }
            reply["uniqueID"] = market.BuildingID;
            reply["marketInventory"] = inventory;
            int? slotPrice = NextSlotPrice(market, false);
            int? wishSlotPrice = NextSlotPrice(market, true);
            if (slotPrice.HasValue)
            {
                reply["nextSlotPrice"] = slotPrice.Value;
            }
            if (wishSlotPrice.HasValue)
            {
                reply["nextWishSlotPrice"] = wishSlotPrice.Value;
            }
            return reply;
        }

        /// <summary>
        /// The diamonds for one more slot of the kind; none when every slot the data file prices is bought.
        /// </summary>
        private int? NextSlotPrice(Market market, bool wish)
        {
            List<int> prices = wish ? marketplaceData.WishSlotPrices : marketplaceData.SlotPrices;
            int bought = wish ? market.WishSlots.Count - marketplaceData.WishSlots : market.Slots.Count - marketplaceData.Slots;
            return bought < prices.Count ? prices[bought] : (int?)null;
        }

        /// <summary>
        /// The player's marketplace, and the money waiting in it.
        /// </summary>
        [Request("market__getMarketplaceOverview")]
        private JObject GetMarketplaceOverview(Player player, JObject data)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            return market == null ? null : MarketReply(market, new JObject { ["message"] = market.Message, ["marketMoney"] = market.Money });
        }

        [Request("market__setMarketplaceMessage")]
        private JObject SetMarketplaceMessage(Player player, JObject data)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            if (market == null)
            {
                return null;
            }
            market.Message = (string)data["message"];
            return new JObject { ["uniqueID"] = market.BuildingID, ["message"] = market.Message };
        }

        /// <summary>
        /// Offers items in an empty sale slot: they leave the storage and the insertion fee (a
        /// share of the price, rounded up) is paid. Refused, the slots stay as they are: a slot
        /// not empty, more than the slot holds or the storage has, or too little money.
        /// </summary>
        [Request("market__insertMarketplaceItem")]
        private JObject InsertMarketplaceItem(Player player, JObject data)
        {
            return Insert(player, data, false);
        }

        /// <summary>
        /// Wishes for items in an empty wish slot: the price and the fee are paid at once.
        /// </summary>
        [Request("market__insertMarketplaceWishItem")]
        private JObject InsertMarketplaceWishItem(Player player, JObject data)
        {
            return Insert(player, data, true);
        }

        private JObject Insert(Player player, JObject data, bool wish)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            MarketSlot slot = market == null ? null : (wish ? market.WishSlots : market.Slots).Find(obj => obj.ID == (int)data["slotID"]);
            if (slot == null)
            {
                return null;
            }
            int itemID = (int)data["itemID"];
            int amount = (int)data["amount"];
            int price = (int)data["price"];
            int fee = (int)Math.Ceiling(price * (double)config.Data["marketFee"]);
            int cost = wish ? fee + price : fee;
            JObject reply = new JObject();
            if (slot.ItemID == 0 && config.Item(itemID) != null && amount > 0 && amount <= slot.Size && price > 0
                && (wish || player.ItemAmount(itemID) >= amount) && player.Money >= cost)
            {
                player.Money -= cost;
                slot.ItemID = itemID;
                slot.Amount = amount;
                slot.Price = price;
                slot.DueAt = now() + (wish ? marketplaceData.DeliverAfter : marketplaceData.SellAfter);
                if (!wish)
                {
                    player.AddItem(itemID, -amount);
                    reply["itemChanges"] = new JArray { ItemChange(player, itemID, -amount) };
                }
            }
            return WithPlayer(player, MarketReply(market, reply));
        }

        /// <summary>
        /// Takes an offer back into the storage (the fee is not returned). An offer sold meanwhile
        /// answers the warning the game knows, without the slots.
        /// </summary>
        [Request("market__removeMarketplaceItem")]
        private JObject RemoveMarketplaceItem(Player player, JObject data)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            MarketSlot slot = market == null ? null : market.Slots.Find(obj => obj.ID == (int)data["slotID"]);
            if (slot == null)
            {
                return null;
            }
            if (slot.ItemID == 0)
            {
                return WithPlayer(player, new JObject { ["warning"] = "somebody bought it before you" });
            }
            player.AddItem(slot.ItemID, slot.Amount);
            JObject reply = new JObject { ["itemChanges"] = new JArray { ItemChange(player, slot.ItemID, slot.Amount) } };
            slot.Clear();
            return WithPlayer(player, MarketReply(market, reply));
        }

        /// <summary>
        /// Takes a wish back: its price returns, the fee does not. A wish delivered meanwhile
        /// answers the warning the game knows.
        /// </summary>
        [Request("market__removeMarketplaceWishItem")]
        private JObject RemoveMarketplaceWishItem(Player player, JObject data)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            MarketSlot slot = market == null ? null : market.WishSlots.Find(obj => obj.ID == (int)data["slotID"]);
            if (slot == null)
            {
                return null;
            }
            if (slot.ItemID == 0 || slot.Delivered)
            {
                return WithPlayer(player, new JObject { ["warning"] = "somebody bought it before you" });
            }
            player.Money += slot.Price;
            slot.Clear();
            return WithPlayer(player, MarketReply(market, new JObject()));
        }

        /// <summary>
        /// The items of a delivered wish go into the storage and the slot is free again.
        /// </summary>
        [Request("market__receiveMarketplaceWishItem")]
        private JObject ReceiveMarketplaceWishItem(Player player, JObject data)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            MarketSlot slot = market == null ? null : market.WishSlots.Find(obj => obj.ID == (int)data["slotID"] && obj.Delivered);
            if (slot == null)
            {
                return null;
            }
            player.AddItem(slot.ItemID, slot.Amount);
            JObject reply = new JObject { ["itemChanges"] = new JArray { ItemChange(player, slot.ItemID, slot.Amount) } };
            slot.Clear();
            return WithPlayer(player, reply);
        }

        /// <summary>
        /// The money of the sold offers goes to the player.
        /// </summary>
        [Request("market__receiveMarketplaceMoney")]
        private JObject ReceiveMarketplaceMoney(Player player, JObject data)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            if (market == null)
            {
                return null;
            }
            player.Money += market.Money;
            market.Money = 0;
            return WithPlayer(player, new JObject { ["uniqueID"] = market.BuildingID });
        }

        [Request("market__buyMarketplaceSlot")]
        private JObject BuyMarketplaceSlot(Player player, JObject data)
        {
            return BuySlot(player, data, false);
        }

        [Request("market__buyMarketplaceWishSlot")]
        private JObject BuyMarketplaceWishSlot(Player player, JObject data)
        {
            return BuySlot(player, data, true);
        }

        /// <summary>
        /// One more slot of the kind for diamonds; refused when they are too few or no further
        /// slot is for sale.
        /// </summary>
        private JObject BuySlot(Player player, JObject data, bool wish)
        {
            Market market = MarketOf(player, (int)data["buildingID"]);
            int? price = market == null ? null : NextSlotPrice(market, wish);
            if (!price.HasValue || player.Coins < price.Value)
            {
                return null;
            }
            player.Coins -= price.Value;
            (wish ? market.WishSlots : market.Slots).Add(new MarketSlot { ID = market.Slots.Concat(market.WishSlots).Max(obj => obj.ID) + 1, Size = marketplaceData.Size });
            return WithPlayer(player, MarketReply(market, new JObject()));
        }

        /// <summary>
        /// The slot's next size for the upgrade's diamonds, money and items. Missing money or
        /// items answer "upgradeSlotFail" with what is missing and its worth in diamonds.
        /// </summary>
        [Request("market__upgradeMarketplaceSlot")]
        private JObject UpgradeMarketplaceSlot(Player player, JObject data)
        {
            return Upgrade(player, (int)data["buildingID"], (int)data["slotID"], false);
        }

        /// <summary>
        /// The same upgrade with diamonds in place of the missing money and items.
        /// </summary>
        [Request("market__upgradeMarketplaceSlotForCoins")]
        private JObject UpgradeMarketplaceSlotForCoins(Player player, JObject data)
        {
            return Upgrade(player, (int)data["uniqueID"], (int)data["additionalID"], true);
        }

        private JObject Upgrade(Player player, int buildingID, int slotID, bool forCoins)
        {
            Market market = MarketOf(player, buildingID);
            MarketSlot slot = market == null ? null : market.Slots.Concat(market.WishSlots).FirstOrDefault(obj => obj.ID == slotID);
            if (slot == null || slot.Upgrades >= marketplaceData.Upgrades.Count)
            {
                return null;
            }
            SlotUpgrade upgrade = marketplaceData.Upgrades[slot.Upgrades];
            List<ItemAmount> missing = Lacking(player, upgrade.Items);
            int missingMoney = Math.Max(0, upgrade.Money - player.Money);
            int coinsCost = MissingCoins(missing, missingMoney);
            if ((missing.Count > 0 || missingMoney > 0) && !forCoins)
            {
                return new JObject
                {
                    ["response"] = "upgradeSlotFail",
                    ["missing"] = new JObject { ["items"] = ItemList(missing), ["money"] = missingMoney },
                    ["uniqueID"] = buildingID,
                    ["coinsCost"] = coinsCost,
                    ["slot"] = slotID
                };
            }
            int coins = upgrade.Coins + (forCoins ? coinsCost : 0);
            if (player.Coins < coins)
            {
                return null;
            }

            player.Coins -= coins;
            player.Money -= upgrade.Money - missingMoney;
            JArray changes = new JArray();
            TakeItems(player, upgrade.Items, changes);
            slot.Upgrades++;
            slot.Size = upgrade.Size;
            return WithPlayer(player, MarketReply(market, new JObject { ["itemChanges"] = changes }));
        }

        #endregion

        #region Friends' marketplaces

        /// <summary>
        /// The friends' wishes still open, per friend with a marketplace: each with its slot and
        /// the marketplace building (as "uniqueID", which delivering names).
        /// </summary>
        [Request("market__marketplaceGetFriendWishes")]
        private JObject MarketplaceGetFriendWishes(Player player, JObject data)
        {
            JArray friends = new JArray();
            foreach (Player friend in player.Friends.Select(PlayerByID))
            {
                JArray wishes = new JArray();
                foreach (Market market in friend.Structures.Select(obj => MarketOf(friend, obj.UniqueID)).Where(obj => obj != null))
                {
                    foreach (MarketSlot slot in market.WishSlots.Where(obj => obj.ItemID > 0 && !obj.Delivered))
                    {
                        wishes.Add(new JObject { ["itemID"] = slot.ItemID, ["slot"] = slot.ID, ["uniqueID"] = market.BuildingID, ["amount"] = slot.Amount, ["price"] = slot.Price });
                    }
                }
                JObject entry = new JObject
                {
                    ["user_id"] = friend.ID,
                    ["name"] = friend.Name,
                    ["avatar"] = friend.Avatar,
                    ["level"] = friend.Level,
                    ["visitStatus"] = VisitStatus(player, friend.ID, Day(0))
                };
                if (wishes.Count > 0)
                {
                    entry["wishes"] = wishes;
                }
                friends.Add(entry);
            }
            return new JObject { ["wishes"] = friends };
        }

        /// <summary>
        /// Brings a friend the items of a wish: they leave the storage, its price comes in, and
        /// the friend's wish is delivered. A wish no longer there as asked answers a warning.
        /// Refused when the storage is short.
        /// </summary>
        [Request("market__deliverMarketplaceWishItem")]
        private JObject DeliverMarketplaceWishItem(Player player, JObject data)
        {
            Player friend = PlayerByID((int)data["friendID"]);
            Market market = friend == null || !player.Friends.Contains(friend.ID) ? null : MarketOf(friend, (int)data["wishID"]);
            MarketSlot slot = market == null ? null : market.WishSlots.Find(obj => obj.ID == (int)data["slotID"]);
            int itemID = (int)data["itemID"];
            int amount = (int)data["amount"];
            if (slot == null || slot.Delivered || slot.ItemID != itemID || slot.Amount != amount || slot.Price != (int)data["itemPrice"])
            {
                return WithPlayer(player, new JObject { ["warning"] = "wish no longer available" });
            }
            if (player.ItemAmount(itemID) < amount)
            {
                return null;
            }
            player.AddItem(itemID, -amount);
            player.Money += slot.Price;
            slot.Delivered = true;
            slot.DueAt = null;
            return WithPlayer(player, new JObject { ["itemChanges"] = new JArray { ItemChange(player, itemID, -amount) } });
        }

        /// <summary>
        /// Another player's marketplace as a visitor sees it: the sign and the slots.
        /// </summary>
        [Request("market__getFriendFarmMarketplaceInfos")]
        private JObject GetFriendFarmMarketplaceInfos(Player player, JObject data)
        {
            Market market = ForeignMarket(player, (int)data["buildingID"]);
            return market == null ? null : MarketReply(market, new JObject { ["message"] = market.Message });
        }

        /// <summary>
        /// Buys an offer of another player's marketplace: its items come in, its price goes out
        /// and waits in the marketplace for its owner. An offer sold meanwhile, or changed,
        /// answers the warning the game knows. Refused when the money is too little.
        /// </summary>
        [Request("market__buyFriendFarmMarketplaceOffer")]
        private JObject BuyFriendFarmMarketplaceOffer(Player player, JObject data)
        {
            Market market = ForeignMarket(player, (int)data["buildingID"]);
            MarketSlot slot = market == null ? null : market.Slots.Find(obj => obj.ID == (int)data["slotID"]);
            if (slot == null)
            {
                return null;
            }
            if (slot.ItemID != (int)data["itemID"] || slot.Amount != (int)data["amount"] || slot.Price != (int)data["price"])
            {
                return WithPlayer(player, new JObject { ["warning"] = "somebody bought it before you" });
            }
            if (player.Money < slot.Price)
            {
                return null;
            }
            player.Money -= slot.Price;
            player.AddItem(slot.ItemID, slot.Amount);
            market.Money += slot.Price;
            JObject reply = new JObject { ["itemChanges"] = new JArray { ItemChange(player, slot.ItemID, slot.Amount) } };
            slot.Clear();
            return WithPlayer(player, MarketReply(market, reply));
        }

        /// <summary>The marketplace of the building, whoever else owns it.</summary>
        private Market ForeignMarket(Player player, int buildingID)
        {
            Player owner = players.Values.FirstOrDefault(obj => obj != player && obj.Structure(buildingID) != null);
            return owner == null ? null : MarketOf(owner, buildingID);
        }

        #endregion
    }
}
