using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Shows an achievement the server has just delivered, with its experience, money and diamond
/// rewards.
/// </summary>
public class GUIAchievementPopup : GUIBase
{
    [SerializeField]
    private UISprite spriteIcon;
    [SerializeField]
    private UISprite spriteBackgroundIcon;
    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private GUIItemCount displayRewardExperience;
    [SerializeField]
    private GUIItemCount displayRewardMoney;
    [SerializeField]
    private GUIItemCount displayRewardDiamonds;

    public void Initialize(AchievementManager.Achievement achievement)
    {
        Open();

        spriteIcon.spriteName = "Achievement_" + achievement.Name;
        spriteBackgroundIcon.spriteName = "Achievement_Background" + achievement.Level;
        labelHeader.text = TranslationManager.GetTranslation("Achievement_head_" + achievement.Name) + " " + TranslationManager.GetTranslation("Achievement_suffix_" + achievement.Level);

        // Rewards of zero are hidden.
        displayRewardExperience.gameObject.SetActive(achievement.EXPReward > 0);
        displayRewardExperience.Initialize("Level", achievement.EXPReward);
        displayRewardMoney.gameObject.SetActive(achievement.MoneyReward > 0);
        displayRewardMoney.Initialize("upcoin", achievement.MoneyReward);
        displayRewardDiamonds.gameObject.SetActive(achievement.DiamondReward > 0);
        displayRewardDiamonds.Initialize("Diamant", achievement.DiamondReward);
    }

    /// <summary>
    /// The badge on the main building stays while achievements are still queued; each tap on it
    /// delivers the next one. Closing the open popup after the last one removes the badge.
    /// </summary>
    public override void Close()
    {
        if (this.gameObject.activeSelf && AchievementManager.EarnedAchievements.Count == 0)
        {
            BuildingMain.Instance.SetFinishedDisplay(false);
        }

        base.Close();
    }
}
