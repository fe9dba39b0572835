/*
 * Handles two jobs for a placed decoration: playing an optional animator trigger at random
 * intervals, and showing a marker above it. The marker is chosen from the DecorationManager entry
 * with this building's ID. A refillable decoration that has used all its cycles gets a refill
 * marker. Otherwise the decoration gets a finished marker when its duration has run out. The
 * button on either marker calls this building's "Action" method.
 */
using System;
using UnityEngine;

public class BuildingDecoration : BuildingMoveable
{
    [SerializeField] private Animator animator;
    [SerializeField] private string animationTrigger;
    [SerializeField] private int animationRandomTimeMin;
    [SerializeField] private int animationRandomTimeMax;

    /// <summary>
    /// Seconds until the next trigger. It counts down in FixedUpdate and is redrawn after each
    /// trigger.
    /// </summary>
    private float nextAnimationTimer;

    private UIObjectInfoDisplay refillDisplay;

    public override void LateStart()
    {
        base.LateStart();
        if (animator != null)
        {
            // The integer form of Random.Range excludes its maximum. With min 5 and max 10, the
            // wait is 5 to 9 whole seconds.
            nextAnimationTimer = UnityEngine.Random.Range(animationRandomTimeMin, animationRandomTimeMax);
        }
    }

    private void FixedUpdate()
    {
        if (animator != null)
        {
            nextAnimationTimer -= Time.fixedDeltaTime;
            // A negative timer fires the trigger and draws a new wait. While the timer is still
            // positive, any pending trigger is reset so it does not stay queued. A value of
            // exactly 0 does neither.
            if (nextAnimationTimer < 0)
            {
                animator.SetTrigger(animationTrigger);
                nextAnimationTimer = UnityEngine.Random.Range(animationRandomTimeMin, animationRandomTimeMax);
            }
            else if (nextAnimationTimer > 0)
            {
                animator.ResetTrigger(animationTrigger);
            }
        }
    }

    public override void ChangeState(Building.BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            ChangeAppearance();
        }
    }

    private void ChangeAppearance()
    {
        DecorationManager.Decoration decoration = DecorationManager.Decorations.Find(obj => obj.BuildingID == data.ID);
        if (decoration is DecorationManager.RefillableDecoration)
        {
            DecorationManager.RefillableDecoration refillableDecoration =
                decoration as DecorationManager.RefillableDecoration;
            // Example: with CyclesMax 3 and Cycles 2 at Duration 0, the finished marker shows. At
            // Cycles 3, the refill marker shows instead and the finished marker is hidden.
            SetFinishedDisplay(refillableDecoration.Cycles < refillableDecoration.CyclesMax && refillableDecoration.Duration <= 0);
            SetRefillDisplay(refillableDecoration.Cycles >= refillableDecoration.CyclesMax);
        }
        else
        {
            SetFinishedDisplay(decoration.Duration <= 0);
        }
    }

    private void SetRefillDisplay(bool setActive)
    {
        if (setActive)
        {
            if (refillDisplay == null)
            {
                refillDisplay = ObjectInfoDisplayManager.CreateTaskFinishedDisplay(transform);
                refillDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                refillDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1f, false);
            }
        }
        else if (refillDisplay != null)
        {
            // The tween plays before the marker is destroyed, giving the building visible feedback
            // when a marker goes away.
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(refillDisplay);
        }
    }

    /// <summary>
    /// Overrides the base marker with the decoration style. A marker is created only when none
    /// exists, so repeated calls with true keep the one already shown.
    /// </summary>
    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateDecorationFinishedDisplay(transform);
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
