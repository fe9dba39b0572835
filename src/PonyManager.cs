//--------------------------------------------------
// PonyManager
// Manages all pony and customer related functions
//--------------------------------------------------

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PonyManager : MonoBehaviour
{
	//singleton stuff
	private static PonyManager instance;
    /// <summary>
    /// Set only in Awake, so it is null until a PonyManager has woken; the static request methods
    /// that play sounds or start coroutines through it depend on that.
    /// </summary>
    public static PonyManager Instance { get { return instance; } }
    private event Action<bool> cleanedPonyFeatureUp;

	[SerializeField] private AudioClip getMoneySound;
	[SerializeField] private AudioClip skipCooldownSound;

	// Timer-vars
	private float initialTime;
	/// <summary>
	/// Real-time timestamp of the last FixedUpdate tick, used to measure elapsed time independently
	/// of Time.timeScale.
	/// </summary>
	private float lastUpdatedTime;
	
	//Timer-Vars for updating each Questentry
	private double ponyQuestBoardUpdateTimer = 1.0;

	//loaded when game starts, contains ponyData, mainly for Ponyfarm and Ponystable
	public static List<Customer> Customers { get; private set; }
	
	//customers only targeted at Questboard
	public static List<BuildingPonyCustomer> PonyCustomers { get; private set; }

	//Ponys in the Farm
	public static List<Pony> Ponys { get; private set; }

	//recipes for the Stable
	public static List<ProductionManager.Recipe> Productions { get; private set; }
	
	/// <summary>
	/// Filled by SetSlotCostCallback and compared with the player's coins in AddQuestSlotRequest.
	/// </summary>
	public static int NextSlotCost { get; set; }
	public static int SlotAmount { get; set; }
	public static int WeeklyPoints { get; set; }

	/// <summary>
	/// Returns the first building whose data type is 262, or null when none is placed.
	/// </summary>
	public static Building PonyBuilding
    {
        get
        {
			Building building = BuildingManager.Buildings.Find(obj => obj.Data.Type == 262);
			return building;
        }
    }

	/// <summary>
	/// Cleanups the pony feature variables.
	/// </summary>
	public static void CleanUp()
	{
		// Each list is null-checked because CleanUp is static and may run before Awake has created
		// them.
		if (Customers != null) { Customers.Clear(); }
        if (PonyCustomers != null)
        {
            // Destroy failures are swallowed so one broken entry does not stop the remaining
            // objects from being cleared.
            foreach (BuildingPonyCustomer ponyCustomer in PonyCustomers)
            {
                try
                {
                    Destroy(ponyCustomer.gameObject);
                }
                catch { }
            }
            PonyCustomers.Clear();
        }
        // Also destroys customers present in the scene but not tracked in PonyCustomers.
        foreach (BuildingPonyCustomer ponyCustomer in FindObjectsOfType<BuildingPonyCustomer>())
        {
            try
            {
                Destroy(ponyCustomer.gameObject);
            }
            catch { }
        }

        if (Ponys != null)
        {
            foreach (Pony pony in Ponys)
            {
                try
                {
                    Destroy(pony.gameObject);
                }
                catch { }
            }
            Ponys.Clear();
        }
        // Same sweep for Pony objects that are not tracked in Ponys.
        foreach (Pony pony in FindObjectsOfType<global::Pony>())
        {
            try
            {
                Destroy(pony.gameObject);
            }
            catch { }
        }
        if (Productions != null) { Productions.Clear(); }

		if (BuildingManager.Buildings != null)
		{
			// FindAll returns a separate list, so removing entries from BuildingManager.Buildings
			// inside this loop does not disturb the enumeration.
			foreach (Building building in BuildingManager.Buildings.FindAll(obj => obj.Data.Type == 262))
			{
				try
				{
					Destroy(building.gameObject);
				}
				catch { }
				BuildingManager.Buildings.Remove(building);
			}
		}
	}

	/// <summary>
	/// Sets the cost for the next baught Quest-Slot
	/// </summary>
	/// <param name="slotCost">Slot cost.</param>
	public static void SetSlotCostCallback(int slotCost)
	{
		NextSlotCost = slotCost;
	}

	/// <summary>
	/// Sets all the received quests / rides
	/// </summary>
	/// <param name="customerEntries">Customer entries.</param>
	/// <param name="firstTime">If is first time -> no spawnin</param>
	public static void SetQuestsCallback(JsonArray customerEntries, bool firstTime = false)
    {
        // Without a shop entry for building 262 the callback returns, leaving Customers and the
        // spawned objects unchanged.
        ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == 262);

        if (shopEntry == null)
        {
            return;
        }

        List<Customer> tourList = new List<Customer>();

		// customersOld keeps a reference to the previous list; since Customers is later replaced
		// by tourList, it still holds the old entries for the comparison below.
		List<Customer> customersOld = new List<Customer>();
        customersOld = Customers;

		// On the first call spawn is false; on later calls it is true only when there were no
		// customers before.
		bool spawn = firstTime ? !firstTime : Customers.Count <= 0;

		foreach (JsonObject jsonObject in customerEntries)
		{
			Customer customer = new Customer();
            customer.Ponytour = new ProductionManager.Ponytour();

            customer.ID = jsonObject.GetInt("customerId").Value;
			customer.Slot = jsonObject.GetInt("slot").Value;
			customer.OnTour = jsonObject.GetBool("accepted").Value;
            // Positive countdowns get one extra second, e.g. spawn 30 becomes Cooldown 31, while 0
            // or negative values are kept, so a customer whose countdown is already over still
            // counts as due.
            customer.Cooldown = jsonObject.GetInt("spawn").Value <= 0 ? jsonObject.GetInt("spawn").Value : jsonObject.GetInt("spawn").Value + 1;

			if (jsonObject.ContainsKey("skip"))
			{
				// SkipCooldown keeps its default of 0 when the key is absent.
				customer.SkipCooldown = jsonObject.GetInt("skip").Value;
			}

            customer.Ponytour.ID = jsonObject.GetInt("tour_id").Value;
            customer.Ponytour.CustomerID = jsonObject.GetInt("customerId").Value;
            customer.Ponytour.TourLevel = jsonObject.GetInt("tour_level").Value;
            // Like the spawn value, a positive length gains one second (length 120 becomes
            // Duration 121) and zero stays zero.
            customer.Ponytour.Duration =    jsonObject.GetInt("length").Value > 0
                                            ?
                                                jsonObject.GetInt("length").Value + 1
                                            :
                                                jsonObject.GetInt("length").Value;
            customer.Ponytour.Money = jsonObject.GetInt("money").Value;
            customer.Ponytour.Fatigue = jsonObject.GetInt("energy").Value;
            customer.Ponytour.Points = jsonObject.GetInt("points").Value;
            // Return follows the same rule; a Return of 0 together with OnTour and Money above 0
            // marks a finished ride waiting to be paid out.
            customer.Ponytour.Return =  jsonObject.GetInt("return").Value > 0
                                        ?
                                            jsonObject.GetInt("return").Value + 1
                                        :
                                            jsonObject.GetInt("return").Value;

            tourList.Add(customer);
		}
		
		Customers = tourList;

		// Sorting by slot keeps the list in board order, e.g. slots 3, 1, 2 become 1, 2, 3.
		Customers.Sort((x,y) => x.Slot.CompareTo(y.Slot));

		// In case this function is called remotely, we need to open/refresh the related interface
        BuildingPonyQuestboard.Instance.ChangeState(Building.BuildingActionState.Production);

        // Refresh the menu, if it's open
        if (GameManager.ActualGameState == GameManager.GameState.Ponystable)
        {
            // Only rebuilds the stable ring menu when that state is the active one.
            ProductionManager.InitializeRingMenu();
        }
        
        // Refresh the menu, if it's open
        if (GameManager.ActualGameState == GameManager.GameState.Ponyride)
        {
            GameManager.GetGUIElement<GUIPonyCustomer>().Initialize();
        }
		
		// Switches the quest board's state after the menus have been refreshed.
		BuildingPonyQuestboard.Instance.ChangeState(Building.BuildingActionState.Pony);
		
		foreach (Customer ride in Customers)
		{
			// Customers missing from the old list spawn with the computed spawn flag; known
			// customers spawn with alreadyInFarm true. Either way, only those whose Cooldown has
			// reached 0 or below are spawned.
			Customer check = customersOld.Find(obj => obj.ID == ride.ID);

			if (check == null)
            {
            	if (ride.Cooldown <= 0)
				InstantiatePonyCustomer(ride, spawn);
            }
            else
            {
            	if (ride.Cooldown <= 0)
				InstantiatePonyCustomer(ride, true);
            }
            
		}
	}

	/// <summary>
	/// Sets a single customer
	/// </summary>
	/// <param name="customer">Customer.</param>
	public static void SetCustomerCallback(Customer customer)
    {
        // Same early exit as SetQuestsCallback when no shop entry for building 262 exists.
        ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == 262);

        if (shopEntry == null)
        {
            return;
        }

        Customer changedCustomer = Customers.Find(obj => obj.ID == customer.ID);

        if (changedCustomer != null)
        {
            // The entry is replaced by the passed object rather than updated field by field, then
            // the list is sorted again so slot order holds.
            Customers.Remove(changedCustomer);

            changedCustomer = customer;

            Customers.Add(changedCustomer);

            Customers.Sort ( ( x, y ) => x.Slot.CompareTo ( y.Slot ) );

            ProductionManager.Pony pony = ProductionManager.Ponys.Find(obj => obj.CustomerID == changedCustomer.ID);

            if (pony != null)
            {
            	// Keeps the linked pony's full transit time in step with the new tour duration.
            	pony.FullTransitDuration = changedCustomer.Ponytour.Duration;
            }
        }
		
		GameManager.CloseOpenWindow();
		// Runs whether or not the ID was found in Customers, with alreadyInFarm false.
		InstantiatePonyCustomer(customer, false);
    }

	/// <summary>
	/// set all the Ponys that are in the farm
	/// </summary>
	/// <param name="pony">Single Pony</param>
	public static void SetPonyDataCallback(ProductionManager.Pony pony)
    {
    	if (pony != null)
    	{
    		// Guards against ProductionManager.Ponys not being loaded yet; a pony with an unknown
    		// ID is ignored rather than added.
    		ProductionManager.Pony changedPony = ProductionManager.Ponys != null ? ProductionManager.Ponys.Find(obj => obj.ID == pony.ID) : null;
            
            if (changedPony != null)
            {
	            ProductionManager.Ponys.Remove(changedPony);
	            ProductionManager.Ponys.Add(pony);
	            BuildingPonyQuestboard.Instance.ChangeState(Building.BuildingActionState.Pony); // refreshing pony stable
	            // The building is found through the pony's BuildingID and has its state switched
	            // directly.
	            Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == pony.BuildingID);
	            building.ChangeState(Building.BuildingActionState.Pony);
            }
    	}
        // Refresh the menu, if it's open
        if (GameManager.ActualGameState == GameManager.GameState.Ponystable)
        {
            ProductionManager.InitializeRingMenu();
        }
        
        // Refresh the menu, if it's open
        if (GameManager.ActualGameState == GameManager.GameState.Ponyride)
        {
            GameManager.GetGUIElement<GUIPonyCustomer>().Initialize();
        }
    }

	/// <summary>
	/// Opens the Ponybar-Menu
	/// </summary>
	public static void InitializeMenu()
    {
		// A finished ride with unpaid money takes priority: the cash is collected and the menu is
		// not opened on this call.
		Customer reciveReward = Customers.Find ( obj => obj.Ponytour.Return <= 0 && obj.OnTour && obj.Ponytour.Money > 0);

		if (reciveReward != null)
            GetPonyMoneyRequest();
		else
			instance.StartCoroutine(InitializeMenuCoroutine ());
    }

	/// <summary>
	/// Sends a start ride request to the backend
	/// </summary>
	/// <param name="customer">Customer.</param>
	/// <param name="pony">Pony.</param>
	public static void ServeCustomerRequest(Customer customer, ProductionManager.Pony pony)
    {
		//checking that there are not other rides in progress
        if (customer != null && pony != null && pony.TransitDuration <= 0)
        {
            // A ride starts only when both arguments are present and the pony has no transit time
            // left; otherwise the accelerate window is opened with 1.
            NetworkRequests.StartPonyRide(pony.ID, customer.Slot);
        }
        else
        {
			((GUIPonyAccelerate)GameManager.GetGUIElement (typeof(GUIPonyAccelerate))).Initialize (1);
        }
    }

	/// <summary>
	/// Dismiss a customer
	/// </summary>
	/// <param name="customer">Customer.</param> 
	public static void DeleteQuestRequest(Customer customer)
    {
        // The dismiss request is sent before the spawned customer, if any, is switched to its sad
        // movement.
        NetworkRequests.DismissPonyCustomer(customer.ID);

		BuildingPonyCustomer ponyCustomer = PonyCustomers.Find ( obj => obj.ID == customer.ID);

        if (ponyCustomer != null)
        {
            ponyCustomer.CurrentMovementState = BuildingPonyCustomer.MovementState.Sad;
            ponyCustomer.SetNewAction();
        }
    }

	/// <summary>
	/// Collect PonyMoney request -> gives points and money
	/// </summary>
	public static void GetPonyMoneyRequest()
    {
        // Plays the money sound and refreshes the board right after the collect request is sent.
        NetworkRequests.CollectPonyCash();

        AudioManager.PlaySound(instance.getMoneySound);
    
        BuildingPonyQuestboard.Instance.ChangeState(Building.BuildingActionState.Pony);
    }

	/// <summary>
	/// Accelerate the pony
	/// </summary>
	/// <param name="customer">Customer.</param>
	public static void AcceleratePonyRequest(Customer customer)
    {
		// A null customer is ignored before any lookup or request.
		if (customer == null)
			return;
		
		BuildingPonyCustomer cust = PonyCustomers.Find( obj => obj.ID == customer.ID);

		if (cust != null)
		{
			// Slots are 1-based, so slot 1 parents the customer under waiting point index 0.
			cust.gameObject.transform.parent = BuildingMain.Instance.PonyWaitingPoint[cust.Slot - 1];
			cust.gameObject.transform.parent = BuildingMain.Instance.PonyWaitingPoint[cust.Slot - 1];
	    	cust.CurrentMovementState = BuildingPonyCustomer.MovementState.LeaveFarm;
            cust.SetNewAction();
		}
		
		// The skip request is keyed by slot, not by customer ID.
		NetworkRequests.SkipPonyTravelTime(customer.Slot);

        AudioManager.PlaySound(instance.skipCooldownSound);
    }

	/// <summary>
	/// Add the Quest-Slot
	/// </summary>
	public static void AddQuestSlotRequest()
    {
        // Checks coins locally before sending; with too few coins only the not-enough-currency
        // window opens.
        if (GameManager.Player.Coins >= NextSlotCost)
        {
            AudioManager.PlaySound(instance.skipCooldownSound);
			NetworkRequests.AddPonyBoardSlot();
        }
        else
        {
        	GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

	/// <summary>
	/// Initializes the ponybar menu coroutine
	/// </summary>
	/// <returns></returns>
	private static IEnumerator InitializeMenuCoroutine()
    {
    	// Waiting until every network request has been completed
        if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
        {
            // The wait screen is shown only when a request or batch is already running.
            GameManager.ShowWaitForNetworkScreen(true);
            while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
            {
                yield return null;
            }
            // One more frame is yielded after the requests finish, before the wait screen is
            // hidden.
            yield return null;
            GameManager.ShowWaitForNetworkScreen(false);
        }

        // The menu is opened first and then initialized.
        GameManager.OpenPonyCustomerMenu();
        GameManager.GetGUIElement<GUIPonyCustomer>().Initialize();
	}

	/// <summary>
	/// Cteates a new pony-customer-Entity
	/// </summary>
	/// <param name="tour">Tour.</param>
	public static void InstantiatePonyCustomer(Customer tour, bool alreadyInFarm)
    {
      	// When there is no tour, or while a friend's farm is visited, the first child of each
      	// occupied waiting point is destroyed and nothing is spawned.
      	if (tour == null || GameManager.ActualVisitedFriendID.HasValue)
        {
            for(int i = 0; i < BuildingMain.Instance.PonyWaitingPoint.Count; i++)
            {
                if (BuildingMain.Instance.PonyWaitingPoint[i].childCount > 0)
                {
                    Destroy(BuildingMain.Instance.PonyWaitingPoint[i].GetChild(0).gameObject);
                }
            }
            return;
        }

		BuildingPonyCustomer cust = PonyCustomers.Find ( obj => obj.ID == tour.ID);
		// Seeding with the customer ID makes the same customer always pick the same prefab index;
		// Range(0,7) on ints yields 0 to 6.
		UnityEngine.Random.InitState(tour.ID);
		int type = UnityEngine.Random.Range(0,7);
		
		//if no customer with this ID in the customer-list -> create a new one
        if (cust == null)
        {
        	// An on-tour customer whose remaining Return is under half the Duration enters facing
        	// -90 degrees, otherwise 90; e.g. Duration 100 and Return 40 gives -90.
        	GameObject obj;
        	//entering the farm via the right side or via the left side based on the slot-number
        	if (tour.OnTour && tour.Ponytour.Return < tour.Ponytour.Duration * 0.5)
        	{
                obj = (GameObject)Instantiate(Resources.Load("Character/Pony_Customer_" + type), BuildingMain.Instance.PathStart.position, Quaternion.Euler(0, -90, 0));
        	}
        	else
        	{
				obj = (GameObject)Instantiate(Resources.Load("Character/Pony_Customer_" + type), BuildingMain.Instance.PathStart.position, Quaternion.Euler(0, 90, 0));
        	}
            // A prefab without a BuildingPonyCustomer component is destroyed and nothing is added
            // to PonyCustomers.
            BuildingPonyCustomer script = obj.GetComponent<BuildingPonyCustomer>();
			
            if (script == null)
            {
                Destroy(obj);
                return;
            }

            // Tracked customers are looked up by ID, so a customer already in PonyCustomers is not
            // created twice by repeated calls.
            script.Initialize(tour.ID, tour.Slot, alreadyInFarm);

            PonyCustomers.Add(script);
        }
        
        //check if customer is in the customerlist and ready to leave -> custommer goes to the exitpoint
        else if (cust != null && tour.Ponytour.Return <= 0 && tour.OnTour && tour.Ponytour.Money > 0)
        {
			// An existing customer whose ride is finished and still has money to pay out is sent
			// toward the exit.
			cust.CurrentMovementState = BuildingPonyCustomer.MovementState.LeaveFarm;
            cust.SetNewAction();
        }
        
        //check if a 'normal' customer left and nobody is behind the attached object
        for(int i = 0; i < PonyCustomers.Count; i++)
        {
        	// Any spawned customer whose ID is no longer in Customers is a candidate for removal.
        	var child = Customers.Find(obj => obj.ID == PonyCustomers[i].ID);
        	
            if (child == null)
            {
				// Only customers entering, waiting, cheering or riding are removed; others, such
				// as those leaving, keep their current action.
				if (PonyCustomers[i].CurrentMovementState == BuildingPonyCustomer.MovementState.EnterFarm || 
					PonyCustomers[i].CurrentMovementState == BuildingPonyCustomer.MovementState.Wait ||
					PonyCustomers[i].CurrentMovementState == BuildingPonyCustomer.MovementState.Cheer ||
					PonyCustomers[i].CurrentMovementState == BuildingPonyCustomer.MovementState.Ride)
					{
					    Destroy(PonyCustomers[i].gameObject);
		           		PonyCustomers.Remove(PonyCustomers[i]);
		           		// Steps the index back so the element that moved into the removed slot is
		           		// still checked.
		           		i--;
					}
            }
        }

        for(int i = 0; i < BuildingMain.Instance.PonyWaitingPoint.Count; i++)
        {
            // If a waiting point ends up with more than one child, the child at index 0 is
            // destroyed, removing one per call.
            if (BuildingMain.Instance.PonyWaitingPoint[i].childCount > 1)
            {
                Destroy(BuildingMain.Instance.PonyWaitingPoint[i].GetChild(0).gameObject);
            }
        }
    }

	/// <summary>
	/// check if you can skip the cooldown before the customer comes
	/// </summary>
	/// <param name="customer">Customer.</param>
	public void SkipCustomerCooldown(Customer customer)
	{
		// Only the spawned customer object is changed here; no request is sent.
		BuildingPonyCustomer cust = PonyCustomers.Find ( obj => obj.ID == customer.ID);

		if (cust != null)
		{
			cust.CurrentMovementState = BuildingPonyCustomer.MovementState.EnterFarm;
            cust.SetNewAction();
		}
	}

	/// <summary>
	/// Continues a ride
	/// </summary>
	/// <param name="tour">Tour.</param>
	public void ContinuePonyRide(Customer tour)
	{
		StartCoroutine(StartRide(tour, false));
	}

	/// <summary>
	/// Starts a pony ride
	/// </summary>
	/// <param name="tour">Tour.</param>
	public void StartPonyRide(Customer tour)
	{
		StartCoroutine(StartRide(tour));
	}
	private IEnumerator StartRide(Customer tour, bool start = true)
    {
      	// Waits one second before changing the customer's movement state.
      	yield return new WaitForSeconds(1f);

		BuildingPonyCustomer child = PonyCustomers.Find ( obj => obj.ID == tour.ID);

        if (child != null)
        {
			// start true makes the customer cheer, as for a newly started ride; false puts it
			// straight into the ride state.
			if (start)
				child.CurrentMovementState = BuildingPonyCustomer.MovementState.Cheer;
			else
				child.CurrentMovementState = BuildingPonyCustomer.MovementState.Ride;
				
            child.SetNewAction();
        }
    }

	//setting up the singlotn instance
    private void Awake()
	{
		// The static lists are recreated here, so any state from an earlier PonyManager is
		// discarded.
		instance = this;

        Customers = new List<Customer>();
        PonyCustomers = new List<BuildingPonyCustomer>();
        Ponys = new List<Pony>();

		// Starting the timestamp here keeps the first FixedUpdate delta from spanning the time
		// before Awake.
		initialTime = lastUpdatedTime = Time.realtimeSinceStartup;	
	}
		
	private void FixedUpdate()
    {
        // lastUpdatedTime is not advanced while visiting, so the first tick afterwards counts the
        // whole visit as elapsed time.
        if (GameManager.ActualVisitedFriendID.HasValue)
        {
            return;
        }

		// Real time is accumulated instead of Time.deltaTime, so countdowns ignore Time.timeScale.
		float deltaTime = Time.realtimeSinceStartup - lastUpdatedTime;
		
		ponyQuestBoardUpdateTimer += deltaTime;

        lastUpdatedTime = Time.realtimeSinceStartup;
		
        // The timer starts at 1.0, so the first tick processes immediately; afterwards countdowns
        // run about once per second with the accumulated amount.
        if (ponyQuestBoardUpdateTimer >= 1.0f) // one second passed
        {
            if (Customers != null)
            {
            	foreach (Customer customer in Customers)
                {
					if (customer.OnTour && customer.Ponytour.Return > 0)
					{
	                    // The full accumulated time is subtracted, e.g. 1.02 seconds, not a fixed
	                    // second.
	                    customer.Ponytour.Return -= ponyQuestBoardUpdateTimer;
	
	                    if (customer.Ponytour.Return <= 0)
	                    {
	                        // Clamped to 0 so the finished-ride check (Return <= 0 with money)
	                        // matches exactly.
	                        customer.Ponytour.Return = 0.0;
							ProductionManager.Pony pony = ProductionManager.Ponys.Find(obj => obj.CustomerID == customer.ID);
							
							if (pony != null)
							{
								// Ends the pony's transit at the same moment as the ride.
								pony.TransitDuration = customer.Ponytour.Return;
							}
							BuildingPonyCustomer cust = PonyCustomers.Find(obj => obj.ID == customer.ID);
						
							if (cust != null)
							{
								// Reparents the customer under its slot's waiting point before it
								// starts leaving.
								cust.gameObject.transform.parent = BuildingMain.Instance.PonyWaitingPoint[cust.Slot - 1];
								cust.gameObject.transform.parent = BuildingMain.Instance.PonyWaitingPoint[cust.Slot - 1];
						    	cust.CurrentMovementState = BuildingPonyCustomer.MovementState.LeaveFarm;
						        cust.SetNewAction();
							}
							
							// Both lists are refreshed from the server, since the finished ride
							// changes customers and ponies.
							NetworkRequests.GetPonyCustomers();
							NetworkRequests.GetPonyFarmOverview();
							
	                        if (GameManager.ActualGameState == GameManager.GameState.Ponyride || GameManager.ActualGameState == GameManager.GameState.Ponystable)
	                        {
	                        	// An open customer window is closed because its data is now stale.
	                        	GameManager.GetGUIElement<GUIPonyCustomer>().OnClickClose();
	                        }
	                    }
	                }
					// Cooldown is counted down independently of the tour check above.
					if (customer.Cooldown > 0)
					{
						customer.Cooldown -= ponyQuestBoardUpdateTimer;
	                    // Called on every tick once the cooldown is 25 or below; only the first
	                    // call creates the customer, later ones find it by ID.
	                    if (customer.Cooldown <= 25)
	                    {
	                    	InstantiatePonyCustomer(customer, false);
	                    }

                        // While SkipCooldown is above 1 and the cooldown is 599 or below,
                        // customers are re-requested on each tick.
                        if (customer.SkipCooldown > 1 && customer.Cooldown <= 599)
                        {
                            NetworkRequests.GetPonyCustomers();
                        }
	                }
                }
            }
            if (ProductionManager.Ponys != null)
            {
				foreach (ProductionManager.Pony pony in ProductionManager.Ponys)
				{
					// Only positive transit times are counted down, so the refresh fires once,
					// when the value first drops to 0 or below.
					if (pony.TransitDuration > 0)
					{
						pony.TransitDuration -= ponyQuestBoardUpdateTimer;
						
	                    if (pony.TransitDuration <= 0)
	                    {
							NetworkRequests.GetPonyCustomers();
							NetworkRequests.GetPonyFarmOverview();
	                    }
	                }
	                
                	// Feed time follows the same pattern and only refreshes the farm overview.
                	if (pony.FeedEnd > 0)
                	{
                		pony.FeedEnd -= ponyQuestBoardUpdateTimer;
						
	                    if (pony.FeedEnd <= 0)
	                    {
							NetworkRequests.GetPonyFarmOverview();
	                    }
                	}
				}
            }

            // Resetting after processing keeps leftover time from being applied twice.
            ponyQuestBoardUpdateTimer = 0.0f;
        }
    }

	//ponyRider
	public class Customer
    {
        /// <summary>
        /// Matches customerId from the server and the BuildingPonyCustomer ID used for lookups.
        /// </summary>
        public int ID;
        /// <summary>
        /// 1-based board slot, used for sorting and as waiting point index Slot - 1.
        /// </summary>
        public int Slot;
		public int SkipCooldown;
        public int Avatar;
        public bool OnTour;
        /// <summary>
        /// A double so that fractional real-time seconds can be subtracted each tick.
        /// </summary>
        public double Cooldown;
        public ProductionManager.Ponytour Ponytour;
    }
}
