/// <summary>
/// Shows the state of this ruin's obstacle event on each Production state change. While the event's
/// Duration is positive, a timer display shows the remaining time truncated to whole seconds. Once
/// Duration reaches zero or below, that display is removed and a finished display with an Action
/// button appears. A ruin with no matching event changes nothing. Both displays are created only
/// when absent, and both are destroyed together with the building.
/// </summary>
public class BuildingRuin : Building
{
    private UIObjectInfoDisplay timeDisplay;

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            ChangeObjectInfoDisplay();
        }
    }

    private void ChangeObjectInfoDisplay()
    {
        ObstacleManager.ObstacleEvent ruinEvent = ObstacleManager.ObstacleEvents.Find((ObstacleManager.ObstacleEvent obj) => obj.BuildingID == data.ID.Value);
        if (ruinEvent != null)
        {
            SetTimeDisplay(ruinEvent.Duration > 0f);
            SetFinishedDisplay(ruinEvent.Duration <= 0f);
            if (timeDisplay != null)
            {
                timeDisplay.ChangeTimer((int)ruinEvent.Duration);
            }
        }
    }

    private void SetTimeDisplay(bool setActive)
    {
        if (setActive)
        {
            if (timeDisplay == null)
            {
                PlayTween();
                timeDisplay = ObjectInfoDisplayManager.CreateTimeDisplay(base.transform, 0);
                timeDisplay.SetMoveAction(new UnityEngine.Vector3(0f, 1.25f, 0f));
            }
        }
        else if (timeDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(timeDisplay);
        }
    }

    private void OnDestroy()
    {
        if ((bool)finishedDisplay)
        {
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
        if ((bool)timeDisplay)
        {
            ObjectInfoDisplayManager.DestroyDisplay(timeDisplay);
        }
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateObstacleFinishedDisplay(base.transform, 0);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new UnityEngine.Vector3(0f, 1.25f, 0f));
            }
        }
        else if (finishedDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }
}
