/*
 * Shown when a pet quest ends, with the type-specific texts, the reward and the cost of keeping
 * the animal. The player can either pay to keep it and move on to naming it, or take the reward.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIWildlifeQuestPetFinish : GUIBase
{
	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelDesc;

	[SerializeField]
	private UILabel labelRewardAmount;

	[SerializeField]
	private UISprite spriteReward;

	[SerializeField]
	private UILabel labelKeepCost;

	public override void Open()
	{
		base.Open();

		WildlifeQuestManager.WildlifeQuest quest = WildlifeQuestManager.ActualWildlifeQuest;
		labelHead.text = TranslationManager.GetTranslation("wildlifeQuestPetFinish_head_" + quest.Type.ToString().ToLower());
		labelDesc.text = TranslationManager.GetTranslation("wildlifeQuestPetFinish_desc_" + quest.Type.ToString().ToLower());

		// A money reward is shown with the coin icon; otherwise the experience reward is shown
		// with the level icon.
		if (quest.RewardMoney > 0)
		{
			AtlasManager.SetIconAtlas("upcoin", ref spriteReward);
			labelRewardAmount.text = quest.RewardMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
		else
		{
			AtlasManager.SetIconAtlas("Level", ref spriteReward);
			labelRewardAmount.text = quest.RewardExp.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}

		labelKeepCost.text = quest.PetKeepCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
	}

	public void OnClickKeepAnimal()
	{
		// With too few coins, the not-enough-currency window opens and this one stays open.
		if (GameManager.Player.Coins < WildlifeQuestManager.ActualWildlifeQuest.PetKeepCost)
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
			return;
		}

		(GameManager.GetGUIElement(typeof(GUIWildlifeQuestPetName)) as GUIWildlifeQuestPetName).Initialize();
		Close();
	}

	public void OnClickReward()
	{
		// Taking the reward sends AbortQuestRequest before closing.
		WildlifeQuestManager.AbortQuestRequest();
		Close();
	}
}
