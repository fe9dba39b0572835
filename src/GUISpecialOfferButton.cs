/*
 * Drives a HUD button that can stand for a special offer, an event, a campaign or a calendar, and
 * shows a countdown for it. Each Initialize overload sets only its own property, so several may be
 * set at once. OnClickButton checks them in the order offer, event, campaign, calendar and acts
 * only on the first one that is set. Update refreshes the timer label less often the more time is
 * left, and disables the component once time runs out or there is no label.
 */
using UnityEngine;

using Alvario.Languages;

public class GUISpecialOfferButton : MonoBehaviour
{
    #region UI VARIABLES

    [SerializeField]
    private UILabel labelTimer;

    #endregion

    #region NON UI VARIABLES

    private UISprite spriteButton;
    /// <summary>
    /// Seconds until the next label refresh. It starts at 0, so the first Update refreshes at once.
    /// </summary>
    private float timer;

    #endregion

    #region GETTER & SETTER

    public SpecialOfferManager.Offer Data { get; private set; }

    public EventManager.Event EventData { get; private set; }

    public CampaignManager.Campaign CampaignData { get; private set; }

    public CalendarManager.CalendarData CalendarData { get; private set; }

    #endregion

    #region METHODS

    /// <summary>
    /// Only stores the offer; the label is filled on the next timer refresh in Update.
    /// </summary>
    public void Initialize(SpecialOfferManager.Offer offer)
    {
        Data = offer;
    }

    public void Initialize(EventManager.Event eventData)
    {
        EventData = eventData;
    }

    public void Initialize(CampaignManager.Campaign campaignData)
    {
        CampaignData = campaignData;
    }

    public void Initialize(CalendarManager.CalendarData calendarData)
    {
        CalendarData = calendarData;
    }

    #endregion

    #region EVENT HANDLING

    public void OnClickButton()
    {
        // Opens the special-offer popup obtained from GameManager and fills it with this offer.
        if (Data != null)
        {
            ((GUISpecialOffer)GameManager.GetGUIElement(typeof(GUISpecialOffer))).Initialize(Data);
            return;
        }

        if (EventData != null)
        {
            EventManager.OpenEventPage(EventData);
            return;
        }

        if (CampaignData != null)
        {
            CampaignManager.OpenCampaignInfo(CampaignData);
            return;
        }

        if (CalendarData != null)
        {
            CalendarManager.OpenCalendar();
        }
    }

    void Update()
    {
        // Counts down by frame time so that the label is rebuilt only when the interval has
        // elapsed.
        timer -= Time.deltaTime;

        if (timer <= 0f)
        {
            // Without a label there is nothing to refresh, so the component switches itself off.
            if (labelTimer == null)
            {
                DeactivateTimer();
                return;
            }
            
            // The time is read in the order event, campaign, offer, calendar, which differs from
            // the click order. If none is set, time stays 0 and the timer is deactivated.
            var time = 0;
            if (EventData != null)
            {
                time = (int)EventData.TimeRemaining;
            }
            else if (CampaignData != null)
            {
                time = (int)CampaignData.TimeRemaining;
            }
            else if (Data != null)
            {
                time = Data.TimeRemaining.HasValue ? (int)Data.TimeRemaining.Value : 0;
            }
            else if (CalendarData != null)
            {
                time = (int)CalendarData.TimeRemaining;
            }

            // More than a day shows days and hours and refreshes every 120 s; more than an hour
            // shows hours and minutes every 30 s; otherwise minutes and seconds every second.
            // Example: 5000 s shows hours and minutes, and the next refresh comes 30 s later.
            if (time > 86400) // 1 day
            {
                labelTimer.text = TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.DaysHours, true);
                timer = 120f;
            }
            else if (time > 3600) // 1 hour
            {
                labelTimer.text = TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.HoursMinutes, true);
                timer = 30f;
            }
            else if (time > 0)
            {
                labelTimer.text = TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.MinutesSeconds, true);
                timer = 1f;
            }
            else
            {
                // Zero or negative time hides the label and stops updates.
                DeactivateTimer();
            }
        }
    }

    /// <summary>
    /// Setting enabled to false stops Unity from calling Update on this component.
    /// </summary>
    private void DeactivateTimer()
    {
        if (labelTimer != null)
        {
            labelTimer.gameObject.SetActive(false);
        }

        enabled = false;
    }

    #endregion
}
