/*
 * Shows one cashback milestone as a fillbar marker with its percent and amount, and can highlight
 * it with a tween and a wider label effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.Languages;

/// <summary>
/// Class for the fillbar markers of the GUI of the event cashbacks.
/// </summary>
public class GUIEventCashbackOverviewFillbarMarker : MonoBehaviour
{

    [SerializeField] private UILabel labelPercent;
    [SerializeField] private UILabel labelAmount;
    [SerializeField] private UITweener tween;

    public void Initialize(EventManager.CollectEventMilestone milestone, bool highlight)
    {
        // Milestones without a percent return early, so the marker keeps whatever texts and
        // highlight it had before.
        if (!milestone.CashbackPercent.HasValue)
            return;

        labelPercent.text = milestone.CashbackPercent.Value + "%";
        labelAmount.text = milestone.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        tween.ResetToBeginning();
        tween.enabled = highlight;
        labelPercent.effectDistance = highlight ? new Vector2(2, 2) : new Vector2(1f, 1f);
    }
}
