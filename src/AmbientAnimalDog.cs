/// <summary>
/// Runs the same kind of grid state machine as the cat, with only standing, sitting, sleeping,
/// walking and running. SetNewAction chooses the next state from lastState, IsAsleep and whether
/// the current cell is blocked. It retries up to 30 times until the target is inside the own area
/// and free for animals. It then sets Speed and Timer and drives the animator through the Sit and
/// Sleep bools plus occasional special triggers, not a state number. The base Update does the
/// moving.
/// </summary>
public class AmbientAnimalDog : AmbientAnimalPet
{
    /// <summary>
    /// Unlike the cat's states, these values are never sent to the animator, so their order does
    /// not affect which animation plays.
    /// </summary>
    private enum DogAnimationState
    {
        Stand,
        Sit,
        Sleep,
        Walk,
        Run
    }

    /// <summary>
    /// Holds the previous choice. The blocked branches set it to Stand so that the next pass uses
    /// the Stand rules.
    /// </summary>
    private AmbientAnimalDog.DogAnimationState lastState;

    protected override void Awake()
    {
        base.Awake();
        this.lastState = AmbientAnimalDog.DogAnimationState.Stand;
    }

    protected override void SetNewAction()
    {
        UnityEngine.Vector3 targetPosition = this.TargetPosition;
        // This default is used when a blocked branch only resets lastState, so such a pass
        // proposes standing on the current cell.
        AmbientAnimalDog.DogAnimationState dogAnimationState = AmbientAnimalDog.DogAnimationState.Stand;

        // Read once for the current cell. When that cell is blocked, Sit and Sleep give way to
        // Stand so the dog can leave it.
        bool oldPosWasBlocked = BuildingManager.IsBlockedForAnimals(targetPosition);

        // The while condition ends the loop after 30 passes and keeps the last candidate, even if
        // it still fails the check.
        int loopGuard = 0;
        do
        {
            if (loopGuard < 150)
            {
                loopGuard++;
            }
            else
            {
                UnityEngine.Debug.LogError("dog pathfinding error, lastState: " + this.lastState + 
                    ", shouldSleep: " + this.IsAsleep +
                    ", nextState: " + dogAnimationState +
                    ", oldPosWasBlocked: " + oldPosWasBlocked);
                break;
            }

            // Each pass starts from the current target, so Stand, Sit and Sleep are accepted only
            // if the current cell is inside the own area and not blocked for animals.
            targetPosition = this.TargetPosition;
            switch (this.lastState)
            {
                case AmbientAnimalDog.DogAnimationState.Stand:
                    {
                        // A sleepy dog on a free cell goes straight to sleep, without the cat's
                        // sitting step.
                        if (this.IsAsleep && !oldPosWasBlocked)
                        {
                            // if stand and sleep and none blocked -> sleep
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Sleep;
                        }
                        else
                        {
                            // stand and none blocked -> random
                            int random = UnityEngine.Random.Range(0, 7);
                            // There are seven equal outcomes: four walk one cell forward, right,
                            // left or back, one sits, and two keep standing.
                            if (random == 0)
                            {
                                dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                                // RoundVector reduces the facing to one axis, so a dog facing
                                // mostly -z steps to z-1.
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                            }
                            else if (random == 1)
                            {
                                dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                            }
                            else if (random == 2)
                            {
                                dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                            }
                            else if (random == 3)
                            {
                                dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                                targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
                            }
                            else if (random == 4)
                            {
                                dogAnimationState = AmbientAnimalDog.DogAnimationState.Sit;
                            }
                            else if (random == 5 || random == 6)
                            {
                                dogAnimationState = AmbientAnimalDog.DogAnimationState.Stand;
                            }
                        }
                        break;
                    }
                case AmbientAnimalDog.DogAnimationState.Sit:
                    {
                        // On a blocked cell, the current cell is this pass's candidate and fails
                        // the check, so the next pass runs the Stand rules.
                        if (oldPosWasBlocked)
                        {
                            // sit and blocked -> stand
                            this.lastState = AmbientAnimalDog.DogAnimationState.Stand;
                        }
                        else
                        {
                            // sit and not blocked -> stand / sit
                            int random = UnityEngine.Random.Range(0, 2);
                            // Standing up and staying seated have even odds.
                            dogAnimationState = random == 0 ? AmbientAnimalDog.DogAnimationState.Stand : AmbientAnimalDog.DogAnimationState.Sit;
                        }
                        break;
                    }
                case AmbientAnimalDog.DogAnimationState.Sleep:
                    {
                        // When blocked, the dog moves to the Stand rules. When free, a dog that is
                        // no longer asleep sits rather than standing up at once.
                        if (oldPosWasBlocked)
                        {
                            // sleep and blocked -> stand
                            this.lastState = AmbientAnimalDog.DogAnimationState.Stand;
                        }
                        else
                        {
                            // sleep and not blocked -> sleep / sit
                            dogAnimationState = this.IsAsleep ? AmbientAnimalDog.DogAnimationState.Sleep : AmbientAnimalDog.DogAnimationState.Sit;
                        }
                        break;
                    }
                case AmbientAnimalDog.DogAnimationState.Walk:
                    {
                        // walk -> random
                        int random = UnityEngine.Random.Range(0, 7);
                        // From walking, one of seven outcomes runs forward, four walk one cell in
                        // some direction, and two stand.
                        if (random == 0)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 1)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 2)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                        }
                        else if (random == 3)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                        }
                        else if (random == 4)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
                        }
                        else if (random == 5 || random == 6)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Stand;
                        }
                        break;
                    }
                case AmbientAnimalDog.DogAnimationState.Run:
                    {
                        // run -> random
                        int random = UnityEngine.Random.Range(0, 11);
                        // From running, six of eleven outcomes keep running forward, two walk
                        // forward, one each walks right or left, and one stands.
                        if (random >= 0 && random <= 5)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Run;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 6 || random == 7)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                        }
                        else if (random == 8)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                        }
                        else if (random == 9)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Walk;
                            targetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                        }
                        else if (random == 10)
                        {
                            dogAnimationState = AmbientAnimalDog.DogAnimationState.Stand;
                        }
                        break;
                    }
            }
        }
        while (loopGuard < 30 && (!ExtensionManager.IsInOwnArea(targetPosition) || BuildingManager.IsBlockedForAnimals(targetPosition)));

        switch (dogAnimationState)
        {
            case AmbientAnimalDog.DogAnimationState.Stand:
                {
                    // A near-zero speed keeps the dog in place, and Timer alone sets how long the
                    // pose lasts.
                    this.Speed = 0.001f;
                    this.Timer = 3.5f + UnityEngine.Random.value * 3f;
                    // Both bools are cleared so the animator leaves any sit or sleep pose.
                    this.Animator.SetBool("Sit", false);
                    this.Animator.SetBool("Sleep", false);

                    // random wake up animation
                    if (UnityEngine.Random.Range(0, 4) == 0)
                    {
                        // One stand in four plays a special idle animation.
                        this.Animator.SetTrigger("IdleSpecial");
                    }
                    break;
                }
            case AmbientAnimalDog.DogAnimationState.Sit:
                {
                    this.Speed = 0.001f;
                    this.Timer = 6f + UnityEngine.Random.value * 6f;
                    this.Animator.SetBool("Sit", true);
                    this.Animator.SetBool("Sleep", false);
                    break;
                }
            case AmbientAnimalDog.DogAnimationState.Sleep:
                {
                    this.Speed = 0.001f;
                    // Sleep lasts a fixed 5 s before the state is chosen again, and one sleep in
                    // three fires a special animation.
                    this.Timer = 5f;
                    this.Animator.SetBool("Sit", false);
                    this.Animator.SetBool("Sleep", true);
                    if (UnityEngine.Random.Range(0, 3) == 0)
                    {
                        this.Animator.SetTrigger("SleepSpecial");
                    }
                    break;
                }
            case AmbientAnimalDog.DogAnimationState.Walk:
                {
                    // Walk speed is 0.33 or 0.5 with even odds. For example, one cell at 0.5 gives
                    // a 2 s timer.
                    this.Speed = UnityEngine.Random.Range(0, 2) == 0 ? 0.33f : 0.5f;
                    this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, targetPosition) / this.Speed;
                    this.Animator.SetBool("Sit", false);
                    this.Animator.SetBool("Sleep", false);
                    break;
                }
            case AmbientAnimalDog.DogAnimationState.Run:
                {
                    // Running at 1.1 covers one cell in about 0.91 s.
                    this.Speed = 1.1f;
                    this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, targetPosition) / this.Speed;
                    this.Animator.SetBool("Sit", false);
                    this.Animator.SetBool("Sleep", false);
                    break;
                }
        }

        // y is forced to 0 and x and z are rounded, so the next call steps from a grid cell.
        this.lastState = dogAnimationState;
        this.TargetPosition = new UnityEngine.Vector3(UnityEngine.Mathf.Round(targetPosition.x), 0f, 
            UnityEngine.Mathf.Round(targetPosition.z));
    }
}
