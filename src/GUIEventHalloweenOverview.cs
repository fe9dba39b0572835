/*
 * Fills the overview window of a collect event: a header, texts chosen by whether time remains,
 * the item's icon, one marker per milestone on a progress bar, and the bar's fill. For guild
 * contests the shown item and amount are first copied from the current contest, and the window
 * stays closed when no guild building exists. Milestone markers are kept in a list and reused by
 * position while the same event is shown again; switching to another event destroys them. The
 * spend button then leads to the spend window, or to the reward request once time is up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Alvario;
using Alvario.Languages;
using UnityEngine;

public class GUIEventHalloweenOverview : GUIBase
{
    [SerializeField]
    private GUIEventMilestoneElement prefabMilestoneElement;
    [SerializeField]
    private UISimpleBar progressBar;
    [SerializeField]
    private UISprite innerProgressBar;
    [SerializeField]
    private UILabel labelProgressAmount;
    [SerializeField]
    private UISprite spriteCharacter;
    [SerializeField]
    private UISprite spriteCharacter2;
    [SerializeField]
    private UISprite spritePicture;
    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UILabel labelButton;
    [SerializeField]
    private UISprite spriteIcon;
    [SerializeField]
    private UIButton buttonSpend;    

    /// <summary>
    /// The event shown by the last Initialize call; each call compares against it to decide whether
    /// the existing milestone markers can be reused.
    /// </summary>
    EventManager.CollectEvent collectEvent;

    /// <summary>
    /// Markers created under the inner bar, in the order of the non-zero milestones they show, so
    /// index k holds the marker for the k-th shown milestone.
    /// </summary>
    private List<GUIEventMilestoneElement> instantiatedMilestoneElements = new List<GUIEventMilestoneElement>();

   
        /// <summary> initialize layout </summary>
        public void Initialize(EventManager.CollectEvent collectEvent)
    {
        // Event mustn't be displayed eg guild is missing
        if (collectEvent.Type == "guildcontest")
        {
            // A guild contest without a guild building returns before Open, so the window is not
            // shown and none of its fields change.
            Building guild = BuildingManager.Buildings.Find(obj => obj.Data.Name == "guild");
            if (guild == null)
            {
                return;
            }
        }

        // Only a different event clears the markers; for the same event they are reused below and
        // initialised again with the current amounts.
        if (this.collectEvent == null || this.collectEvent != collectEvent)
        {
            this.collectEvent = collectEvent;

            // destroy all existing GO in scene
            if (instantiatedMilestoneElements != null && instantiatedMilestoneElements.Count > 0)
            {
                instantiatedMilestoneElements.ForEach(elem => Destroy(elem.gameObject));
                instantiatedMilestoneElements.Clear();
            }
        }

        // put expired contest info into collectEvent->use this as collect event infos since
        // this compute 'correct' amounts (eg, during loading new contest still displayed - cause contest isn't updated if user is pausing - this is our fix)
        if (collectEvent.Type == "guildcontest")
        {
            if (GUIGuildContests.CurrentContest != null)
            {
                // The contest's values replace the event's stored item and amount. If
                // CurrentContest is null, the event's own EventContest is read instead.
                collectEvent.EventContest = GUIGuildContests.CurrentContest;
                collectEvent.EventContest.ItemsDonated = GUIGuildContests.CurrentContest.ItemsDonated;
            }

            // get 'correct' infos out of contest
            collectEvent.ItemID = collectEvent.EventContest.ItemID;
            collectEvent.AmountCollected = collectEvent.EventContest.ItemsDonated;
        }

        // check for item
        ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == collectEvent.ItemID);
        // Without a matching item only an error is logged and the window does not open.
        if (item != null)
        {            
            Open();            

            // atlas holding event assets
            UIAtlas eventAtlas = EventManager.GetEventAtlas(collectEvent);
            spriteCharacter.atlas = eventAtlas;
            spriteCharacter2.atlas = eventAtlas;
            spritePicture.atlas = eventAtlas;

            string itemName = TranslationManager.GetTranslation(item.Name);
            
            // header
            string head = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview_head");
            labelHeader.text = head; 
            
            if (collectEvent.TimeRemaining > 0)
            {
                string itemType = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_field");
                string time;

                // The cast drops fractions of a second. A value above one hour uses days, hours
                // and minutes, so 5400 seconds takes that format, while exactly 3600 falls back to
                // minutes and seconds.
                int timeLeft = (int)collectEvent.TimeRemaining;
                if (timeLeft > 3600)
                {
                    time = TimeAddon.ConvertSecondsToTimeString(timeLeft, TimeAddon.TimeFormatOptions.DaysHoursMinutes, true);
                }
                else
                {
                    time = TimeAddon.ConvertSecondsToTimeString(timeLeft, TimeAddon.TimeFormatOptions.MinutesSeconds, true);
                }
                
                labelHead.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview").Replace("%%VARIABLE2%%", itemType);
                labelDescription.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview_desc").Replace("%%VARIABLE%%", time).Replace("%%VARIABLE2%%", itemType).Replace("%%VARIABLE3%%", itemName);

                // A running guild contest has nothing to spend here, so its button is disabled
                // with the finished text; other running events enable it for spending.
                if(collectEvent.Type == "guildcontest")
                {
                    buttonSpend.isEnabled = false;
                    labelButton.text = TranslationManager.GetTranslation("event_finished_btn");
                }
                else
                {
                    buttonSpend.isEnabled = true;
                    labelButton.text = TranslationManager.GetTranslation("event_overview_btn");
                }
            }
            else
            {
                // Once time is up the button is enabled for every event type, and OnClickSpend
                // then requests the rewards.
                buttonSpend.isEnabled = true;
                labelHead.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_finished").Replace("%%VARIABLE1%%", head);
                labelDescription.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_finished_desc").Replace("%%VARIABLE1%%", head).Replace("%%VARIABLE3%%", itemName);
                labelButton.text = TranslationManager.GetTranslation("event_finished_btn");
            }

            AtlasManager.SetIconAtlas("Icon_" + collectEvent.ItemID, ref spriteIcon);

            float progressBarSizeX = progressBar.SizeMax.x;

            // Milestones with amount 0 get no marker and are left out of the spacing count below.
            int milestonesToSkip = 0;
            for (int i = 0; i < collectEvent.Milestones.Count; i++)
            {
                if (collectEvent.Milestones[i].Amount == 0)
                {
                    milestonesToSkip++;
                }
            }

            // Calculate how far apart the milestones are.
            // Don't count the first milestone as it's shown as empty but the user won't see them either way.
            float milestonesDistance = progressBarSizeX / (collectEvent.Milestones.Count - milestonesToSkip);

            // get last milestones amount (which is also the expected next higher milestone)
            int nextHigherAmount = collectEvent.Milestones[collectEvent.Milestones.Count - 1].Amount;

            // Get the amount collected, but limit it to the last milestone
            int amountCollected = Mathf.Min(collectEvent.AmountCollected, nextHigherAmount);

            // display milestone elements
            int elementIndex = 0;
            // Example: a bar 300 wide with milestone IDs 0 to 3 and amounts 0, 100, 250, 500 gives
            // a spacing of 300 / 3 = 100, so markers sit at x = 100, 200 and 300. The x position
            // comes from the milestone ID, so IDs are expected to count up from 0 in list order.
            for (int i = 0; i < collectEvent.Milestones.Count; i++)
            {
                EventManager.CollectEventMilestone collectEventMilestone = collectEvent.Milestones[i];
                
                // Make sure to skip the first milestone which is always empty
                if (collectEventMilestone.Amount == 0)
                {
                    continue;
                }

                GUIEventMilestoneElement guiEventMilestoneElement;

                // determine new or old GO
                if (elementIndex >= instantiatedMilestoneElements.Count)
                {                    
                    // The list has no marker at this position yet, so a new one is created under
                    // the inner bar, and its local scale is reset to one after reparenting.
                    guiEventMilestoneElement = Instantiate(prefabMilestoneElement.gameObject).GetComponent<GUIEventMilestoneElement>();                    
                    guiEventMilestoneElement.transform.parent = innerProgressBar.transform;
                    guiEventMilestoneElement.transform.localScale = Vector3.one;
                    instantiatedMilestoneElements.Add(guiEventMilestoneElement);
                }
                else
                {
                    guiEventMilestoneElement = instantiatedMilestoneElements[elementIndex];
                }
                // elementIndex counts only shown markers, so reused markers stay contiguous even
                // when zero-amount milestones are skipped.
                elementIndex++;

                // display milestone
                guiEventMilestoneElement.transform.localPosition = new Vector3(collectEventMilestone.ID * milestonesDistance, 17, 0);
                // The marker decides from the event's collected amount whether it looks reached.
                guiEventMilestoneElement.Initialize(collectEvent, collectEventMilestone);
            }
            
            // progress bar
            labelProgressAmount.text = amountCollected.ToString();

            // find milestone which is next higher
            EventManager.CollectEventMilestone nextHigherMilestone = collectEvent.Milestones.Find(obj => obj.Amount >= amountCollected);
            // find previous milestone
            EventManager.CollectEventMilestone previousMilestone = collectEvent.Milestones.Find(obj => obj.ID == nextHigherMilestone.ID - 1);

            // Bar values use the same units as the marker x positions, so the fill lines up with
            // the markers. nextHigherMilestone is the first milestone in list order whose amount
            // reaches the capped total; because the total never exceeds the last milestone's
            // amount, one is found whenever the list is non-empty.
            progressBar.MaxValue = progressBarSizeX;

            // Without a previous milestone, the segment starts at x 0 and amount 0.
            float calculatedLastMilestoneX = previousMilestone != null ? previousMilestone.ID * milestonesDistance : 0;
            int lastMilestoneAmount = previousMilestone != null ? previousMilestone.Amount : 0;

            // Nothing collected gives an empty bar directly, since the milestone found would then
            // be the zero-amount one.
            if (amountCollected == 0)
            {
                progressBar.CurrentValue = 0;
            }
            else
            {                
                // Interpolates within the segment between the previous and next milestone. With
                // the example above and 175 collected, next is ID 2 (250) and previous is ID 1
                // (100, at x 100), so the fill is 100 + 75 / 150 * 100 = 150. A total of 600 is
                // capped to 500 and fills the bar to 300.
                progressBar.CurrentValue = calculatedLastMilestoneX + ((amountCollected - lastMilestoneAmount) / (float)(nextHigherMilestone.Amount - lastMilestoneAmount)) * milestonesDistance;
            }
        }
        else
        {
            Debug.LogError("No item for collect event " + collectEvent.Name);
        }
    }


    /// <summary> spend onClick </summary>
    public void OnClickSpend()
    {
        // Spending opens only while time remains and the event is not a guild contest. After time
        // is up, the rewards are requested and the window closes. A running guild contest does
        // nothing here.
        if (collectEvent.TimeRemaining > 0 && collectEvent.Type != "guildcontest")
        {
            GUIEventHalloweenSpend guiEventHalloweenSpend = (GUIEventHalloweenSpend)GameManager.GetGUIElement(typeof(GUIEventHalloweenSpend));
            guiEventHalloweenSpend.Initialize(collectEvent);
        }
        else if (collectEvent.TimeRemaining <= 0)
        {            
            EventManager.GetEventRewardsRequest(collectEvent);
            Close();
        }
    }
}
