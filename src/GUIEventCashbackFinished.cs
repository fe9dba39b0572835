/*
 * Shows the cashback earned in a finished collect event and claims it on collect.
 */
using System;
using Alvario.Languages;

public class GUIEventCashbackFinished : GUIBase
{
    [UnityEngine.SerializeField]
    private UILabel labelAmount;

    [UnityEngine.SerializeField]
    private UILabel labelDescription;

    private EventManager.CollectEvent cashbackEvent;

    public void Initialize(EventManager.CollectEvent cashbackEvent)
    {
        this.Open();

        this.cashbackEvent = cashbackEvent;

        // Picks the last milestone whose amount is reached. E.g. milestones 0, 100 and 500 at 5,
        // 10 and 20 percent with 300 collected give index 1, so cashback is 300 * 0.10 = 30,
        // truncated to an int.
        int selectedMilestoneIndex = cashbackEvent.Milestones.FindLastIndex(obj => obj.Amount <= cashbackEvent.AmountCollected);
        int cashback = (int)(cashbackEvent.AmountCollected * (cashbackEvent.Milestones[selectedMilestoneIndex].CashbackPercent.Value / 100f));

        this.labelAmount.text = cashback.ToString("N0", LanguageHelper.GetDefaultCultureInfo(UnityEngine.Application.systemLanguage));
        // The description uses the plain number, while the amount label is grouped by culture.
        this.labelDescription.text = TranslationManager.GetTranslation("cashback_end_description").Replace("%%VARIABLE%%", cashback.ToString());
    }

    public void OnClickCollect()
    {
        // The claim is sent only while the event is still listed; the popup closes either way.
        if (EventManager.Events.Exists(obj => obj.ID == this.cashbackEvent.ID))
        {
            NetworkRequests.AcceptEventCashbackRewards(this.cashbackEvent.ID);
        }

        this.Close();
    }
}
