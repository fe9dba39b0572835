using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the prefabs of the friends', visits', mail and marketplace windows hold: their rows,
	/// the message list's row prefab, the marketplace's tabs with their labels, its sale and wish
	/// slots in the container of their tab, and the price step that starts chosen.
	/// </summary>
	public static partial class Scenes
	{
		private static Dictionary<string, int> SocialRows(Type window)
		{
			Dictionary<Type, Dictionary<string, int>> rows = new Dictionary<Type, Dictionary<string, int>>
			{
				// The tabs' highlights: friends, ignored players, requests received and sent.
				{ typeof(GUIRelations), new Dictionary<string, int> { { "TabActiveOverlays", 4 } } },
				// A week of visits, today first.
				{ typeof(GUIFriendInfo), new Dictionary<string, int> { { "dateInfos", 7 } } },
				// The rewards to win, their cards and a heart for each up to the last reward level.
				{ typeof(GUIFriendRewards), new Dictionary<string, int> { { "rewardPossibilities", 6 }, { "cardElements", 6 }, { "spriteHearts", 32 } } },
				// The presents on offer, and the discount shown beside them.
				{ typeof(GUIEventGiftOverview), new Dictionary<string, int> { { "eventGiftOverviewElements", 4 }, { "labelsDiscount", 1 } } },
				// Two tabs (market, wishes) with a container each, and six slots of each kind.
				{ typeof(GUIMarketplaceOverview), new Dictionary<string, int> { { "marketTabs", 2 }, { "container", 2 }, { "marketplaceSlotElements", 6 }, { "friendWishSlotElements", 6 } } },
				{ typeof(GUIMarketplaceFriendFarmOverview), new Dictionary<string, int> { { "slotElements", 6 } } },
				{ typeof(GUIMarketplaceFriendWishes), new Dictionary<string, int> { { "wishSlots", 6 } } },
				// Five price steps, from 10 % below the items' worth to 10 % above.
				{ typeof(GUIMarketplaceProductInsert), new Dictionary<string, int> { { "togglePrices", 5 } } },
				{ typeof(GUIMarketplaceUpgradeSlot), new Dictionary<string, int> { { "itemCostElements", 4 } } },
			};
			return rows.TryGetValue(window, out Dictionary<string, int> windowRows) ? windowRows : new Dictionary<string, int>();
		}

		private static void SocialWindows(GameObject uiRoot)
		{
			// The message rows are copies of a row prefab, not a row of the window.
			GUIMessageMenu messageMenu = uiRoot.GetComponentInChildren<GUIMessageMenu>(true);
			UnityEngine.Object.DestroyImmediate(messageMenu.MessageMenuElement.gameObject);
			messageMenu.MessageMenuElement = ((GameObject)Resources.Load("Rows/GUIMessageMenuElement")).GetComponent<GUIMessageMenuElement>();
			messageMenu.MessageMenuElement.ToggleSelect.onChange.Add(new EventDelegate(messageMenu.MessageMenuElement, "OnClickSelect"));

			GUIMarketplaceOverview marketplace = uiRoot.GetComponentInChildren<GUIMarketplaceOverview>(true);
			foreach (UISprite tab in Get<List<UISprite>>(marketplace, "marketTabs"))
			{
				new GameObject("label").AddComponent<UILabel>().transform.parent = tab.transform;
			}
			List<GameObject> containers = Get<List<GameObject>>(marketplace, "container");
			foreach (GUIMarketplaceSlotElement slot in Get<List<GUIMarketplaceSlotElement>>(marketplace, "marketplaceSlotElements"))
			{
				slot.transform.parent = containers[0].transform;
			}
			foreach (GUIMarketplaceSlotElement slot in Get<List<GUIMarketplaceSlotElement>>(marketplace, "friendWishSlotElements"))
			{
				Set(slot, "isWishSlot", true);
				slot.transform.parent = containers[1].transform;
			}
			foreach (string part in new[] { "labelNoFriends", "scrollviewFriends", "tableFriends" })
			{
				Get<Component>(marketplace, part).transform.parent = containers[1].transform;
			}
			Get<GameObject>(marketplace, "spriteWishMarketFulfilled").transform.parent = containers[1].transform;

			GUIMarketplaceProductInsert insert = uiRoot.GetComponentInChildren<GUIMarketplaceProductInsert>(true);
			Get<List<UIToggle>>(insert, "togglePrices")[2].startsActive = true;
		}
	}
}
