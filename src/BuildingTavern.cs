using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Special functionality of the tavern building.
/// </summary>
public class BuildingTavern : Building
{
    /// <summary>
    /// Instance of the tavern building, but can also be received by the static propeties.
    /// </summary>
    private static BuildingTavern instance;

    /// <summary>
    /// Transform for the house waypoint of the taverns servant.
    /// </summary>
    [SerializeField]
    private Transform houseWaypointWaitress;

    /// <summary>
    /// Transform for the middle waypoint of the taverns servant.
    /// </summary>
    [SerializeField]
    private Transform middleWaypointWaitress;

    /// <summary>
    /// Possible paths for a servant through the taverns.
    /// </summary>
    [SerializeField]
    private List<PathEntity> paths;

    /// <summary>
    /// List of transforms of the chairs of the first table.
    /// </summary>
    [SerializeField]
    private List<Transform> table1Chairs;

    /// <summary>
    /// List of transforms of the chairs of the second table.
    /// </summary>
    [SerializeField]
    private List<Transform> table2Chairs;
    /// <summary>
    /// List of transforms of the chairs of the third table which is the big one.
    /// </summary>

    [SerializeField]
    private List<Transform> table3Chairs;

    /// <summary>
    /// List of transforms of the chairs of the fourth table.
    /// </summary>
    [SerializeField]
    private List<Transform> table4Chairs;

    /// <summary>
    /// List of the transforms of the waypoints to walk to the tables.
    /// </summary>
    [SerializeField]
    private List<Transform> tableWaypointsWaitress;

    #region Properties

    /// <summary>
    /// Position of the house waitress servant waypoint.
    /// </summary>
    public static Transform HouseWaypointWaitress { get { return instance.houseWaypointWaitress; } }

    /// <summary>
    /// Position of the middle waitress servant waypoint.
    /// </summary>
    public static Transform MiddleWaypointWaitress { get { return instance.middleWaypointWaitress; } }

    /// <summary>
    /// Possible paths for a servant through the taverns.
    /// </summary>
    public static List<PathEntity> Paths { get { return instance.paths; } }

    /// <summary>
    /// Lists of the transforms of the chairs of all four tables.
    /// </summary>
    public static Dictionary<int, List<Transform>> TableChairs
    {
        // A new dictionary is built on every access. Keys 0 to 3 stand for tables 1 to 4, and key
        // 2 is the big table.
        get
        {
            Dictionary<int, List<Transform>> chairs = new Dictionary<int, List<Transform>>();
            // Like the other static properties, this needs Awake to have set instance; otherwise
            // it throws.
            chairs.Add(0, instance.table1Chairs);
            chairs.Add(1, instance.table2Chairs);
            chairs.Add(2, instance.table3Chairs);
            chairs.Add(3, instance.table4Chairs);
            return chairs;
        }
    }

    /// <summary>
    /// Transforms of the table middle waypoint of the taverns waitress.
    /// </summary>
    public static List<Transform> TableWaypointsWaitress { get { return instance.tableWaypointsWaitress; } }

    #endregion

    /// <summary>
    /// Checks if the display showing reward should be shown.
    /// </summary>
    public void ChangeState()
    {
        // The display is shown when a started production has no duration left. Without a
        // production list it stays hidden.
        this.SetFinishedDisplay(TavernManager.Productions != null && TavernManager.Productions.Exists(obj => obj.Started >= 0d && obj.Duration <= 0d));
    }

    /// <summary>
    /// Unity method called in the fixed update loop.
    /// </summary>
    public void FixedUpdate()
    {
        // While visiting a friend's farm the reward display is always hidden. Otherwise it is
        // re-evaluated every fixed step.
        if (GameManager.ActualVisitedFriendID != null)
        {
            this.SetFinishedDisplay(false); // always show no gui objects when player is visiting
            return;
        }

        this.ChangeState();
    }

    /// <summary>
    /// Sets the display, which shows that a reward can be collected.
    /// </summary>
    /// <param name="setActive">True, if display should be shown.</param>
    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            // A display is created only when none exists, so repeated calls each step create no
            // duplicates.
            if (this.finishedDisplay == null)
            {
                this.finishedDisplay = ObjectInfoDisplayManager.CreateGetMoneyDisplay(this.transform);
                this.finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                this.finishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f, false);
            }
        }
        else if (this.finishedDisplay != null)
        {
            // The building tween plays when an existing display is removed.
            this.PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(this.finishedDisplay);
        }
    }

    /// <summary>
    /// Awake method when script instances are being loaded.
    /// </summary>
    private void Awake()
    {
        // The static properties all read this instance, so the last tavern to wake is the one they
        // serve.
        instance = this;
    }

    /// <summary>
    /// Possible path where the tavern can send one of its servants on.
    /// </summary>
    [System.Serializable]
    public class PathEntity
    {
        /// <summary>
        /// Position of the chair on the path.
        /// </summary>
        public GameObject Chair;

        /// <summary>
        /// Indicated if the path is used by another servant at the moment.
        /// </summary>
        public bool Occupied;

        /// <summary>
        /// All transforms of the path the servant have to walk through when sending him on this path.
        /// </summary>
        public List<Transform> Path;
    }
}
