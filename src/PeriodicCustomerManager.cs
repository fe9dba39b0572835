/*
 * Holds the state of one periodic customer visit, meaning its requested items, reward and timers,
 * and moves a plane display between arriving and leaving. Request methods send network calls, and
 * the matching Callback methods store the results and move the plane. Awake disables the
 * component, so Update runs only after InitializeCallback has received a non-null item list.
 * Update counts StartTime down to the plane's arrival and EndTime down to -1, then sends the plane
 * away and asks for the next customer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeriodicCustomerManager : MonoBehaviour
{
    private static PeriodicCustomerManager instance;

    [SerializeField]
    private List<Transform> planeArriveWaypoints;
    [SerializeField]
    private List<Transform> planeLeaveWaypoints;
    [SerializeField]
    private Transform planeParent;

    [SerializeField]
    private AudioClip soundReward;
    [SerializeField]
    private AudioClip soundSkipCooldown;

    private PlaneDisplay plane;

    /// <summary>
    /// Created on first access from the "Objects/Plane" resource, parented under planeParent and
    /// given both waypoint lists. If the resource is missing, it returns null and tries again on
    /// the next access.
    /// </summary>
    public static PlaneDisplay Plane
    {
        get
        {
            if (instance.plane == null)
            {
                GameObject prefab = Resources.Load("Objects/Plane") as GameObject;
                if (prefab != null)
                {
                    GameObject plane = Instantiate(prefab);
                    plane.transform.parent = instance.planeParent;
                    
                    instance.plane = plane.GetComponent<PlaneDisplay>();
                    instance.plane.Initialize(instance.planeArriveWaypoints, instance.planeLeaveWaypoints);
                }
            }

            return instance.plane;
        }
    }

    public static List<ProductionManager.Item> RequestedItems { get; private set; }

    public static int RewardValue { get; private set; }

    public static float StartTime { get; private set; }

    public static float EndTime { get; private set; }

    public static float RewardValueExchangeRatio { get; private set; }

    public static int SkipCooldownDiamondPrice { get; private set; }

    public static void InitializeRequest()
    {
        NetworkRequests.GetPeriodicCustomer();
    }

    /// <summary>
    /// A startTime of 0 or less anchors the plane at once; a later start keeps it at home until
    /// Update's countdown reaches zero. A null item list disables Update and keeps the plane at
    /// home whatever startTime says.
    /// </summary>
    public static void InitializeCallback(List<ProductionManager.Item> requestedItems, int rewardValue, float startTime, float endTime, float rewardValueExchangeRatio)
    {
        RequestedItems = requestedItems;
        RewardValue = rewardValue;
        StartTime = startTime;
        EndTime = endTime;
        RewardValueExchangeRatio = rewardValueExchangeRatio;

        if (startTime <= 0)
        {
            Plane.Anchor();
        }
        else
        {
            Plane.AtHome();
        }

        instance.enabled = RequestedItems != null;
        if (RequestedItems == null)
        {
            Plane.AtHome();
        }

        if (GameManager.ActualGameState == GameManager.GameState.PeriodicCustomer)
        {
            OpenOverviewWindow();
        }
    }

    public static void OpenOverviewWindow()
    {
        instance.StartCoroutine(OpenOverviewWindowCoroutine());
    }

    /// <summary>
    /// While a request or batch is in flight it shows the wait screen and polls each frame, waiting
    /// one extra frame after both clear, then opens the menu.
    /// </summary>
    private static IEnumerator OpenOverviewWindowCoroutine()
    {
        if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
        {
            GameManager.ShowWaitForNetworkScreen(true, false);

            while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
            {
                yield return null;
            }
            yield return null;

            GameManager.ShowWaitForNetworkScreen(false);
        }

        GameManager.OpenPeriodicCustomerMenu();
    }

    /// <summary>
    /// If any requested item matches IsLastAgricultureItem, the first such item opens the last-item
    /// window instead of serving the customer.
    /// </summary>
    public static void ServeCustomerRequest(int experienceAmount)
    {
        ProductionManager.Item needsTopUp = RequestedItems.Find(ProductionManager.IsLastAgricultureItem);
        if (needsTopUp != null)
        {
            ((GUILastItem)GameManager.GetGUIElement(typeof(GUILastItem))).Initialize(needsTopUp);
        }
        else
        {
            NetworkRequests.ServePeriodicCustomer(experienceAmount);
        }
    }

    public static void ServeCustomerCallback()
    {
        AudioManager.PlaySound(instance.soundReward);

        Plane.Leave(true);
    }

    public static void DismissCustomerRequest()
    {
        NetworkRequests.DismissPeriodicCustomer();
    }

    public static void DismissCustomerCallback()
    {
        Plane.Leave(false);
    }

    /// <summary>
    /// The price comes from OpenSkipCustomerCooldownWindowCallback; until that has run it is 0, so
    /// this check passes.
    /// </summary>
    public static void SkipCustomerCooldownRequest()
    {
        if (GameManager.Player.Coins < SkipCooldownDiamondPrice)
        {
            ((GUINotEnoughCurrency)GameManager.GetGUIElement(typeof(GUINotEnoughCurrency))).Open();
        }
        else
        {
            NetworkRequests.SkipPeriodicCustomerCooldown();
        }
    }

    public static void SkipCustomerCooldownCallback()
    {
        AudioManager.PlaySound(instance.soundSkipCooldown);

        Plane.Arrive();
    }

    public static void OpenSkipCustomerCooldownWindowRequest()
    {
        NetworkRequests.GetSkipPeriodicCustomerCooldownPrice();
    }

    public static void OpenSkipCustomerCooldownWindowCallback(int diamondPrice)
    {
        SkipCooldownDiamondPrice = diamondPrice;
        ((GUISkipPeriodicCustomerCooldown)GameManager.GetGUIElement(typeof(GUISkipPeriodicCustomerCooldown))).Initialize();
    }

    private void Awake()
    {
        instance = this;

        // -1 marks a timer as not running, since Update counts EndTime only while it is above -1.
        StartTime = -1;
        EndTime = -1;

        enabled = false;
    }

    private void Update()
    {
        if (RequestedItems == null)
        {
            Plane.AtHome();
            return;
        }

        // Arrival fires once: StartTime 0.03 with a delta of 0.05 becomes -0.02, so the plane
        // arrives, and after that StartTime is no longer above 0.
        if (StartTime > 0)
        {
            StartTime -= Time.deltaTime;
            if (StartTime <= 0)
            {
                Plane.Arrive();
                if (GameManager.ActualGameState == GameManager.GameState.PeriodicCustomer)
                {
                    OpenOverviewWindow();
                }
            }
        }

        // Counts down to -1 rather than 0, so an EndTime of 0.5 sends the plane away about 1.5
        // seconds later. It then stays at or below -1 until InitializeCallback sets a new value,
        // so the departure and the fetch for a new customer happen only once.
        if (EndTime > -1)
        {
            EndTime -= Time.deltaTime;
            if (EndTime <= -1)
            {
                Plane.Leave(false);
                NetworkRequests.GetPeriodicCustomer();
            }
        }
    }
}
