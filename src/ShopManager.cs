/*
 * Drives the in-game shop: requests the inventory, builds a reusable list of GUIShopElement items
 * for the chosen tab, tracks which items are marked new, and starts purchases. Initialize sets
 * IsLoading and requests the inventory; SetShopEntries stores the response and, while loading,
 * calls ChangeShopTab, which filters and sorts the entries, reuses or creates elements, opens the
 * shop and clears that tab's new markers. All static members work through the instance stored in
 * Awake. actualShopEntry records the entry being viewed or bought, choosing which tab opens and
 * which element is highlighted, and gating the info callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

public class ShopManager : MonoBehaviour
{
    public enum ShopTab : int
    {
        Fields,
        Buildings,
        Decoration,
        Animals,
        Tools,
        Event,
        Outside
    }

    [SerializeField]
    private AudioClip buySound;
    /// <summary>
    /// Cloned in ChangeShopTab whenever the tab needs more elements than the pool holds.
    /// </summary>
    public GUIShopElement ShopElementPrefab;

    /// <summary>
    /// Element pool reused across tab changes instead of being rebuilt each time.
    /// </summary>
    private readonly List<GUIShopElement> actualShopElements = new List<GUIShopElement>();
    private ShopTab shopTab;

    [System.Serializable]
    public class ShopEntry
    {
        public string Name;
        public string ID;
        public ShopTab Category;
        public int BuildingID;
        public string Description;
        public int RequiredLevel;
        public int RequiredBuilding;
        public int CostMoney;
        public int CostCoins;
        public List<ProductionManager.Item> CostItems;
        public int? NextLevel;
        public int? MaxCount;
        public int? MaxEntryAmount;
        public int? CurrentCount;
        public int? Discount;
        public bool PurchaseableInShop;
        public int EventID;

        /// <summary>
        /// Any entry with CostCoins of zero or less counts as a money purchase, even if CostMoney
        /// is also zero.
        /// </summary>
        public bool PurchaseableWithMoney { get { return CostCoins <= 0; } }
    }

    [System.Serializable]
    public class NewItemsInfo
    {
        public int ID;
        public ShopTab Type;
    }

    /// <summary>
    /// Entry being viewed, bought or to be highlighted; null when none.
    /// </summary>
    private ShopEntry actualShopEntry;
    private static ShopManager instance;

    public static ShopEntry ActualShopEntry { get { return instance.actualShopEntry; } }
    public static ShopTab ActualShopTab { get { return instance.shopTab; } set { instance.shopTab = value; } }
    public static List<GUIShopElement> ActualShopElements { get { return instance.actualShopElements; } }
    /// <summary>
    /// True from an Initialize call until the next SetShopEntries.
    /// </summary>
    public static bool IsLoading { get; private set; }

    public static List<ShopEntry> ShopEntries { get; private set; }
    public static List<NewItemsInfo> NewShopEntries { get; private set; }

    private void Awake()
    {
        instance = this;
        actualShopEntry = null;
        // Starts empty so lookups and the new-item count work before any new-item info arrives.
        NewShopEntries = new List<NewItemsInfo>();
        ((GUIShop)GameManager.GetGUIElement(typeof(GUIShop))).UpdateNewItemsCount();
    }


    public static void SetNewItemsInfo(List<NewItemsInfo> newItemsInfos)
    {
        // The given list is stored and then modified in place below.
        NewShopEntries = newItemsInfos;
        ((GUIActionBar)GameManager.GetGUIElement(typeof(GUIActionBar))).UpdateUserStatus();

        for(int i = 0; i < NewShopEntries.Count; ++i)
        {
            // Copies the entry's category onto the new-item record so ChangeShopTab can clear
            // markers per tab; ShopEntries must already be loaded.
            ShopTab category = ShopEntries.Find(obj => obj.BuildingID == NewShopEntries[i].ID).Category;
            NewShopEntries[i].Type = category;

            // Items already present as a building lot lose their marker; --i keeps the index on
            // the element shifted into place, e.g. removing at 2 moves item 3 to index 2.
            if(BuildingLot.BuildingLots.Exists(obj => obj.BuildingID == NewShopEntries[i].ID))
            {
                NewShopEntries.RemoveAt(i);
                --i;
            }
        }
        ((GUIShop)GameManager.GetGUIElement(typeof(GUIShop))).UpdateNewItemsCount();
    }
    #region Initialization

    public static void Initialize()
    {
        // The shop does not open while visiting a friend.
        if(GameManager.ActualVisitedFriendID != null)
        {
            return;
        }

        instance.actualShopEntry = null;
        NetworkRequests.GetShopInventory();
        IsLoading = true;
    }

    public static void Initialize(ShopEntry shopEntry)
    {
        if(GameManager.ActualVisitedFriendID != null)
        {
            return;
        }

        // Remembered so SetShopEntries opens this entry's category and highlights its element.
        instance.actualShopEntry = shopEntry;
        NetworkRequests.GetShopInventory();
        IsLoading = true;
    }

    public static void Initialize(ShopTab shopTab)
    {
        if(GameManager.ActualVisitedFriendID != null)
        {
            return;
        }

        ActualShopTab = shopTab;
        instance.actualShopEntry = null;
        NetworkRequests.GetShopInventory();
        IsLoading = true;
    }

    public static void SetShopEntries(List<ShopEntry> shopEntries)
    {
        ShopEntries = shopEntries;

        // Only a response that follows an Initialize call switches tabs; other calls just replace
        // the data.
        if(IsLoading)
        {
            if(instance.actualShopEntry != null)
            {
                ChangeShopTab(instance.actualShopEntry.Category);
            }
            else
            {
                ChangeShopTab(ActualShopTab);
            }
            IsLoading = false;
        }
    }
    #endregion

    public static void ForceShopElementsReposition()
    {
        // Only runs while the shop GUI is active in the hierarchy.
        if(GameManager.GetGUIElement<GUIShop>().gameObject.activeInHierarchy == false)
        {
            return;
        }

        instance.StartCoroutine(instance.ResetShopElementsPosition());
    }

    private System.Collections.IEnumerator ResetShopElementsPosition()
    {
        // Waits one frame, nudges every element 0.001 to the right, then moves it back after 0.1
        // seconds; the net offset is zero.
        yield return null;
        for(int i = 0; i < actualShopElements.Count; ++i)
        {
            actualShopElements[i].transform.localPosition = new Vector3(actualShopElements[i].transform.localPosition.x + 0.001f,
                                                                        actualShopElements[i].transform.localPosition.y,
                                                                        actualShopElements[i].transform.localPosition.z);
        }
        yield return new WaitForSeconds(0.1f);
        for(int i = 0; i < actualShopElements.Count; ++i)
        {
            actualShopElements[i].transform.localPosition = new Vector3(actualShopElements[i].transform.localPosition.x - 0.001f,
                                                                        actualShopElements[i].transform.localPosition.y,
                                                                        actualShopElements[i].transform.localPosition.z);
        }
    }

    public static void ChangeShopTab(ShopTab shopTab)
    {
        instance.shopTab = shopTab;

        if(ShopEntries != null && ShopEntries.Count > 0)
        {
            //Get ShopEntries for specific tab
            List<ShopEntry> actualSection = ShopEntries.FindAll(obj => obj.Category == shopTab && obj.PurchaseableInShop &&
                                                                (obj.EventID == 0 || EventManager.Events.Exists(e => e.ID == obj.EventID)));

            // Lower RequiredLevel first; on equal levels, when both cost coins and the costs
            // differ the cheaper comes first, otherwise translated names decide, e.g. costs 10 and
            // 5 put 5 first, while costs 0 and 5 compare by name.
            actualSection.Sort((x, y) =>
            {
                if(x.RequiredLevel == y.RequiredLevel)
                {
                    if(x.CostCoins > 0 && y.CostCoins > 0 && x.CostCoins != y.CostCoins)
                    {
                        return x.CostCoins > y.CostCoins ? 1 : -1;
                    }
                    return string.Compare(TranslationManager.GetTranslation(x.Name), TranslationManager.GetTranslation(y.Name));
                }
                else
                {
                    return x.RequiredLevel > y.RequiredLevel ? 1 : -1;
                }
            });

            //Remove old entries
            DestroyShopElements(instance.actualShopElements.Count - actualSection.Count);

            //ResetScrollView
            GUIBottom guiMirrorMenu = (GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom));
            guiMirrorMenu.ChangeScrollView(0);

            // The pool was trimmed from the front first: 8 elements for 5 entries destroys 3 and
            // reuses 5, while 3 elements for 5 entries gives a negative count, destroys none,
            // reuses 3 and creates 2.
            int index = 0;
            //New ShopItems
            int instantiatedElementsCount = instance.actualShopElements.Count;
            foreach(ShopEntry shopEntry in actualSection)
            {
                GUIShopElement guiShopElement;

                // index advances only over reused elements; newly created ones are appended to the
                // pool.
                if(index < instantiatedElementsCount)
                {
                    guiShopElement = instance.actualShopElements[index];
                    index++;
                }
                else
                {
                    GameObject newElement = Instantiate(instance.ShopElementPrefab.gameObject);
                    guiShopElement = newElement.GetComponent<GUIShopElement>();
                    instance.actualShopElements.Add(guiShopElement);
                }

                //Check if new
                guiShopElement.Initialize(shopEntry, NewShopEntries.Find(obj => obj.ID == shopEntry.BuildingID) != null);

                //Add to list
                guiMirrorMenu.AddElementsToTable(guiShopElement.gameObject, instance.actualShopEntry != null && guiShopElement.Data.ID == instance.actualShopEntry.ID);
            }

            // Repositionate ShopItems
            ((GUIShop)GameManager.GetGUIElement(typeof(GUIShop))).UpdateTabs();

            if(GameManager.ActualGameState != GameManager.GameState.Shop)
            {
                // Opens the shop state only when it is not already active.
                GameManager.OpenShop();
            }

            //Clear Notifications
            if(NewShopEntries.Find(obj => obj.Type == shopTab) != null)
            {
                // Showing a tab clears all of its new markers, then the action bar and shop
                // counters are refreshed.
                List<NewItemsInfo> oldItems = NewShopEntries.FindAll(obj => obj.Type == shopTab);
                foreach(NewItemsInfo oldItem in oldItems)
                {
                    NewShopEntries.Remove(NewShopEntries.Find(obj => obj.ID == oldItem.ID));
                }
                ((GUIActionBar)GameManager.GetGUIElement(typeof(GUIActionBar))).UpdateUserStatus();
                ((GUIShop)GameManager.GetGUIElement(typeof(GUIShop))).UpdateNewItemsCount();
            }
        }
    }

    public static void DestroyAllShopElements()
    {
        if(instance.actualShopElements != null && instance.actualShopElements.Count > 0)
        {
            foreach(GUIShopElement guiShopElement in instance.actualShopElements)
            {
                Destroy(guiShopElement.gameObject);
            }
            instance.actualShopElements.Clear();
        }
    }

    /// <summary>
    /// Destroys from the front of the pool; zero or negative quantity leaves it unchanged.
    /// </summary>
    public static void DestroyShopElements(int quantity)
    {
        for(int i = 0; i < quantity; ++i)
        {
            Destroy(instance.actualShopElements[0].gameObject);
            instance.actualShopElements.RemoveAt(0);
        }
    }

    public static void BuyItem(ShopEntry shopEntry)
    {
        // Money-priced entries are checked against Money, coin-priced entries against Coins.
        if((shopEntry.PurchaseableWithMoney && shopEntry.CostMoney <= GameManager.Player.Money)
            || (!shopEntry.PurchaseableWithMoney && shopEntry.CostCoins <= GameManager.Player.Coins))
        {
            GameManager.CloseOpenWindow(false);
            // Stored before the buy request so ActualShopEntry tells later code which entry was
            // bought.
            instance.actualShopEntry = shopEntry;

            AudioManager.PlaySound(instance.buySound);
            NetworkRequests.BuyBuilding(shopEntry.ID);
        }
        else
        {
            if(shopEntry.PurchaseableWithMoney)
            {
                // Missing money leads to the coin conversion request, missing coins to the
                // not-enough-currency window.
                CoinConvertManager.InitializeRequest(shopEntry);
            }
            else
            {
                GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
            }
        }
    }

    public static void ShowInfo(ShopEntry shopEntry)
    {
        if(shopEntry != null)
        {
            instance.actualShopEntry = shopEntry;

            // Opening an item's info clears its new marker and refreshes the counters.
            if(NewShopEntries.Find(obj => obj.ID == shopEntry.BuildingID) != null)
            {
                NewShopEntries.Remove(NewShopEntries.Find(obj => obj.ID == shopEntry.BuildingID));
                ((GUIActionBar)GameManager.GetGUIElement(typeof(GUIActionBar))).UpdateUserStatus();
                ((GUIShop)GameManager.GetGUIElement(typeof(GUIShop))).UpdateNewItemsCount();
            }

            NetworkRequests.GetShopBuildingInfo(shopEntry.ID);
        }
    }

    public static void ShowInfoCallback(List<int> ids, bool isStable)
    {
        // The response is ignored when CancelItem has cleared the entry in the meantime.
        if(ActualShopEntry != null)
        {
            ((GUIShopInfo)GameManager.GetGUIElement(typeof(GUIShopInfo))).Initialize(ids, isStable);
        }
    }

    public static void ShowInfoCallback(List<ProductionManager.Item> items)
    {
        if(ActualShopEntry != null)
        {
            ((GUIShopInfo)GameManager.GetGUIElement(typeof(GUIShopInfo))).Initialize(items);
        }
    }

    public static void ShowNotEnoughLevelPopup(ShopEntry shopEntry)
    {
        ((GUINotEnoughLevel)GameManager.GetGUIElement(typeof(GUINotEnoughLevel))).Initialize(shopEntry);
    }

    public static void CancelItem()
    {
        // Clearing the entry makes pending info callbacks do nothing.
        instance.actualShopEntry = null;
    }
}
