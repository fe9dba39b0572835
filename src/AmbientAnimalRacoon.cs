/*
 * Moves an ambient animal in steps of one rounded direction vector, choosing each move from a
 * random table picked by whether it last idled, walked or ran. SetNewAction draws candidate
 * targets until one lies inside ExtensionManager's area but outside its own area. It then sets the
 * inherited Speed and Timer for that move and stores the new state for the next draw.
 * InitializeAmbientAnimal has to run first, so the first draw starts from Idle.
 */
using UnityEngine;

public class AmbientAnimalRacoon : AmbientAnimal
{
    private RacoonState lastState { get; set; }

    internal override void InitializeAmbientAnimal(Vector3 spawnPosition)
    {
        base.InitializeAmbientAnimal(spawnPosition);
        // Starting from Idle makes the first action a walk, because the Idle table only produces
        // walks.
        lastState = RacoonState.Idle;
    }

    protected override void SetNewAction()
    {
        Vector3 newTarget = TargetPosition;
        RacoonState newState = RacoonState.Idle;

        int testCount = 0;
        // Repeats until the candidate passes the area test. An idle candidate keeps the current
        // TargetPosition, so it is redrawn if the current spot itself fails the test.
        do
        {
            // After 150 draws the loop logs an error and breaks, keeping the last candidate even
            // though it failed the area test.
            if (testCount < 150)
            {
                testCount++;
            }
            else
            {
                Debug.LogError("racoon pathfinding error");
                break;
            }

            if (lastState == RacoonState.Idle)
            {
                newState = RacoonState.Walk;
                // Random.Range with ints excludes the upper bound, so 0..6 gives forward 2/7,
                // right 2/7, left 2/7 and back 1/7, all as walks.
                int nextAction = Random.Range(0, 7);
                if (nextAction >= 0 && nextAction <= 1) // forward
                {
                    newTarget = TargetPosition + RoundVector(transform.forward);
                }
                else if (nextAction >= 2 && nextAction <= 3) // right
                {
                    newTarget = TargetPosition + RoundVector(transform.right);
                }
                else if (nextAction >= 4 && nextAction <= 5) // left
                {
                    newTarget = TargetPosition + RoundVector(transform.right) * -1;
                }
                else if (nextAction >= 6 && nextAction <= 6) // back
                {
                    newTarget = TargetPosition + RoundVector(transform.forward) * -1;
                }
            }
            else if (lastState == RacoonState.Walk)
            {
                // Values 0..8 give forward run 2/9, right walk 2/9, left walk 2/9 and idle in
                // place 3/9; a walk is never followed by a backward step.
                int nextAction = Random.Range(0, 9);
                if (nextAction >= 0 && nextAction <= 1) // forward run
                {
                    newTarget = TargetPosition + RoundVector(transform.forward);
                    newState = RacoonState.Run;
                }
                else if (nextAction >= 2 && nextAction <= 3) // right walk
                {
                    newTarget = TargetPosition + RoundVector(transform.right);
                    newState = RacoonState.Walk;
                }
                else if (nextAction >= 4 && nextAction <= 5) // left walk
                {
                    newTarget = TargetPosition + RoundVector(transform.right) * -1;
                    newState = RacoonState.Walk;
                }
                else if (nextAction >= 6 && nextAction <= 8) // idle
                {
                    newTarget = TargetPosition;
                    newState = RacoonState.Idle;
                }
            }
            else if (lastState == RacoonState.Run)
            {
                // Values 0..11 give forward run 5/12, forward walk 2/12, right 2/12, left 2/12 and
                // idle 1/12, so running tends to continue.
                int nextAction = Random.Range(0, 12);
                if (nextAction >= 0 && nextAction <= 4) // forward run
                {
                    newTarget = TargetPosition + RoundVector(transform.forward);
                    newState = RacoonState.Run;
                }
                else if (nextAction >= 5 && nextAction <= 6) // forward walk
                {
                    newTarget = TargetPosition + RoundVector(transform.forward);
                    newState = RacoonState.Walk;
                }
                else if (nextAction >= 7 && nextAction <= 8) // right walk
                {
                    newTarget = TargetPosition + RoundVector(transform.right);
                    newState = RacoonState.Walk;
                }
                else if (nextAction >= 9 && nextAction <= 10) // left walk
                {
                    newTarget = TargetPosition + RoundVector(transform.right) * -1;
                    newState = RacoonState.Walk;
                }
                else if (nextAction >= 11 && nextAction <= 11) // idle
                {
                    newTarget = TargetPosition;
                    newState = RacoonState.Idle;
                }
            }
        }
        while (!ExtensionManager.IsInArea(newTarget) || ExtensionManager.IsInOwnArea(newTarget));

        // Idle waits 0.8 to 2.6 s. Walk and run set Timer to the travel time; for example, a
        // 1-unit step at speed 0.4 gives 2.5 s.
        switch (newState)
        {
            case RacoonState.Idle:
                Speed = 0.001f;
                Timer = 0.8f + Random.value * 1.8f;
                break;
            case RacoonState.Walk:
                Speed = 0.35f + Random.value * 0.15f;
                Timer = Vector3.Distance(Trans.position, newTarget) / Speed;
                break;
            case RacoonState.Run:
                Speed = 0.75f + Random.value * 0.1f;
                Timer = Vector3.Distance(Trans.position, newTarget) / Speed;
                break;
        }

        lastState = newState;
        // The stored target is snapped to whole x and z with y set to 0, after Timer was already
        // computed from the unsnapped point.
        TargetPosition = new Vector3(Mathf.Round(newTarget.x), 0, Mathf.Round(newTarget.z));
    }

    private enum RacoonState
    {
        Idle,
        Walk,
        Run
    }
}
