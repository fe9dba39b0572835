/*
 * Runs a task character that walks in through the main building's entry doors, idles or roams
 * between random path points, and leaves through the exit doors after its task ends. SetNewAction
 * is a state machine called whenever timer runs out. Each step picks a destination transform, a
 * speed and a timer equal to the travel time, while Update turns toward ActualOccupiedTransform
 * and moves forward at that speed. Characters check TaskManager.Characters so they avoid points
 * another character holds, and the final state removes the character from that list and destroys
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingCharacter : Building
{
    [SerializeField]
    private float normalSpeed;
    [SerializeField]
    private float sadSpeed;

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private AnimationClip animationSad;

    public int ID;
    /// <summary>
    /// Current destination; other characters check it so that path points are not shared.
    /// </summary>
    public Transform ActualOccupiedTransform { get; set; }

    private float timer { get; set; }
    private Transform trans { get; set; }
    private float speed { get; set; }

    private MovementState movementState { get; set; }
    /// <summary>
    /// Holds the state assigned at the end of the previous SetNewAction. WalkAway does not touch
    /// it, so Cheer and Sad use it to know where the character was.
    /// </summary>
    private MovementState lastMovementState { get; set; }

    private void Awake()
    {
        movementState = MovementState.GoToFarm;
        trans = transform;
        // A zero timer makes the first Update run SetNewAction, which starts the GoToFarm leg at
        // once.
        timer = 0;
        speed = 0;
    }

    public void Initialize(int id, bool alreadyInFarm)
    {
        ID = id;
        IsEnabled = true;
        gameObject.layer = LayerMask.NameToLayer("Building");
        SetButtons();

        if (alreadyInFarm)
        {
            movementState = MovementState.Move;

            // Redraws random path points until one is not blocked for characters; that point then
            // counts as occupied.
            do
            {
                trans.position = BuildingMain.Instance.PathRandomPoints[Random.Range(0, BuildingMain.Instance.PathRandomPoints.Count)].position;
            }
            while (BuildingManager.IsBlockedForCharacters(trans, ID));
            
            ActualOccupiedTransform = trans;
        }
        else
        {
            movementState = MovementState.GoToFarm;
            trans.position = BuildingMain.Instance.PathStart.position;
        }        
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Task)
        {
            SetButtons();
        }
    }    

    public void WalkAway(bool taskCompleted)
    {
        // Zeroing the timer makes the next Update enter Cheer or Sad immediately, and clicks stay
        // disabled from here on.
        movementState = taskCompleted ? MovementState.Cheer : MovementState.Sad;
        timer = 0;
        IsEnabled = false;

        if (finishedDisplay)
        {
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }

    private void SetButtons()
    {
        TaskManager.Task currentTask = TaskManager.Tasks == null || this == null || gameObject == null
            ? null
            : TaskManager.Tasks.Find(obj => obj != null && obj.ID == ID);
        if (currentTask != null)
        {
            // The finished marker shows once the task's current amount reaches its goal, and hides
            // otherwise.
            SetFinishedDisplay(currentTask.CurrentAmount >= currentTask.GoalAmount);
        }
    }

    /// <summary>
    /// Uses the task variant of the display and, unlike the base version, hides it without playing
    /// the select tween.
    /// </summary>
    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateTaskFinishedDisplay(transform);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);                
            }
        }
        else
        {
            if (finishedDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
            }
        }
    }

    private void Update()
    {
        bool spaceBlocked = false;
        if (TaskManager.Characters.Exists(obj => obj.ID != ID && obj.ActualOccupiedTransform == ActualOccupiedTransform))
        {
            spaceBlocked = true;
        }

        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            SetNewAction();
        }

        if (ActualOccupiedTransform != null && Vector3.Distance(trans.position, ActualOccupiedTransform.position) > 0.1f)
        {
            // Turns toward the destination at 4 times deltaTime, skipping the turn within 0.1
            // units of the point or 0.1 degrees of the target rotation.
            Quaternion newRotation = Quaternion.LookRotation(ActualOccupiedTransform.position - trans.position);
            if (Quaternion.Angle(trans.rotation, newRotation) > 0.1f)
            {
                trans.rotation = Quaternion.Slerp(trans.rotation, newRotation, Time.deltaTime * 4);
            }
        }

        // Movement follows the character's facing, so it reaches the destination only by steering
        // toward it.
        trans.Translate(Vector3.forward * speed * Time.deltaTime);
        animator.SetFloat("MoveSpeed", speed);
    }

    private void SetNewAction()
    {
        switch (movementState)
        {
            case MovementState.Move:
                {
                    // Values 1..10: 1 to 4 play IdleSpecial1 to IdleSpecial4 and wait 5 to 10 s, 5
                    // to 7 stand still for 2.5 to 7.5 s, and 8 to 10 move to a new point.
                    int nextAction = Random.Range(1, 11);
                    if (nextAction <= 4)
                    {
                        animator.SetTrigger("IdleSpecial" + nextAction);
                        speed = 0.0001f;
                        timer = 5 + Random.value * 5;
                    }
                    else if (nextAction <= 7)
                    {
                        speed = 0.0001f;
                        timer = 2.5f + Random.value * 5;
                    }
                    else
                    {
                        // run to another position
                        Transform pathPoint;
                        // Redraws until no listed character, which can include this one, holds the
                        // chosen point.
                        do
                        {
                            int i = Random.Range(0, BuildingMain.Instance.PathRandomPoints.Count);
                            pathPoint = BuildingMain.Instance.PathRandomPoints[i];
                        }
                        while (TaskManager.Characters.Exists(obj => obj.ActualOccupiedTransform == pathPoint));

                        ActualOccupiedTransform = pathPoint;
                        speed = normalSpeed;
                        // The timer is the travel time; for example, 6 units at a normalSpeed of 2
                        // gives 3 s.
                        timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;
                    }
                    break;
                }
            case MovementState.Cheer:
                {
                    animator.SetTrigger("Cheer");
                    speed = 0.0001f;
                    timer = 2.5f;
                    // A character that was still heading to or through the entry goes straight
                    // back to the start; otherwise it first walks to the exit doors.
                    movementState = lastMovementState == MovementState.GoToFarm || lastMovementState == MovementState.Enter ? MovementState.LeaveFarm : MovementState.GoToExit;
                    break;
                }
            case MovementState.Sad:
                {
                    animator.SetBool("Sad", true);
                    speed = 0.0001f;
                    // Waits for the full sad clip. The Sad flag stays set, so every later leg uses
                    // sadSpeed.
                    timer = animationSad.length;
                    movementState = lastMovementState == MovementState.GoToFarm || lastMovementState == MovementState.Enter ? MovementState.LeaveFarm : MovementState.GoToExit;
                    break;
                }
            case MovementState.GoToFarm:
                {
                    ActualOccupiedTransform = BuildingMain.Instance.PathEntry1;
                    speed = normalSpeed;
                    timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;
                    movementState = MovementState.Enter;
                    break;
                }
            case MovementState.Enter:
                {
                    // The entry door opens as the walk to the inner entry point begins;
                    // EnterFinished closes it.
                    BuildingMain.Instance.Animator.SetTrigger("DoorEntryOpen");
                    ActualOccupiedTransform = BuildingMain.Instance.PathEntry2;
                    speed = normalSpeed;
                    timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;
                    movementState = MovementState.EnterFinished;
                    break;
                }
            case MovementState.EnterFinished:
                {
                    // No timer is set here, so the still-expired timer makes the next frame start
                    // the first Move action.
                    movementState = MovementState.Move;
                    BuildingMain.Instance.Animator.SetTrigger("DoorEntryClose");
                    break;
                }
            case MovementState.GoToExit:
                {
                    ActualOccupiedTransform = BuildingMain.Instance.PathExit1;
                    speed = animator.GetBool("Sad") ? sadSpeed : normalSpeed;
                    timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;
                    movementState = MovementState.Exit;
                    break;
                }
            case MovementState.Exit:
                {
                    BuildingMain.Instance.Animator.SetTrigger("DoorExitOpen");
                    ActualOccupiedTransform = BuildingMain.Instance.PathExit2;
                    speed = animator.GetBool("Sad") ? sadSpeed : normalSpeed;
                    timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;
                    movementState = MovementState.LeaveFarm;
                    break;
                }
            case MovementState.LeaveFarm:
                {
                    BuildingMain.Instance.Animator.SetTrigger("DoorExitClose");
                    // The exit door closes as the walk back to the path start begins.
                    ActualOccupiedTransform = BuildingMain.Instance.PathStart;
                    speed = animator.GetBool("Sad") ? sadSpeed : normalSpeed;
                    timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;
                    movementState = MovementState.Remove;
                    break;
                }
            case MovementState.Remove:
                {
                    // The character leaves the shared list before it is destroyed, so other
                    // characters no longer see its point as held.
                    TaskManager.Characters.Remove(this);
                    Destroy(gameObject);
                    break;
                }
        }

        lastMovementState = movementState;
    }

    private enum MovementState
    {
        GoToFarm,
        GoToExit,
        Cheer,
        LeaveFarm,
        Enter,
        Exit,
        EnterFinished,
        Remove,
        Move,
        Sad
    }
}
