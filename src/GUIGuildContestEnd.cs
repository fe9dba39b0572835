using System;
using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine;

/// <summary>
/// The window that opens at the end of a contest
/// </summary>
public class GUIGuildContestEnd : GUIBase {

    /// <summary>
    /// Static, so it outlives this window. A contest end already shown is skipped when Initialize
    /// is called again with the same ID.
    /// </summary>
    private static int lastContestShownID;

    /// <summary>
    /// Displays the bonus alon with how much kudos it was worth
    /// </summary>
    [SerializeField]
    private UILabel labelBonus;

    /// <summary>
    /// Has the name
    /// </summary>
    [SerializeField]
    private UILabel labelContestName;

    /// <summary>
    /// The items donated in this contest
    /// </summary>
    [SerializeField]
    private UILabel labelItemsDonated;

    /// <summary>
    /// The final rank in this contest
    /// </summary>
    [SerializeField]
    private UILabel labelRank;

    /// <summary>
    /// The XP gained in this contest, hardly ever as much as someone would hope for when they donate that many items
    /// </summary>
    [SerializeField]
    private UILabel labelXP;

    [SerializeField]
    private List<UISprite> spriteItem;

    public void Initialize(GuildManager.Contest contestData, int itemsDonated, int rankAchieved, int pointsGained, int kudosGained, float bonus) {

        if (lastContestShownID == contestData.ID) {
            return;
        }

        lastContestShownID = contestData.ID;

        Open();

        // A ref argument can't be the foreach variable, so each sprite is copied into a local
        // first.
        foreach (var item in spriteItem) {
            var sprite = item;
            AtlasManager.SetIconAtlas("Icon_" + contestData.ItemID, ref sprite);
        }

        // bonus is a multiplier shown as a percentage: 1.25 shows 25, and 1 or less shows 0.
        labelBonus.text = TranslationManager.GetTranslation("guildContest_contestEndBonus").Replace("%%KUDOS%%", kudosGained.ToString()).Replace("%%BONUS%%", ((bonus > 1 ? bonus - 1 : 0) * 100 ).ToString());
        labelItemsDonated.text = TranslationManager.GetTranslation("guildContest_contestEndItemsDonated").Replace("%%COUNT%%", itemsDonated.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
        labelRank.text = TranslationManager.GetTranslation("guildContest_contestEndRank").Replace("%%RANK%%", rankAchieved.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
        labelXP.text = TranslationManager.GetTranslation("guildContest_contestEndXP").Replace("%%XP%%", pointsGained.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
        labelContestName.text = contestData.Name;

    }
}
