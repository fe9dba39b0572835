/*
 * Fills one kudos reward entry: kudos cost, amount, icon, name and one of three states (locked,
 * ready to pick up, already picked up), all based on the reward and GuildManager.Me.KudosSpent.
 * The reward type selects how the icon and name are looked up, whether from currency icons, shop
 * entries, production items or NPC sprites. OnClickPickUp checks the kudos again and then sends
 * the pickup request for the stored reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIGuildKudosRewardsElement : MonoBehaviour
{
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private UIButton buttonLocked;
	[SerializeField]
	private UIButton buttonPickup;
	[SerializeField]
	private GameObject containerAmount;
	[SerializeField]
	private GameObject containerPickedUp;
	[SerializeField]
	private UILabel labelAmount;
	[SerializeField]
	private UILabel labelKudos;
	[SerializeField]
	private UILabel labelName;
	[SerializeField]
	private UISprite spriteItem;
	/// <summary>
	/// Indexed 0 to 4 by the npc case, so at least five entries are needed.
	/// </summary>
	[SerializeField]
	private List<GameObject> spriteNPC;

	private GuildManager.KudosReward currentReward;

	public void Initialize(GuildManager.KudosReward reward, bool isLastElement)
	{
		currentReward = reward;

		arrow.SetActive(!isLastElement);
		// Locked and pickup are mutually exclusive and depend on whether spent kudos reach
		// KudosNeeded; a taken reward hides both and shows the picked-up marker.
		buttonLocked.gameObject.SetActive(reward.IsTaken == false && GuildManager.Me.KudosSpent < reward.KudosNeeded);
		buttonPickup.gameObject.SetActive(reward.IsTaken == false && !(GuildManager.Me.KudosSpent < reward.KudosNeeded));
		containerPickedUp.SetActive(reward.IsTaken);
		// By default the amount badge shows only for amounts above 1; the money and coins cases
		// show it always.
		containerAmount.SetActive(reward.RewardAmount > 1);
		labelAmount.text = reward.RewardAmount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		labelKudos.text = reward.KudosNeeded.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));	
	
		switch (reward.RewardType)
		{
			case "money":
				spriteItem.gameObject.SetActive(true);
				AtlasManager.SetIconAtlas("upcoin", ref spriteItem);
				labelName.text = TranslationManager.GetTranslation("money");
				containerAmount.SetActive(true);
				break;
			case "coins":
				spriteItem.gameObject.SetActive(true);
				AtlasManager.SetIconAtlas("Diamant", ref spriteItem);
				labelName.text = TranslationManager.GetTranslation("diamonds");
				containerAmount.SetActive(true);
				break;
			case "structure":
				// Structures match a shop entry by BuildingID in the Buildings, Decoration or
				// Fields tabs only; if nothing matches, the name falls back to a message holding
				// reward.ID and the icon stays hidden.
				ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == reward.RewardConfigID && (obj.Category == ShopManager.ShopTab.Buildings || obj.Category == ShopManager.ShopTab.Decoration || obj.Category == ShopManager.ShopTab.Fields));	
				if (shopEntry != null) {
					spriteItem.gameObject.SetActive(true);
					labelName.text = TranslationManager.GetTranslation(shopEntry.Name);
					AtlasManager.SetIconAtlas("Icon_b_" + shopEntry.BuildingID, ref spriteItem);
				} else {
					labelName.text = TranslationManager.GetTranslation("guildRewards_unknownReward").Replace("%%ID%%", reward.ID.ToString());
				}

				break;
			case "tools":
				// Tools match by BuildingID only within the Tools tab.
				shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == reward.RewardConfigID && obj.Category == ShopManager.ShopTab.Tools);	
				if (shopEntry != null) {
					spriteItem.gameObject.SetActive(true);
					labelName.text = TranslationManager.GetTranslation(shopEntry.Name);
					AtlasManager.SetIconAtlas("Icon_t_" + shopEntry.BuildingID, ref spriteItem);
				} else {
					labelName.text = TranslationManager.GetTranslation("guildRewards_unknownReward").Replace("%%ID%%", reward.ID.ToString());
				}

				break;
			case "item":
				ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == reward.RewardConfigID);	
				if (item != null) {
					spriteItem.gameObject.SetActive(true);
					labelName.text = TranslationManager.GetTranslation(item.Name);
					AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref spriteItem);
				} else {
					labelName.text = TranslationManager.GetTranslation("guildRewards_unknownReward").Replace("%%ID%%", reward.ID.ToString());
				}

				break;
			case "npc":
				// Shifts the config ID down by one, so 1 shows the pig at index 0 and 2 to 5 show
				// Servant1 to Servant4 at indices 1 to 4.
				reward.RewardConfigID -= 1;
				if (reward.RewardConfigID == 0) {
					spriteNPC[0].gameObject.SetActive(true);
					labelName.text = TranslationManager.GetTranslation("pig");
				} else if (reward.RewardConfigID > 0 && reward.RewardConfigID <= 4) {
					spriteNPC[reward.RewardConfigID].gameObject.SetActive(true);
					labelName.text = TranslationManager.GetTranslation("Servant" + reward.RewardConfigID);
				} else {
					labelName.text = TranslationManager.GetTranslation("guildRewards_unknownReward").Replace("%%ID%%", reward.ID.ToString());
				}
				break;
		}
	}
	public void OnClickPickUp()
	{
		// Repeats the kudos check from Initialize; for example, 500 needed with 320 spent shows
		// 180 missing and sends nothing.
		if (GuildManager.Me.KudosSpent < currentReward.KudosNeeded) {
			PopupManager.NewPopup(TranslationManager.GetTranslation("guildRewards_insufficientKudos").Replace("%%KUDOS%%", (currentReward.KudosNeeded - GuildManager.Me.KudosSpent).ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))), TranslationManager.GetTranslation("Okay"));
			return;
		}

		NetworkRequests.PickGuildKudosReward(currentReward.ID);
	}
}
