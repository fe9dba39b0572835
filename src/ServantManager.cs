/*
 * Keeps the static list of servant data and mirrors it in the scene as ServantDisplay objects
 * loaded from Resources, placing each one at an idle point or at the servant slot of the building
 * it works in. SetServants, ClearServants, AddServants and ChangeServants change the data and then
 * call InstantiateOrDestroyServants, which destroys orphaned displays, creates missing ones and
 * repositions all of them. Awake must run before any static call, since it stores the instance
 * that supplies the serialized points and particle prefab, and OnLoadLevel must run before syncing
 * displays, because it creates the display list. Update counts down work time for busy servants
 * and asks for a status update once a timer runs out.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0649

public class ServantManager : MonoBehaviour
{
    /// <summary>
    /// Displays currently in the scene, matched to Servants by Data.ID; null until the first
    /// OnLoadLevel.
    /// </summary>
    private static List<ServantDisplay> instantiatedServants;

    public static List<Servant> Servants { get; private set; }

    public static List<ServantConfig> ServantTypes { get; private set; }

    /// <summary>
    /// Set in Awake; static methods read the serialized idle points and particle prefab through it.
    /// </summary>
    private static ServantManager instance;

    [SerializeField]
    private Transform[] servantIdlePoints;
    [SerializeField]
    private Transform servantsFullIdlePoints;
    [SerializeField]
    private GameObject particleSpawn;

    public class Servant
    {
        public int ID;
        public int BuildingID;
        public int Type;
        /// <summary>
        /// Seconds counted down in Update; it may fall to -2 before a status refresh is requested.
        /// </summary>
        public double TimeRemaining;

        /// <summary>
        /// A BuildingID of zero or less means the servant is not assigned to any building.
        /// </summary>
        public bool IsIdle { get { return BuildingID <= 0; } }
    }

    public class ServantConfig
    {
        public int TypeID;
        public int FullRentTime;
        public float ProductionMultiplier;
        public int DiamondCost;
        public bool IsAvailable;

        /// <summary>
        /// Example: a multiplier of 0.75 gives (1 - 0.75) * 100 = 25 percent.
        /// </summary>
        public int ProductionReductionInPercent { get { return Mathf.RoundToInt((1.0f - ProductionMultiplier) * 100.0f); } }
    }

    public static void InitializeConfig(List<ServantConfig> servantTypes)
    {
        ServantTypes = servantTypes;
    }

    public static void SetServants(List<Servant> servants)
    {
        Servants = servants;
        // The given list object itself becomes Servants, so later AddServants and ChangeServants
        // calls modify the caller's list.
        InstantiateOrDestroyServants();
    }

    public static void ClearServants()
    {
        Servants = new List<Servant>();
        InstantiateOrDestroyServants();
    }

    public static void AddServants(List<Servant> servants)
    {
        // Appends without checking IDs, unlike ChangeServants; Servants must already be set by
        // SetServants, ClearServants or OnLoadLevel.
        Servants.AddRange(servants);
        InstantiateOrDestroyServants();
    }

    public static void ChangeServants(List<Servant> servants)
    {
        foreach(Servant newServant in servants)
        {
            // Matches by ID: an incoming servant with ID 5 found at index 2 replaces element 2,
            // and an unknown ID is appended; servants missing from the incoming list are kept.
            int index = Servants.FindIndex(obj => obj.ID == newServant.ID);
            if(index >= 0)
            {
                Servants[index] = newServant;
            }
            else
            {
                Servants.Add(newServant);
            }
        }
        InstantiateOrDestroyServants();
    }

    public static void InstantiateOrDestroyServants()
    {
        // Remove all servants without data.
        for(int i = instantiatedServants.Count - 1; i >= 0; --i)
        {
            ServantDisplay servantDisplay = instantiatedServants[i];
            if(!Servants.Exists(obj => obj.ID == servantDisplay.Data.ID))
            {
                Destroy(servantDisplay.gameObject);
                instantiatedServants.RemoveAt(i);
            }
        }

        // Instantiate and initialize all missing servants.
        foreach(Servant servant in Servants)
        {
            ServantDisplay servantDisplay = instantiatedServants.Find(obj => obj.Data.ID == servant.ID);
            if(servantDisplay == null)
            {
                // Prefab path is built from the type, e.g. Type 2 loads "Servants/Servant2"; when
                // no prefab exists the servant gets no display on this call and is tried again on
                // the next one.
                GameObject servantPrefab = Resources.Load("Servants/Servant" + servant.Type) as GameObject;
                if(servantPrefab == null)
                {
                    continue;
                }

                ServantDisplay newServantDisplay = Instantiate(servantPrefab).GetComponent<ServantDisplay>();
                if(newServantDisplay == null)
                {
                    continue;
                }

                newServantDisplay.Initialize(servant);
                instantiatedServants.Add(newServantDisplay);
            }
            else if(servantDisplay.Data != servant)
            {
                // Reference comparison: a display whose data object was replaced, e.g. by
                // ChangeServants, is re-initialized with the new object.
                servantDisplay.Initialize(servant);
            }
        }

        // Place servants at correct position.
        int roundRobin = 0;
        // roundRobin counts only idle servants: with 3 idle points and 5 idle servants, the first
        // three get points 0 to 2 and the last two go to servantsFullIdlePoints.
        for(int i = 0; i < instantiatedServants.Count; ++i)
        {
            if(instantiatedServants[i].Data.IsIdle)
            {
                if(roundRobin < instance.servantIdlePoints.Length)
                {
                    PlaceServantDisplay(instantiatedServants[i], instance.servantIdlePoints[roundRobin]);
                }
                else
                {
                    PlaceServantDisplay(instantiatedServants[i], instance.servantsFullIdlePoints);
                }
                roundRobin++;
            }
            else
            {
                // Finds the building the servant works in by its ID to choose the parent
                // transform.
                Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == instantiatedServants[i].Data.BuildingID);
                if(building != null && BuildingManager.IsProductionBuilding(building))
                {
                    PlaceServantDisplay(instantiatedServants[i], ((BuildingProduction)building).ServantTransformParent);
                }
                else if(building != null && building is BuildingStable)
                {
                    PlaceServantDisplay(instantiatedServants[i], ((BuildingStable)building).ServantTransformParent);
                }
                else if(building != null && building is BuildingField)
                {
                    PlaceServantDisplay(instantiatedServants[i], ((BuildingField)building).ServantTransformParent);
                }
                else if(building != null && building is BuildingTavern)
                {
                    // Servant is busy in tavern.
                    continue;
                }
                else
                {
                    // With no matching building the display is moved to a far point while keeping
                    // its current parent; tavern servants instead keep whatever position they
                    // already have.
                    instantiatedServants[i].transform.position = new Vector3(-100.0f, -100.0f, -100.0f);
                }
            }
        }

        if(GameManager.ActualGameState == GameManager.GameState.Production && GameManager.SelectedBuilding != null)
        {
            // Rebuilds the production ring menu so it reflects the changed servant assignments
            // while a building is selected.
            ProductionManager.InitializeRingMenu();
        }

        if(GameManager.ActualGameState == GameManager.GameState.Tavern && GameManager.SelectedBuilding != null)
        {
            // Re-requests the tavern overview so the open tavern view matches the new servant
            // data.
            NetworkRequests.GetTavernOverview(TavernManager.TavernBuilding.Data.ID.Value);
        }
    }

    public static void AssignServantToBuilding(Servant servant)
    {
        if(GameManager.SelectedBuilding == null || GameManager.SelectedBuilding.Data.ID == null || servant == null)
        {
            return;
        }

        // Only sends the request; Servants is not changed here.
        if(IsServantAssignableToBuilding(servant, GameManager.SelectedBuilding))
        {
            NetworkRequests.SetServant(servant.ID, GameManager.SelectedBuilding.Data.ID.Value);
        }
    }

    public static bool HasAssignableServantsForBuilding(Building building)
    {
        return Servants.Exists(obj => IsServantAssignableToBuilding(obj, building));
    }

    public static int GetAssignableServantCountForBuilding(Building building)
    {
        ServantConfig config = GetServantConfigForBuilding(building);
        if(config == null)
        {
            return 0;
        }
        // Counts idle servants whose type matches the building's servant type.
        return Servants.FindAll(obj => obj.IsIdle == true && obj.Type == config.TypeID).Count;
    }

    public static bool IsServantAssignableToBuilding(Servant servant, Building building)
    {
        if(servant.IsIdle)
        {
            ServantConfig servantConfig = GetServantConfigForBuilding(building);
            if(servantConfig != null && servant.Type == servantConfig.TypeID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mapping: production buildings use type 1, stables 2, fields 3, taverns 4; any other
    /// building, or missing config, yields null.
    /// </summary>
    public static ServantConfig GetServantConfigForBuilding(Building building)
    {
        if(ServantTypes == null || ServantTypes.Count <= 0)
        {
            return null;
        }

        if(BuildingManager.IsProductionBuilding(building))
        {
            return ServantTypes.Find(obj => obj.TypeID == 1);
        }
        else if(building is BuildingStable)
        {
            return ServantTypes.Find(obj => obj.TypeID == 2);
        }
        else if(building is BuildingField)
        {
            return ServantTypes.Find(obj => obj.TypeID == 3);
        }
        else if(building is BuildingTavern)
        {
            return ServantTypes.Find(obj => obj.TypeID == 4);
        }

        return null;
    }

    public static void BuyServant(ServantConfig servantType)
    {
        // The player's Coins are compared with DiamondCost; the building-specific request is sent
        // only when a selected building has an ID.
        if(GameManager.Player.Coins >= servantType.DiamondCost)
        {
            if(GameManager.SelectedBuilding != null && GameManager.SelectedBuilding.Data.ID != null)
            {
                NetworkRequests.BuyServant(servantType.TypeID, GameManager.SelectedBuilding.Data.ID.Value);
            }
            else
            {
                NetworkRequests.BuyServant(servantType.TypeID);
            }
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    private static void PlaceServantDisplay(ServantDisplay servantDisplay, Transform transformParent)
    {
        // Reparenting only on a parent change means the spawn particles appear only when a servant
        // actually moves.
        if(servantDisplay.transform.parent == null || servantDisplay.transform.parent != transformParent)
        {
            servantDisplay.transform.parent = transformParent;
            servantDisplay.transform.localPosition = Vector3.zero;
            servantDisplay.transform.localRotation = Quaternion.identity;

            // The effect spawns 0.5 units above the target transform.
            Instantiate(instance.particleSpawn, transformParent.position + new Vector3(0.0f, 0.5f, 0.0f), transformParent.rotation);
        }
    }

    private static void OnLoadLevel()
    {
        // Resets the data and destroys the previous level's displays so no stale objects remain.
        Servants = new List<Servant>();

        if(instantiatedServants == null)
        {
            instantiatedServants = new List<ServantDisplay>();
        }
        else
        {
            instantiatedServants.ForEach(x => Destroy(x.gameObject));
            instantiatedServants.Clear();
        }
    }

    private void Update()
    {
        // Update only on client side, synchronization with server will be done via updateUserStatus.
        foreach(Servant servant in Servants)
        {
            // Stops decrementing at -2, so the status request is sent once per servant until new
            // data resets TimeRemaining; e.g. 0.5 seconds left counts down through zero and
            // triggers the request at -2.
            if(!servant.IsIdle && servant.TimeRemaining > -2.0d)
            {
                servant.TimeRemaining -= Time.deltaTime;
                if(servant.TimeRemaining <= -2.0d)
                {
                    NetworkRequests.GetUserStatusUpdate(false);
                }
            }
        }
    }

    private void Awake()
    {
        instance = this;
        // Subscribes so displays and data are reset on each level load.
        GameManager.OnLoadLevel += OnLoadLevel;
    }
}
