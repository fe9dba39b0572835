/*
 * Shows one guild in a ranking list. Initialize fills the labels from the guild, formatting
 * numbers with N0 in the system language's culture. It alternates the background by index parity,
 * uses a separate colour when the row is selected, and gives the button the same colours. Select
 * switches the selected look later. For centred rows past index 6, centring on the row turns on
 * after a short delay and off again when it finishes.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIGuildsRankingElement : MonoBehaviour
{
    [SerializeField]
    private UIButton buttonMain = null;

    private GuildManager.Guild currentGuild;

    private int currentIndex;

    [SerializeField]
    private UILabel labelAchievementsAchieved = null;

    [SerializeField]
    private UILabel labelContestsWon = null;

    [SerializeField]
    private UILabel labelLevel = null;

    [SerializeField]
    private UILabel labelMembers = null;

    [SerializeField]
    private UILabel labelName = null;

    [SerializeField]
    private UILabel labelRank = null;

    private GUIGuildRanks ranks = null;

    [SerializeField]
    private UISprite spriteBackground = null;

    public GuildManager.Guild Guild
    {
        get { return currentGuild; }
    }

    public void Initialize(GuildManager.Guild guildInfo, GUIGuildRanks ranksUI, int index, bool selected, bool centered)
    {
        ranks = ranksUI;
        currentGuild = guildInfo;
        // Kept so Select(false) can restore the even or odd background.
        currentIndex = index;

        labelName.text = guildInfo.Name;
        labelRank.text = guildInfo.Rank.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelLevel.text = guildInfo.Points.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) +
            "\n(" + TranslationManager.GetTranslation("level") + " " + guildInfo.Level.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + ")";
        labelMembers.text = guildInfo.MemberAmount.ToString();
        labelContestsWon.text = guildInfo.ContestsWon.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelAchievementsAchieved.text = guildInfo.AchievementsAchieved.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        // Even indexes get one background and odd indexes another; the next line replaces either
        // with the selected colour.
        spriteBackground.color = index % 2 == 0 ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7");
        spriteBackground.color = selected ? ColorConverter.HexToColor("0x94C396") : spriteBackground.color;
        // Default and hover colours match the background, so hovering doesn't change the row's
        // colour.
        buttonMain.defaultColor = buttonMain.hover = spriteBackground.color;
        buttonMain.enabled = true;
        // Only rows with index 7 or higher get the delayed centring.
        if(centered && index > 6)
        {
            Invoke("ActivateCenterOnChild", 0.25f);
        }
    }

    public void OnClick()
    {
        if(ranks != null)
        {
        }
    }

    public void Select(bool selected)
    {
        if(selected)
        {
            spriteBackground.color = ColorConverter.HexToColor("0x94C396");
            buttonMain.defaultColor = buttonMain.hover = spriteBackground.color;
            // A selected row's button is disabled; Select(false) enables it again.
            buttonMain.enabled = false;
        }
        else
        {
            spriteBackground.color = currentIndex % 2 == 0 ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7");
            buttonMain.defaultColor = buttonMain.hover = spriteBackground.color;
            buttonMain.enabled = true;
        }
    }

    private void ActivateCenterOnChild()
    {
        GetComponent<UICenterOnChild>().enabled = true;
        // Removing the handler before adding it keeps a single subscription when this runs more
        // than once.
        GetComponent<UICenterOnChild>().onFinished -= DeactivateCenterOnChild;
        GetComponent<UICenterOnChild>().onFinished += DeactivateCenterOnChild;
    }

    private void DeactivateCenterOnChild()
    {
        // Centring is switched off once it finishes, so it does not keep acting on the list.
        GetComponent<UICenterOnChild>().enabled = false;
    }
}
