using UnityEngine;
using Alvario.Languages;

/// <summary>
/// An element in the contestrankiung panel
/// </summary>
public class GUIGuildContestRankingElement : MonoBehaviour {

    /// <summary>
    /// Self explanatory
    /// </summary>
    [SerializeField]
    private UIButton buttonMain;

    /// <summary>
    /// The guildContests that created/owns this element
    /// </summary>
    private GUIGuildContests contests;

    /// <summary>
    /// Displays the values of this guild
    /// </summary>
    private GuildManager.Guild currentGuild;

    /// <summary>
    /// The index of this guild in the guildList for sorting purposes and nice colouring
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// The amount of guild kudos gained when they'd end the season
    /// </summary>
    [SerializeField]
    private UILabel labelGuildKudos;

    /// <summary>
    /// The amount of guild xp gained when they'd end the season
    /// </summary>
    [SerializeField]
    private UILabel labelGuildXP;

    /// <summary>
    /// Self explanatory
    /// </summary>
    [SerializeField]
    private UILabel labelName;

    /// <summary>
    /// Items donated during the contest
    /// </summary>
    [SerializeField]
    private UILabel labelProductsDonated;

    /// <summary>
    /// Displays the rank of the guild
    /// </summary>
    [SerializeField]
    private UILabel labelRank;

    /// <summary>
    /// Just to make the rows nice and pretty
    /// </summary>
    [SerializeField]
    private UISprite spriteBackground;

    /// <summary>
    /// The guild this element represents
    /// </summary>
    public GuildManager.Guild Guild {
        get { return currentGuild; }
    }

    /// <summary>
    /// Initializes the element and might also center it
    /// </summary>
    /// <param name="guildInfo">What to show</param>
    /// <param name="contestsUI">Beautiful controller</param>
    /// <param name="index">Position in the list, used for the row colour</param>
    /// <param name="selected">Might pretend to be selected</param>
    /// <param name="centered">Whether to center on this element</param>
    public void Initialize(GuildManager.Guild guildInfo, GUIGuildContests contestsUI, int index, bool selected, bool centered) {

        contests = contestsUI;
        currentGuild = guildInfo;
        currentIndex = index;

        labelName.text = guildInfo.Name;
        labelRank.text = guildInfo.Rank.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelProductsDonated.text = guildInfo.ItemsDonatedInSeason.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelGuildXP.text = guildInfo.XPForFinishingSeason.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelGuildKudos.text = guildInfo.KudosPerMemberForFinishingSeason.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        // Row colour alternates by index, with even indexes (0, 2, …) in one shade and odd indexes
        // in the other. A selected row gets green instead.
        spriteBackground.color = index%2 == 0 ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7");
        spriteBackground.color = selected ? ColorConverter.HexToColor("0x94C396") : spriteBackground.color;
        // hover gets the same colour, so hovering doesn't change the row's look.
        buttonMain.defaultColor = buttonMain.hover = spriteBackground.color;
        buttonMain.enabled = true;

        // Only rows from index 7 on are centered, after a 0.25 second delay. ActivateCenterOnChild
        // is called by name, so renaming it means changing this string.
        if (centered && index > 6) {
            Invoke("ActivateCenterOnChild", 0.25f);
        }
    }

    /// <summary>
    /// Click handler of the element
    /// </summary>
    public void OnClick() {
    }

    /// <summary>
    /// Makes you slowly move to the center of the scrollerthingy
    /// </summary>
    private void ActivateCenterOnChild() {
        GetComponent<UICenterOnChild>().enabled = true;
        // The handler is removed before adding, so repeated activation subscribes it only once.
        GetComponent<UICenterOnChild>().onFinished -= DeactivateCenterOnChild;
        GetComponent<UICenterOnChild>().onFinished += DeactivateCenterOnChild;
    }

    /// <summary>
    /// Disables the center on child component
    /// </summary>
    private void DeactivateCenterOnChild() {
        // Turned off once centering finishes, so it runs again only when ActivateCenterOnChild
        // enables it.
        GetComponent<UICenterOnChild>().enabled = false;
    }

    /// <summary>
    /// Changes the color when ur active
    /// </summary>
    /// <param name="selected"></param>
    public void Select(bool selected) {
        // A selected row disables its button so it can't be clicked again.
        if (selected) {
            spriteBackground.color = ColorConverter.HexToColor("0x94C396");
            buttonMain.defaultColor = buttonMain.hover = spriteBackground.color;
            buttonMain.enabled = false;
        } else {
            // Returns to the stripe colour of the index stored in Initialize.
            spriteBackground.color = currentIndex%2 == 0 ? ColorConverter.HexToColor("0xFEECCC") : ColorConverter.HexToColor("0xFBDEA7");
            buttonMain.defaultColor = buttonMain.hover = spriteBackground.color;
            buttonMain.enabled = true;
        }
    }
}
