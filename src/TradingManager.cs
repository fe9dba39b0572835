/*
 * Keeps the trading post's client state: customer quests, trucks and truck leasing types, all
 * static and set by callback methods. Trading actions go out through NetworkRequests, mostly after
 * a check of the player's Coins. Update counts quest cooldowns, truck travel and leasing time down
 * each frame, and switches BuildingTradingPost between its Production and Truck states as they run
 * out. SetTruckDataCallback keeps each truck's scene object across updates. InitializeMenu either
 * collects a waiting truck's money or opens the trading menu once no network request is running.
 * Awake must run first, because the static methods use the instance for sounds and coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradingManager : MonoBehaviour
{
    #region TradingManagerDeclarations

    /// <summary>
    /// A customer quest. Duration is its cooldown in seconds, counted down by Update.
    /// SkipCooldownRequest treats a null SkipCost as unaffordable.
    /// </summary>
    public class Customer
    {
        public int ID;
        public int Money;
        public float Duration;
        public int Avatar;
        public List<ProductionManager.Item> Items;
        public int? SkipCost;
    }
    /// <summary>
    /// Update lowers TransitDuration by frame time, and also LeasingDuration for IDs above 1.
    /// Object is the truck's scene display, kept across SetTruckDataCallback updates.
    /// </summary>
    public class Truck
    {
        public int ID;
        public int Money;
        public float TransitDuration;
        public float FullTransitDuration;
        public float LeasingDuration;
        public TruckDisplay Object;
    }
    public class LeasingType
    {
        public int ID;
        public int TruckID;
        public int Cost;
        public int Duration;
        public int Discount;
    }

    #endregion
    /// <summary>
    /// A value of zero or less means no delivery check is pending. UpdateCustomerDeliveryCheck sets
    /// it to 7 seconds.
    /// </summary>
    float tradingPostUpdateTimer = -1f;

    private static TradingManager instance;
    public static List<Truck> Trucks { get; private set; }
    public static List<Customer> Customers { get; private set; }
    public static List<LeasingType> LeasingTypes { get; private set; }
    public static int SlotCost { get; private set; }

    [SerializeField] private AudioClip getMoneySound;
    [SerializeField] private AudioClip skipCooldownSound;

    public static void SetQuestsCallback(List<Customer> customers)
    {
        Customers = customers;

        // Puts the post into its Production state and refreshes the customer window if the trading
        // view is open.
        BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Production);
        
		if (GameManager.ActualGameState == GameManager.GameState.Trading)
		{
			((GUICustomer)GameManager.GetGUIElement(typeof(GUICustomer))).Initialize();
		}
    }

    public static void SetSlotCostCallback(int slotCost)
    {
        SlotCost = slotCost;
    }
    public static void SetTruckDataCallback(List<Truck> trucks)
    {
        if (trucks != null)
        {
            // Display objects of trucks missing from the new list are destroyed. Example: with IDs
            // 1 and 2 held and 1 and 3 incoming, truck 2's object is destroyed, truck 1's is
            // reused, and Trucks/Truck3 is loaded for truck 3.
            if(Trucks != null)
            {
                foreach (Truck oldTruckData in Trucks)
                {
                    if(!trucks.Exists(obj => obj.ID == oldTruckData.ID))
                    {
                        if (oldTruckData != null && oldTruckData.Object != null)
                        {
                            Destroy(oldTruckData.Object.gameObject);
                        }
                    }
                }
            }
            foreach (Truck newTruckData in trucks)
            {
                Truck oldTruck = Trucks != null ? Trucks.Find(obj => obj.ID == newTruckData.ID) : null;

                // A new object is loaded only when no old truck with this ID has a live display.
                // Otherwise the old display moves over to the new data object.
                if (oldTruck == null || oldTruck.Object == null || oldTruck.Object.gameObject == null)
                {
                    var i = Instantiate(Resources.Load("Trucks/Truck" + newTruckData.ID)) as GameObject;
                    if (i != null)
                    {
                        newTruckData.Object = i.GetComponent<TruckDisplay>();
                    }
                }
                else
                {
                    newTruckData.Object = oldTruck.Object;
                }
            }
        }

        // This is assigned even when null is passed, which clears the truck list.
        Trucks = trucks;

        if (Trucks != null)
        {
            Trucks.ForEach(obj => {
                obj.Object.Initialize();
            });
        }

        BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Truck);
    }
    public static void SetLeasingTypes(List<LeasingType> leasingTypes)
    {
        LeasingTypes = leasingTypes;
    }
    public static void InitializeMenu()
    {
        // A truck that has arrived and carries money is paid out first, instead of opening the
        // menu.
        Truck cityTruck = Trucks.Find(obj => obj.TransitDuration <= 0 && obj.Money >= 1);
        if (cityTruck != null)
        {
            GetTruckMoneyRequest();
        }
        else
        {
            instance.StartCoroutine(InitializeMenuCoroutine());
        }
    }
    /// <summary>
    /// Trucks[0] is the truck that delivers. While it is still travelling, the accelerate window
    /// opens instead of serving.
    /// </summary>
    public static void ServeCustomerRequest(Customer quest)
    {
        //Check if Truck is available
        if (Trucks[0].TransitDuration <= 0)
        {
            //Check if quest contains the last agricultural item
            ProductionManager.Item harvestableItem = quest.Items.Find(ProductionManager.IsLastAgricultureItem);
            if (harvestableItem != null)
            {
                ((GUILastItem)GameManager.GetGUIElement(typeof(GUILastItem))).Initialize(harvestableItem);
            }
            else
            {
                // Money still on the truck is collected before the serve request, so the two
                // requests go out in that order.
                if ((Trucks[0].Money >= 1))
                {
                    NetworkRequests.GetTruckMoney();
                }

                NetworkRequests.ServeCustomer(quest.ID);

                CrossPromotionManager.Show();
            }
        }
        else
        {
            GUITruckAccelerate guiTruckAccelerate = (GUITruckAccelerate)GameManager.GetGUIElement(typeof(GUITruckAccelerate));
            guiTruckAccelerate.Initialize(1);
        }
    }

    public static void DeleteQuestRequest(Customer quest)
    {
        NetworkRequests.DismissCustomer(quest.ID);
    }

    public static void GetTruckMoneyRequest()
    {
        NetworkRequests.GetTruckMoney();

        AudioManager.PlaySound(instance.getMoneySound);
    }

    public static void LeaseTruckRequest(int id)
    {
        // The chosen leasing type's Cost is compared with Coins before the rent request is sent.
        var leasingType = LeasingTypes.Find(obj => obj.ID == id);
        if (leasingType.Cost <= GameManager.Player.Coins)
        {
            NetworkRequests.RentTruck(id);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }
    public static void AccelerateTruckRequest()
    {
		// Sends at most one skip request: for the first truck in transit that is truck 1 or still
		// has leasing time left.
		foreach (Truck truck in Trucks)
		{
			if (truck.TransitDuration > 0)
			{
				if (truck.ID == 1 || truck.LeasingDuration > 0)
				{
					NetworkRequests.SkipTruckTravelTime(truck.ID);
					break;
				}
			}
		}
    }
    public static void AccelerateTruckCallback()
    {
        AudioManager.PlaySound(instance.skipCooldownSound);
    }
    public static void AddQuestSlotRequest()
    {
        if (GameManager.Player.Coins >= SlotCost)
        {
            AudioManager.PlaySound(instance.skipCooldownSound);
            NetworkRequests.BuyCustomerSlot();
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }
    public static void SkipCooldownRequest(Customer quest)
    {
        // A null SkipCost fails this check and opens the not-enough-currency window. When the cost
        // is met but the cooldown is one second or less, nothing is skipped and the customer list
        // is refreshed instead.
        if (quest.SkipCost != null && GameManager.Player.Coins >= quest.SkipCost)
        {
            if (quest.Duration > 1)
            {
                AudioManager.PlaySound(instance.skipCooldownSound);

                NetworkRequests.SkipCustomerCooldown(quest.ID);
            }
            else
            {
                NetworkRequests.GetCustomers();
            }
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    /// <summary>
    /// Seconds since the last skip-cost check in Update. It is reset once it passes 60.
    /// </summary>
    float coinsCostUpdateTimer = 0.0f;
    private void Awake()
    {
        instance = this;
        Customers = new List<Customer>();
        Trucks = new List<Truck>();
        coinsCostUpdateTimer = 0.0f;
    }

    private void Update()
    {
        //Trading post update
        if (Customers != null)
        {
            foreach (var quest in Customers)
            {
                if (quest.Duration > 0)
                {
                    quest.Duration -= Time.deltaTime;
                    if (quest.Duration <= 0)
                    {
                        quest.Duration = 0;
                        // A finished cooldown switches the post back to its Production state.
                        BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Production);
                    }
                    // About once a minute, the skip cost is recomputed as floor((Duration / 60) ^
                    // 0.25), and customers are requested again if it differs from SkipCost.
                    // Example: 960 seconds left gives 16 minutes, and 16^0.25 = 2, so a SkipCost
                    // of 2 sends nothing.
                    if (coinsCostUpdateTimer >= 60.0f)
                    {
                        double newCost = Math.Pow(quest.Duration / 60.0f, 0.25);
                        newCost = Mathf.Floor((float)newCost);
                        if (newCost != quest.SkipCost)
                        {
                            NetworkRequests.GetCustomers();
                        }
                    }
                }
            }
            if (coinsCostUpdateTimer > 60.0f)
            {
                coinsCostUpdateTimer = 0.0f;
            }
            coinsCostUpdateTimer += Time.deltaTime;
        }

        //Trucks update
        if (Trucks != null)
        {
            foreach (var truck in Trucks)
            {
                if (truck.TransitDuration > 0)
                {
                    truck.TransitDuration -= Time.deltaTime;
                    if (truck.TransitDuration <= 0)
                    {
                        BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Truck);
                    }
                }

                // Leasing for trucks above ID 1 counts down until it passes -1, then stops. Trucks
                // are requested again only on that frame, and only if the truck is also not in
                // transit and holds no money.
                if (truck.ID > 1 && truck.LeasingDuration > -1)
                {
                    truck.LeasingDuration -= Time.deltaTime;
                    if (truck.LeasingDuration <= -1 && truck.TransitDuration <= 0 && truck.Money <= 0)
                    {
                        NetworkRequests.GetTrucks();
                    }
                }
            }
        }

        // After UpdateCustomerDeliveryCheck, the post returns to its Production state once the 7
        // seconds run out.
        if(tradingPostUpdateTimer > 0)
        {
            tradingPostUpdateTimer -= Time.deltaTime;
            if(tradingPostUpdateTimer <= 0)
            {
                BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Production);
            }
        }
    }

    public static void UpdateCustomerDeliveryCheck()
    {
        instance.tradingPostUpdateTimer = 7.0f;
    }

    public static bool HasEnoughItemsForQuest(Customer quest)
    {
        bool hasReqItems = true;
        // Every required item must be held in at least the required amount. A quest with no items
        // yields true.
        foreach (ProductionManager.Item item in quest.Items)
        {
            hasReqItems &= ProductionManager.Items.Find(obj => obj.ItemID == item.ItemID).Amount >= item.Amount;
        }
        return hasReqItems;
    }

    private static IEnumerator InitializeMenuCoroutine()
    {
        // Waits, with the wait screen shown, until no request or batch is running, then one more
        // frame before hiding the screen.
        if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
        {
            GameManager.ShowWaitForNetworkScreen(true);

            while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
            {
                yield return null;
            }

            yield return null;

            GameManager.ShowWaitForNetworkScreen(false);
        }

        GameManager.OpenTradingMenu();
        ((GUICustomer)GameManager.GetGUIElement(typeof(GUICustomer))).Initialize();
        yield break;
    }
}
