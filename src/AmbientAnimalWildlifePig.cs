/*
 * Walks an animal one rounded step at a time, normally inside its own area and away from cells
 * blocked for animals, while switching to a random animator state every 3 to 6 seconds. Update
 * turns the body toward the target and asks for a new step once it is within 0.1 units.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmbientAnimalWildlifePig : AmbientAnimalPet
{
    private Quaternion rotation;
    private float delta;

    protected override void Update()
    {
        Timer -= Time.deltaTime;
        if (Timer <= 0)
        {
            Timer = 3 + Random.value * 3;
            Animator.SetInteger("State", Random.Range(0, 100));
        }

        // Turning speed scales with this frame's root motion, so the body turns only while the
        // animation is moving it.
        delta = Mathf.Abs(Animator.deltaPosition.x) + Mathf.Abs(Animator.deltaPosition.y) + Mathf.Abs(Animator.deltaPosition.z);
        rotation = Quaternion.LookRotation(TargetPosition - Trans.position);
        Trans.rotation = Quaternion.Slerp(Trans.rotation, rotation, turnSpeed * delta);

        if (Vector3.Distance(Trans.position, TargetPosition) < 0.1f)
        {
            SetNewAction();
        }
    }

    protected override void SetNewAction()
    {
        // Candidates are forward, right and left. Blocked ones are removed until one passes; if
        // none remain, the step is straight back without any block check.
        List<Vector3> possibleWays = new List<Vector3>() { Trans.forward, Trans.right, Trans.right * -1 };
        bool blockObjectFound = false;

        while (!blockObjectFound)
        {
            if (possibleWays.Count <= 0)
            {
                // no other ways possible -> go back the way you came
                TargetPosition += RoundVector(Trans.forward * -1);
                break;
            }
            else
            {
                int i = Random.Range(0, possibleWays.Count);
                if (IsBlocked(possibleWays[i]))
                {
                    possibleWays.RemoveAt(i);
                }
                else
                {
                    TargetPosition += RoundVector(possibleWays[i]);
                    blockObjectFound = true;
                }
            }
        }
    }

    private bool IsBlocked(Vector3 offset)
    {        
        Vector3 newTarget = TargetPosition + RoundVector(offset);
        return (!ExtensionManager.IsInOwnArea(newTarget)) || BuildingManager.IsBlockedForAnimals(newTarget);
    }
}
