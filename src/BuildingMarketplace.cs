/*
 * Refreshes the marketplace's marker once per second of fixed time. While visiting a friend who is
 * not a guild member, the marker is always shown. Otherwise it shows when this marketplace's ID is
 * in the manager's money list or in its wish-fulfilled list. A wish-fulfilled marker is chosen
 * over a money marker when both apply.
 */
using System;
using UnityEngine;

public class BuildingMarketplace : BuildingMoveable
{
    /// <summary>
    /// Counts down in fixed time, so a check runs roughly once per second and not on every physics
    /// step.
    /// </summary>
    private float updateTimer = 1f;

    private void FixedUpdate()
    {
        if (updateTimer > 0)
        {
            updateTimer -= Time.fixedDeltaTime;
        }
        else
        {
            updateTimer = 1f;
            // Visiting a friend who is not a guild member forces the marker on, skipping the list
            // lookup.
            if (GameManager.ActualVisitedFriendID != null && GameManager.ActualVisitedGuildMember == null)
            {
                SetFinishedDisplay(true);
            }
            else
            {
                ChangeState(BuildingActionState.Production);
            }
        }
    }

    public override void ChangeState(Building.BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            // A null list counts as not containing this ID, so the marker hides until the manager
            // fills the lists.
            SetFinishedDisplay((MarketplaceManager.MoneyContainingMarketplaces != null &&
                                MarketplaceManager.MoneyContainingMarketplaces.Exists(obj => obj == Data.ID)) ||
                               (MarketplaceManager.WishFulfilledMarketplaces != null &&
                                MarketplaceManager.WishFulfilledMarketplaces.Exists(obj => obj == Data.ID)));
        }
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                // The marker type is picked only when it is created. An existing marker stays as
                // it is, even if this marketplace later moves between the lists.
                if (MarketplaceManager.WishFulfilledMarketplaces != null &&
                    MarketplaceManager.WishFulfilledMarketplaces.Exists(obj => obj == Data.ID))
                {
                    finishedDisplay = ObjectInfoDisplayManager.CreateMarketplaceWishFulfilledDisplay(transform);
                }
                else
                {
                    finishedDisplay = ObjectInfoDisplayManager.CreateGetMoneyDisplay(transform);
                }

                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1f, false);
            }
        }
        else if (finishedDisplay != null)
        {
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }
}
