/*
 * Switches a production building's effects between working, finished and idle from the
 * ProductionManager productions whose BuildingID matches this building. Awake turns off all
 * particle emission and production scripts. LateStart and each Production state change then start
 * a coroutine that waits one frame and sets effects on if any production has time left. It shows
 * the finished particle and display when a started production has run out, and the sleep display
 * when the building has no productions. Highlighting scales the models up by 1.1 and back down,
 * guarded by a flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingProduction : BuildingMoveable
{
    public List<ParticleSystem> ProductionParticles;

    public List<MonoBehaviour> ProductionScripts;

    public GameObject particleFinished;

    public Transform servantTransformParent;

    private UIObjectInfoDisplay sleepDisplay;

    private bool isHighlightedForProduction;

    /// <summary>
    /// True only during the one-frame wait in ChangeProductionState, so ChangeState requests
    /// arriving in that frame start no second coroutine.
    /// </summary>
    private bool isChangingState = true;

    public Transform ServantTransformParent
    {
        get
        {
            return servantTransformParent;
        }
    }

    private void Awake()
    {
        foreach (ParticleSystem productionParticle in ProductionParticles)
        {
            ParticleSystem.EmissionModule emission = productionParticle.emission;
            emission.enabled = false;
        }
        ProductionScripts.ForEach(delegate(MonoBehaviour obj)
        {
            obj.enabled = false;
        });
    }

    public override void LateStart()
    {
        isChangingState = false;
        if (!isChangingState)
        {
            StartCoroutine(ChangeProductionState());
        }
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production && !isChangingState)
        {
            StartCoroutine(ChangeProductionState());
        }
    }

    private IEnumerator ChangeProductionState()
    {
        isChangingState = true;
        yield return null;
        isChangingState = false;
        // Both checks read the same snapshot, taken after the yield.
        List<ProductionManager.Production> productions = ProductionManager.Productions.FindAll((ProductionManager.Production obj) => obj.BuildingID == data.ID.Value);
        bool hasProduction = productions.Exists((ProductionManager.Production obj) => obj.Duration > 0.0);
        if (ProductionParticles != null)
        {
            foreach (ParticleSystem productionParticle in ProductionParticles)
            {
                ParticleSystem.EmissionModule emission = productionParticle.emission;
                emission.enabled = hasProduction;
            }
        }
        if (ProductionScripts != null)
        {
            ProductionScripts.ForEach(delegate(MonoBehaviour obj)
            {
                obj.enabled = hasProduction;
            });
        }
        // A production counts as finished only when its Duration is at or below zero and it has a
        // Started value.
        bool isFinished = productions.Exists((ProductionManager.Production obj) => obj.Duration <= 0.0 && obj.Started.HasValue);
        particleFinished.SetActive(isFinished);
        SetFinishedDisplay(isFinished);
        SetSleepDisplay(productions.Count == 0);
    }

    private void SetSleepDisplay(bool setActive)
    {
        if (!GameManager.ActualVisitedFriendID.HasValue)
        {
            if (setActive && sleepDisplay == null)
            {
                sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(base.transform, 0);
            }
            else if (!setActive && sleepDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
            }
        }
    }

    public void HighlightBuildingForProduction()
    {
        // The flag prevents scaling twice; e.g. scale 1 goes to 1.1 and back to 1, never on to
        // 1.21.
        if (!isHighlightedForProduction)
        {
            isHighlightedForProduction = true;
            Models.ForEach(delegate(Transform obj)
            {
                obj.transform.localScale = obj.transform.localScale * 1.1f;
            });
        }
    }

    public void ResetHighlightForProduction()
    {
        if (isHighlightedForProduction)
        {
            isHighlightedForProduction = false;
            Models.ForEach(delegate(Transform obj)
            {
                obj.transform.localScale = obj.transform.localScale / 1.1f;
            });
        }
    }
}
