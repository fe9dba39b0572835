/*
 * Tracks timed clearing or renovation events for obstacle and ruin buildings, and turns menu
 * actions on the selected building into network requests or GUI windows. Type data and the event
 * list are supplied from outside through SetTypeValues and SetEventValues, and Awake starts with
 * an empty event list. Update counts each event's Duration down every frame and puts the matching
 * building into its Production state each time the whole-second value changes or time runs out.
 * The selection-based methods read GameManager.SelectedBuilding and split their work between
 * BuildingObstacle and BuildingRuin.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    private static ObstacleManager instance;

    /// <summary>
    /// ID is matched against a building's Data.Type; for a ruin, NewID is the building ID whose
    /// shop entry supplies the renovation's required level.
    /// </summary>
    public class ObstacleType
    {
        public int ID;
        public int CoinCost;
        public int MoneyCost;
        public List<ProductionManager.Item> Items;
        public int NewID;
    }

    /// <summary>
    /// Duration is the seconds remaining for the building with BuildingID, decremented in Update.
    /// </summary>
    [System.Serializable]
    public class ObstacleEvent
    {
        public int BuildingID;
        public float Duration;

        public ObstacleEvent(int buildingID)
        {
            BuildingID = buildingID;
        }
    }

    public static List<ObstacleType> ObstacleTypes { get; private set; }
    public static List<ObstacleEvent> ObstacleEvents { get; private set; }

    [SerializeField] private List<AudioClip> choppingSounds;
    [SerializeField] private AudioClip destructionSound;

    public static void SetTypeValues(List<ObstacleType> obstacleTypes)
    {
        ObstacleTypes = obstacleTypes;
    }
    
    /// <summary>
    /// Replaces the whole list, then puts every obstacle and ruin building back into its Production
    /// state to reflect the new data.
    /// </summary>
    public static void SetEventValues(List<ObstacleEvent> obstacleEvents)
    {
        ObstacleEvents = obstacleEvents;

        List<Building> buildings = BuildingManager.Buildings.FindAll(obj => obj is BuildingObstacle || obj is BuildingRuin);
        buildings.ForEach(building => building.ChangeState(Building.BuildingActionState.Production));
    }

    /// <summary>
    /// Removes all existing entries for the same building first, so afterwards that building has
    /// exactly this one event.
    /// </summary>
    public static void SetEventValue(ObstacleEvent obstacleEvent)
    {
        ObstacleEvents.RemoveAll(obj => obj.BuildingID == obstacleEvent.BuildingID);
        
        ObstacleEvents.Add(obstacleEvent);
    }
    
    /// <summary>
    /// Plays the chopping sounds, then appends without removing earlier entries for the building,
    /// unlike SetEventValue.
    /// </summary>
    public static void AddEvent(ObstacleEvent obstacleEvent)
    {
        instance.PlayChoppingSounds();
        ObstacleEvents.Add(obstacleEvent);
    }

    public static void RemoveEvent(int buildingID)
    {
        ObstacleEvents.RemoveAll(obj => obj.BuildingID == buildingID);
    }

    /// <summary>
    /// With an event for the selected building, Duration at or below 0 sends a finish request,
    /// above 5 requests the instant-finish cost, and anything in between does nothing. Without an
    /// event, it opens the obstacle window or the ruin renovation window.
    /// </summary>
    public static void InitializeMenuRequest()
    {
        ObstacleEvent obstacleEvent = ObstacleEvents.Find(obj => GameManager.SelectedBuilding.Data.ID.HasValue && obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
        if (obstacleEvent != null)
        {
            if (obstacleEvent.Duration <= 0f)
            {
                if (GameManager.SelectedBuilding is BuildingObstacle)
                {
                    if (GameManager.SelectedBuilding.Data.ID != null) NetworkRequests.FinishObstacle(GameManager.SelectedBuilding.Data.ID.Value);
                }
                else if (GameManager.SelectedBuilding is BuildingRuin)
                {
                    if (GameManager.SelectedBuilding.Data.ID != null) NetworkRequests.FinishRuinRenovation(GameManager.SelectedBuilding.Data.ID.Value);
                }
            }
            else if (obstacleEvent.Duration > 5f)
            {
                if (GameManager.SelectedBuilding is BuildingObstacle)
                {
                    if (GameManager.SelectedBuilding.Data.ID != null) NetworkRequests.GetInstantFinishCostForObstacle(GameManager.SelectedBuilding.Data.ID.Value);
                }

                else if (GameManager.SelectedBuilding is BuildingRuin)
                {
                    if (GameManager.SelectedBuilding.Data.ID != null) NetworkRequests.GetInstantFinishCostForRuin(GameManager.SelectedBuilding.Data.ID.Value);
                }
            }
        }
        else if (GameManager.SelectedBuilding is BuildingObstacle)
        {
            ObstacleType obstacleType = ObstacleTypes.Find(obj => obj.ID == GameManager.SelectedBuilding.Data.Type);
            ((GUIObstacles)GameManager.GetGUIElement(typeof(GUIObstacles))).Initialize(obstacleType);
        }
        else if (GameManager.SelectedBuilding is BuildingRuin)
        {
            ObstacleType ruinType = ObstacleTypes.Find(obj => obj.ID == GameManager.SelectedBuilding.Data.Type);
            // The renovated building's shop entry supplies the required level; the ruin's own shop
            // entry is passed alongside it.
            ShopManager.ShopEntry ruinShopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == ruinType.NewID);
            ShopManager.ShopEntry oldShopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.Type);
            ((GUIRenovateRuin)GameManager.GetGUIElement(typeof(GUIRenovateRuin))).Initialize(ruinType, GameManager.SelectedBuilding.Data, ruinShopEntry.RequiredLevel, oldShopEntry);
        }
    }

    public static void InitializeInstantFinishWindow(int priceCoins, bool isRuin)
    {
        ((GUIFinishObstacle)GameManager.GetGUIElement(typeof(GUIFinishObstacle))).Initialize(priceCoins, isRuin);
    }

    /// <summary>
    /// Sends an instant-finish request only while more than 1 second remains on the selected
    /// building's event.
    /// </summary>
    public static void InstantFinishObstacle()
    {
        ObstacleEvent obstacleEvent = ObstacleEvents.Find(obj => GameManager.SelectedBuilding.Data.ID != null && obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
        if (obstacleEvent.Duration > 1f)
        {
            if (GameManager.SelectedBuilding is BuildingObstacle)
            {
                NetworkRequests.InstantFinishObstacle(obstacleEvent.BuildingID);
            }
            else if (GameManager.SelectedBuilding is BuildingRuin)
            {
                NetworkRequests.InstantFinishRuin(obstacleEvent.BuildingID);
            }
        }
    }

    /// <summary>
    /// Plays the destruction sound, removes the first event for the building (Remove of a Find
    /// takes one entry), then removes the building whose Data.ID matches.
    /// </summary>
    public static void RemoveObstacleInDisplay(int buildingID)
    {
        AudioManager.PlaySound(instance.destructionSound);

        ObstacleEvents.Remove(ObstacleEvents.Find(obj => obj.BuildingID == buildingID));
        BuildingManager.RemoveBuildingInDisplay(BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID));
    }

    /// <summary>
    /// Obstacles are destroyed through a network request. Ruins start renovation only when the
    /// player's level reaches the ruin's shop entry RequiredLevel; otherwise a popup shows that
    /// level in place of %%VARIABLE%%. A ruin with no shop entry does nothing.
    /// </summary>
    public static void DestroyObstacle()
    {
        if (GameManager.SelectedBuilding == null) return;

        if (GameManager.SelectedBuilding is BuildingObstacle)
        {
            if (GameManager.SelectedBuilding.Data.ID != null) NetworkRequests.DestroyObstacle(GameManager.SelectedBuilding.Data.ID.Value);
        }
        else if (GameManager.SelectedBuilding is BuildingRuin)
        {
            ShopManager.ShopEntry ruinShopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.Type);
            if (ruinShopEntry != null)
            {
                if (GameManager.Player.Level >= ruinShopEntry.RequiredLevel)
                {
                    if (GameManager.SelectedBuilding.Data.ID != null) NetworkRequests.StartRuinRenovation(GameManager.SelectedBuilding.Data.ID.Value);
                }
                else
                {
                    PopupManager.NewPopup(TranslationManager.GetTranslation("popup_renovateRuin_warningLevel").Replace("%%VARIABLE%%", ruinShopEntry.RequiredLevel.ToString()), TranslationManager.GetTranslation("Okay"));
                }
            }
        }
    }

    /// <summary>
    /// The empty list lets AddEvent and RemoveEvent work before SetEventValues supplies data.
    /// </summary>
    private void Awake()
    {
        instance = this;
        ObstacleEvents = new List<ObstacleEvent>();
    }

    /// <summary>
    /// Picks three random clips (Random.Range with ints excludes the upper bound, so any index is
    /// valid) and passes second arguments of 0, 0.1 to 0.3, and 0.3 to 0.5.
    /// </summary>
    private void PlayChoppingSounds()
    {
        AudioManager.PlaySound(choppingSounds[Random.Range(0, choppingSounds.Count)], 0f);
        AudioManager.PlaySound(choppingSounds[Random.Range(0, choppingSounds.Count)], 0.1f + (Random.value*0.2f));
        AudioManager.PlaySound(choppingSounds[Random.Range(0, choppingSounds.Count)], 0.3f + (Random.value*0.2f));
    }

    private void Update()
    {
        if (ObstacleEvents == null)
        {
            return;
        }
        
        foreach (ObstacleEvent obstacleEvent in ObstacleEvents)
        {
            if (obstacleEvent.Duration > 0)
            {
                // True when this frame's subtraction crosses a whole second under int truncation:
                // 3.02 minus 0.05 gives 3 versus 2, so true, while 3.5 minus 0.05 gives 3 versus
                // 3, so false.
                bool timeCheck = (int)obstacleEvent.Duration != (int)(obstacleEvent.Duration - Time.deltaTime);
                
                obstacleEvent.Duration -= Time.deltaTime;
                // The building refreshes about once per second and once more at the end. After
                // Duration reaches 0 or less, the check above skips the event, so the final
                // refresh happens only once.
                if (obstacleEvent.Duration <= 0 || timeCheck)
                {
                    Building obstacleBuilding = BuildingManager.Buildings.Find(obj => obj.Data.ID != null && obj.Data.ID.Value == obstacleEvent.BuildingID);
                    if (obstacleBuilding != null)
                    {
                        obstacleBuilding.ChangeState(Building.BuildingActionState.Production);
                    }
                }
            }
        }
    }
}
