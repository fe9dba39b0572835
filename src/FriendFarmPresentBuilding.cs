using UnityEngine;

/// <summary>
/// Behaviour of a present building when visiting a friends farm. Shows a present box icon displayed on top of an
/// building which can be pressed.
/// </summary>
public class FriendFarmPresentBuilding : MonoBehaviour
{
    /// <summary>
    /// Display for the present icon.
    /// </summary>
    private UIObjectInfoDisplay presentDisplay;

    /// <summary>
    /// Property to access the castes <see cref="Building"/> class.
    /// </summary>
    public Building Building { get; private set; }

    /// <summary>
    /// Property to access the data like whether the present box display should be visible.
    /// </summary>
    public VisitFriendManager.FriendFarmPresentObject Data { get; private set; }

    /// <summary>
    /// Unity method for variable initialization.
    /// </summary>
    private void Start()
    {
        this.Building = this.GetComponent<Building>();
        // The icon is shown at start whatever Data says. The click decides what happens.
        SetPresentDisplay(true);
    }

    /// <summary>
    /// Method for variable initialization.
    /// </summary>
    /// <param name="friendFarmPresentObject">The data of the present on the friends farm.</param>
    public void Initialize(VisitFriendManager.FriendFarmPresentObject friendFarmPresentObject)
    {
        this.Data = friendFarmPresentObject;
    }

    /// <summary>
    /// Method to call when clicking the display. Will be connected to the display.
    /// </summary>
    public void OnClickPresent()
    {
        // Needs Initialize to have run first. An active present requests the possible presents;
        // otherwise the gift overview opens.
        if (this.Data.IsActive)
        {
            VisitFriendManager.GetPossibleFriendPresentsRequest(this);
        }
        else
        {
            ((GUIEventGiftOverview)GameManager.GetGUIElement(typeof(GUIEventGiftOverview))).Initialize();
        }
    }

    /// <summary>
    /// Remove the present for the building.
    /// </summary>
    public void RemovePresent()
    {
        // Only the flag changes, and the icon stays. Later clicks open the gift overview instead.
        this.Data.IsActive = false;
    }

    /// <summary>
    /// Sets the icon indicating a present is available, visible or hidden.
    /// </summary>
    /// <param name="setActive">If <code>true</code>, the display will be shown.</param>
    private void SetPresentDisplay(bool setActive)
    {
        if (setActive)
        {
            // A display is created only when none exists, so repeated true calls do nothing.
            if (this.presentDisplay == null)
            {
                this.presentDisplay = ObjectInfoDisplayManager.CreatePresentDisplay(this.transform);
                this.presentDisplay.ChangeButtonEvent(new EventDelegate(this, "OnClickPresent"));
                this.presentDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f, false);
            }
        }
        else if (this.presentDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(this.presentDisplay);
        }
    }
}
