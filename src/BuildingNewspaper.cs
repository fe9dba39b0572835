/// <summary>
/// Stores itself in the static Instance on Awake and sets IsEnabled. SetFinishedDisplay(true)
/// creates the new-content display once; its button calls "Action" and it is raised by 1.25.
/// SetFinishedDisplay(false) plays the tween and removes any existing display.
/// </summary>
public class BuildingNewspaper : Building
{
    public static BuildingNewspaper Instance;

    private void Awake()
    {
        Instance = this;
        IsEnabled = true;
    }

    public void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateNewspaperNewContentDisplay(transform);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new UnityEngine.Vector3(0, 1.25f, 0), 1f);
            }
        }
        else
        {
            if (finishedDisplay != null)
            {
                PlayTween();
                ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
            }
        }
    }
}
