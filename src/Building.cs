/*
 * Base for placed buildings. Initialize binds the building's data, positions it on the grid or at
 * its outside lot, adds a trigger BoxCollider when none exists, and requests extra data for
 * certain building types. Clicks go through Action, which reports to GameManager and then runs any
 * valid ClickEvent, but only while IsEnabled is true. ChangeState, LateStart and
 * SetFinishedDisplay are virtual hooks, and the finished display's button calls back into Action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Building : MonoBehaviour
{
    [SerializeField]
    private float colliderHeight;

    [SerializeField]
    private UITweener tweenSelect;

    public EventDelegate ClickEvent { get; set; }

    protected BuildingManager.BuildingData data;
    public BuildingManager.BuildingData Data { get { return data; } }

    public UIObjectInfoDisplay finishedDisplay;

    public bool IsEnabled { get; set; }
    private IEnumerator loopTweenCoroutine;

    public enum BuildingActionState
    {
        Production,
        Shop,
        Extend,
        Task,
        Truck,
        Pony,
    }

    public virtual void Awake()
    {
        IsEnabled = true;
    }

    public virtual void Initialize(BuildingManager.BuildingData buildingData)
    {
        IsEnabled = true;
        gameObject.layer = LayerMask.NameToLayer("Building");
        data = buildingData;
        UpdatePositionIngame();

        if (GetComponent<Collider>() == null)
        {
            BoxCollider collider = gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
            // The box is 0.2 smaller than the footprint on each horizontal axis and 80% of
            // colliderHeight tall, centered 0.2 of that height up. A 2 by 3 footprint with height
            // 1 spans 1.8 in x, 2.8 in z and -0.2 to 0.6 in y.
            collider.size = new Vector3(data.Size.x - 0.2f, colliderHeight * 0.8f, data.Size.y - 0.2f);
            collider.center = new Vector3(0, colliderHeight * 0.2f, 0);
            collider.isTrigger = true;
        }

        if (buildingData.Type == LibraryManager.LibraryTypeID)
        {
            // While a friend is being visited, library stars are only displayed; otherwise the
            // library item list is requested.
            if (GameManager.ActualVisitedFriendID.HasValue)
            {
                LibraryManager.DisplayStars();
            }
            else
            {
                NetworkRequests.GetAllLibraryItems();
            }
        }
        else if (buildingData.Type == 262)
        {
            // Type 262 triggers the three pony requests only when no friend is being visited.
            if (!GameManager.ActualVisitedFriendID.HasValue)
            {
                NetworkRequests.GetPonyCustomers();
                NetworkRequests.GetPonyFarmOverview();
                NetworkRequests.GetPonySlotUpgradeCost();
            }
        }
    }

    public virtual void LateStart()
    {

    }

    public virtual void ChangeState(BuildingActionState buildingState)
    {

    }

    public virtual void Action()
    {
        Action(true);
    }

    public virtual void Action(bool overPin)
    {
        // A disabled building ignores clicks completely, including its ClickEvent.
        if (IsEnabled)
        {
            GameManager.BuildingClick(this, overPin);

            if (ClickEvent != null && ClickEvent.isValid)
            {
                ClickEvent.Execute();
            }
        }
    }

    public void PlayTween()
    {
        if (tweenSelect)
        {
            tweenSelect.ResetToBeginning();
            tweenSelect.PlayForward();
        }
    }

    public void PlayLoopTween()
    {
        // Keeping the coroutine handle stops a second loop from starting and lets StopLoopTween
        // stop exactly this one.
        if (tweenSelect && loopTweenCoroutine == null)
        {
            loopTweenCoroutine = PlayLoopTweenCoroutine();
            StartCoroutine(loopTweenCoroutine);
        }
    }

    public void StopLoopTween()
    {
        if (loopTweenCoroutine != null)
        {
            StopCoroutine(loopTweenCoroutine);
            loopTweenCoroutine = null;
        }
    }

    protected void UpdatePositionIngame()
    {
        if (!data.isOutside)
        {
            // Puts the center at the grid coordinates plus half the rotated size: coords (4,6)
            // with rotated size (2,3) give (5, y, 7.5). Rotation turns in steps of 90 degrees.
            transform.position = new Vector3(data.Coords.x + (data.SizeWithRotation.x * 0.5f), transform.position.y, data.Coords.y + (data.SizeWithRotation.y * 0.5f));
            transform.eulerAngles = new Vector3(0, (data.Rotation * 90), 0);
        }
        else
        {
            // An outside building sits at the lot whose BuildingID equals this building's type,
            // and that lot is deactivated.
            BuildingLot lot = BuildingLot.BuildingLots.Find(obj => obj.BuildingID == data.Type);
            if (lot != null)
            {
                lot.Deactivate();

                transform.position = lot.BuildingPosition;

                // A non-positive x coordinate sends a move request for this building's ID with the
                // values 999, 999, 0.
                if (data.Coords.x <= 0)
                {
                    NetworkRequests.MoveBuilding(data.ID.Value, 999, 999, 0);
                }
            }
        }
    }

    public static bool IsInArea(Vector2 pos, Vector2 size)
    {
        // Every integer cell in the half-open range from pos to pos plus size, both truncated to
        // int, must lie inside some owned extension's half-open rectangle. A zero size returns
        // true.
        List<Extension> owendExtensions = ExtensionManager.Extensions.FindAll(obj => obj.Data.Owned);

        for (int screenX = (int)pos.x; screenX < (int)pos.x + (int)size.x; screenX++)
        {
            for (int screenY = (int)pos.y; screenY < (int)pos.y + (int)size.y; screenY++)
            {
                if (!owendExtensions.Exists(obj => screenX >= obj.Data.StartPos.x && screenX < obj.Data.EndPos.x && screenY >= obj.Data.StartPos.y && screenY < obj.Data.EndPos.y))
                {
                    return false;
                }
            }
        }

        return true;
    }

    protected virtual void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateProductionFinishedDisplay(transform);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);                
            }
        }
        else
        {
            if (finishedDisplay != null)
            {
                // Hiding the marker plays the select tween before the display is destroyed.
                PlayTween();
                ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
            }
        }
    }

    private IEnumerator PlayLoopTweenCoroutine()
    {        
        while (true)
        {
            PlayTween();
            yield return new WaitForSeconds(3);
        }
    }
}
