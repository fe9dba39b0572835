using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Keeps the library config and the player's items in static lists, so any screen can read them and
/// DisplayStars can draw from them.
/// </summary>
public class LibraryManager : MonoBehaviour
{
    #region static fields
    public static List<LibraryItem> LibraryItems = null; // Items currently owned by the player
    /// <summary>
    /// Holds three tiers. Index 0 holds the items at level 1 or higher, index 1 level 2 or higher,
    /// and index 2 level 3. GetLibraryItemCallback rebuilds it.
    /// </summary>
    public static List<List<LibraryItem>> ItemLevels = new List<List<LibraryItem>>();
    public static List<LibraryItem> ItemsLevel1 = new List<LibraryItem>();
    public static List<LibraryItem> ItemsLevel2 = new List<LibraryItem>();
    public static List<LibraryItem> ItemsLevel3 = new List<LibraryItem>();

    public static List<LibraryItemsConfigElement> LibraryItemsConfig = null; // Config with all library items
    public static List<LibraryPagesConfigElement> LibraryPagesConfig = null; // Config with all library pages
    #endregion

    #region public data
    public class LibraryPage
    {
        public int PageID { get; set; } // ID of the library page
        public List<int> Rewards { get; set; } // Rewards the player gets
        public List<LibraryItem> LibraryBookItems { get; set; } // Items that need to be collected
    }
    public class LibraryItem
    {
        public int ItemID { get; set; } // ID of the library item
        public int ItemAmount { get; set; } // Amount of items the player has
        public int Level { get; set;}
    }
    public class LibraryItemsConfigElement
    {
        public int ItemID { get; set; } // ID of the library item
        public int PageID { get; set; } // ID of the page, the item is on
        public int PagePosition { get; set; } // Position of the item on the page
        /// <summary>
        /// Always three entries, in the order amount1, amount2, amount3.
        /// </summary>
        public List<int> Amount { get; set; } // Amounts of the item per level
    }
    public class LibraryPagesConfigElement
    {
        public int PageID { get; set; } // ID of the library page
        public List<Reward> Rewards { get; set; } // Rewards the player gets
    }
    public class Reward
	{
		public int RewardAmount { get; set; } 
		public string RewardType { get; set; } 
		public int RewardConfigID { get; set; } 
	}
    #endregion

    #region public static static properties
    public static LibraryManager Instance { get; set; }
    public static LibraryPage CurrentLibraryPage { get; set; } // Active library page
    public static List<LibraryPage> AllLibraryPages { get; set; } // All possible library pages
    /// <summary>
    /// Searches the building list on every access. Returns null when no building has LibraryTypeID
    /// as its type.
    /// </summary>
    public static Building LibraryBuilding
    {
        get
        {
            return BuildingManager.Buildings.Find(delegate(Building obj)
            {
                return obj.Data.Type == LibraryTypeID;
            });
        }
    }
    public static int LibraryTypeID { get { return 254; } }
    #endregion

