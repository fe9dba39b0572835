/*
 * A single milestone marker on the event progress bar: it shows the milestone amount, switches
 * between reached and not-reached looks, and on click opens the reward detail for its milestone.
 */
using Newtonsoft.Json.Linq;
using Alvario;
using Alvario.Languages;
using UnityEngine;

public class GUIEventMilestoneElement : MonoBehaviour
{
    [SerializeField]
    private GameObject milestoneReachedObject;
    [SerializeField]
    private GameObject milestoneNotReachedObject;
    [SerializeField]
    private UILabel labelAmount;

    private EventManager.CollectEvent collectEvent;
    
    public EventManager.CollectEventMilestone CollectEventMilestone { get; private set; }

    /// <summary> initialize layout </summary>
    public void Initialize(EventManager.CollectEvent collectEvent, EventManager.CollectEventMilestone collectEventMilestone)
    {
        labelAmount.text = collectEventMilestone.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        this.collectEvent = collectEvent;
        CollectEventMilestone = collectEventMilestone;

        // Reached when the collected amount is at least the milestone amount, so 250 of 250
        // counts.
        bool milestoneReached = collectEvent.AmountCollected >= collectEventMilestone.Amount;
        milestoneReachedObject.SetActive(milestoneReached);
        milestoneNotReachedObject.SetActive(!milestoneReached);
    }

    /// <summary> info onClick </summary>
    public void OnClickInfo()
    {
        // Uses the event and milestone stored by Initialize, which must have run first.
        GUIEventHalloweenRewardInfo guiEventHalloweenRewardInfo = (GUIEventHalloweenRewardInfo)GameManager.GetGUIElement(typeof(GUIEventHalloweenRewardInfo));
        guiEventHalloweenRewardInfo.Initialize(collectEvent, CollectEventMilestone);
    }
}
