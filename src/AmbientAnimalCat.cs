/// <summary>
/// Drives a pet cat through a random state machine of sleeping, standing, sitting, cleaning,
/// lurking, walking and running on a whole-number grid. SetNewAction picks the next state from
/// lastState and IsAsleep, and the walking and running states propose a one-cell move. It redraws
/// until the target is inside the own area and not blocked for animals, for at most 30 passes. It
/// then sends the state's ordinal to the animator as the integer State, sets Speed and Timer, and
/// snaps the target to the grid. The base Update does the turning and moving.
/// </summary>
public class AmbientAnimalCat : AmbientAnimalPet
{
    /// <summary>
    /// Member order matters because SetNewAction sends (int)state to the animator: Sleep is 0,
    /// Clean is 3 and Run is 6. Reordering these members changes which animation plays.
    /// </summary>
    private enum CatAnimationState
    {
        Sleep,
        Stand,
        Sit,
        Clean,
        Lurk,
        Walk,
        Run
    }

    /// <summary>
    /// Holds the state chosen by the previous SetNewAction. The blocked branches reset it to Stand
    /// so that the retry loop falls through to the Stand rules.
    /// </summary>
    private AmbientAnimalCat.CatAnimationState lastState;

    protected override void Awake()
    {
        base.Awake();
        // Because lastState starts as Stand, the first action comes from the Stand rules.
        this.lastState = AmbientAnimalCat.CatAnimationState.Stand;
    }

