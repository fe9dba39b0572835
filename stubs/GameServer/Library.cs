// Part of the stand-in for the game's server: the library, its pages of items to donate and their rewards.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// An item the library collects, on a page at a place; the donated amounts (counted together)
    /// that reach its levels 1, 2 and 3.
    /// </summary>
    public class LibraryItemConfig
    {
        [JsonProperty("id")] public int ItemID;
        public int PageID;
        [JsonProperty("pagePos")] public int PagePosition;
        public int Amount1;
        public int Amount2;
        public int Amount3;

        public int[] Amounts => new[] { Amount1, Amount2, Amount3 };
    }

    /// <summary>
    /// A library page's three rewards, A to C: a type (money, coins, item, structure) with its
    /// amount and, for an item or building, its id.
    /// </summary>
    public class LibraryPageConfig
    {
        [JsonProperty("id")] public int PageID;
        public int RewardAmount1;
        public string RewardType1;
        public int RewardConfigId1;
        public int RewardAmount2;
        public string RewardType2;
        public int RewardConfigId2;
        public int RewardAmount3;
        public string RewardType3;
        public int RewardConfigId3;
    }

    public partial class Config
    {
        private List<LibraryItemConfig> libraryItems;
        private List<LibraryPageConfig> libraryPages;

        public List<LibraryItemConfig> LibraryItems => libraryItems ?? (libraryItems = Data["libraryItemsConfig"].ToObject<List<LibraryItemConfig>>());

        public List<LibraryPageConfig> LibraryPages => libraryPages ?? (libraryPages = Data["libraryPagesConfig"].ToObject<List<LibraryPageConfig>>());
    }

    public partial class Player
    {
        /// <summary>The amounts donated to the library, by item.</summary>
        public Dictionary<int, int> LibraryDonations = new Dictionary<int, int>();
        /// <summary>The page rewards collected, as "page:rewardA".</summary>
        public HashSet<string> LibraryRewards = new HashSet<string>();
    }

    public partial class Server
    {
        #region Library

        private const int LibraryType = 254;

        private static readonly string[] libraryRewards = { "rewardA", "rewardB", "rewardC" };

        /// <summary>
        /// Every page with its rewards (1: collected) and its items with the amount donated and
        /// the level reached.
        /// </summary>
        [Request("library__getLibraryOverview")]
        private JObject GetLibraryOverview(Player player, JObject data)
        {
            if (!IsLibrary(player, data))
            {
                return null;
            }
            JArray pages = new JArray();
            foreach (LibraryPageConfig page in config.LibraryPages)
            {
                JObject entry = new JObject { ["pageId"] = page.PageID };
                foreach (string reward in libraryRewards)
                {
                    entry[reward] = player.LibraryRewards.Contains(page.PageID + ":" + reward) ? 1 : 0;
                }
                entry["items"] = new JArray(PageItems(page.PageID).Select(item => new JObject
                {
                    ["item_id"] = item.ItemID,
                    ["amount"] = Donated(player, item.ItemID),
                    ["level"] = LibraryLevel(player, item)
                }));
                pages.Add(entry);
            }
            return new JObject { ["libraryPages"] = pages };
        }

        /// <summary>
        /// Every item the library collects with its level.
        /// </summary>
        [Request("library__getAllLibraryItems")]
        private JObject GetAllLibraryItems(Player player, JObject data)
        {
            return new JObject
            {
                ["itemList"] = new JArray(config.LibraryItems.Select(item => new JObject { ["itemId"] = item.ItemID, ["level"] = LibraryLevel(player, item) }))
            };
        }

        /// <summary>
        /// Items from storage go to the library, at most what the item's top level still needs.
        /// </summary>
        [Request("library__insertLibraryItem")]
        private JObject InsertLibraryItem(Player player, JObject data)
        {
            LibraryItemConfig item = config.LibraryItems.Find(obj => obj.ItemID == (int)data["itemID"]);
            int amount = (int)data["amount"];
            if (!IsLibrary(player, data) || item == null || amount <= 0 || amount > player.ItemAmount(item.ItemID) || Donated(player, item.ItemID) + amount > item.Amount3)
            {
                return null;
            }
            player.AddItem(item.ItemID, -amount);
            player.LibraryDonations[item.ItemID] = Donated(player, item.ItemID) + amount;
            return WithPlayer(player, new JObject
            {
                ["pageItem"] = new JObject { ["page"] = item.PageID },
                ["itemChanges"] = new JArray { ItemChange(player, item.ItemID, -amount) }
            });
        }

        /// <summary>
        /// A page's reward, in order A to C, once every item of the page has reached its level (A:
        /// 1, B: 2, C: 3). It comes as a gift box.
        /// </summary>
        [Request("library__getLibraryReward")]
        private JObject GetLibraryReward(Player player, JObject data)
        {
            LibraryPageConfig page = config.LibraryPages.Find(obj => obj.PageID == (int)data["page"]);
            int stage = System.Array.IndexOf(libraryRewards, (string)data["reward"]);
            if (!IsLibrary(player, data) || page == null || stage < 0 || player.LibraryRewards.Contains(page.PageID + ":" + libraryRewards[stage])
                || (stage > 0 && !player.LibraryRewards.Contains(page.PageID + ":" + libraryRewards[stage - 1]))
                || PageItems(page.PageID).Any(item => LibraryLevel(player, item) < stage + 1))
            {
                return null;
            }

            string type = new[] { page.RewardType1, page.RewardType2, page.RewardType3 }[stage];
            int amount = new[] { page.RewardAmount1, page.RewardAmount2, page.RewardAmount3 }[stage];
            int id = new[] { page.RewardConfigId1, page.RewardConfigId2, page.RewardConfigId3 }[stage];
            Gift gift = new Gift();
            if (type == "money")
            {
                gift.Money = amount;
            }
            else if (type == "coins")
            {
                gift.Coins = amount;
            }
            else if (type == "item")
            {
                gift.Items.Add(new ItemAmount { ItemID = id, Amount = amount });
            }
            else if (type == "structure")
            {
                gift.Structure = id;
            }
            player.LibraryRewards.Add(page.PageID + ":" + libraryRewards[stage]);
            AddGift(player, gift);
            return new JObject { ["gifts"] = GiftList(player) };
        }

        private bool IsLibrary(Player player, JObject data)
        {
            Structure library = data["buildingID"] == null ? null : player.Structure((int)data["buildingID"]);
            return library != null && library.Type == LibraryType;
        }

        private IEnumerable<LibraryItemConfig> PageItems(int pageID)
        {
            return config.LibraryItems.Where(obj => obj.PageID == pageID).OrderBy(obj => obj.PagePosition);
        }

        private static int Donated(Player player, int itemID)
        {
            int amount;
            return player.LibraryDonations.TryGetValue(itemID, out amount) ? amount : 0;
        }

        /// <summary>
        /// The levels whose amount the donations have reached.
        /// </summary>
        private static int LibraryLevel(Player player, LibraryItemConfig item)
        {
            return item.Amounts.Count(amount => Donated(player, item.ItemID) >= amount);
        }

        #endregion
    }
}
