/*
 * Shows one row of a guild table. Initialize fills labels and sprites from a guild and remembers
 * the owning panel and the row index. One overload serves the create-guild panel and the other a
 * ranks panel, and OnClick forwards to SelectGuild only for the first. The background alternates
 * by index parity unless the row is selected. A row created centered with an index above 6 turns
 * on a UICenterOnChild after a quarter second and turns it off when centering finishes.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIGuildCreateGuildElement : MonoBehaviour
{
#region Fields
    [SerializeField]
    private UIButton buttonMain;

    /// <summary>
    /// Only one of createGuild and ranks is set, depending on which Initialize overload ran.
    /// </summary>
    private GUIGuildCreateGuild createGuild;
    private GuildManager.Guild currentGuild;
    /// <summary>
    /// Kept so Select can restore this row's stripe color after deselection.
    /// </summary>
    private int currentIndex;

    [SerializeField]
    private UILabel labelLevel;
    [SerializeField]
    private UILabel labelMembers;
    [SerializeField]
    private UILabel labelMinimumLevel;
    [SerializeField]
    private UILabel labelName;
    [SerializeField]
    private UILabel labelRank;

    private GUIGuildRanks ranks;

    [SerializeField]
    private UISprite spriteBackground;
    [SerializeField]
    private UISprite spriteLocked;
    [SerializeField]
    private UISprite spriteLanguageFlag;
    [SerializeField]
    private UISprite spriteMinimumLevel;

    /// <summary>
    /// Prefix that is joined with "Locked" or "Unlocked" to name the lock sprite.
    /// </summary>
    [SerializeField]
    private string stringIconLocked;
#endregion

#region Properties

    public GuildManager.Guild Guild
    {
        get { return currentGuild; }
    }

#endregion

#region Public Methods
    public void Initialize(GuildManager.Guild guildInfo, GUIGuildCreateGuild createGuildUI, int index, bool selected, bool centered)
    {
        createGuild = createGuildUI;
        currentGuild = guildInfo;
        currentIndex = index;

        // set labels
        labelName.text = guildInfo.Name;
        // "N0" uses the system language's culture: thousands are grouped and no decimals are
        // shown, e.g. 12345 becomes "12,345" in an English culture.
        labelRank.text = guildInfo.Rank.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelLevel.text = guildInfo.Level.ToString() + " (" + guildInfo.Points.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + ")";
        labelMembers.text = guildInfo.MemberAmount.ToString() + " / " + guildInfo.MemberMaximum.ToString();
        labelMinimumLevel.text = guildInfo.MemberMinLevel.ToString();

        // set sprites
        spriteLanguageFlag.spriteName = GuildManager.LanguageIcons[guildInfo.Language];
        // The minimum-level icon switches to the "LevelRed" sprite when the player's level is
        // below the guild's requirement.
        spriteLocked.spriteName = stringIconLocked + (guildInfo.InviteOnly ? "Locked" : "Unlocked");
        spriteMinimumLevel.spriteName = GameManager.Player.Level >= guildInfo.MemberMinLevel ? "Level" : "LevelRed";

        // set background
        spriteBackground.color = (index % 2 == 0) ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7");
        // Selection overrides the stripe color. Copying the color to the button's default and
        // hover states keeps the button tint from replacing it.
        spriteBackground.color = selected ? ColorConverter.HexToColor("0x94C396") : spriteBackground.color;
        buttonMain.defaultColor = spriteBackground.color;
        buttonMain.hover = spriteBackground.color;
        buttonMain.enabled = true;

        // Only from the eighth row on (index above 6). Invoke calls by method name, so renaming
        // ActivateCenterOnChild breaks this without a compile error.
        if (centered && index > 6)
            this.Invoke("ActivateCenterOnChild", 0.25f);
    }

    /// <summary>
    /// Same setup for the ranks panel, except points are printed without "N0" grouping and the
    /// owner goes into ranks.
    /// </summary>
    public void Initialize(GuildManager.Guild guildInfo, GUIGuildRanks ranksUI, int index, bool selected, bool centered)
    {
        ranks = ranksUI;
        currentGuild = guildInfo;
        currentIndex = index;

        // set labels
        labelName.text = guildInfo.Name;
        labelRank.text = guildInfo.Rank.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelLevel.text = guildInfo.Level.ToString() + " (" + guildInfo.Points + ")";
        labelMembers.text = guildInfo.MemberAmount.ToString() + " / " + guildInfo.MemberMaximum.ToString();
        labelMinimumLevel.text = guildInfo.MemberMinLevel.ToString();

        // set sprites
        spriteLanguageFlag.spriteName = GuildManager.LanguageIcons[guildInfo.Language];
        spriteLocked.spriteName = stringIconLocked + (guildInfo.InviteOnly ? "Locked" : "Unlocked");
        spriteMinimumLevel.spriteName = GameManager.Player.Level >= guildInfo.MemberMinLevel ? "Level" : "LevelRed";

        // set background
        spriteBackground.color = (index % 2 == 0) ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7");
        spriteBackground.color = selected ? ColorConverter.HexToColor("0x94C396") : spriteBackground.color;
        buttonMain.defaultColor = spriteBackground.color;
        buttonMain.hover = spriteBackground.color;
        buttonMain.enabled = true;

        if (centered && index > 6)
            this.Invoke("ActivateCenterOnChild", 0.25f);
    }

    /// <summary>
    /// Only rows built for the create-guild panel report clicks; a ranks row does nothing.
    /// </summary>
    public void OnClick()
    {
        if (createGuild != null)
        {
            createGuild.SelectGuild(currentGuild);
        }
        else if (ranks != null)
        {
        }
    }

    /// <summary>
    /// A selected row disables its button, so a second click cannot reselect it. Deselecting
    /// restores the stripe from currentIndex and re-enables the button.
    /// </summary>
    public void Select(bool selected)
    {
        if (selected)
        {
            spriteBackground.color = ColorConverter.HexToColor("0x94C396");
            buttonMain.defaultColor = spriteBackground.color;
            buttonMain.hover = spriteBackground.color;
            buttonMain.enabled = false;
        }
        else
        {
            spriteBackground.color = (currentIndex % 2 == 0) ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7");
            buttonMain.defaultColor = spriteBackground.color;
            buttonMain.hover = spriteBackground.color;
            buttonMain.enabled = true;
        }
    }


#endregion

#region Private Methodss
    /// <summary>
    /// Enables centering on this row. Unsubscribing before subscribing keeps a single finish
    /// handler, which turns centering off again so the scroll view can move freely.
    /// </summary>
    private void ActivateCenterOnChild()
    {
        GetComponent<UICenterOnChild>().enabled = true;
        GetComponent<UICenterOnChild>().onFinished -= DeactivateCenterOnChild;
        GetComponent<UICenterOnChild>().onFinished += DeactivateCenterOnChild;
    }

    private void DeactivateCenterOnChild()
    {
        GetComponent<UICenterOnChild>().enabled = false;
    }
#endregion
}