    protected override void SetNewAction()
    {
        UnityEngine.Vector3 targetPosition = this.TargetPosition;
        AmbientAnimalCat.CatAnimationState catAnimationState = AmbientAnimalCat.CatAnimationState.Stand;

        // Checked once, before the loop, for the cell the cat is heading to or standing on. If
        // that cell is blocked, the resting states give way to Stand so the cat can move off it.
        bool oldPosWasBlocked = BuildingManager.IsBlockedForAnimals(targetPosition);

        // Counts passes. The while condition stops after 30 passes, and the last candidate is kept
        // even if it is still outside the area or blocked.
        int loopGuard = 0;
        do
        {
            if (loopGuard < 150)
            {
                loopGuard++;
            }
            else
            {
                UnityEngine.Debug.LogError("cat pathfinding error, lastState: " + this.lastState +
                    ", shouldSleep: " + this.IsAsleep +
                    ", nextState: " + catAnimationState +
                    ", oldPosWasBlocked: " + oldPosWasBlocked);
                break;
            }

            // Each pass starts from the current target. The while condition accepts a candidate
            // only if it is inside the own area and not blocked for animals, so a state with no
            // move is accepted only when the current cell passes that check.
            targetPosition = this.TargetPosition;
            switch (this.lastState)
            {
                case AmbientAnimalCat.CatAnimationState.Stand:
                    {
                        // A sleepy cat on a free cell sits first; Sleep can only be reached from
                        // Sit.
                        if (this.IsAsleep && !oldPosWasBlocked)
                        {
                            // if stand and sleep and none blocked -> sit
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Sit;
                        }
                        else
                        {
                            // stand and none blocked -> random
                            int random = UnityEngine.Random.Range(0, 7);
                            // There are seven equal outcomes: one lurks, two sit, and four walk
                            // one cell forward, right, left or back.
                            if (random == 0)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Lurk;
                            }
                            else if (random == 1 || random == 2)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Sit;
                            }
                            else if (random == 3)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                                // The step follows the cat's facing reduced to one axis by
                                // RoundVector, so a cat facing mostly +x moves to x+1.
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                            }
                            else if (random == 4)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                            }
                            else if (random == 5)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                            }
                            else if (random == 6)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
                            }
                        }
                        break;
                    }
                case AmbientAnimalCat.CatAnimationState.Sleep:
                    {
                        // On a blocked cell, lastState switches to Stand without choosing a state,
                        // and the current cell becomes the candidate. That cell fails the check,
                        // so the next pass runs the Stand rules. On a free cell, a cat that is no
                        // longer asleep sits before it can stand and move.
                        if (oldPosWasBlocked)
                        {
                            // sleep and blocked -> stand
                            this.lastState = AmbientAnimalCat.CatAnimationState.Stand;
                        }
                        else
                        {
                            // sleep and not blocked -> sleep / sit
                            catAnimationState = this.IsAsleep ? AmbientAnimalCat.CatAnimationState.Sleep : AmbientAnimalCat.CatAnimationState.Sit;
                        }
                        break;
                    }
                case AmbientAnimalCat.CatAnimationState.Sit:
                    {
                        // Sleep needs both IsAsleep and a free cell. If the cell is blocked, the
                        // next pass runs the Stand rules instead.
                        if (this.IsAsleep && !oldPosWasBlocked)
                        {
                            // sit and sleep and none blocked -> sleep
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Sleep;
                        }
                        else if (oldPosWasBlocked)
                        {
                            // sit and blocked -> stand
                            this.lastState = AmbientAnimalCat.CatAnimationState.Stand;
                        }
                        else
                        {
                            // sit and none blocked -> random
                            int random = UnityEngine.Random.Range(0, 3);
                            // Each has a one-in-three chance: keep sitting, start cleaning, or
                            // stand up.
                            if (random == 0)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Sit;
                            }
                            else if (random == 1)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Clean;
                            }
                            else if (random == 2)
                            {
                                catAnimationState = AmbientAnimalCat.CatAnimationState.Stand;
                            }
                        }
                        break;
                    }
                case AmbientAnimalCat.CatAnimationState.Clean:
                    {
                        // Cleaning always goes back to sitting when the cell is free; a blocked
                        // cell leads to Stand.
                        if (oldPosWasBlocked)
                        {
                            // clean and blocked -> stand
                            this.lastState = AmbientAnimalCat.CatAnimationState.Stand;
                        }
                        else
                        {
                            // clean and not blocked -> sit
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Sit;
                        }
                        break;
                    }
                case AmbientAnimalCat.CatAnimationState.Lurk:
                    {
                        // lurk -> random
                        int random = UnityEngine.Random.Range(0, 8);
                        // A lurk usually ends in a run: four of eight outcomes run forward, one
                        // each runs right, left or back, and one stands.
                        if (random >= 0 && random <= 3)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 4)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                        }
                        else if (random == 5)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                        }
                        else if (random == 6)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
                        }
                        else if (random == 7)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Stand;
                        }
                        break;
                    }
                case AmbientAnimalCat.CatAnimationState.Walk:
                    {
                        // walk -> random
                        int random = UnityEngine.Random.Range(0, 7);
                        // From walking, four of seven outcomes keep walking one cell in some
                        // direction, two stand, and one breaks into a forward run.
                        if (random == 0)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 1)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                        }
                        else if (random == 2)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                        }
                        else if (random == 3)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
                        }
                        else if (random == 4 || random == 5)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Stand;
                        }
                        else if (random == 6)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        break;
                    }
                case AmbientAnimalCat.CatAnimationState.Run:
                    {
                        // run -> random
                        int random = UnityEngine.Random.Range(0, 11);
                        // From running, six of eleven outcomes keep running forward, two walk
                        // forward, one each walks right or left, and one stands.
                        if (random >= 0 && random <= 5)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 6 || random == 7)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 8)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                        }
                        else if (random == 9)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                        }
                        else if (random == 10)
                        {
                            catAnimationState = AmbientAnimalCat.CatAnimationState.Stand;
                        }
                        break;
                    }
            }
        }
        while (loopGuard < 30 && (!ExtensionManager.IsInOwnArea(targetPosition) || BuildingManager.IsBlockedForAnimals(targetPosition)));

        // The state's ordinal drives the animator's State integer.
        this.Animator.SetInteger("State", (int)catAnimationState);

        switch (catAnimationState)
        {
            case AmbientAnimalCat.CatAnimationState.Stand:
                {
                    // Resting states use a speed of 0.001, so the cat holds its place while the
                    // animation plays. Timer alone decides when the next action comes.
                    this.Speed = 0.001f;
                    this.Timer = 1.5f + UnityEngine.Random.value * 6f;
                    break;
                }
            case AmbientAnimalCat.CatAnimationState.Sleep:
                {
                    this.Speed = 0.001f;
                    this.Timer = 4f + UnityEngine.Random.value * 4f;

                    // random wake up animation
                    if (UnityEngine.Random.Range(0, 5) == 0)
                    {
                        // One sleep in five also fires a special animation.
                        this.Animator.SetTrigger("SleepSpecial");
                    }
                    break;
                }
            case AmbientAnimalCat.CatAnimationState.Sit:
                {
                    this.Speed = 0.001f;
                    this.Timer = 2f + UnityEngine.Random.value * 4f;
                    break;
                }
            case AmbientAnimalCat.CatAnimationState.Clean:
                {
                    this.Speed = 0.001f;
                    this.Timer = 2f + UnityEngine.Random.value * 6f;
                    break;
                }
            case AmbientAnimalCat.CatAnimationState.Lurk:
                {
                    this.Speed = 0.001f;
                    // Lurk always lasts a fixed 1.75 s before the next choice, which is most often
                    // a run.
                    this.Timer = 1.75f;
                    break;
                }
            case AmbientAnimalCat.CatAnimationState.Walk:
                {
                    // Walk speed is between 0.2 and 0.5, and the timer is the time needed to reach
                    // the target from where the cat is now. For example, one cell at 0.25 gives 4
                    // s.
                    this.Speed = 0.2f + UnityEngine.Random.value * 0.3f;
                    this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, targetPosition) / this.Speed;
                    break;
                }
            case AmbientAnimalCat.CatAnimationState.Run:
                {
                    // Running at a fixed 1.05 covers one cell in about 0.95 s.
                    this.Speed = 1.05f;
                    this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, targetPosition) / this.Speed;
                    break;
                }
        }

        // The saved state and snapped target feed the next call. y is forced to 0 and x and z are
        // rounded, so each new step starts from a grid cell.
        this.lastState = catAnimationState;
        this.TargetPosition = new UnityEngine.Vector3(UnityEngine.Mathf.Round(targetPosition.x), 0f,
            UnityEngine.Mathf.Round(targetPosition.z));
    }
}
