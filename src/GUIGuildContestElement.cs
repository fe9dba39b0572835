/*
 * Shows one guild contest as a selectable row. Initialize fills the name, member count, tier and
 * icon from the contest and resets the row to unselected, a click hands the contest to
 * GUIGuildContests.SelectContest, and MarkAsSelected recolours the row. FixedUpdate counts the
 * contest's EndTimer down on the contest object itself and asks the server for the contest list
 * once the timer runs out.
 */
using System;
using Alvario.Languages;
using UnityEngine;

public class GUIGuildContestElement : MonoBehaviour {

    /// <summary>
    /// The main button to select this contest
    /// </summary>
    [SerializeField]
    private UIButton buttonMain;

    /// <summary>
    /// The current contest displayed with this element
    /// </summary>
    private GuildManager.Contest currentContent;

    /// <summary>
    /// Contest membe rcount label
    /// </summary>
    [SerializeField]
    private UILabel labelContestMembers;

    /// <summary>
    /// The name of this contest
    /// </summary>
    [SerializeField]
    private UILabel labelContestName;

    /// <summary>
    /// The required contest tier
    /// </summary>
    [SerializeField]
    private UILabel labelContestTier;

    /// <summary>
    /// Color stuff
    /// </summary>
    [SerializeField]
    private UISprite spriteBackground;

    /// <summary>
    /// Contest icon
    /// </summary>
    [SerializeField]
    private UISprite spriteItem;

    public GuildManager.Contest CurrentContest {
        get {
            return currentContent;
        }
    }

    public void Initialize(GuildManager.Contest contest) {

        currentContent = contest;

        labelContestName.text = contest.Name;
        labelContestMembers.text = TranslationManager.GetTranslation("guildContests_contestMembers").Replace("%%MEMBERCOUNT%%", contest.CurrentMemberCount.ToString());
        labelContestTier.text = TranslationManager.GetTranslation("guildContests_contestTier").Replace("%%TIER%%", contest.Tier.ToString());

        AtlasManager.SetIconAtlas("Icon_" + contest.ItemID, ref spriteItem);
        // A row that is initialized again loses any earlier selection highlight.
        MarkAsSelected(false);

    }

    public void MarkAsSelected(bool selected) {
        if (selected) {
            spriteBackground.color = ColorConverter.HexToColor("0x9EFE2A");
            // The button's default colour is matched to the background so the button's own tinting
            // shows the same green or yellow as the sprite.
            buttonMain.defaultColor = spriteBackground.color;
            buttonMain.enabled = false;
        } else {
            spriteBackground.color = ColorConverter.HexToColor("0xF3C965");
            buttonMain.defaultColor = spriteBackground.color;
            buttonMain.enabled = true;
        }
    }

    public void OnClickElement() {
        GUIGuildContests.SelectContest(currentContent);
    }

    private void FixedUpdate() {

        // The countdown runs only while time is left. For example, EndTimer 0.01 with
        // fixedDeltaTime 0.02 gives -0.01, which is clamped to 0 and sends one GetGuildContests
        // request. Later frames skip the block because 0 is not greater than 0.
        if (currentContent != null && currentContent.EndTimer > 0) {
            currentContent.EndTimer -= Time.fixedDeltaTime;

            if (currentContent.EndTimer < 0) {
                currentContent.EndTimer = 0;
                NetworkRequests.GetGuildContests();
            }
        }
    }
}
