/*
 * Shows a collect-money marker over the quest board when, on a Pony state change, some customer is
 * on tour with its Return time at or below zero and Money above zero. The marker is created once
 * and routes its button to this building's Action; clearing it plays the tween and destroys it.
 */
using UnityEngine;

public class BuildingPonyQuestboard : Building
{
    public static BuildingPonyQuestboard Instance;

    private void Start()
    {
        Instance = this;
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Pony)
        {
            SetFinishedDisplay(PonyManager.Customers != null && PonyManager.Customers.Count > 0 && PonyManager.Customers.Find((PonyManager.Customer obj) => 0.0 >= obj.Ponytour.Return && obj.OnTour && obj.Ponytour.Money > 0) != null);
        }
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            // Created only once, so repeated true calls reuse the existing marker.
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateGetMoneyDisplay(base.transform, 0);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f));
            }
        }
        else if (finishedDisplay != null)
        {
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }
}
