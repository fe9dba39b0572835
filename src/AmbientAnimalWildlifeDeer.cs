/*
 * Adds a feeding cycle to the inherited pig wandering, driven each frame by the active wildlife
 * quest. Update runs a small state machine: it leaves None for Standard or Sleep once feeding has
 * begun. It switches to Eat for 30 seconds when the quest's feeding count drops, then to Sleep
 * until the quest's feeding start time reaches zero. SetState mirrors each state into the
 * Animator's Sleep and Eat flags, and the inherited Update runs after this logic on every frame.
 */
using UnityEngine;

public class AmbientAnimalWildlifeDeer : AmbientAnimalWildlifePig
{
    private DeerAnimationState state;
    private int lastFeedingCount;
    private float eatTimer;
    private UIObjectInfoDisplay timeDisplay;

    protected override void Awake()
    {
        base.Awake();
        // The Sad flag is set here once and is not cleared anywhere in this class.
        Animator.SetBool("Sad", true);
        state = DeerAnimationState.None;
    }    

    public override void Action()
    {
        // The quest manager is notified before the inherited click handling runs.
        WildlifeQuestManager.ClickedQuestAnimal();
        base.Action();
    }

    /// <summary>
    /// A positive time shows the countdown with that value and hides the finished marker; zero or
    /// less does the reverse.
    /// </summary>
    public void UpdateDisplays(int time)
    {
        if (time > 0)
        {
            SetFinishedDisplay(false);
            SetTimeDisplay(true);
            timeDisplay.ChangeTimer(time);
        }
        else
        {
            SetFinishedDisplay(true);
            SetTimeDisplay(false);
        }
    }

    protected override void Update()
    {
        if (WildlifeQuestManager.ActualWildlifeQuest != null)
        {
            if (state == DeerAnimationState.None)
            {
                // Stays in None until feeding has started; the count seen at that moment becomes
                // the baseline for detecting a feed.
                if (WildlifeQuestManager.ActualWildlifeQuest.FeedingCount > 0)
                {
                    lastFeedingCount = WildlifeQuestManager.ActualWildlifeQuest.FeedingCount;
                    if (WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart > 0)
                    {
                        SetState(DeerAnimationState.Sleep);
                    }
                    else
                    {
                        SetState(DeerAnimationState.Standard);
                    }
                }
            }
            else if (state == DeerAnimationState.Standard)
            {
                // A lower count than recorded means a feeding happened. The new count becomes the
                // baseline, so each drop triggers one 30-second meal.
                if (lastFeedingCount > WildlifeQuestManager.ActualWildlifeQuest.FeedingCount)
                {
                    lastFeedingCount = WildlifeQuestManager.ActualWildlifeQuest.FeedingCount;
                    eatTimer = 30;
                    SetState(DeerAnimationState.Eat);
                }
            }
            else if (state == DeerAnimationState.Eat)
            {
                eatTimer -= Time.deltaTime;
                if (eatTimer <= 0)
                {
                    SetState(DeerAnimationState.Sleep);
                }
            }
            else if (state == DeerAnimationState.Sleep)
            {
                if (WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart <= 0)
                {
                    SetState(DeerAnimationState.Standard);
                    // The start time passed here is zero or less, so the finished marker shows and
                    // the countdown hides.
                    UpdateDisplays((int)WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart);
                }
            }
        }

        base.Update();
    }

    private void SetState(DeerAnimationState state)
    {
        this.state = state;
        switch (state)
        {
            case DeerAnimationState.Standard:
                Animator.SetBool("Sleep", false);
                Animator.SetBool("Eat", false);
                break;
            case DeerAnimationState.Eat:
                Animator.SetBool("Sleep", false);
                Animator.SetBool("Eat", true);
                break;
            case DeerAnimationState.Sleep:
                Animator.SetBool("Sleep", true);
                Animator.SetBool("Eat", false);
                break;
            default:
                Animator.SetBool("Sleep", false);
                Animator.SetBool("Eat", false);
                break;
        }
    }

    private void SetTimeDisplay(bool setActive)
    {        
        if (setActive)
        {
            // The countdown display is created once and then reused; it floats 0.75 units above
            // the animal.
            if (timeDisplay == null)
            {
                timeDisplay = ObjectInfoDisplayManager.CreateTimeDisplay(transform);
                timeDisplay.SetMoveAction(new Vector3(0, 0.75f, 0), 1, false);                
            }                        
        }
        else
        {
            if (timeDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(timeDisplay);
            }
        }
    }

    private enum DeerAnimationState
    {
        None,
        Standard,
        Eat,
        Sleep
    }
}
