/*
 * Keeps the tavern's customers and productions on the client, filled by InitializeCustomers and
 * InitializeProductions, and sends the player's tavern actions through NetworkRequests.
 * InitializeCustomers merges each incoming customer list into Customers. UpdateCustomers runs once
 * per second from FixedUpdate: it spawns a character prefab for each customer whose spawn
 * countdown has ended, sends away characters of customers no longer listed, and counts spawn and
 * leave timers down. FixedUpdate also advances every production's timers. Most state is static and
 * reached through Instance, so Awake must run before the static members are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TavernManager : MonoBehaviour
{
    #region TavernManagerDeclarations
    /// <summary>
    /// One tavern customer. UpdateCustomers lowers SpawnTime and LeaveTime by one on each
    /// once-per-second pass, so they hold seconds. Character is set only after the customer's
    /// prefab has been spawned.
    /// </summary>
    [Serializable]
    public class TavernCustomer
    {
        public int CustomerID;
        public float SpawnTime;
        public float LeaveTime;
        public int ItemID;
        public int RecipeID;
        public int Money;
        public bool Served;
        public TavernCharacter Character;
    }
    /// <summary>
    /// A running production. FixedUpdate lowers Duration and raises Started by the fixed time step,
    /// so Duration holds seconds left and Started holds seconds elapsed.
    /// </summary>
    public class TavernProduction
    {
        public int CustomerID { get; set; }
        public int ItemID { get; set; }
        public int ProductionID { get; set; }
        public int RecipeID { get; set; }
        public double Started { get; set; }
        public double Duration { get; set; }
    }
    #endregion

    GameObject instantiatedTipNote;
    [SerializeField] int possibleCustomerTypes;

    [SerializeField] GUITavernTipNote prefabTipNote;

    /// <summary>
    /// Customers whose character has been spawned in the scene. UpdateCustomers keeps this list in
    /// step with Customers, and IsTableOccupied reads it.
    /// </summary>
    List<TavernCustomer> currentCustomers = new List<TavernCustomer>(); 
    /// <summary>
    /// The customer list as last merged by InitializeCustomers. UpdateCustomers reads it to decide
    /// which characters to spawn or send away.
    /// </summary>
    public static List<TavernCustomer> Customers { get; private set; }
    public static List<TavernProduction> Productions { get; private set; }

    public static TavernManager Instance { get; set; }
    public static GameObject InstantiatedTipNote
    {
        get
        {
            return Instance.instantiatedTipNote;
        }
    }

    /// <summary>
    /// InitializeCustomers sets this to true when it receives an upgrade price of zero or less.
    /// </summary>
    public static bool MaxCustomerReached { get; set; }

    #region TavernBuilding
    public static Building TavernBuilding
    {
        get
        {
            // The building list is searched again on every access, so this is null while no
            // building with the tavern type ID exists. Callers here read Data.ID.Value directly
            // from the result.
            Building building = BuildingManager.Buildings.Find(obj => obj.Data.Type == TavernTypeID);

            return building;
        }
    }

    public static float TavernCustomerTipPercent { get; private set; }

    public static int TavernCustomerUpgradePrice { get; private set; }

    public static int TavernTypeID
    {
        get
        {
            return 212;
        }
    }
    #endregion

    private void Awake()
    {
        Instance = this;
        // Only Customers is created here. Productions stays null until InitializeProductions runs,
        // and FixedUpdate and ResetTavernManager both check for that.
        Customers = new List<TavernCustomer>();
    }

    #region Customers
    public static void CashTavernCustomerRequest(TavernProduction production)
    {
        // A null production sends the cash request without a production ID. Otherwise only the
        // given production's ID is sent.
        if(production == null)
        {
            NetworkRequests.CashTavernCustomers(TavernBuilding.Data.ID.Value);
        }
        else
        {
            NetworkRequests.CashTavernCustomers(TavernBuilding.Data.ID.Value, production.ProductionID);
        }
    }

    public static void DismissCustomer(TavernCustomer customer)
    {
        // Only a customer whose spawn countdown has reached zero can be dismissed. For any other
        // customer, or for null, no request is sent.
        if (customer != null && customer.SpawnTime <= 0)
            NetworkRequests.DismissTavernCustomer(TavernBuilding.Data.ID.Value, customer.CustomerID);
    }

    /// <summary>
    /// Gets the instant finish tavern production cost callback.
    /// </summary>
    /// <param name="premium">Total costs of instant finish</param>
    /// <param name="productionID">ProductionID of selected instant finish</param>
    public static void GetInstantFinishProductionCostCallback(int premium, int productionID, int completeInstantCost)
    {
        // A cost of zero or less opens nothing. Otherwise the dialog gets the entry in Productions
        // that matches productionID, or null if there is none.
        if (premium > 0)
        {
           ((GUIFinishImmediately)GameManager.GetGUIElement(typeof(GUIFinishImmediately))).Initialize(premium, completeInstantCost, Productions.Find(obj => obj.ProductionID == productionID));
        }
    }

    /// <summary>
    /// Gets the instant finish tavern production cost request.
    /// </summary>
    /// <param name="production">TavernProduction object to process</param>
    public static void GetInstantFinishTavernProductionCostRequest(TavernProduction production)
    {
        // No request is sent for a null production or for one with 5 seconds or less left.
        if (production != null && production.Duration > 5)
            NetworkRequests.GetFinishTavernProductionCost(TavernBuilding.Data.ID.Value, production.ProductionID);
    }

    public static void InitializeCustomers(List<TavernCustomer> customers, float customerTipPercent, int customerUpgradePrice)
    {
        // Does nothing while a friend is being visited, so the held customer state stays as it
        // was.
        if (GameManager.ActualVisitedFriendID.HasValue)
        {
            return;
        }

        // An upgrade price of zero or less marks the customer count as maxed and keeps the last
        // price unchanged.
        if (customerUpgradePrice > 0)
        {
            MaxCustomerReached = false;
            TavernCustomerUpgradePrice = customerUpgradePrice;
        }
        else
        {
            MaxCustomerReached = true;
        }

        // A tip percent of zero or less keeps the previous value, which ShowTipBonus checks.
        if (customerTipPercent > 0)
        {
            TavernCustomerTipPercent = customerTipPercent;
        }

        // Merges by CustomerID: listed customers are updated in place or added, and any not listed
        // are removed. Example: with IDs 1 and 2 held and 2 and 3 incoming, customer 2 is updated,
        // 3 is added and 1 is removed.
        foreach (TavernCustomer customer in customers)
        {
            TavernCustomer existingCustomer = Customers.Find(obj => obj.CustomerID == customer.CustomerID);
            if (existingCustomer != null)
            {
                // Fields are copied into the held object instead of replacing it. Character is not
                // copied, so the spawned character survives the refresh.
                existingCustomer.CustomerID = customer.CustomerID;
                existingCustomer.SpawnTime = customer.SpawnTime;
                existingCustomer.LeaveTime = customer.LeaveTime;
                existingCustomer.ItemID = customer.ItemID;
                existingCustomer.RecipeID = customer.RecipeID;
                existingCustomer.Money = customer.Money;
                existingCustomer.Served = customer.Served;
            }
            else
            {
                Customers.Add(customer);
            }
        }

        // Removals are collected first because a List cannot be changed while foreach walks it.
        // UpdateCustomers later sends the characters of removed customers away.
        List<TavernCustomer> customersToRemove = new List<TavernCustomer>();
        foreach (TavernCustomer existingCustomer in Customers)
        {
            if (customers.Find(obj => obj.CustomerID == existingCustomer.CustomerID) == null)
            {
                customersToRemove.Add(existingCustomer);
            }
        }
        foreach (TavernCustomer customerToRemove in customersToRemove)
        {
            Customers.Remove(customerToRemove);
        }

        // Reopens the tavern ring menu while the tavern view is active, so the menu shows the new
        // data.
        if (GameManager.ActualGameState == GameManager.GameState.Tavern)
        {
            ((GUIRingMenuTavern)GameManager.GetGUIElement(typeof(GUIRingMenuTavern))).Open();
        }
    }

    public static void InitializeProductions(List<TavernProduction> productions)
    {
        // The passed list replaces the old one instead of being merged, and FixedUpdate then
        // counts that list down.
        Productions = productions;

        if (GameManager.ActualGameState == GameManager.GameState.Tavern)
        {
            ((GUIRingMenuTavern)GameManager.GetGUIElement(typeof(GUIRingMenuTavern))).Open();
        }
    }

    public static void InstantFinishAllTavernProductions(int diamondCost)
    {
        // The cost is checked against the player's Coins before any request is sent. If Coins are
        // too low, the not-enough-currency window opens.
        if (diamondCost <= GameManager.Player.Coins)
        {
            NetworkRequests.FinishAllTavernProductions(TavernBuilding.Data.ID.Value);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    public static void InstantFinishTavernProduction(int diamondCost, TavernProduction production)
    {
        if (diamondCost <= GameManager.Player.Coins)
        {
            // This is checked only after the cost passes. A null production, or one with 5 seconds
            // or less left, sends nothing and opens no window.
            if (production != null && production.Duration > 5)
                NetworkRequests.FinishTavernProduction(TavernBuilding.Data.ID.Value, production.ProductionID);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    /// <summary>
    /// Determines whether the specified table is occupied.
    /// </summary>
    /// <param name="tableID">The table ID.</param>
    /// <returns><c>true</c> if the specified table is occupied; otherwise, <c>false</c>.</returns>
    public static bool IsTableOccupied(int tableID)
    {
        // A table counts as occupied when any spawned customer's character is past its WalkIn
        // state and its path ends at one of that table's chairs.
        var tableChairs = BuildingTavern.TableChairs[tableID];
        foreach (var customer in Instance.currentCustomers)
        {
            var character = customer.Character;
            if(character != null && character.CurrentState != "WalkIn" && character.CurrentState != "WalkIn" && 
               character.PathEndTransform != null && tableChairs.Contains(character.PathEndTransform))
            {
                return true;
            }
        }
        return false;
    }

    public static void OpenCustomerSkipTimeWindow(TavernCustomer customer)
    {
        GUITavernCustomerSkip guiTavernCustomerSkip = GameManager.GetGUIElement<GUITavernCustomerSkip>();
        guiTavernCustomerSkip.Initialize(customer);
    }

    public static void OpenBuyTavernWindow()
    {
        // Nothing opens if the shop has no entry for the tavern type. Otherwise the player's level
        // chooses between the level-too-low window and the buy window.
        ShopManager.ShopEntry tavern = ShopManager.ShopEntries.Find(obj => obj.BuildingID == TavernTypeID);

        if (tavern != null)
        {
            if(tavern.RequiredLevel > GameManager.Player.Level)
            {
                GameManager.GetGUIElement(typeof(GUITavernLevelTooLow)).Open();
            }
            else
            {
                GameManager.GetGUIElement(typeof(GUITavernBuy)).Open();
            }
        }
    }

    public static void ResetTavernManager()
    {
        // Each list is emptied in place instead of being replaced with a new one.
        if(Customers != null)
            Customers.Clear();
        if(Instance.currentCustomers != null)
            Instance.currentCustomers.Clear();
        if (Productions != null)
            Productions.Clear();
    }

    public static void ShowTipBonus()
    {
        // With no tip percent set, no note is shown.
        if (TavernCustomerTipPercent > 0)
        {
            if (Instance.instantiatedTipNote != null)
            {
                // The previous note is destroyed first, so at most one tip note exists.
                Destroy(Instance.instantiatedTipNote);
            }

            Instance.instantiatedTipNote = Instantiate(Instance.prefabTipNote.gameObject) as GameObject;

            if (Instance.instantiatedTipNote != null)
            {
                // The note is parented to the UI camera and placed at the camera's local origin
                // with unit scale.
                Instance.instantiatedTipNote.transform.parent = UICamera.mainCamera.transform;

                Instance.instantiatedTipNote.transform.localScale = new Vector3(1f, 1f, 1f);
                Instance.instantiatedTipNote.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Starts the tavern production.
    /// </summary>
    /// <param name="customer">Customer</param>
    /// <param name="recipe">Recipe</param>
    public static void StartTavernProduction(TavernCustomer customer, ProductionManager.Recipe recipe)
    {
        // Blocks an item that cannot be made at the current time. At night, this fires for an item
        // that is a day product but not a night product. By day, it fires for an item that is a
        // night product but not a day product. An item marked as both passes either way.
        if (NightTimeManager.IsNightActive != recipe.Item.IsNightProduct && NightTimeManager.IsNightActive == recipe.Item.IsDayProduct)
        {
            NightTimeManager.OpenLighthousePopup();
            return;
        }

        // A slot is free while the available slots exceed the running productions. For example, 3
        // slots and 2 productions sends the start request.
        if (ProductionManager.GetAvailableSlots(TavernBuilding) > Productions.Count)
        {
            NetworkRequests.StartTavernProduction(TavernBuilding.Data.ID.Value, customer.CustomerID);
        }
        else
        {
            // When no slot is free, the full-queue window opens only if the selected building has
            // an upgrade. Otherwise nothing happens.
            if (GameManager.SelectedBuilding.Data.ID != null && UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value) != null)
            {
                GUIFullQueue guiFullQueue = (GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue));
                guiFullQueue.Initialize(GUIFullQueue.GUIFullQueueState.BuildingUpgrade);
            }
        }
    }
    public static void StartTavernProductionWithPremiumRequest(List<ProductionManager.Item> items, int productionID, int diamondsCost)
    {
        GUIProduceWithPremium guiProduceWithPremium = (GUIProduceWithPremium)GameManager.GetGUIElement(typeof(GUIProduceWithPremium));
        guiProduceWithPremium.Initialize(items, 0, TavernBuilding.Data.ID.Value, diamondsCost, GUIProduceWithPremium.PremiumProductionType.Items, productionID, 1);
    }

    public static void UpgradeTavernCustomers()
    {
        // Coins are compared with the price last set by InitializeCustomers.
        if (GameManager.Player.Coins >= TavernCustomerUpgradePrice)
        {
            NetworkRequests.UpgradeTavern(TavernBuilding.Data.ID.Value);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }
    #endregion

    private void FixedUpdate()
    {
        // While a friend is being visited, no customers update and no production timers advance.
        if (this == null || GameManager.ActualVisitedFriendID.HasValue)
        {
            return;
        }

        UpdateCustomers();

        if (Productions != null)
        {
            for (int i = 0; i < Productions.Count; i++)
            {
                Productions[i].Duration -= Time.fixedDeltaTime;
                Productions[i].Started += Time.fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// The timer starts at one second, so the first customer pass runs one second after start.
    /// </summary>
    private float updateCustomerTimer = 1f;
    private void UpdateCustomers()
    {
        if (Customers != null && BuildingManager.Buildings != null && TavernBuilding != null)
        {
            updateCustomerTimer -= Time.fixedDeltaTime;
            // Throttles the rest of the method to once per second. The spawn and leave timers
            // below drop by 1 on each pass, which is why they hold seconds.
            if (updateCustomerTimer > 0.0f)
            {
                return;
            }
            updateCustomerTimer = 1.0f;
            if (currentCustomers != null)
            {
                List<TavernCustomer> charactersToRemove = new List<TavernCustomer>();
                // A spawned customer that is no longer in Customers, such as one removed by
                // InitializeCustomers, has its character told to Leave and is dropped from
                // currentCustomers.
                foreach (TavernCustomer guest in currentCustomers)
                {
                    if (guest != null && guest.Character != null && Customers.Find(obj => obj.CustomerID == guest.CustomerID) == null)
                    {
                        charactersToRemove.Add(guest);
                        guest.Character.Leave();
                    }
                }
                foreach (TavernCustomer characterToRemove in charactersToRemove)
                {
                    currentCustomers.Remove(characterToRemove);
                }
            }
            foreach (TavernCustomer customer in Customers)
            {
                if (customer == null)
                {
                    continue;
                }
                if (currentCustomers != null)
                {
                    // A character spawns once the spawn countdown has ended and no spawned entry
                    // exists yet for this ID.
                    if (customer.SpawnTime <= 0.0f && currentCustomers.Find(obj => obj.CustomerID == customer.CustomerID) == null)
                    {
                        // Seeding the shared UnityEngine.Random state with the customer ID gives
                        // the same customer the same character type every time. For example, with
                        // possibleCustomerTypes set to 3, it loads one of Tavern_Character_0 to
                        // Tavern_Character_2.
                        UnityEngine.Random.InitState(customer.CustomerID);
                        int charType = UnityEngine.Random.Range(0, Instance.possibleCustomerTypes);
                        GameObject character = (GameObject)Instantiate(Resources.Load("Character/Tavern_Character_" + charType));
                        customer.Character = character.GetComponent<TavernCharacter>();
                        customer.Character.GoToTavern(GameManager.TimeSinceInitialization < 3.0f);//spawn instantly if within first 3 seconds
                        if (!currentCustomers.Contains(customer))
                        {
                            currentCustomers.Add(customer);
                        }
                    }
                    // A served customer is told to Eat again on every pass.
                    if (customer.Served)
                    {
                        customer.Character.Eat();
                    }
                    if (customer.SpawnTime > 0)
                    {
                        customer.SpawnTime -= 1;
                        // When the countdown reaches zero, a fresh tavern overview is requested.
                        // The character itself spawns on the next pass, once SpawnTime is no
                        // longer positive.
                        if (customer.SpawnTime <= 0)
                        {
                            NetworkRequests.GetTavernOverview(TavernBuilding.Data.ID.Value);
                        }
                    }
                    if (customer.LeaveTime > 0)
                    {
                        customer.LeaveTime -= 1;
                        // Only a customer who is still unserved when the leave countdown ends
                        // triggers a fresh overview.
                        if (customer.LeaveTime <= 0 && !customer.Served)
                        {
                            NetworkRequests.GetTavernOverview(TavernBuilding.Data.ID.Value);
                        }
                    }
                }
            }
        }
        else
        {
            // Without customers, buildings or a tavern building, the spawned-customer list starts
            // over empty.
            currentCustomers = new List<TavernCustomer>();
        }
    }
}
