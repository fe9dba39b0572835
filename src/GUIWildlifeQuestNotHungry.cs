/*
 * Tells the player the deer is not hungry yet, with the time until feeding and the feeding count,
 * refreshed once a second by Update.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIWildlifeQuestNotHungry : GUIBase
{
	[SerializeField]
	private UILabel labelDescription;

	private float timer;

	public override void Open()
	{
		base.Open();

		ThreeDimensionalWindowManager.Initialize("InterfaceDeer");

		SetText();
		timer = 0f;
	}

	private void SetText()
	{
		// Negative start times show as zero. The text has two placeholders: the time and the
		// feeding count.
		int time = WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart > 0 ? (int)WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart : 0;
		string sample = TranslationManager.GetTranslation("wildlifeQuestNotHungry_desc").Replace("%%VARIABLE%%", TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false));
		labelDescription.text = sample.Replace("%%VARIABLE2%%", WildlifeQuestManager.ActualWildlifeQuest.FeedingCount.ToString());
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (timer >= 1.0f)
		{
			SetText();
			timer = 0f;
		}
	}
}
