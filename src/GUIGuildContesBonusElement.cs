using System;
using Alvario.Languages;
using UnityEngine;

/// <summary>
/// A distinct guild contest bonus option
/// </summary>
public class GUIGuildContesBonusElement : MonoBehaviour {

    /// <summary>
    /// The current bonus displayed on this element
    /// </summary>
    private GuildManager.ContestBuff currentBonus;

    /// <summary>
    /// The current contest this bonus belogns to
    /// </summary>
    private GuildManager.Contest currentContest;

    /// <summary>
    /// Displays the bonus value
    /// </summary>
    [SerializeField]
    private UILabel labelBonus;

    /// <summary>
    /// The description of the bonus
    /// </summary>
    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// This is displayed when you don't selected a bonus
    /// </summary>
    [SerializeField]
    private UILabel labelNoBonus;

    /// <summary>
    /// Diisplays the bonus price
    /// </summary>
    [SerializeField]
    private UILabel labelPrice;

    /// <summary>
    /// Shows the correct currency sprite
    /// </summary>
    [SerializeField]
    private UISprite spriteCurrency;

    /// <summary>
    /// Is shown when a buff has 2 stars
    /// </summary>
    [SerializeField]
    private GameObject spriteHighBonus;

    /// <summary>
    /// Is shown when a bonus has 1 star
    /// </summary>
    [SerializeField]
    private GameObject spriteLowBonus;

    /// <summary>
    /// Marks the number of stars
    /// </summary>
    [SerializeField]
    private GameObject spriteStarsBackground;

    /// <summary>
    /// Contest participation confirmed closes the participation windows
    /// </summary>
    public void ConfirmContestParticipation() {

        // Joining is requested first. The buff purchase follows only when a paid option was
        // picked.
        NetworkRequests.StartGuildContest(currentContest.ID);

        if (currentBonus != null) {
            NetworkRequests.PurchaseGuildContestBuff(currentBonus.ID);
        }

        // Closes the participation window and reopens the guild window on its contests tab.
        GameManager.GetGUIElement<GUIGuildContestParticipation>().Close();
        GameManager.GetGUIElement<GUIGuild>().Initialize(GUIGuild.GuildState.Contests);
    }

    /// <summary>
    /// Initialize a bonus
    /// </summary>
    /// <param name="bonus">If set to <c>null</c> it will show up as no buff option</param>
    public void Initialize(GuildManager.ContestBuff bonus, GuildManager.Contest contest) {

        currentBonus = bonus;
        currentContest = contest;

        // A null bonus is the free slot for participating without a buff.
        if (bonus != null) {
            labelPrice.gameObject.SetActive(true);
            spriteCurrency.gameObject.SetActive(true);
            labelNoBonus.gameObject.SetActive(false);

            // Exactly one star sprite is shown: one star below a 1.5 multiplier, two stars from
            // 1.5 upward.
            spriteLowBonus.SetActive(bonus.GuildXPBonus < 1.5f);
            spriteHighBonus.SetActive(bonus.GuildXPBonus >= 1.5f);

            // Only the currency "money" gets the upcoin icon; every other value gets the Diamant
            // icon.
            AtlasManager.SetIconAtlas(bonus.Currency == "money" ? "upcoin" : "Diamant", ref spriteCurrency);

            // GuildXPBonus is a multiplier, rounded to the nearest percent. For example, 1.25 gives 25 and
            // 1.5 gives 50.
            var bonusInPercentage = Mathf.RoundToInt((bonus.GuildXPBonus - 1.0f) * 100f);

            labelBonus.text = bonusInPercentage + "%";
            labelDescription.text = TranslationManager.GetTranslation("guildContestBuff_info").Replace("%%BONUS%%", bonusInPercentage.ToString());
            // Grouped in the system language's culture, so 12500 shows as 12,500 or 12.500.
            labelPrice.text = bonus.Price.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        } else {
            labelPrice.gameObject.SetActive(false);
            spriteCurrency.gameObject.SetActive(false);
            labelNoBonus.gameObject.SetActive(true);

            spriteHighBonus.SetActive(false);
            spriteLowBonus.SetActive(false);
            labelBonus.gameObject.SetActive(false);
            spriteStarsBackground.SetActive(false);

            labelDescription.text = TranslationManager.GetTranslation("guildContestBuff_participateWithoutBuff");
        }
    }

    /// <summary>
    /// Asks for confirmation before participating with this bonus
    /// </summary>
    public void OnClickSelect() {

        // Balances are checked against the guild's cash: "money" against GuildCashMoney and
        // "coins" against GuildCashPremium. The free slot skips both checks.
        if (currentBonus != null) {
            if (currentBonus.Currency.Equals("money") && GuildManager.MyGuild.GuildCashMoney < currentBonus.Price) {
                PopupManager.NewPopup(TranslationManager.GetTranslation("guild_outOfMoney"), TranslationManager.GetTranslation("Okay"));
                return;
            }

            if (currentBonus.Currency.Equals("coins") && GuildManager.MyGuild.GuildCashPremium < currentBonus.Price) {
                PopupManager.NewPopup(TranslationManager.GetTranslation("guild_outOfPremium"), TranslationManager.GetTranslation("Okay"));
                return;
            }
        }

        PopupManager.ChangePopupNumber(1);
        // ConfirmContestParticipation is called by name from the Yes button.
        PopupManager.NewPopup(currentBonus != null ? TranslationManager.GetTranslation("guildContestBuff_participateNow") : TranslationManager.GetTranslation("guildContestBuff_participateNowWithoutBonus"),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "ConfirmContestParticipation"),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty)
        );
        PopupManager.ChangePopupNumber(0);
    }
}
