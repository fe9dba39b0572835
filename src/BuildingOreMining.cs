/*
 * Drives an ore mine's animation and effects from the ProductionManager entries that carry this
 * building's ID. Awake switches off particle emission and production scripts until the first
 * refresh. LateStart and each Production state change start a refresh that runs one frame later.
 * An entry with a positive Duration sets the animator's "InProduction" and enables particles and
 * scripts. A started entry with Duration at or below zero shows the finished effect and display. A
 * building with no entries gets a sleep display.
 */
using System.Collections;
using UnityEngine;

public class BuildingOreMining : BuildingProduction 
{
    [SerializeField] private Animator animator;
    
    private UIObjectInfoDisplay sleepDisplay;

    private bool isHighlightedForProduction;
    private bool miningInProgress;
    private bool isChangingState = true;

    //---Unity---
    private void Awake()
    {
        foreach (ParticleSystem particle in ProductionParticles)
        {
            var emission = particle.emission;
            emission.enabled = false;
        }

        ProductionScripts.ForEach(obj => obj.enabled = false);
    }

    public override void LateStart()
    {
        isChangingState = false;
        if (!isChangingState)
            StartCoroutine(ChangeProductionState());
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production && !isChangingState)
            StartCoroutine(ChangeProductionState());
    }

    private IEnumerator ChangeProductionState()
    {
        // While this flag is set, ChangeState starts no new refresh, so several Production changes
        // in one frame lead to one read of the list on the next frame.
        isChangingState = true;
        yield return null;
        isChangingState = false;

        var productions = ProductionManager.Productions.FindAll(obj => obj.BuildingID == data.ID.Value);
        var hasProduction = productions.Exists(obj => obj.Duration > 0);

        if (hasProduction)
            StartMining();
        else
            StopMining();

        if (ProductionParticles != null)
        {
            foreach (ParticleSystem particle in ProductionParticles)
            {
                var emission = particle.emission;
                emission.enabled = hasProduction;
            }
        }
        
        if (ProductionScripts != null)
            ProductionScripts.ForEach(obj => obj.enabled = hasProduction);

        var isFinished = productions.Exists(obj => obj.Duration <= 0 && obj.Started.HasValue);
        particleFinished.SetActive(isFinished);
        SetFinishedDisplay(isFinished);
        SetSleepDisplay(productions.Count == 0);
    }

    //--- Button-Infos ---
    private void SetSleepDisplay(bool setActive)
    {
        // Sleep displays are left untouched while a friend's game is being visited, meaning
        // ActualVisitedFriendID is not null.
        if (GameManager.ActualVisitedFriendID == null)
        {
            if (setActive && sleepDisplay == null)
                sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(transform);
            else if (!setActive && sleepDisplay != null)
                ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
        }
    }

    private void StartMining()
    {
        // The animator is updated only when the mining state actually flips, not on every refresh.
        if (miningInProgress) return;

        miningInProgress = true;
        animator.SetBool("InProduction", true);
    }

    private void StopMining()
    {
        if (!miningInProgress) return;

        miningInProgress = false;
        animator.SetBool("InProduction", false);
    }
}
