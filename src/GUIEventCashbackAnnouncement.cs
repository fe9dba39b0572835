/*
 * Shows when the cashback event starts: translated text followed by the remaining seconds,
 * truncated and formatted as days, hours and minutes, before the popup opens.
 */
using Alvario.Languages;

public class GUIEventCashbackAnnouncement : GUIBase
{
    [UnityEngine.SerializeField]
    private UILabel labelStart;

    public void Initialize(EventManager.EventAnnouncement announcement)
    {
        string start = TranslationManager.GetTranslation("cashback_announcement_start");
        
        this.labelStart.text = start + " " + TimeAddon.ConvertSecondsToTimeString((int)announcement.TimeRemaining, TimeAddon.TimeFormatOptions.DaysHoursMinutes, true);

        this.Open();
    }
}
