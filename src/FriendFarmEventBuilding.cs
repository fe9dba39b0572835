using UnityEngine;

/// <summary>
/// Behaviour of an event building when visiting a friends farm. Shows the red point for starting an event or it shows
/// the time until the next event can be started.
/// </summary>
public class FriendFarmEventBuilding : MonoBehaviour
{
    /// <summary>
    /// Display for starting the event. A red dot is displayed on top of the event building.
    /// </summary>
    private UIObjectInfoDisplay eventDisplay;

    /// <summary>
    /// Display for the time until the next event. A clock / timer is displayed on top of the event building.
    /// </summary>
    private UIObjectInfoDisplay timeDisplay;

    /// <summary>
    /// Method for variable initialization.
    /// </summary>
    /// <param name="cooldown">The current cooldown.</param>
    public void Initialize(float cooldown)
    {
        // Exactly one of the two displays is shown. A cooldown of zero or less shows the pin, and
        // a positive one shows the timer.
        bool setEventPinActive = cooldown <= 0;
        SetEventPinDisplay(setEventPinActive);
        SetEventCooldownDisplay(!setEventPinActive, cooldown);
    }

    /// <summary>
    /// Called when pressing the red pin of the event building for starting an event. The event building on the
    /// friends farm is connected to the actual event building.
    /// </summary>
    public void OnClickPin()
    {
        Building building = this.GetComponent<Building>();
        if (building == null)
        {
            return;
        }

        // Only valid while a friend is visited, because the cast needs ActualVisitedFriendID to
        // have a value. Without a Building component nothing is sent.
        NetworkRequests.ClickEventBuilding((int)GameManager.ActualVisitedFriendID, (int)building.Data.ID);
    }

    /// <summary>
    /// Sets the display (red dot) for starting an event visible or hidden.
    /// </summary>
    /// <param name="setActive">If <code>true</code>, the display will be shown.</param>
    private void SetEventPinDisplay(bool setActive)
    {
        if (setActive)
        {
            // A display is created only when none exists, so repeated true calls do nothing.
            if (this.eventDisplay == null)
            {
                this.eventDisplay = ObjectInfoDisplayManager.CreateSoccerDisplay(this.transform);
                this.eventDisplay.ChangeButtonEvent(new EventDelegate(this, "OnClickPin"));
                this.eventDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f, false);
            }
        }
        else if (this.eventDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(this.eventDisplay);
        }
    }

    /// <summary>
    /// Sets the display (timer) for the cooldown of the event visible or hidden.
    /// </summary>
    /// <param name="setActive">If <code>true</code>, the display will be shown.</param>
    /// <param name="timer">The current cooldown as a value.</param>
    private void SetEventCooldownDisplay(bool setActive, float timer)
    {
        if (setActive)
        {
            if (this.timeDisplay == null)
            {
                this.timeDisplay = ObjectInfoDisplayManager.CreateTimeDisplay(this.transform);
                this.timeDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f, false);
            }

            // The timer is updated on every call, even when the display already exists. The
            // cooldown is cut to whole units, for example 12.9 becomes 12.
            this.timeDisplay.ChangeTimer((int)timer);
        }
        else if (this.timeDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(this.timeDisplay);
        }
    }
}
