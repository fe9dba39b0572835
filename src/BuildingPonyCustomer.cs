/*
 * Moves one visiting pony customer through a timed state machine. Update counts a timer down, and
 * when it reaches zero SetNewAction runs the case for CurrentMovementState, which sets the next
 * state, a movement target, a speed and a new timer. Between actions, Update turns the customer
 * toward ActualoccupiedPosition and moves it forward at the current speed, so walking depends on
 * that turning. A customer walks in to a waiting slot and idles there; Cheer leads to a ride on a
 * matching ProductionManager pony, Sad leads straight to leaving, and Remove unregisters and
 * destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingPonyCustomer : MonoBehaviour
{
    public int ID;

    public int Slot;

    [SerializeField]
    private float normalSpeed;

    [SerializeField]
    private float sadSpeed;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private AnimationClip animationSad;

    [SerializeField]
    private AnimationClip animationCheer;

    /// <summary>
    /// Seconds until the next SetNewAction. While a linked ride pony still has transit time, Update
    /// holds this at that remaining time instead of counting down.
    /// </summary>
    private double timer { get; set; }

    private Transform trans { get; set; }

    private float speed { get; set; }

    private PonyManager.Customer data;

    private List<Transform> waitingPoints
    {
        get
        {
            return BuildingMain.Instance.PonyWaitingPoint;
        }
    }

    private Transform farmStartPoint
    {
        get
        {
            return BuildingMain.Instance.PathStart;
        }
    }

    private Transform startRidePoint
    {
        get
        {
            return BuildingMain.Instance.PonyStartRidePoint;
        }
    }

    /// <summary>
    /// Point the customer steers toward. When it is the customer's own transform, the distance is
    /// zero and Update does no steering.
    /// </summary>
    private Transform ActualoccupiedPosition;

    public MovementState CurrentMovementState { get; set; }

    private MovementState lastMovementState { get; set; }

    /// <summary>
    /// Set only by the Ride case and cleared when the timer runs out. While it is set and its
    /// TransitDuration is positive, the timer follows it.
    /// </summary>
    private ProductionManager.Pony ponyData;

    private void Awake()
    {
        CurrentMovementState = MovementState.EnterFarm;
        trans = base.transform;
        timer = 0.0;
        speed = 0f;
    }

    /// <summary>
    /// Slot is 1-based and selects waiting point Slot - 1, so 0 would be out of range. With
    /// alreadyInFarm the customer appears at its slot already waiting. Otherwise it starts at the
    /// path start, and because Awake left the timer at 0, the first Update sends it walking in.
    /// </summary>
    public void Initialize(int id, int slot, bool alreadyInFarm = true)
    {
        ID = id;
        Slot = slot;
        // Cached customer record, or null if no ID matches. The Ride case refreshes it.
        data = PonyManager.Customers.Find((PonyManager.Customer obj) => obj.ID == ID);
        GetComponent<BoxCollider>().enabled = false;
        if (alreadyInFarm)
        {
            CurrentMovementState = MovementState.Wait;
            base.transform.parent = waitingPoints[Slot - 1].transform;
            trans.position = waitingPoints[Slot - 1].position;
            // Targeting itself leaves Update with nothing to steer toward until SetNewAction picks
            // a real target.
            ActualoccupiedPosition = trans;
        }
        else
        {
            CurrentMovementState = MovementState.EnterFarm;
            base.transform.parent = farmStartPoint.transform;
            trans.position = farmStartPoint.position;
            ActualoccupiedPosition = trans;
        }
    }

    private void Update()
    {
        // During a ride the timer mirrors the pony's remaining transit, so no new action fires
        // until that reaches zero.
        if (ponyData != null && ponyData.TransitDuration > 0.0)
        {
            timer = ponyData.TransitDuration;
        }
        else
        {
            timer -= Time.deltaTime;
        }
        if (timer <= 0.0)
        {
            // Drops the ride link so the timer counts down normally after this action.
            ponyData = null;
            SetNewAction();
        }
        if (ActualoccupiedPosition != null && Vector3.Distance(trans.position, ActualoccupiedPosition.position) > 0.1f)
        {
            // Outside a ride the customer eases its rotation toward the target. During a ride it
            // never steers; once the tour's Return is at most half its Duration (e.g. Duration 60,
            // Return 30), the target switches back to the ride start point.
            if (CurrentMovementState != MovementState.Ride)
            {
                Quaternion targetRotation = Quaternion.LookRotation(ActualoccupiedPosition.position - trans.position);
                if (Quaternion.Angle(trans.rotation, targetRotation) > 0.1f)
                {
                    trans.rotation = Quaternion.Slerp(trans.rotation, targetRotation, Time.deltaTime * 4f);
                }
            }
            else if (data.OnTour && data.Ponytour.Return <= data.Ponytour.Duration * 0.5)
            {
                ActualoccupiedPosition = BuildingMain.Instance.PonyStartRidePoint;
            }
        }
        // Motion is always along local forward, so the customer reaches its target only because of
        // the turning above.
        trans.Translate(Vector3.forward * speed * Time.deltaTime);
        animator.SetFloat("MoveSpeed", speed);
    }

    public void SetNewAction()
    {
        // Each case sets the state the next call will run. Wait keeps its state, so a waiting
        // customer loops here until other code sets CurrentMovementState.
        lastMovementState = CurrentMovementState;
        switch (CurrentMovementState)
        {
            case MovementState.Wait:
                // Range(1, 11) yields 1–10. Rolls 1–4 trigger IdleSpecial1–4 for 5–10 s, and 5–7
                // pause for 2.5–7.5 s. Rolls 8–10 set no timer, which stays at or below zero, so
                // the next frame rolls again.
                int roll = UnityEngine.Random.Range(1, 11);
                if (roll <= 4)
                {
                    animator.SetTrigger("IdleSpecial" + roll);
                    // A tiny non-zero speed keeps the customer practically still while MoveSpeed
                    // stays positive.
                    speed = 0.0001f;
                    timer = 5f + UnityEngine.Random.value * 5f;
                }
                else if (roll <= 7)
                {
                    speed = 0.0001f;
                    timer = 2.5f + UnityEngine.Random.value * 5f;
                }
                break;
            case MovementState.Cheer:
                // Stops steering and cheers for exactly the clip's length before the ride starts.
                ActualoccupiedPosition = trans;
                animator.SetTrigger("Cheer");
                speed = 0.0001f;
                timer = animationCheer.length;
                CurrentMovementState = MovementState.Ride;
                break;
            case MovementState.Sad:
                // The Sad flag stays set, and it later makes LeaveFarm pick sadSpeed.
                animator.SetBool("Sad", true);
                speed = 0.0001f;
                timer = animationSad.length;
                CurrentMovementState = MovementState.LeaveFarm;
                break;
            case MovementState.Ride:
                {
                    // The ride pony is the production pony whose CustomerID matches this customer.
                    // If none exists, only the animation and state change.
                    ProductionManager.Pony pony = ProductionManager.Ponys.Find((ProductionManager.Pony obj) => obj.CustomerID == ID);
                    if (pony != null)
                    {
                        // Places the target 1.5 units plus the elapsed transit along x from the
                        // ride start; e.g. Full 20 and remaining 14 give x + 7.5. After Cheer the
                        // target is this transform, so this moves the customer itself.
                        ActualoccupiedPosition.position = new Vector3(BuildingMain.Instance.PonyStartRidePoint.position.x + 1.5f + (float)(pony.FullTransitDuration - pony.TransitDuration), BuildingMain.Instance.PonyStartRidePoint.position.y, BuildingMain.Instance.PonyStartRidePoint.position.z);
                        ponyData = pony;
                        Pony inst = PonyManager.Ponys.Find((Pony obj) => obj.ID == pony.ID);
                        if (inst != null)
                        {
                            inst.transform.parent = BuildingMain.Instance.PonyStartRidePoint;
                            inst.transform.localPosition = Vector3.zero;
                            // The pony faces 90° during the first half of the transit and -90°
                            // during the second half.
                            if (pony.TransitDuration > pony.FullTransitDuration * 0.5)
                            {
                                inst.gameObject.GetComponent<PonyDisplay>().TurnPony(90f);
                            }
                            else
                            {
                                inst.gameObject.GetComponent<PonyDisplay>().TurnPony(-90f);
                            }
                            inst.SetAnimationState(Pony.MovementState.Trotting);
                            inst.gameObject.GetComponent<PonyDisplay>().StartTransition = true;
                            // The customer is parented to the pony's ChildPosition so it travels
                            // with the pony.
                            base.gameObject.transform.parent = inst.ChildPosition.transform;
                            base.gameObject.transform.localPosition = Vector3.zero;
                        }
                        timer = pony.TransitDuration;
                    }
                    PonyManager.Customer customer = PonyManager.Customers.Find((PonyManager.Customer obj) => obj.ID == ID);
                    if (customer != null)
                    {
                        data = customer;
                    }
                    if (ponyData != null && ponyData.Name == null)
                    {
                        UnityEngine.Object.Instantiate(BuildingMain.Instance.SpawnParticle, base.transform.position, BuildingMain.Instance.SpawnParticle.transform.rotation);
                    }
                    animator.SetBool("Ride", true);
                    speed = 0.0001f;
                    CurrentMovementState = MovementState.LeaveFarm;
                    break;
                }
            case MovementState.EnterFarm:
                // Walk time is distance over speed; e.g. 5 units at normalSpeed 2 gives a 2.5 s
                // timer before waiting begins.
                ActualoccupiedPosition = waitingPoints[Slot - 1];
                speed = normalSpeed;
                timer = Vector3.Distance(trans.position, ActualoccupiedPosition.position) / speed;
                CurrentMovementState = MovementState.Wait;
                break;
            case MovementState.LeaveFarm:
                ActualoccupiedPosition = farmStartPoint;
                // A riding customer is dropped back at the ride start with a particle effect
                // before walking off.
                if (animator.GetBool("Ride"))
                {
                    UnityEngine.Object.Instantiate(BuildingMain.Instance.SpawnParticle, base.transform.position, BuildingMain.Instance.SpawnParticle.transform.rotation);
                    base.gameObject.transform.parent = startRidePoint;
                    base.gameObject.transform.localPosition = Vector3.zero;
                    animator.SetBool("Ride", false);
                }
                // Customers that were sad leave at sadSpeed, all others at normalSpeed.
                speed = ((!animator.GetBool("Sad")) ? normalSpeed : sadSpeed);
                timer = Vector3.Distance(trans.position, ActualoccupiedPosition.position) / speed;
                CurrentMovementState = MovementState.Remove;
                break;
            case MovementState.Remove:
                // Unregisters from the manager's list before destroying, so no list keeps a
                // destroyed customer.
                PonyManager.PonyCustomers.Remove(this);
                UnityEngine.Object.Destroy(base.gameObject);
                break;
        }
    }

    public enum MovementState
    {
        EnterFarm,
        LeaveFarm,
        Wait,
        Cheer,
        Sad,
        Ride,
        Remove
    }
}
