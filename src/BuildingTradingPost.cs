/*
 * Keeps a static handle to the trading post and reacts to state changes. In the truck state it
 * shows a collect-money display while some truck holds money and its transit duration has run out,
 * and removes the display otherwise. In the production state it loops a tween while some
 * customer's duration has run out and TradingManager.HasEnoughItemsForQuest accepts that customer.
 */
using UnityEngine;
using System;

public class BuildingTradingPost : Building
{
    /// <summary>
    /// Assigned only in Start, so code that reads it before this object starts gets no value from
    /// it.
    /// </summary>
    public static BuildingTradingPost Instance;

    void Start()
    {
        Instance = this;
    }

    #region State management

    public override void ChangeState(BuildingActionState buildingState)
    {
        switch (buildingState)
        {
            case BuildingActionState.Truck:
                SetFinishedDisplay(TradingManager.Trucks != null && TradingManager.Trucks.Exists(obj => obj.Money > 0 && obj.TransitDuration <= 0f));
                break;
            case BuildingActionState.Production:
                if (TradingManager.Customers != null && TradingManager.Customers.Exists(obj => obj.Duration <= 0f && TradingManager.HasEnoughItemsForQuest(obj)))
                {
                    PlayLoopTween();
                }
                else
                {
                    StopLoopTween();
                }
                break;
        }
    }

    #endregion

    #region UI updating

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateGetMoneyDisplay(transform);
                // Pressing the display calls this building's method named Action.
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f, false);
            }
        }
        else if (finishedDisplay != null)
        {
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }
    #endregion
}