    #region public static methods
    /// <summary>
    /// Initializes the library window (first screen)
    /// </summary>
    public static void InitializeLibraryWindow()
    {
        GameManager.SelectedBuilding = BuildingLibrary.Instance;
        GameManager.ActualGameState = GameManager.GameState.Library;
        GameManager.GetGUIElement<GUILibrary>().Open();
        GameManager.GetGUIElement<GUILibrary>().Initialize(GUILibrary.LibraryState.Main);
    }
    /// <summary>
    /// Initialzes the library book window (second screen)
    /// </summary>
    public void InitializeLibraryBookWindow()
    {
        GameManager.SelectedBuilding = BuildingLibrary.Instance;
        GameManager.ActualGameState = GameManager.GameState.Library;
        GameManager.GetGUIElement<GUILibrary>().Initialize(GUILibrary.LibraryState.Book);
    }
    /// <summary>
    /// Gets the config containing all possible library items
    /// </summary>
    /// <param name="configArray">Json sent from the server</param>
    public static void GetLibraryItemsConfigCallback(JsonArray configArray)
    {
        // The existing list is reused and cleared, so a repeated config response replaces the
        // entries instead of appending to them.
        if (LibraryItemsConfig != null)
        {
            LibraryItemsConfig.Clear();
        }
        else
        {
            LibraryItemsConfig = new List<LibraryItemsConfigElement>();
        }

        foreach (JsonObject json in configArray)
        {
            LibraryItemsConfigElement element = new LibraryItemsConfigElement();
            // Item basic properties
            element.ItemID = (int)json.GetInt("id");
            element.PageID = (int)json.GetInt("pageId");
            element.PagePosition = (int)json.GetInt("pagePos");
            int amountSphere = (int)json.GetInt("amount1");
            int amountWood = (int)json.GetInt("amount2");
            int amountBronze = (int)json.GetInt("amount3");
            element.Amount = new List<int>();
            // The order of these Adds fixes the index: Amount[0] comes from amount1 and Amount[2]
            // from amount3.
            element.Amount.Add(amountSphere);
            element.Amount.Add(amountWood);
            element.Amount.Add(amountBronze);
            LibraryItemsConfig.Add(element);

        }
    }
    /// <summary>
    /// Gets the info about all possible library pages
    /// </summary>
    /// <param name="configArray">Json sent from the server</param>
    public static void GetLibraryPagesConfigCallback(JsonArray configArray)
    {
        if (LibraryPagesConfig != null)
        {
            LibraryPagesConfig.Clear();
        }
        else
        {
            LibraryPagesConfig = new List<LibraryPagesConfigElement>();
        }

        foreach (JsonObject json in configArray)
        {
            LibraryPagesConfigElement element = new LibraryPagesConfigElement();
            // Library pages basic properties
            element.PageID = (int)json.GetInt("id");
            element.Rewards = new List<Reward>();

            Reward reward0 = new Reward {
				RewardAmount = (int) json.GetInt ("rewardAmount1"),
				RewardType = json.GetString ("rewardType1"),
				RewardConfigID = (int) json.GetInt ("rewardConfigId1")
			};
            Reward reward1 = new Reward {
				RewardAmount = (int) json.GetInt ("rewardAmount2"),
                RewardType = json.GetString("rewardType2"),
                RewardConfigID = (int)json.GetInt("rewardConfigId2")
            };
            Reward reward2 = new Reward {
				RewardAmount = (int) json.GetInt ("rewardAmount3"),
                RewardType = json.GetString("rewardType3"),
                RewardConfigID = (int)json.GetInt("rewardConfigId3")
            };
            // Rewards[i] always matches rewardType(i+1), and every page gets exactly three
            // entries.
            element.Rewards.Add(reward0);
            element.Rewards.Add(reward1);
            element.Rewards.Add(reward2);
            LibraryPagesConfig.Add(element);

        }
    }
    /// <summary>
    /// Gets info about all items, the player has (incl. actual amount) 
    /// </summary>
    /// <param name="response">Json sent from the server</param>
    public static void GetLibraryItemCallback(JsonObject response)
    {
        JsonArray jsonList = response.GetArray("itemList");
        List<LibraryItem> tempLibraryItems = new List<LibraryItem>();
        if (LibraryItems != null)
        {
            LibraryItems.Clear();
        }
        else
        {
            LibraryItems = new List<LibraryItem>();
        }
        // After the loop, LibraryItems holds exactly the items in the response. With an empty
        // itemList it stays as the cleared list. Otherwise it points to tempLibraryItems.
        // ItemAmount is not read from the response.
        foreach (JsonObject json in jsonList)
        {
            // Library items basic properties
            LibraryItem item = new LibraryItem();
            item.ItemID = (int)json.GetInt("itemId");
            item.Level = (int)json.GetInt("level");
            tempLibraryItems.Add(item);
            LibraryItems = tempLibraryItems;
        }

        // The tiers are cumulative. Items at levels 1, 2 and 3 give tier counts of 3, 2 and 1.
        ItemLevels = new List<List<LibraryItem>>();
        ItemsLevel1 = new List<LibraryItem>(LibraryItems.FindAll(delegate(LibraryItem obj)
        {
            return obj.Level >= 1;
        }));
        ItemsLevel2 = new List<LibraryItem>(LibraryItems.FindAll(delegate(LibraryItem obj)
        {
            return obj.Level >= 2;
        }));
        ItemsLevel3 = new List<LibraryItem>(LibraryItems.FindAll(delegate(LibraryItem obj)
        {
            return obj.Level >= 3;
        }));
        ItemLevels.Add(ItemsLevel1);
        ItemLevels.Add(ItemsLevel2);
        ItemLevels.Add(ItemsLevel3);
        // The stars are redrawn after every item refresh.
        DisplayStars();
    }
    #endregion

    private void Awake()
    {
		Instance = this;
    }

    #region public static methods
    /// <summary>
    /// Displays the stars or the spheres depending on the overall amount trophies the player has collected 
    /// </summary>
    public static void DisplayStars()
    {
        // checks if player or friend is online and if library building exists
        if (GameManager.ActualVisitedFriendID == null && BuildingManager.Buildings != null && LibraryBuilding == null)
        {
            return;
        }

        if (ItemLevels != null)
        {
            // Indexes Spheres and each star list by tier, so each of them needs at least
            // ItemLevels.Count entries.
            for (int i = 0; i < ItemLevels.Count; i++)
            {
                // according to the overall amount of trophies the player has collected, the highest shield is displayed even if not all shields are filled
                // the spheres are displayed until the player has 16 trophies
                BuildingLibrary.Instance.Spheres[i].SetActive(ItemLevels[i].Count < 16);
                // the wood star is displayed from 16 to 32 trophies
                BuildingLibrary.Instance.WoodStars[i].SetActive(ItemLevels[i].Count >= 16 && ItemLevels[i].Count < 32);
                // the bronze star is displayed from 32 to 48 trophies
                BuildingLibrary.Instance.BronzeStars[i].SetActive(ItemLevels[i].Count >= 32 && ItemLevels[i].Count < 48);
                // the silver star is displayed from 48 to 64 tropies
                BuildingLibrary.Instance.SilverStars[i].SetActive(ItemLevels[i].Count >= 48 && ItemLevels[i].Count < 64);
                // the golden star is displayed from 64 trophies
                BuildingLibrary.Instance.GoldStars[i].SetActive(ItemLevels[i].Count >= 64);
            }

        }
        else
        {
            // the stars are initial missing and the spheres are filled until the player has collected trophies from the first shield
            for (int i = 0; i < BuildingLibrary.Instance.Spheres.Count; i++)
            {
                // With no tier data, every tier shows only its sphere.
                BuildingLibrary.Instance.Spheres[i].SetActive(true);
                BuildingLibrary.Instance.WoodStars[i].SetActive(false);
                BuildingLibrary.Instance.BronzeStars[i].SetActive(false);
                BuildingLibrary.Instance.SilverStars[i].SetActive(false);
                BuildingLibrary.Instance.GoldStars[i].SetActive(false);
            }
        }
    }
    #endregion
}
