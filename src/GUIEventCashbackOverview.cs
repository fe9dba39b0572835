/*
 * Fills the cashback event overview from one collect event. It sorts the milestones by amount,
 * finds the highest tier reached and the next one, and derives the cashback label, the time
 * labels, the marker positions and the filler height from them. Milestones are spaced evenly along
 * fillbarMaxSize whatever their amounts, so the filler grows linearly only within each gap. Marker
 * objects are kept in instantiatedFillbarMarkers and reused on later calls, and the view opens
 * only after every element is set.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Alvario.Languages;

/// <summary>
/// This class provides the logic for the GUI-Element "GUIEventCashbackOverview".
/// </summary>
public class GUIEventCashbackOverview : GUIBase
{

    [SerializeField] private GUIEventCashbackOverviewFillbarMarker fillbarMarkerPrefab;
    [SerializeField] private UISprite spriteFiller;
    [SerializeField] private ParticleSystem particleFiller;
    [SerializeField] private Transform transformFillbar;
    [SerializeField] private float fillbarMaxSize;
    [SerializeField] private UILabel labelLowestTierPercent;
    [SerializeField] private UILabel labelAmountSpent;
    [SerializeField] private UILabel labelCashbackAmount;
    [SerializeField] private UILabel labelTimeRemaining;
    [SerializeField] private UILabel labelCashbackDate;

    /// <summary>
    /// The instantiated fillbar markers.
    /// </summary>
    private List<GUIEventCashbackOverviewFillbarMarker> instantiatedFillbarMarkers = new List<GUIEventCashbackOverviewFillbarMarker>();

    public void Initialize(EventManager.CollectEvent cashbackEvent)
    {
        labelAmountSpent.text = cashbackEvent.AmountCollected.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // Sorts the event's own list in place, ascending by amount, so index 0 is the lowest tier
        // and later index lookups rely on this order.
        cashbackEvent.Milestones.Sort((x, y) => x.Amount > y.Amount ? 1 : -1);
        float distanceBetweenMilestones = fillbarMaxSize / cashbackEvent.Milestones.Count;

        // Milestones[0] is read here and below, so the event must have at least one milestone.
        labelLowestTierPercent.text = cashbackEvent.Milestones[0].CashbackPercent + "%";

        int milestoneIndexNext = cashbackEvent.Milestones.FindIndex(obj => obj.Amount > cashbackEvent.AmountCollected);
        int milestoneIndexCurrent = cashbackEvent.Milestones.FindLastIndex(obj => obj.Amount <= cashbackEvent.AmountCollected);
        // Below the lowest tier the index is clamped to 0, so the cashback label is computed with
        // the lowest tier's percent.
        if (milestoneIndexCurrent < 0)
            milestoneIndexCurrent = 0;

        labelCashbackAmount.text = ((int)(cashbackEvent.AmountCollected * (cashbackEvent.Milestones[milestoneIndexCurrent].CashbackPercent.Value / 100f))).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelTimeRemaining.text = TranslationManager.GetTranslation("cashback_overview_timeRemaining") + " " + TimeAddon.ConvertSecondsToTimeString((int)cashbackEvent.TimeRemaining, TimeAddon.TimeFormatOptions.DaysHoursMinutes, true);

        int cashbackRedeem = TimeAddon.GetUnixTimeAfterSeconds((int)cashbackEvent.TimeRemaining);
        labelCashbackDate.text = TranslationManager.GetTranslation("cashback_overview_cashbackDay") + " " + TimeAddon.ConvertUnixToDateString(cashbackRedeem, "dd.MM.yyyy");

        // Starts at 1 because the lowest tier has no marker and is shown by
        // labelLowestTierPercent; marker i sits at i * distance and is stored at list index i - 1.
        for (int i = 1; i < cashbackEvent.Milestones.Count; i++)
        {
            GUIEventCashbackOverviewFillbarMarker fillbarMarker;
            if (i > instantiatedFillbarMarkers.Count)
            {
                fillbarMarker = Instantiate(fillbarMarkerPrefab.gameObject).GetComponent<GUIEventCashbackOverviewFillbarMarker>();
                fillbarMarker.transform.parent = transformFillbar;
                fillbarMarker.transform.localScale = Vector3.one;

                instantiatedFillbarMarkers.Add(fillbarMarker);
            }
            else
            {
                fillbarMarker = instantiatedFillbarMarkers[i - 1];
            }

            fillbarMarker.transform.localPosition = new Vector3(0, i * distanceBetweenMilestones, 0);
            fillbarMarker.Initialize(cashbackEvent.Milestones[i], i == milestoneIndexCurrent);
        }

        float heightAtCurrentLevel = milestoneIndexCurrent * distanceBetweenMilestones;
        // With every tier reached there is no next index, so ten times the last amount serves as
        // the target: with four tiers, step 100, last at 1,000 and 1,500 collected, the filler is
        // 300 + 500 / 9,000 * 100 = 305.
        int milestoneAmountNext = milestoneIndexNext >= 0 ? cashbackEvent.Milestones[milestoneIndexNext].Amount : cashbackEvent.Milestones[cashbackEvent.Milestones.Count - 1].Amount * 10;
        int milestoneAmountCurrent = milestoneIndexCurrent >= 0 ? cashbackEvent.Milestones[milestoneIndexCurrent].Amount : 0;
        // For example, with step 100, current index 1 at 500, next at 1,000 and 750 collected: 100
        // + 250 / 500 * 100 = 150. Below the lowest tier the two amounts are equal and the filler is 0.
        int heightFillerCurrent = milestoneAmountNext > milestoneAmountCurrent ? (int)(heightAtCurrentLevel + (float)(cashbackEvent.AmountCollected - milestoneAmountCurrent) / (milestoneAmountNext - milestoneAmountCurrent) * distanceBetweenMilestones) : 0;
        // Adds a base of 20 so the filler stays visible at zero, capped at the bar's full size.
        spriteFiller.height = Mathf.Min(20 + heightFillerCurrent, (int)fillbarMaxSize);

        ParticleSystem.MainModule fillerParticleModule = particleFiller.main;
        // Particle lifetime scales with the filler, e.g. height 120 gives 6 seconds.
        fillerParticleModule.startLifetime = spriteFiller.height / 20.0f;

        // Highlight the lowest milestone if the event does not have any milestone the player already reached. If it has reached one, don't higlight the lowest one.
        UITweener tween = labelLowestTierPercent.GetComponent<UITweener>();
        tween.ResetToBeginning();
        // The lowest tier is highlighted here instead of in the marker loop, which never reaches
        // index 0.
        tween.enabled = milestoneIndexCurrent <= 0;
        labelLowestTierPercent.effectDistance = milestoneIndexCurrent <= 0 ? new Vector2(2, 2) : new Vector2(1f, 1f);

        Open();
    }
}
