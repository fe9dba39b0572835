/*
 * Animates an ore smelter from the ProductionManager entries that carry this building's ID. A
 * refresh waits one frame and then checks those entries. Any entry with a positive Duration starts
 * the lava and steam, the animator and a glow loop; otherwise everything stops and turns black.
 * Finished and idle entries drive the finished and sleep displays, much as in the other production
 * buildings. StartLavaCoroutine restarts the lava particles on a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingOreMelting : BuildingProduction 
{
    [SerializeField] private List<Renderer> rendererBuilding;
    [SerializeField] private Animator meltingAnimator;
    [SerializeField] private ParticleSystem lava;
    [SerializeField] private ParticleSystem lavaSteam;

    private UIObjectInfoDisplay sleepDisplay;

    private bool isHighlightedForProduction;
    private bool meltingInProcess;
    private bool isChangingState = true;
    private Coroutine lavaCoroutine;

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
        // LateStart resets the lava, steam, animator and colour to black before the first refresh,
        // so melting always fades in from 0.
        StopMelting();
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
        isChangingState = true;
        yield return null;
        // Any further refresh is ignored until this point, so several Production changes in one
        // frame lead to a single check.
        isChangingState = false;

        var productions = ProductionManager.Productions.FindAll(obj => obj.BuildingID == data.ID.Value);
        var hasProduction = productions.Exists(obj => obj.Duration > 0);

        if (hasProduction)
            StartMelting();
        else
            StopMelting();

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
        if (GameManager.ActualVisitedFriendID == null)
        {
            if (setActive && sleepDisplay == null)
                sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(transform);
            else if (!setActive && sleepDisplay != null)
                ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
        }
    }

    //--- Schmelzen ---
    private IEnumerator MeltingCoroutine()
    {
        while (meltingInProcess)
        {
            float newColorValue = 1f;
            // Each cycle picks a speed between 0.03 and 0.06 and raises _MultColor, read from the
            // first renderer and copied to all, toward 1 on every fixed step. With a 0.02 s step
            // and a speed of 0.05, each step adds 0.001, so rising from 0 to 1 takes about 1000
            // steps, or 20 s.
            var random = Random.Range(0.03f, 0.06f);

            //--- Werte hochzählen, um wie Gestein zu wirken ---
            while (meltingInProcess == true && rendererBuilding[0].material.GetColor("_MultColor").r < newColorValue)
            {
                var color = rendererBuilding[0].material.GetColor("_MultColor").r + Time.fixedDeltaTime * random;

                foreach (Renderer renderer in rendererBuilding)
                    renderer.material.SetColor("_MultColor", new Color(color, color, color));

                yield return new WaitForFixedUpdate();
            }

            //--- bestimme neue Farbzahl und variiere nach } unten und oben  ---
            newColorValue = Random.Range(0.6f, newColorValue);

            //--- Werte runterzählen, um runternzuzählen ---
            while (meltingInProcess == true && rendererBuilding[0].material.GetColor("_MultColor").r > newColorValue)
            {
                // The fall target is a random value in [0.6, 1), so the grey level swings between
                // 1 and that value. Clearing meltingInProcess stops both loops at their next
                // check.
                var color = rendererBuilding[0].material.GetColor("_MultColor").r - Time.fixedDeltaTime * random;

                foreach (Renderer renderer in rendererBuilding)
                    renderer.material.SetColor("_MultColor", new Color(color, color, color));

                yield return new WaitForFixedUpdate();
            }
        }
    }

    private void StartMelting()
    {
        // Only the start is guarded, so a second call does not launch a second glow loop;
        // StopMelting always reapplies its reset.
        if (meltingInProcess) return;

        meltingInProcess = true;
        lava.gameObject.SetActive(true);
        lavaSteam.gameObject.SetActive(true);
        meltingAnimator.SetBool("InProduction", true);

        StartCoroutine(MeltingCoroutine());
    }

    private void StopMelting()
    {
        meltingInProcess = false;
        lava.gameObject.SetActive(false);
        lavaSteam.gameObject.SetActive(false);
        meltingAnimator.SetBool("InProduction", false);

        foreach (Renderer renderer in rendererBuilding)
            renderer.material.SetColor("_MultColor", new Color(0f, 0f, 0f));
    }

    private IEnumerator LavaCoroutine()
    {
        yield return new WaitForSeconds(10f);
        lava.Clear();
        lava.Play();
        yield return new WaitForSeconds(4f);
        lavaSteam.Clear();
        lavaSteam.Play();
    }

    public void StartLavaCoroutine()
    {
        // Any pending run is stopped first, so only one sequence waits. It restarts the lava 10 s
        // later and the steam 4 s after that.
        if (lavaCoroutine != null)
            StopCoroutine(lavaCoroutine);
        lavaCoroutine = StartCoroutine(LavaCoroutine());
    }
}
