/*
 * Deer feeding window. Open lists the quest's item costs against the player's stock, loads the
 * deer model and fills the texts. Update refreshes the texts once a second and closes the window
 * when TimeFeedingEnd drops to one second or less. Feeding closes the window before sending the
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

public class GUIWildlifeQuestFeed : GUIBase
{
	[SerializeField]
	private List<GUIItemCost> itemCostElements;

	[SerializeField]
	private UILabel labelDesc;

	[SerializeField]
	private UILabel labelReward;

	[SerializeField]
	private UILabel labelTimeRemaining;

	private float timer;

	public override void Open()
	{
		base.Open();

		for (int i = 0; i < itemCostElements.Count; i++)
		{
			GUIItemCost item = itemCostElements[i];

			// Slots beyond the number of item costs are hidden.
			if (i < WildlifeQuestManager.ActualWildlifeQuest.ItemCosts.Count)
			{
				item.gameObject.SetActive(true);
				ProductionManager.Item itemCost = WildlifeQuestManager.ActualWildlifeQuest.ItemCosts[i];
				ProductionManager.Item playerItem = ProductionManager.Items.Find(obj => obj.ItemID == itemCost.ItemID);
				item.Initialize("Icon_" + itemCost.ItemID, playerItem.Amount, itemCost.Amount);

				GUIJumpToBuilding tmp = item.GetComponent<GUIJumpToBuilding>();
				if (tmp != null)
				{
					// Lets the jump-to-building link close this popup; slots without that
					// component skip this step.
					tmp.PopupToClose = this;
					tmp.Initialize(itemCost);
				}
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}

		ThreeDimensionalWindowManager.Initialize("InterfaceDeer");

		SetText();
		timer = 0f;
	}

	public void OnClickFeed()
	{
		Close();
		WildlifeQuestManager.FeedAnimalRequest(false);
	}

	private void SetText()
	{
		// Negative end times are shown as zero.
		int time = WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd > 0 ? (int)WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd : 0;
		labelDesc.text = TranslationManager.GetTranslation("wildlifeQuestFeed_desc").Replace("%%VARIABLE%%", WildlifeQuestManager.ActualWildlifeQuest.FeedingCount.ToString());
		labelReward.text = WildlifeQuestManager.ActualWildlifeQuest.RewardExp.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		labelTimeRemaining.text = TranslationManager.GetTranslation("wildlifeQuestFeed_time").Replace("%%VARIABLE%%", TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, true));
	}

	private void Update()
	{
		// Adds up frame time so the texts are rebuilt at most once per second.
		timer += Time.deltaTime;
		if (timer >= 1.0f)
		{
			SetText();
			timer = 0f;
		}

		if (WildlifeQuestManager.ActualWildlifeQuest != null && WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd <= 1.0f)
		{
			Close();
		}
	}
}
