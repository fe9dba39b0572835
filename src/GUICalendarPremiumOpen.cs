using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Offer to open an earlier, missed calendar door for diamonds.
/// </summary>
public class GUICalendarPremiumOpen : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;

    [SerializeField]
    private UILabel labelCost;

    private CalendarManager.CalendarDoorData data;

    public void Initialize(CalendarManager.CalendarDoorData data)
    {
        this.data = data;

        Open();

        labelDescription.text = TranslationManager.GetTranslation("calendar_premiumOpen_desc").Replace("%%VARIABLE%%", data.Day.ToString());
        labelCost.text = CalendarManager.ActualCalendar.PremiumOpenCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void OnClickOpen()
    {
        // CalendarManager checks the diamonds and opens the not-enough-currency window itself.
        Close();
        CalendarManager.GetRewardForPremium(data);
    }
}
