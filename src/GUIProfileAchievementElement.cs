/*
 * Fills one achievement row, from either a guild achievement or a player achievement, with icon, a
 * background by level, header, progress text and bar, one reward display and a completed mark.
 * Clicking any row opens the Google Play Games achievements screen, or starts sign-in when the
 * player is not signed in.
 */
using GooglePlayGames;

using System;
using UnityEngine;

using Alvario.Languages;

public class GUIProfileAchievementElement : MonoBehaviour
{
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UISprite spriteBackgroundIcon;
    [SerializeField] private UISprite spriteCompleted;
    [SerializeField] private UILabel labelHeader;
    [SerializeField] private UILabel labelDescription;
    [SerializeField] private UISimpleBar progressBar;
    [SerializeField] private GUIItemCount displayReward;

    public void InitializeGuildAchievement(GuildManager.Achievement achievement)
    {
        spriteIcon.spriteName = "Achievement_Guild_" + achievement.Type;
        // Levels above 6 reuse the level 6 background; for example, level 9 gives
        // "Achievement_Background6".
        spriteBackgroundIcon.spriteName = "Achievement_Background" + (achievement.Level <= 6 ? achievement.Level : 6);

        labelHeader.text = TranslationManager.GetTranslation("Achievement_head_" + achievement.Type);
        // Progress is capped at the target in the text, so 150 of 100 reads 100/100, while the bar
        // gets the raw current amount.
        labelDescription.text = (achievement.CurrentAmount > achievement.TargetAmount ? achievement.TargetAmount : achievement.CurrentAmount).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + achievement.TargetAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " " + TranslationManager.GetTranslation("Achievement_desc_" + achievement.Type);

        progressBar.MaxValue = achievement.TargetAmount;
        progressBar.CurrentValue = achievement.CurrentAmount;

        // Only the first positive reward in this order is shown: money, diamonds, member points,
        // guild points, contest buff. If none is positive, displayReward keeps whatever it showed
        // before.
        if (achievement.RewardMoney > 0)
        {
            displayReward.Initialize("upcoin", achievement.RewardMoney);
        }
        else if (achievement.RewardPremium > 0)
        {
            displayReward.Initialize("Diamant", achievement.RewardPremium);
        }
        else if(achievement.RewardMemberPoints > 0)
		{
            // Member points, guild points and buff are shown as translated text, with the amount
            // in place of %%VARIABLE%%.
            displayReward.Initialize("Level", TranslationManager.GetTranslation("guildAchievements_perMember").Replace("%%VARIABLE%%", achievement.RewardMemberPoints.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))));
        }
        else if (achievement.RewardPoints > 0)
        {
            displayReward.Initialize("GuildXP_Icon", TranslationManager.GetTranslation("guildAchievements_forGuild").Replace("%%VARIABLE%%", achievement.RewardPoints.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))));
        }
        else if (achievement.RewardContestBuff > 0)
        {
            displayReward.Initialize("none", TranslationManager.GetTranslation("guildAchievements_guildBuff").Replace("%%VARIABLE%%", achievement.RewardContestBuff.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))));
        }

        // Counts as completed once the current amount reaches or exceeds the target.
        spriteCompleted.gameObject.SetActive(achievement.CurrentAmount >= achievement.TargetAmount);
    }

    public void Initialize(AchievementManager.Achievement achievement)
    {
        spriteIcon.spriteName = "Achievement_" + achievement.Name;
        // No cap here, so every player achievement level needs its own background sprite.
        spriteBackgroundIcon.spriteName = "Achievement_Background" + achievement.Level;

        // Header is the translated name followed by a translated suffix for the level.
        labelHeader.text = TranslationManager.GetTranslation("Achievement_head_" + achievement.Name) + " " + TranslationManager.GetTranslation("Achievement_suffix_" + achievement.Level);
        labelDescription.text = (achievement.CurrentAmount > achievement.GoalAmount ? achievement.GoalAmount : achievement.CurrentAmount).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + achievement.GoalAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " " + TranslationManager.GetTranslation("Achievement_desc_" + achievement.Name);

        progressBar.MaxValue = achievement.GoalAmount;
        progressBar.CurrentValue = achievement.CurrentAmount;

        // Money comes first, then diamonds; otherwise experience is shown, even when it is zero.
        if (achievement.MoneyReward > 0)
        {
            displayReward.Initialize("upcoin", achievement.MoneyReward);
        }
        else if (achievement.DiamondReward > 0)
        {
            displayReward.Initialize("Diamant", achievement.DiamondReward);
        }
        else
        {
            displayReward.Initialize("Level", achievement.EXPReward);
        }

        spriteCompleted.gameObject.SetActive(achievement.CurrentAmount >= achievement.GoalAmount);
    }

    public void OnClickElement()
    {
        // If already signed in, the achievements screen opens; otherwise this click only starts
        // sign-in with GameManager's callback and does not show the screen.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            PlayGamesPlatform.Instance.Authenticate(GameManager.instance.GooglePlayGamesSignInCallback, false);
        }
    }
}
