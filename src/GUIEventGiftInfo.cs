using UnityEngine;
using System;

/// <summary>
/// This class provides the logic for the GUI-Element "GUIEventGiftInfo".
/// </summary>
public class GUIEventGiftInfo : GUIBase
{
    #region UnityEditor Variables

    /// <summary>
    /// The sprite to display the current event character.
    /// </summary>
    [SerializeField] private UISprite spriteCharacter;

    /// <summary>
    /// The sprite to display the title.
    /// </summary>
    [SerializeField] private UISprite spriteDecoration;

    /// <summary>
    /// The label to display the description.
    /// </summary>
    [SerializeField] private UILabel labelDescription;

    #endregion

    /// <summary>
    /// The possible gifts atlas.
    /// </summary>
    private UIAtlas atlas;

    public void Initialize(EventManager.GiftEvent giftEvent)
    {
        Open();

        // Get timeRemaining displayText
        string timeRemaining;
        int giftDisplayTime = (int)giftEvent.TimeRemaining;
        // Over an hour shows days, hours and minutes. An hour or less, including exactly 3,600
        // seconds, shows minutes and seconds.
        if (giftDisplayTime > 3600)
            timeRemaining = TimeAddon.ConvertSecondsToTimeString(giftDisplayTime, TimeAddon.TimeFormatOptions.DaysHoursMinutes, true);
        else
            timeRemaining = TimeAddon.ConvertSecondsToTimeString(giftDisplayTime, TimeAddon.TimeFormatOptions.MinutesSeconds, true);

        // The translation must contain %%VARIABLE%%, or the time is left out of the text.
        labelDescription.text = TranslationManager.GetTranslation("friendPresentChristmas2018_info_desc").Replace("%%VARIABLE%%", timeRemaining);
    }

    public void OnClickBuy()
    {
        // Buying goes through the calendar, so this info closes before the calendar opens.
        Close();
        CalendarManager.OpenCalendar();
    }
}
