/*
 * Drives the charcoal pile's look from the production list: a flickering coal glow, sparkles,
 * production particles and scripts, and finished and sleep markers. Both LateStart and ChangeState
 * go through ChangeProductionState, which waits one frame and then reads every production for this
 * building ID. Any entry with time left starts burning. The coal glow is a coroutine that pulses
 * the shader's _MultColor grey value for as long as burningInProgress stays true. StopBurning
 * clears that flag and resets the colour to black.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingCharcoalPile : BuildingProduction
{
    [SerializeField] private Renderer coalRenderer;
    [SerializeField] private ParticleSystem fireSparkles;

    private UIObjectInfoDisplay sleepDisplay;

    /// <summary>
    /// Starts true so that ChangeState calls arriving before LateStart are ignored. It is true
    /// again during the one-frame wait inside ChangeProductionState.
    /// </summary>
    private bool isChangingState = true;
    private bool isHighlightedForProduction;

    private bool burningInProgress;

    /// <summary>
    /// Production particles and scripts begin off, and ChangeProductionState switches them on once
    /// a running production is found.
    /// </summary>
    private void Awake()
    {
        foreach (ParticleSystem particle in ProductionParticles)
        {
            ParticleSystem.EmissionModule emission = particle.emission;
            emission.enabled = false;
        }

        ProductionScripts.ForEach(obj => obj.enabled = false);
    }

    public override void LateStart()
    {
        // Clearing the guard first lets this first refresh go ahead. StopBurning sets the coal to
        // black before the refresh decides whether to burn.
        isChangingState = false;
        StopBurning();
        if (!isChangingState)
        {
            StartCoroutine(ChangeProductionState());
        }
    }

    public override void ChangeState(Building.BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production && !isChangingState)
        {
            StartCoroutine(ChangeProductionState());
        }
    }

    private IEnumerator ChangeProductionState()
    {
        // Calls made during the one-frame wait see the flag and start no second refresh, so a
        // burst of state changes collapses into one pass.
        isChangingState = true; // Prevent multiple calls
        yield return null;
        isChangingState = false;

        List<ProductionManager.Production> productions =
            ProductionManager.Productions.FindAll(obj => obj.BuildingID == data.ID.Value);
        // Only a production with Duration above zero counts as running, and that alone decides
        // burning, particles and scripts.
        bool hasProduction = productions.Exists(obj => obj.Duration > 0);

        if (hasProduction)
        {
            StartBurning();
        }
        else
        {
            StopBurning();
        }

        if (ProductionParticles != null)
        {
            foreach (ParticleSystem particle in ProductionParticles)
            {
                ParticleSystem.EmissionModule emission = particle.emission;
                emission.enabled = hasProduction;
            }
        }

        if (ProductionScripts != null)
        {
            ProductionScripts.ForEach(obj => obj.enabled = hasProduction);
        }

        // Finished means the time has run out on a production that was actually started. An entry
        // with Duration 0 and Started null is neither running nor finished.
        bool isFinished = productions.Exists(obj => obj.Duration <= 0 && obj.Started != null);
        particleFinished.SetActive(isFinished);
        SetFinishedDisplay(isFinished);
        // The sleep marker shows only when this building has no production entries at all.
        SetSleepDisplay(productions.Count == 0);
    }

    private void SetSleepDisplay(bool setActive)
    {
        // Markers are managed only on the player's own map, not while visiting a friend.
        if (GameManager.ActualVisitedFriendID == null)
        {
            if (setActive && sleepDisplay == null)
            {
                sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(transform);
            }
            else if (!setActive && sleepDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
            }
        }
    }

    private void StartBurning()
    {
        // The guard prevents a second glow coroutine from starting alongside one that is already
        // running.
        if (burningInProgress)
        {
            return;
        }

        burningInProgress = true;
        fireSparkles.gameObject.SetActive(true);
        fireSparkles.time = 0;
        fireSparkles.Play();
        StartCoroutine(BurningCoroutine());
    }

    /// <summary>
    /// Each cycle brightens the grey toward a random peak in 0.3–1, then dims it toward a random
    /// trough between 0.1 and that peak. Both ramps use one rate of 0.125–0.25 per second of fixed
    /// time. For example, at rate 0.2 and a 0.02 s fixed step, each step adds 0.004, so rising from
    /// 0 to 0.5 takes 125 steps, about 2.5 s.
    /// </summary>
    private IEnumerator BurningCoroutine()
    {
        while (burningInProgress)
        {
            float newColorValue = UnityEngine.Random.Range(0.3f, 1f);
            float random = UnityEngine.Random.Range(0.125f, 0.25f);
            // Both inner loops also check burningInProgress, so StopBurning ends a ramp at its
            // next step.
            while (burningInProgress && coalRenderer.material.GetColor("_MultColor").r <
                   newColorValue)
            {
                float color = coalRenderer.material.GetColor("_MultColor").r +
                              UnityEngine.Time.fixedDeltaTime * random;
                coalRenderer.material.SetColor("_MultColor",
                    new Color(color, color, color));
                yield return new WaitForFixedUpdate();
            }

            newColorValue = UnityEngine.Random.Range(0.1f, newColorValue);
            while (burningInProgress && coalRenderer.material.GetColor("_MultColor").r >
                   newColorValue)
            {
                float color = coalRenderer.material.GetColor("_MultColor").r -
                              UnityEngine.Time.fixedDeltaTime * random;
                coalRenderer.material.SetColor("_MultColor",
                    new Color(color, color, color));
                yield return new WaitForFixedUpdate();
            }
        }
    }

    private void StopBurning()
    {
        burningInProgress = false;
        StopCoroutine(BurningCoroutine());
        fireSparkles.gameObject.SetActive(false);
        // Black is the unlit coal colour, and BurningCoroutine climbs from whatever value is
        // current here.
        coalRenderer.material.SetColor("_MultColor", new Color(0, 0, 0));
    }
}
