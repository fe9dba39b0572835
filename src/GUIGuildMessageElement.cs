/*
 * Renders one guild message row and tracks its highlight state. Initialize fills in the localized
 * text and picks a background tint from three layered rules. Select later recomputes the same tint
 * from the stored entry and row index whenever the selection changes. Clicks go to
 * GUIGuildMessages.SelectMessage, which then calls Select on every row.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIGuildMessageElement : MonoBehaviour
{
    [SerializeField]
    private UIButton buttonMain;

    private GuildManager.MessageEntry currentEntry;

    private int currentIndex;

    [SerializeField]
    private UILabel labelMessage;

    [SerializeField]
    private UISprite spriteBackground;

    [SerializeField]
    private UISprite spritePIN;

    public GuildManager.MessageEntry CurrentEntry
    {
        get
        {
            return currentEntry;
        }
    }

    public void Initialize(GuildManager.MessageEntry entry, int index, bool selected)
    {
        currentEntry = entry;
        currentIndex = index;
        // The translated template's %%TIME%%, %%NAME%% and %%MESSAGE%% placeholders are replaced
        // in turn; for German the time is reordered from year-month-day to day.month.year.
        labelMessage.text = TranslationManager.GetTranslation("guildMessages_message").Replace("%%TIME%%", (AlvarioLanguageTool.systemLanguage == "German") ? TimeAddon.ConvertDateString(entry.Time, "yyyy-MM-dd HH:mm:ss", "dd.MM.yyyy HH:mm:ss") : entry.Time).Replace("%%NAME%%", entry.UserName).Replace("%%MESSAGE%%", entry.Message);
        spritePIN.gameObject.SetActive(entry.Pinned);
        // Each assignment can override the one before: first the alternating base by index parity,
        // then the pinned color, then the selected color. For example, a pinned row at index 3
        // that is not selected ends with the pinned color.
        spriteBackground.color = ((index % 2 == 0) ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7"));
        spriteBackground.color = (entry.Pinned ? ColorConverter.HexToColor("0xADFFB5") : spriteBackground.color);
        spriteBackground.color = (selected ? ColorConverter.HexToColor("0x94C396") : spriteBackground.color);
        // Default and hover both take the background color, so hovering does not change the tint.
        buttonMain.defaultColor = (buttonMain.hover = spriteBackground.color);
        buttonMain.enabled = true;
    }

    public void OnClickElement()
    {
        GUIGuildMessages.SelectMessage(currentEntry);
    }

    public void Select(bool selected)
    {
        if (selected)
        {
            spriteBackground.color = ColorConverter.HexToColor("0x94C396");
            buttonMain.defaultColor = (buttonMain.hover = spriteBackground.color);
            // The selected row's button is disabled, so it cannot be chosen again until it is
            // deselected.
            buttonMain.enabled = false;
        }
        else
        {
            spriteBackground.color = ((currentIndex % 2 == 0) ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7"));
            spriteBackground.color = (currentEntry.Pinned ? ColorConverter.HexToColor("0xADFFB5") : spriteBackground.color);
            buttonMain.defaultColor = (buttonMain.hover = spriteBackground.color);
            buttonMain.enabled = true;
        }
    }
}
