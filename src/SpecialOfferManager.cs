/*
 * Holds the current special offers, payment bonuses, gifts and NPCs in static lists, counts the
 * offer and bonus timers down every frame, and spawns or removes gift objects in the scene. Awake
 * subscribes to GameManager.OnLoadLevel, which creates fresh lists. Until that event or SetOffers
 * runs, ActualOffers and ActualPaymentBonuses are null, and Update would fail on them. Server data
 * arrives through SetOffers, SetGifts and SetNPCs. Buying, opening gifts and choosing bonuses go
 * out as network requests, and OpenGiftCallback removes the opened gift. The ShowPaymentPopup
 * overloads work out the diamond difference and hand it to the payment popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SpecialOfferManager : MonoBehaviour
{
    [SerializeField] private Transform giftTransformParent;
    [SerializeField] private BuildingGift giftPrefab;
    [SerializeField] private GameObject particleGiftSpawn;

    public static List<Offer> ActualOffers { get; private set; }
    public static List<BuildingGift> ActualGifts { get; private set; }
    public static List<PaymentBonus> ActualPaymentBonuses { get; private set; }
    public static List<NPC> ActualNPCs { get; private set; }

    private static SpecialOfferManager instance;

    void Awake()
    {
        instance = this;
        GameManager.OnLoadLevel += OnLoadLevel;
    }

    /// <summary>
    /// Offers with a null timer never expire. A timer only counts while it is above zero, so
    /// crossing zero triggers exactly one action. For example, 0.01 minus a deltaTime of 0.016
    /// gives -0.006, which refreshes the offer display once and is then skipped. An expiring bonus
    /// instead fetches the offers again from the server.
    /// </summary>
    void Update()
    {
        foreach (var offer in ActualOffers)
            if (offer.TimeRemaining != null && offer.TimeRemaining.Value > 0)
            {
                offer.TimeRemaining -= Time.deltaTime;
                if (offer.TimeRemaining.Value <= 0)
                    GameManager.UpdateSpecialOffersDisplay();
            }

        foreach (var bonus in ActualPaymentBonuses)
            if (bonus.TimeRemaining > 0)
            {
                bonus.TimeRemaining -= Time.deltaTime;
                if (bonus.TimeRemaining <= 0)
                    NetworkRequests.GetSpecialOffers();
            }
    }

    public static void SetNPCs(List<NPC> npcs)
    {
        ActualNPCs = npcs;
    }

    public static void SetOffers(List<Offer> offers, List<PaymentBonus> bonuses)
    {
        ActualOffers = offers;
        ActualPaymentBonuses = bonuses;
        GameManager.UpdateSpecialOffersDisplay();
    }

    public static void BuyOffer(Offer offer)
    {
        // The else belongs to the inner if, so an expired offer (timer below zero) does nothing at
        // all. An offer whose timer is null or exactly 0 can still be bought. Only premium coins
        // are compared to Price.
        if (offer.TimeRemaining == null || offer.TimeRemaining >= 0)
            if (GameManager.Player.Coins >= offer.Price)
                NetworkRequests.BuySpecialOffer(offer.ID);
            else
                GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
    }

    #region Gifts

    /// <summary>
    /// Gifts are matched to existing objects by Gift.ID. Only unknown ones are instantiated, and
    /// those get a spawn particle and a camera move. Every gift in the list, new or old, is moved
    /// to x = its index, so three gifts sit at x 0, 1 and 2. Gifts that are missing from the new
    /// list are not removed here.
    /// </summary>
    public static void SetGifts(List<Gift> gifts)
    {
        for (int i = 0; i < gifts.Count; i++)
        {
            var gift = gifts[i];
            BuildingGift actualGift = ActualGifts.Find(obj => obj.Gift.ID == gift.ID);
            bool createEffect = actualGift == null;
            if (createEffect)
            {
                actualGift = Instantiate(instance.giftPrefab.gameObject).GetComponent<BuildingGift>();
                actualGift.Gift = gift;
                actualGift.transform.parent = instance.giftTransformParent;
                ActualGifts.Add(actualGift);
            }
            // This runs after parenting, so the position is relative to giftTransformParent.
            actualGift.transform.localPosition = new Vector3(i, 0, 0);
            if(createEffect){
                Instantiate(instance.particleGiftSpawn, actualGift.transform.position, Quaternion.identity);
                CameraController.CenterOnPoint(actualGift.transform.position, 2f);
            }
        }
    }

    /// <summary>
    /// Only sends the request for a gift that exists locally. The object stays in the scene until
    /// OpenGiftCallback removes it.
    /// </summary>
    public static void OpenGift(int giftID)
    {
        if (ActualGifts.Exists(obj => obj.Gift.ID == giftID))
            NetworkRequests.OpenGift(giftID);
    }

    public static void OpenGiftCallback(int giftID)
    {
        var foundGift = ActualGifts.Find(obj => obj.Gift.ID == giftID);
        if (foundGift != null)
        {
            ActualGifts.Remove(foundGift);
            Destroy(foundGift.gameObject);
        }
    }

    #endregion

    #region PaymentBonus

    /// <summary>
    /// diff is the number of diamonds gained, for example 150 new minus 100 held gives 50. Unlike
    /// the other overloads, a newDiamonds of 0 is not treated specially, so 0 with 100 coins passes
    /// -100. No popup opens if no shop entry matches buildingID.
    /// </summary>
    public static void ShowPaymentPopup(int buildingID, int newDiamonds)
    {
        int diff = newDiamonds - GameManager.Player.Coins;

        ShopManager.ShopEntry foundEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == buildingID);
        if (foundEntry != null)
        {
            GUIPaymentInfo guiPaymentInfoPopup = (GUIPaymentInfo)GameManager.GetGUIElement(typeof(GUIPaymentInfo));

            guiPaymentInfoPopup.Initialize(diff, foundEntry);
        }

    }

    public static void ShowPaymentPopup(int selectableID, List<int> buildingIDs, int newDiamonds)
    {
        // A newDiamonds of zero or less gives a diff of 0, whatever coins the player holds.
        int diff = newDiamonds > 0 ? newDiamonds - GameManager.Player.Coins : 0;

        GUIPaymentSelectables guiPaymentSelectablesPopup = (GUIPaymentSelectables)GameManager.GetGUIElement(typeof(GUIPaymentSelectables));

        guiPaymentSelectablesPopup.Initialize(selectableID, buildingIDs, diff);
    }

    public static void ShowPaymentPopup(List<GUIPaymentSelectables.PaymentPackage> paymentPackages, int newDiamonds)
    {
        int diff = newDiamonds > 0 ? newDiamonds - GameManager.Player.Coins : 0;

        GUIPaymentSelectables guiPaymentSelectablesPopup = (GUIPaymentSelectables)GameManager.GetGUIElement(typeof(GUIPaymentSelectables));

        guiPaymentSelectablesPopup.Initialize(paymentPackages, diff);
    }

    /// <summary>
    /// The popup's isChoices flag picks the request. In choice mode only the selectable ID is sent,
    /// and buildingID is dropped. Otherwise the bonus request carries both IDs.
    /// </summary>
    public static void SelectPaymentBonus(int selectableID, int buildingID)
    {
        if(GameManager.GetGUIElement<GUIPaymentSelectables>().isChoices)
            NetworkRequests.SelectPaymentItem(selectableID);
        else
            NetworkRequests.SelectPaymentBonus(selectableID, buildingID);
        Debug.Log("NetworkRequests.SelectPaymentItem(selectableID, buildingID)\n selectableID: " + selectableID + "\n buildingID: " + buildingID);
    }
    #endregion

    /// <summary>
    /// Destroys the scene objects of existing gifts before the lists are replaced, so none are left
    /// behind without a reference. ActualNPCs is not reset here.
    /// </summary>
    private static void OnLoadLevel()
    {
        if (ActualGifts != null && ActualGifts.Count > 0)
            ActualGifts.ForEach(obj => Destroy(obj.gameObject));
        ActualOffers = new List<Offer>();
        ActualGifts = new List<BuildingGift>();
        ActualPaymentBonuses = new List<PaymentBonus>();
    }

    #region Offers

    public class Offer
    {
        public int ID;
        public string Name;
        public int IsSpecial;
        public List<ProductionManager.Item> Items;
        public List<int> BuildingIDs;
        public int Money;
        public List<NPC> Servants;
        public List<int> Skins;
        public int Price;
        public int Level;
        public int Style;
        public string IconColor;
        public int DiscountPercent;
        /// <summary>
        /// Null means the offer has no time limit. Otherwise it holds seconds left, which Update
        /// reduces by Time.deltaTime.
        /// </summary>
        public double? TimeRemaining;
    }
    #endregion

    #region Bonus

    public class PaymentBonus
    {
        public List<int> ContentID;
        /// <summary>
        /// Seconds left. When Update brings it to zero or below, the offers are requested again.
        /// </summary>
        public double TimeRemaining;
        public int PackageMinimum;
        public PaymentBonusType Type;

        public enum PaymentBonusType
        {
            Building = 0,
            Servant = 1
        }
    }
    #endregion

    #region Gift

    public class Gift
    {
        public int ID;
        public string GiverName;
    }
    #endregion

    #region NPC

    public class NPC
    {
        public int ID;
        public string Type;
        public int TypeID;
    }
    #endregion
}
