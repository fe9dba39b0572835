/// <summary>
/// Shows the obstacle only while its Coords fall within [StartPos, EndPos) on both axes of an
/// extension that is owned or has an owned neighbour. This check runs in LateStart and on every
/// Extend state change. On a Production change, it looks up the obstacle event with this building's
/// ID and does nothing if there is none. A positive Duration shows a countdown display, created
/// once with a tween and fed the duration truncated to int. A zero or negative Duration shows a
/// finished display whose button calls "Action". Both displays are raised by 1.25, and OnDestroy
/// removes whichever ones still exist.
/// </summary>
public class BuildingObstacle : Building
{
    private UIObjectInfoDisplay timeDisplay;

    public override void LateStart()
    {
        ChangeActiveState();
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Extend)
            ChangeActiveState();
        else if (buildingState == BuildingActionState.Production)
            ChangeObjectInfoDisplay();
    }

    private void ChangeActiveState()
    {
        var exists = ExtensionManager.Extensions.Exists(obj => (obj.Data.Owned || obj.Data.HasOwnedNeighbour) &&
            data.Coords.x >= obj.Data.StartPos.x && data.Coords.x < obj.Data.EndPos.x &&
            data.Coords.y >= obj.Data.StartPos.y && data.Coords.y < obj.Data.EndPos.y);

        gameObject.SetActive(exists);
    }

    private void ChangeObjectInfoDisplay()
    {
        var obstacleEvent = ObstacleManager.ObstacleEvents.Find(obj => obj.BuildingID == data.ID.Value);

        if (obstacleEvent != null)
        {
            SetTimeDisplay(obstacleEvent.Duration > 0);
            SetFinishedDisplay(obstacleEvent.Duration <= 0);

            if (timeDisplay != null)
                timeDisplay.ChangeTimer((int)obstacleEvent.Duration);
        }
    }

    private void SetTimeDisplay(bool setActive)
    {
        if (setActive)
        {
            if (timeDisplay == null)
            {
                PlayTween();
                timeDisplay = ObjectInfoDisplayManager.CreateTimeDisplay(transform);
                timeDisplay.SetMoveAction(new UnityEngine.Vector3(0, 1.25f, 0), 1f);
            }
        }
        else
        {
            if (timeDisplay != null)
                ObjectInfoDisplayManager.DestroyDisplay(timeDisplay);
        }
    }

    private void OnDestroy()
    {
        if (finishedDisplay)
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);

        if (timeDisplay)
            ObjectInfoDisplayManager.DestroyDisplay(timeDisplay);
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateObstacleFinishedDisplay(transform);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new UnityEngine.Vector3(0, 1.25f, 0), 1f);
            }
        }
        else
        {
            if (finishedDisplay != null)
                ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }
}
