/*
 * Spins a vertical reel of UI widgets and eases it to a stop on a chosen element. Initialize
 * spaces the elements evenly over 360 degrees and shows the reel. Each Update advances an angle
 * and places every element by its signed angular offset from it. Setting EndSlotMachine makes
 * Update slow the angle toward the final element, halt it, and play a finish tween and sound once.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIDailyLoginBonusSlotmachine : MonoBehaviour
{
    public float TurnSpeed;
    public float ElementDistance;
    public bool EndSlotMachine;

    [SerializeField]
    private UITweener tweenFinished;

    [SerializeField]
    private AudioClip soundFinished;
    
    private List<UIWidget> slotElements;
    private int slotElementsFinalRewardIndex;

    private float turnDegreeTimer;
    private float degreeDistance;

    private float turnSpeedModifier;

    private void Awake()
    {
        this.gameObject.SetActive(false);
    }

    public void Initialize(List<UIWidget> slotElements, int slotElementsFinalRewardIndex)
    {
        this.slotElements = slotElements;
        this.slotElementsFinalRewardIndex = slotElementsFinalRewardIndex;
        // E.g. 8 elements give 45 degrees per element.
        this.degreeDistance = 360f / slotElements.Count;

        this.EndSlotMachine = false;
        
        this.gameObject.SetActive(true);
        this.tweenFinished.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (this.EndSlotMachine)
        {
            float finalRewardDegree = this.degreeDistance * this.slotElementsFinalRewardIndex;
            float deltaAngle = Mathf.DeltaAngle(finalRewardDegree, this.turnDegreeTimer);
            // At or past the target the previous speed is kept until the angle wraps round and the
            // gap turns negative again.
            if (deltaAngle < 0)
            {
                // Speed shrinks with the gap, capped at 0.75: with TurnSpeed 360 a 90 degree gap
                // gives min(1.25, 0.75) = 0.75, and a 3 degree gap gives about 0.042.
                this.turnSpeedModifier = Mathf.Min(deltaAngle * -5f / this.TurnSpeed, 0.75f);
                
                // Below this (a gap under 1.8 degrees at TurnSpeed 360) the reel halts for good,
                // since the gap no longer changes.
                if (this.turnSpeedModifier < 0.025f)
                {
                    this.turnSpeedModifier = 0;

                    if (!this.tweenFinished.gameObject.activeSelf)
                    {
                        this.tweenFinished.gameObject.SetActive(true);

                        this.tweenFinished.ResetToBeginning();
                        this.tweenFinished.PlayForward();
                        AudioManager.PlaySound(this.soundFinished, 0.25f);
                    }
                }
            }
        }
        else
        {
            this.turnSpeedModifier = 1;
        }

        this.turnDegreeTimer += Time.deltaTime * (this.TurnSpeed * this.turnSpeedModifier);

        for (int i = 0; i < this.slotElements.Count; i++)
        {
            float prizeDegree = this.degreeDistance * i;
            float deltaAngle = Mathf.DeltaAngle(prizeDegree, this.turnDegreeTimer);

            // DeltaAngle wraps to -180..180, so an element one slot behind the angle sits one
            // ElementDistance below centre, and elements over half a turn away wrap to the other
            // side.
            float pos = deltaAngle / this.degreeDistance * this.ElementDistance;
            this.slotElements[i].transform.localPosition = new Vector3(0, -pos);
        }
    }
}
