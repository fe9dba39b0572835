/*
 * Sets up a visit to another player's farm and handles the server round trips made during it.
 * Before Initialize runs, present and event entries for the visited farm's buildings are buffered
 * in lists that OnLoadLevel resets. Initialize then spawns one mole per remaining pin, opens the
 * visit GUI and attaches present and event components to the matching buildings. Request methods
 * store the clicked animal or the chosen present building, and the matching callback reads that
 * state back to act on the same object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VisitFriendManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Every static method reaches the lists and the prefab through it, so they need
    /// this component to have awoken.
    /// </summary>
    private static VisitFriendManager instance;

    [SerializeField]
    private AmbientAnimalMole moleAnimalPrefab;

    private List<FriendFarmPresentObject> friendFarmPresentObjects;
    private List<FriendFarmEventObject> friendFarmEventObjects;

    /// <summary>
    /// Present building chosen by the last GetPossibleFriendPresentsRequest.
    /// GiveFriendPresentRequest sends its building ID, and the give callback uses it when the IDs
    /// match.
    /// </summary>
    private FriendFarmPresentBuilding actualFriendFarmPresentBuilding;



    public static int PinsRemaining
    {
        get;
        set;
    }

    /// <summary>
    /// Last animal passed to ClickAnimalRequest; ClickAnimalCallback hides it.
    /// </summary>
    private static AmbientAnimal animalClicked
    {
        get;
        set;
    }

    private List<AmbientAnimalMole> instantiatedFriendFarmAnimals
    {
        get;
        set;
    }



    public class FriendFarmPresent
    {
        public int ID;
        public String RewardType;
        public int RewardID;
        public int RewardAmount;
        public int CostMoney;
        public int CostDiamonds;
    }

    public class FriendFarmPresentObject
    {
        public  int ID;
        public  bool IsActive;
    }

    public class FriendFarmEventObject
    {
        public int BuildingID;
        public float Cooldown;
    }

    private void Awake()
    {
        instance = this;

        GameManager.OnLoadLevel += OnLoadLevel;
    }

    /// <summary>
    /// Runs on every level load and replaces both lists, so entries from an earlier level are not
    /// applied again.
    /// </summary>
    private static void OnLoadLevel()
    {
        instance.friendFarmPresentObjects = new List<FriendFarmPresentObject>();
        instance.friendFarmEventObjects = new List<FriendFarmEventObject>();
    }

    /// <summary>
    /// A guild member visit only opens the guild bar and a HUD with no friend. The friend branch
    /// runs when no guild member is set, and it looks the friend up by ActualVisitedFriendID.
    /// </summary>
    public static void Initialize()
    {
        if (GameManager.ActualVisitedGuildMember != null)
        {
            GameManager.GetGUIElement(typeof(GUIVisitGuildMemberBar)).Open();
            ((GUIVisitFriendHUD)GameManager.GetGUIElement(typeof(GUIVisitFriendHUD))).Initialize(null);
        }
        else
        {

            instance.instantiatedFriendFarmAnimals = new List<AmbientAnimalMole>();

            List<Extension> extensions = ExtensionManager.Extensions.FindAll(obj => obj.Data.Owned);


            // Spawns one mole per remaining pin and gives each the list of owned extensions. For
            // example, a PinsRemaining of 3 spawns three moles, while zero spawns none and also
            // skips the start window below.
            for (int i = 0; i < PinsRemaining; i++)
            {
                AmbientAnimalMole moleAnimal = Instantiate(instance.moleAnimalPrefab.gameObject).GetComponent<AmbientAnimalMole>();
                moleAnimal.InitializeOnFriendFarm(extensions);

                instance.instantiatedFriendFarmAnimals.Add(moleAnimal);
            }
            GameManager.GetGUIElement(typeof(GUIVisitFriendBar)).Open();

            RelationsManager.RelatedPlayer relatedPlayerFriend = RelationsManager.PlayersFriend.Find(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
            ((GUIVisitFriendHUD)GameManager.GetGUIElement(typeof(GUIVisitFriendHUD))).Initialize(relatedPlayerFriend);

            if (PinsRemaining > 0)
            {
                ((GUIVisitFriendStart)GameManager.GetGUIElement(typeof(GUIVisitFriendStart))).Initialize(relatedPlayerFriend.Name);
            }

            // Entries whose building is not on the map are skipped. A present component is added
            // for each entry, while the event buildings below reuse an existing component and only
            // re-initialize its cooldown.
            if (instance.friendFarmPresentObjects != null)
            {
                foreach (FriendFarmPresentObject friendFarmPresentObject in instance.friendFarmPresentObjects)
                {
                    Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == friendFarmPresentObject.ID);
                    if (building == null)
                        continue;

                    FriendFarmPresentBuilding friendFarmPresentBuilding = building.gameObject.AddComponent<FriendFarmPresentBuilding>();
                    friendFarmPresentBuilding.Initialize(friendFarmPresentObject);
                }

            }

            if (instance.friendFarmEventObjects != null)
            {
                foreach (FriendFarmEventObject friendFarmEventObject in instance.friendFarmEventObjects)
                {
                    Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == friendFarmEventObject.BuildingID);
                    if (building != null)
                    {
                        FriendFarmEventBuilding friendFarmEventBuilding = building.gameObject.GetComponent<FriendFarmEventBuilding>();
                        if (friendFarmEventBuilding == null)
                        {
                            friendFarmEventBuilding = building.gameObject.AddComponent<FriendFarmEventBuilding>();
                        }

                        friendFarmEventBuilding.Initialize(friendFarmEventObject.Cooldown);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Does nothing outside a friend visit or when no pins are left. The transform and the animal
    /// are stored before the request, so the callback knows which animal to hide.
    /// </summary>
    public static void ClickAnimalRequest(AmbientAnimal animal)
    {
        if (GameManager.ActualVisitedFriendID != null && PinsRemaining > 0)
        {
            GameManager.LastSelectedTransform = animal.transform;
            animalClicked = animal;

            NetworkRequests.ClickVisitedFriendPin(GameManager.ActualVisitedFriendID.Value);
        }
    }

    /// <summary>
    /// Hides the stored animal. If PinsRemaining is zero at this point, it opens the completed
    /// window with the friend's name. With no stored animal it does nothing.
    /// </summary>
    public static void ClickAnimalCallback()
    {
        if (animalClicked == null)
            return;

        animalClicked.SetFinishedDisplay(false);
        animalClicked.gameObject.SetActive(false);

        if (PinsRemaining == 0)
        {
            RelationsManager.RelatedPlayer relatedPlayerFriend = RelationsManager.PlayersFriend.Find(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
            ((GUIVisitFriendCompleted)GameManager.GetGUIElement(typeof(GUIVisitFriendCompleted))).Initialize(relatedPlayerFriend.Name);
        }
    }

    /// <summary>
    /// Creates the list on first use, so entries can be added even before OnLoadLevel has run.
    /// Repeated building IDs are added as separate entries.
    /// </summary>
    public static void AddPresentBuildingIndex(int buildingID, bool active)
    {
        if (instance.friendFarmPresentObjects == null)
        {
            instance.friendFarmPresentObjects = new List<FriendFarmPresentObject>();
        }

        FriendFarmPresentObject friendFarmPresentObject = new FriendFarmPresentObject();
        friendFarmPresentObject.ID = buildingID;
        friendFarmPresentObject.IsActive = active;

        instance.friendFarmPresentObjects.Add(friendFarmPresentObject);
    }

    public static void GetPossibleFriendPresentsRequest(FriendFarmPresentBuilding friendFarmPresentBuilding)
    {
        instance.actualFriendFarmPresentBuilding = friendFarmPresentBuilding;

        NetworkRequests.GetPossibleFriendPresents();
    }

    public static void GetPossibleFriendPresentsCallback(List<FriendFarmPresent> friendFarmPresents, float priceMulti)
    {

        ((GUIEventGiftOverview)GameManager.GetGUIElement(typeof(GUIEventGiftOverview))).Initialize(friendFarmPresents, priceMulti);

    }

    public static void GiveFriendPresentRequest(int presentID)
    {
        NetworkRequests.GiveFriendPresent(instance.actualFriendFarmPresentBuilding.Building.Data.ID.Value, presentID);
    }

    /// <summary>
    /// Uses the stored present building when its ID matches the reply. Otherwise it looks the
    /// building up by ID and removes the present through that building's component. Either way, the
    /// gift overview closes and the reward window shows the hearts.
    /// </summary>
    public static void GiveFriendPresentCallback(int buildingID, int hearts)
    {
        if (instance.actualFriendFarmPresentBuilding != null && instance.actualFriendFarmPresentBuilding.Building.Data.ID == buildingID)
        {
            instance.actualFriendFarmPresentBuilding.RemovePresent();
        }
        else
        {
            Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID);
            building.GetComponent<FriendFarmPresentBuilding>().RemovePresent();
        }

        GameManager.GetGUIElement(typeof(GUIEventGiftOverview)).Close();
        ((GUIEventGiftReward)GameManager.GetGUIElement(typeof(GUIEventGiftReward))).Initialize(hearts);
    }

    /// <summary>
    /// Unlike AddPresentBuildingIndex, this does not create the list, so it relies on OnLoadLevel
    /// having run first. The integer cooldown is stored as a float.
    /// </summary>
    public static void AddFriendFarmEventBuilding(int buildingID, int cooldown)
    {
        instance.friendFarmEventObjects.Add(new FriendFarmEventObject() { BuildingID = buildingID, Cooldown = cooldown });
    }

    /// <summary>
    /// Updates the stored cooldown first, so a later Initialize uses the new value. It then
    /// re-initializes the live component if both the building and the component exist. An ID with
    /// no stored entry changes nothing.
    /// </summary>
    public static void ChangeFriendFarmEventBuilding(int buildingID, int cooldown)
    {
        FriendFarmEventObject friendFarmEventObject = instance.friendFarmEventObjects.Find(obj => obj.BuildingID == buildingID);
        if (friendFarmEventObject == null)
            return;

        friendFarmEventObject.Cooldown = cooldown;

        Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == friendFarmEventObject.BuildingID);

        if (building == null)
        {
            return;
        }

        FriendFarmEventBuilding friendFarmEventBuilding = building.gameObject.GetComponent<FriendFarmEventBuilding>();

        if (friendFarmEventBuilding != null)
        {
            friendFarmEventBuilding.Initialize(friendFarmEventObject.Cooldown);
        }
    }
}
