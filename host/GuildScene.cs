using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the prefabs of the guild windows hold beyond their fields: the nesting of their views and
	/// panels, the guild window's tab row, the storeroom's slot and the kudos reward's buttons.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The guild windows' nesting: each tab's view of the guild window sits in the container the
		/// tab shows, and the tab row holds a tab sprite and its icon for each view; the language
		/// list of founding and settings sits in its drop-down.
		/// </summary>
		private static void GuildWindow(Component window)
		{
			if (!(window is GUIGuild))
			{
				GuildNest(window, "spriteDropDownMenu", "scrollviewLanguages", "gridLanguages");
				return;
			}
			string[][] tabs =
			{
				new[] { "containerMain", "main", "TabMain" }, new[] { "containerContests", "contests", "TabContest" },
				new[] { "containerRanks", "ranks", "TabRanks" }, new[] { "containerMessages", "messages", "TabMessages" },
				new[] { "containerStoreRoom", "storageRoom", "TabStoreRoom" }, new[] { "containerRewards", "rewards", "TabRewards" },
				new[] { "containerCreateGuild", "createGuild", null },
			};
			foreach (string[] tab in tabs)
			{
				GuildNest(window, tab[0], tab[1]);
				if (tab[2] != null)
				{
					UISprite sprite = new GameObject(tab[2]).AddComponent<UISprite>();
					sprite.transform.SetParent(window.transform, false);
					Get<List<UISprite>>(window, "tabContainer").Add(sprite);
					UISprite icon = new GameObject(tab[2] + "Icon").AddComponent<UISprite>();
					icon.transform.SetParent(sprite.transform, false);
					Get<List<UISprite>>(window, "tabIcon").Add(icon);
				}
			}
			// The main view's panels: a member's info, the target choice, the running target, the running buff.
			Component main = Get<Component>(window, "main");
			GuildNest(main, "containerMemberInfo", "labelMemberName", "labelMemberLevel", "labelMemberKudos", "labelMemberRole",
				"labelActivity", "labelContestItemAmount", "spriteMemberPortrait", "spriteContestIcon", "spriteForbiddenIcon",
				"spriteMemberRank", "buttonChangeRank", "buttonVisit", "buttonWriteMessage");
			GuildNest(main, "containerDonationTargetsSetup", "scrollViewDonationTarget", "gridDonationTargets", "labelTimeBonusSelectedTarget",
				"labelTimeSelectedTargetTime", "labelDonationsSelectedTargetBonus", "spriteDonationBonus", "buttonStartDonationTarget",
				"donationTargetScrollViewCenterHelper");
			GuildNest(main, "containerDonationEvent", "labelCurrentDonationTarget", "labelTimeBonusProgressTarget", "labelTimeProgressTargetTimeA",
				"labelTimeProgressTargetTimeB", "labelCurrentDonationEventBonus", "spriteDonationProgressBonus", "spriteDonationTargetCurrency",
				"spriteDonationProgressbar", "labelDonationProgress", "labelTimerCurrentDonationEvent", "buttonAbortDonationTarget", "buttonStartBuff");
			GuildNest(main, "containerDonationCurrentBonus", "labelCurrentBuff", "spriteCurrentDonationBonus", "labelTimerCurrentGuildBuff");
			// The contests view: the season's contests to choose from, the chosen one, and the running contest with its ranking.
			Component contests = Get<Component>(window, "contests");
			GuildNest(contests, "containerAllContests", "scrollViewAllContest", "gridAllContests", "labelAllContestsLoading", "labelAllContestDesc",
				"spriteAllContestDescBG", "buttonParticipate");
			GuildNest(contests, "containerAllContestsInfo", "labelAllContestsHeader", "spriteAllContestsItem", "labelAllContestsTimer");
			GuildNest(contests, "containerCurrentContest", "scrollViewGuildRanking", "gridGuildRanking", "labelContestRanksLoading", "labelContestSelection",
				"labelCurrentContestItemsDonated", "labelCurrentContestItemsInStock", "labelCurrentContestRanksPage", "labelCurrentContestTimer",
				"labelcurrentContestDesc", "spriteCurrentContestDescBG", "buttonDonateToContest", "buttonDonateToGuild", "buttonLastContest",
				"inputCurrentContestSearch", "dropDownContestSelection");
			// A kudos reward: its locked button and its pick-up button both call OnClickPickUp.
			GameObject rewardPrefab = Get<GameObject>(Get<Component>(window, "rewards"), "prefabRewardElement");
			MonoBehaviour reward = rewardPrefab.AddComponent<GUIGuildKudosRewardsElement>();
			foreach (string button in new[] { "buttonLocked", "buttonPickup" })
			{
				Get<UIButton>(reward, button).onClick.Add(new EventDelegate(reward, "OnClickPickUp"));
			}
			// A storeroom slot: what an open one shows, what a locked one shows, and the price of one to buy.
			GameObject slotPrefab = Get<GameObject>(Get<Component>(window, "storageRoom"), "prefabStorageSlot");
			Component slot = slotPrefab.AddComponent<GUIGuildStorageRoomElement>();
			GuildNest(slot, "containerUnlocked", "buttonDestroyItems", "buttonUpgrade", "labelItemCount", "spriteAddItems", "spriteEmpty",
				"spriteFilled", "spriteItem");
			GuildNest(slot, "containerLocked", "labelLocked", "spriteLocked");
			UILabel cost = new GameObject("labelSlotCost").AddComponent<UILabel>();
			cost.transform.SetParent(GuildPart(slot, "containerReadyToPurchase"), false);
			Get<List<UILabel>>(slot, "labelSlotCost").Add(cost);
			UISprite currency = new GameObject("spriteSlotCostCurrency").AddComponent<UISprite>();
			currency.transform.SetParent(GuildPart(slot, "containerReadyToPurchase"), false);
			Get<List<UISprite>>(slot, "spriteSlotCostCurrency").Add(currency);
		}

		/// <summary>Puts the parts held in some fields of the window into the part held in another.</summary>
		private static void GuildNest(Component window, string parentField, params string[] childFields)
		{
			foreach (string childField in childFields)
			{
				GuildPart(window, childField).SetParent(GuildPart(window, parentField), false);
			}
		}

		private static Transform GuildPart(Component window, string field)
		{
			object part = Get<object>(window, field);
			return part is GameObject gameObject ? gameObject.transform : ((Component)part).transform;
		}
	}
}
