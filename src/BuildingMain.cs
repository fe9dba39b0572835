/*
 * Marks the main building as enabled and records it as a static instance. It also holds path,
 * waiting and ride points, an animator and a spawn particle for other code to read. Its finished
 * marker is an achievement display whose button calls "Action".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingMain : Building
{
    public static BuildingMain Instance;

    public Transform PathStart;
    public Transform PathEntry1;
    public Transform PathEntry2;
    public Transform PathExit1;
    public Transform PathExit2;

    public List<Transform> PathRandomPoints;
    public List<Transform> PonyWaitingPoint;
    public Transform PonyStartRidePoint;

    public Animator Animator;
    public ParticleSystem SpawnParticle;

    private void Awake()
    {
        IsEnabled = true;
        Instance = this;
    }

    /// <summary>
    /// Enables the building and stores its data, and does nothing else.
    /// </summary>
    public override void Initialize(BuildingManager.BuildingData buildingData)
    {
        IsEnabled = true;
        data = buildingData;
    }

    /// <summary>
    /// Creates the marker only when none exists, so repeated calls with true keep the current one.
    /// Hiding the marker plays the tween and then destroys it.
    /// </summary>
    public void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateAchievementDisplay(transform);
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
