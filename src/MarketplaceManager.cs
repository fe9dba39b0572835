/*
 * Keeps the player's marketplaces and the friend-wish flow in step with the server: request
 * methods check what they can locally, call NetworkRequests, and the matching callbacks update the
 * cached Marketplaces list and reopen the right GUI. Two static selections, ActualMarketplace and
 * ActualMarketplaceSlot, link the steps: an Initialize method sets them, and the later insert,
 * remove, buy and upgrade requests read them without checking, so the selection must come first.
 * Awake stores the instance, which starts coroutines and receives popup button calls, and
 * subscribes OnLoadLevel so the cache is rebuilt each level. Building states are switched to
 * Production when money or fulfilled wishes are reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarketplaceManager : MonoBehaviour
{
	#region static data
	public static List<Marketplace> Marketplaces;
	/// <summary>
	/// Multiplier applied to the listing price to get the fee in InsertProductRequest, rounded up:
	/// a price of 200 with a charge of 0.1 gives a fee of 20.
	/// </summary>
	public static float InsertionCharge;
	#endregion

	#region private data
	/// <summary>
	/// Set in Awake; the static methods use it to start coroutines and as the popup button target,
	/// so they need Awake to have run.
	/// </summary>
	static MarketplaceManager instance;
	/// <summary>
	/// These three fields carry a friend-wish delivery from FulfillFriendWish to the popup's
	/// OnFulfillFriendWish call.
	/// </summary>
	FriendWishItem currentWishedByFriendItem;
	FriendWishes currentFriendWish;
	GUIMarketplaceSlotElement currentFulfilledSlot;
	#endregion

	#region public static properties
	/// <summary>
	/// Building IDs of marketplaces holding money to collect; null until
	/// SetMoneyContainingMarketplaces runs, and ReceiveMarketplaceMoneyCallback removes IDs from
	/// it.
	/// </summary>
	public static List<int> MoneyContainingMarketplaces { get; private set; }

	/// <summary>
	/// Building IDs whose wishes were fulfilled; ReceiveWishItem empties it before asking the
	/// server for the item.
	/// </summary>
	public static List<int> WishFulfilledMarketplaces { get; private set; }

	/// <summary>
	/// The slot the current request acts on; ChangeMarketplaceCallback resets it to null.
	/// </summary>
	public static MarketplaceSlot ActualMarketplaceSlot { get; private set; }

	/// <summary>
	/// The marketplace whose overview is open; its BuildingID is sent with every slot request.
	/// </summary>
	public static Marketplace ActualMarketplace { get; private set; }
	#endregion

	#region public data structures
	/// <summary>
	/// One cached entry per marketplace building, matched by BuildingID in every lookup and
	/// callback.
	/// </summary>
	public class Marketplace
	{
		public int BuildingID;

		public string Message;

		/// <summary>
		/// Coin prices for buying the next regular and wish slot, checked against Player.Coins
		/// before the request.
		/// </summary>
		public int MarketplaceSlotPrice;

		public int MarketplaceWishSlotPrice;


		public List<MarketplaceSlot> MarketplaceSlots;

		public List<MarketplaceSlot> MarketplaceWishSlots;
	}

	public class MarketplaceSlot
	{
		public int ID;

		/// <summary>
		/// Not filled in by the server data itself: the callbacks set it to true for every slot in
		/// a wish list, and it picks the wish or regular request path.
		/// </summary>
		public bool IsWishSlot;

		public int Capacity;


		public int UpgradeCostMoney;

		public int UpgradeCostCoins;

		public List<ProductionManager.Item> UpgradeCostItems;

		public int UpgradeNewCapacity;


		public MarketplaceItem Item;
	}

	public class MarketplaceItem
	{
		public int ID;

		public int Amount;

		public int Price;

		public bool IsDelivered;
	}

	public class FriendWishes
	{
		public int ID;

		public string Name;

		public int Avatar;

		public int Level;

		public int VisitStatus;


		public List<FriendWishItem> Items;
	}

	/// <summary>
	/// Adds the friend's slot and wish IDs, which are sent back with the delivery request.
	/// </summary>
	public class FriendWishItem : ProductionManager.Item
	{
		public int SlotID;
		public int WishID;
	}
	#endregion

	#region public static methods
    #region calls started from the frontend
    /// <summary>
    /// When visiting a friend the request goes to the friend-farm endpoint; otherwise
    /// ActualMarketplace is set from the cache first, and stays null if the building is not cached
    /// yet.
    /// </summary>
    public static void InitializeOverview(int buildingID)
    {
        if (GameManager.ActualVisitedFriendID != null)
        {
            NetworkRequests.GetFriendFarmMarketplaceInfos(buildingID);
        }
        else
        {
            ActualMarketplace = Marketplaces.Find(delegate(Marketplace obj)
            {
                return obj.BuildingID == buildingID;
            });

            NetworkRequests.GetMarketplaceOverview(buildingID);
        }
    }
	/// <summary>
	/// Updates the cache by replacing the entry with the same BuildingID, or adding it if none
	/// exists.
	/// </summary>
	public static void InitializeOverviewCallback(Marketplace marketplace)
	{
		int index = Marketplaces.FindIndex (delegate(Marketplace obj) {
			return obj.BuildingID == marketplace.BuildingID;
		});
		if (index < 0) 
		{
			Marketplaces.Add (marketplace);
		} 
		else 
		{
			Marketplaces [index] = marketplace;
		}

		// Marks the wish slots, then selects this marketplace and opens the overview.
		marketplace.MarketplaceWishSlots.ForEach (delegate(MarketplaceSlot obj) {
			obj.IsWishSlot = true;
		});

		ActualMarketplace = marketplace;

		GameManager.GetGUIElement(typeof(GUIMarketplaceOverview)).Open();
	}

	/// <summary>
	/// The friend's marketplace only becomes the selection and is not put in the own-farm cache.
	/// </summary>
	public static void InitializeFriendFarmOverviewCallback(Marketplace marketplace)
    {
        ActualMarketplace = marketplace;
        GameManager.GetGUIElement(typeof(GUIMarketplaceFriendFarmOverview)).Open();
    }

    public static void InitializeProductSelection(MarketplaceSlot marketplaceSlot)
    {
        ActualMarketplaceSlot = marketplaceSlot;
        // The coroutine holds the GUI back until pending network requests are done.
        instance.StartCoroutine(instance.InitializeProductSelectionCoroutine());
    }

    public static void InitializeProductRemoval(MarketplaceSlot marketplaceSlot)
    {
        ActualMarketplaceSlot = marketplaceSlot;
        instance.StartCoroutine(instance.InitializeProductRemovalCoroutine());
    }

    public static void InitializeSlotUpgrade(MarketplaceSlot marketplaceSlot)
    {
        ActualMarketplaceSlot = marketplaceSlot;
        GameManager.GetGUIElement(typeof(GUIMarketplaceUpgradeSlot)).Open();
    }

    /// <summary>
    /// Wish slots limit the amount to the slot capacity, regular slots to the amount owned; if any
    /// check fails the call does nothing. A regular slot needs only the fee, while a wish slot
    /// needs the fee plus the price itself: price 200 with fee 20 needs 220 Money.
    /// </summary>
    public static void InsertProductRequest(ProductionManager.Item item, int amount, int price)
    {
        if (ActualMarketplace != null && ActualMarketplaceSlot != null && item != null && amount > 0 &&
            amount <= (ActualMarketplaceSlot.IsWishSlot ? ActualMarketplaceSlot.Capacity : item.Amount))
        {
            // An amount that passes the first check can still be larger than the slot holds, which
            // leads to the upgrade popup below.
            if (amount <= ActualMarketplaceSlot.Capacity)
            {
                int finalPrice = (Mathf.CeilToInt(price * InsertionCharge));

                if ((!ActualMarketplaceSlot.IsWishSlot && GameManager.Player.Money >= finalPrice)
                    || (ActualMarketplaceSlot.IsWishSlot && GameManager.Player.Money >= finalPrice + price))
                {
                    if (ActualMarketplaceSlot.IsWishSlot)
                    {
                        NetworkRequests.InsertMarketplaceWishItem(ActualMarketplace.BuildingID, item.ItemID,
                            amount,
                            price, ActualMarketplaceSlot.ID);
                    }
                    else
                    {
                        NetworkRequests.InsertMarketplaceItem(ActualMarketplace.BuildingID, item.ItemID, amount, price,
                            ActualMarketplaceSlot.ID);
                    }
                }
                else
                {
                    // Too little Money opens the coin conversion flow instead of sending the
                    // request.
                    CoinConvertManager.InitializeRequest();
                }
            }
            else
            {
                GUIBase element = GameManager.GetGUIElement(typeof(GUIMarketplaceUpgradeSlot));

                // The Yes button calls Open on the slot upgrade GUI; the popup is raised between
                // ChangePopupNumber(1) and ChangePopupNumber(0), the same pattern used in
                // FulfillFriendWish.
                PopupManager.ChangePopupNumber(1);
                PopupManager.NewPopup(ActualMarketplaceSlot.IsWishSlot
                    ? TranslationManager.GetTranslation("marketplace_insert_wish_notEnoughCapacity")
                    : TranslationManager.GetTranslation("marketplace_insert_notEnoughCapacity"),
                    new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), element, "Open"),
                    new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
                PopupManager.ChangePopupNumber(0);
            }
        }
    }

    /// <summary>
    /// Reads both selections without null checks, so InitializeProductRemoval must have set the
    /// slot.
    /// </summary>
    public static void RemoveProductRequest()
    {
        if (ActualMarketplaceSlot.IsWishSlot)
        {
            NetworkRequests.RemoveMarketplaceWishItem(ActualMarketplace.BuildingID, ActualMarketplaceSlot.ID);
        }
        else
        {
            NetworkRequests.RemoveMarketplaceItem(ActualMarketplace.BuildingID, ActualMarketplaceSlot.ID);
        }
    }

    public static void ReceiveWishItem()
    {
        if (WishFulfilledMarketplaces != null)
        {
            WishFulfilledMarketplaces.Clear();
        }
        NetworkRequests.ReceiveMarketplaceWishItem(ActualMarketplace.BuildingID, ActualMarketplaceSlot.ID);
    }

    public static void GetFriendWishes()
    {
        NetworkRequests.MarketplaceGetFriendWishes();
    }

    /// <summary>
    /// Slot purchases and upgrades are paid in Coins; too few opens the not-enough-currency window
    /// and sends nothing.
    /// </summary>
    public static void BuySlotRequest()
    {
        if (ActualMarketplace.MarketplaceSlotPrice <= GameManager.Player.Coins)
        {
            NetworkRequests.BuyMarketplaceSlot(ActualMarketplace.BuildingID);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    public static void BuyWishSlotRequest()
    {
        if (ActualMarketplace.MarketplaceWishSlotPrice <= GameManager.Player.Coins)
        {
            NetworkRequests.BuyMarketplaceWishSlot(ActualMarketplace.BuildingID);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    public static void UpgradeSlotRequest()
    {
        if (ActualMarketplaceSlot.UpgradeCostCoins <= GameManager.Player.Coins)
        {
            NetworkRequests.UpgradeMarketplaceSlot(ActualMarketplace.BuildingID, ActualMarketplaceSlot.ID);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    /// <summary>
    /// The next-slot prices default to 0, which leaves the stored prices unchanged. An unknown
    /// building ID leaves the cache untouched, but the slot selection is still cleared.
    /// </summary>
    public static void ChangeMarketplaceCallback(int buildingID, List<MarketplaceSlot> marketplaceSlots,
        List<MarketplaceSlot> marketplaceWishSlots, int nextSlotPrice = 0, int nextWishSlotPrice = 0)
    {
        Marketplace marketplace = Marketplaces.Find(delegate(Marketplace obj)
        {
            return obj.BuildingID == buildingID;
        });

        if (marketplace != null)
        {
            if (nextSlotPrice > 0)
            {
                marketplace.MarketplaceSlotPrice = nextSlotPrice;
            }
            if (nextWishSlotPrice > 0)
            {
                marketplace.MarketplaceWishSlotPrice = nextWishSlotPrice;
            }

            marketplaceWishSlots.ForEach(delegate(MarketplaceSlot obj)
            {
                obj.IsWishSlot = true;
            });

            marketplace.MarketplaceSlots = marketplaceSlots;
            marketplace.MarketplaceWishSlots = marketplaceWishSlots;

            // The overview is only rebuilt if it is already showing, so a background update does
            // not pop it open.
            if (GameManager.GetGUIElement(typeof(GUIMarketplaceOverview)).gameObject.activeInHierarchy)
            {
                ActualMarketplace = marketplace;
                GameManager.GetGUIElement(typeof(GUIMarketplaceOverview)).Open();
            }
        }

        ActualMarketplaceSlot = null;
    }

    public static void SetMarketplaceMessage(string message)
    {
        NetworkRequests.SetMarketplaceMessage(ActualMarketplace.BuildingID, message);
    }

    /// <summary>
    /// Updates the cached message after the server confirms; an unknown building is ignored.
    /// </summary>
    public static void SetMarketplaceMessageCallback(int buildingID, string message)
    {
        Marketplace marketplace = Marketplaces.Find(delegate(Marketplace obj)
        {
            return obj.BuildingID == buildingID;
        });

        if (marketplace != null)
        {
            marketplace.Message = message;
        }
    }

    /// <summary>
    /// The slot is selected even when Money is short, before the coin conversion flow opens.
    /// </summary>
    public static void BuyMarketplaceOfferRequest(MarketplaceSlot marketplaceSlot)
    {
        ActualMarketplaceSlot = marketplaceSlot;
        if (GameManager.Player.Money >= marketplaceSlot.Item.Price)
        {
            NetworkRequests.BuyFriendFarmMarketplaceOffer(ActualMarketplace.BuildingID,
                ActualMarketplaceSlot.ID, ActualMarketplaceSlot.Item.ID, ActualMarketplaceSlot.Item.Amount,
                ActualMarketplaceSlot.Item.Price);
        }
        else
        {
            CoinConvertManager.InitializeRequest();
        }
    }

    /// <summary>
    /// Results for a marketplace other than the one being viewed are dropped.
    /// </summary>
    public static void BuyMarketplaceOfferCallback(int buildingID, List<MarketplaceSlot> marketplaceSlots,
        List<MarketplaceSlot> marketplaceWishSlots)
    {
        if (ActualMarketplace != null && ActualMarketplace.BuildingID == buildingID)
        {
            ActualMarketplace.MarketplaceSlots = marketplaceSlots;
            ActualMarketplace.MarketplaceWishSlots = marketplaceWishSlots;

            if (GameManager.GetGUIElement(typeof(GUIMarketplaceFriendFarmOverview)).gameObject.activeInHierarchy)
            {
                GameManager.GetGUIElement(typeof(GUIMarketplaceFriendFarmOverview)).Open();
            }
        }
    }

    /// <summary>
    /// Each ID is matched against buildings with a set ID; matching buildings switch to the
    /// Production state, and IDs with no building are skipped.
    /// </summary>
    public static void SetMoneyContainingMarketplaces(List<int> moneyContainingMarketplaces)
    {
        MoneyContainingMarketplaces = moneyContainingMarketplaces;

        foreach (int buildingID in moneyContainingMarketplaces)
        {
            Building building = BuildingManager.Buildings.Find(delegate(Building obj)
            {
                return obj.Data.ID != null && obj.Data.ID.Value == buildingID;
            });
            if (building != null)
            {
                building.ChangeState(Building.BuildingActionState.Production);
            }
        }
    }

    public static void SetWishFulfilledMarketplaces(List<int> wishFulfilledMarketplaces)
    {
        WishFulfilledMarketplaces = wishFulfilledMarketplaces;

        foreach (int buildingID in wishFulfilledMarketplaces)
        {
            Building building = BuildingManager.Buildings.Find(delegate(Building obj)
            {
                return obj.Data.ID != null && obj.Data.ID.Value == buildingID;
            });
            if (building != null)
            {
                building.ChangeState(Building.BuildingActionState.Production);
            }
        }
    }

    public static void ReceiveMarketplaceMoneyRequest(int buildingID)
    {
        NetworkRequests.ReceiveMarketplaceMoney(buildingID);
    }

    /// <summary>
    /// After collecting, the building is set to Production again so its display follows the updated
    /// list.
    /// </summary>
    public static void ReceiveMarketplaceMoneyCallback(int buildingID)
    {
        MoneyContainingMarketplaces.Remove(buildingID);

        Building building = BuildingManager.Buildings.Find(delegate(Building obj)
        {
            return obj.Data.ID != null && obj.Data.ID.Value == buildingID;
        });
        if (building != null)
        {
            building.ChangeState(Building.BuildingActionState.Production);
        }
    }

    /// <summary>
    /// Shown when an offer was already bought; reopening the overview fetches the current slots.
    /// </summary>
    public static void ShowAlreadyBoughtWarning()
    {
        PopupManager.NewPopup(TranslationManager.GetTranslation("marketplace_warning_tooSlow"),
            TranslationManager.GetTranslation("Okay"));

        if (ActualMarketplace != null)
        {
            InitializeOverview(ActualMarketplace.BuildingID);
        }
    }

    public static void WishNoLongerAvailable()
    {
        PopupManager.NewPopup(TranslationManager.GetTranslation("marketplace_wish_no_longer_available"),
            TranslationManager.GetTranslation("Okay"));
    }

    /// <summary>
    /// Stores the wish, friend and GUI slot for the later confirmation, then checks the player's
    /// stock of the wished item. Too few items, or an item that IsLastAgricultureItem flags, ends
    /// with an information popup.
    /// </summary>
    public static void FulfillFriendWish(FriendWishItem wishedItem, FriendWishes friend, GUIMarketplaceSlotElement slot)
    {
        instance.currentWishedByFriendItem = wishedItem;
        instance.currentFriendWish = friend;
        instance.currentFulfilledSlot = slot;

        int itemAmount = ProductionManager.Items.Find(delegate(ProductionManager.Item obj)
        {
            return obj.ItemID == wishedItem.ItemID;
        }).Amount;

        if (itemAmount < wishedItem.Amount || ProductionManager.IsLastAgricultureItem(wishedItem))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("marketplace_friendWish_notEnoughItems"),
                TranslationManager.GetTranslation("Okay"));
            return;
        }

        // The %%VARIABLE%% placeholder becomes the wished item's ItemPrice; Yes calls
        // OnFulfillFriendWish on the instance by name.
        string popup = TranslationManager.GetTranslation("marketplace_friendWish_fulfill")
            .Replace("%%VARIABLE%%", wishedItem.ItemPrice.ToString());
        PopupManager.ChangePopupNumber(1);
        PopupManager.NewPopup(popup,
            new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), instance,
                "OnFulfillFriendWish"),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
        PopupManager.ChangePopupNumber(0);
    }

    /// <summary>
    /// Empties the GUI slot before sending the delivery, so the wish leaves the list without
    /// waiting for the reply.
    /// </summary>
    public void OnFulfillFriendWish()
    {
        if (currentFulfilledSlot != null)
        {
            GameManager.GetGUIElement<GUIMarketplaceFriendWishes>().ClearSlot(currentFulfilledSlot);
        }

        NetworkRequests.DeliverMarketplaceWishItem(currentWishedByFriendItem.WishID,
            currentWishedByFriendItem.SlotID, currentWishedByFriendItem.ItemID, currentWishedByFriendItem.Amount,
            currentWishedByFriendItem.ItemPrice, currentFriendWish.ID);
    }
	#endregion
    #endregion

    #region private static methods
    /// <summary>
    /// Rebuilds an empty cache on each level load, so marketplaces from an earlier level are never
    /// reused.
    /// </summary>
    static void OnLoadLevel()
	{
		Marketplaces = new List<Marketplace>();
	}

	#endregion

	#region monobehaviour methods
	void Awake()
	{
		instance = this;

		// Registered once per Awake; without it Marketplaces stays null and the lookups would
		// fail.
		GameManager.OnLoadLevel += OnLoadLevel;
    }
	#endregion

	#region coroutines
    /// <summary>
    /// Opens the product selection right away when no request is running; otherwise a wait screen
    /// shows and the coroutine checks once per frame until both request flags are clear.
    /// </summary>
    private IEnumerator InitializeProductSelectionCoroutine()
    {
        if ((NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress))
        {
            GameManager.ShowWaitForNetworkScreen(true, false);

            while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
            {
                yield return null;
            }

            // One more frame passes before the wait screen is hidden and the GUI is built.
            yield return null;
            GameManager.ShowWaitForNetworkScreen(false, false);
        }

        GameManager.GetGUIElement<GUIMarketplaceProductSelection>().InitializeFromMarketplace();
    }

    /// <summary>
    /// Works the same way as the selection coroutine, but ends by opening the product removal GUI.
    /// </summary>
    private IEnumerator InitializeProductRemovalCoroutine()
    {
        if ((NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress))
        {
            GameManager.ShowWaitForNetworkScreen(true, false);

            while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
            {
                yield return null;
            }

            yield return null;
            GameManager.ShowWaitForNetworkScreen(false, false);
        }

        GameManager.GetGUIElement(typeof(GUIMarketplaceProductRemove)).Open();
    }
    #endregion
}
