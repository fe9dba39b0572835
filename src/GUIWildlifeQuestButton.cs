/*
 * Button for the current wildlife quest, hidden until UpdateButton finds a quest whose StartTime
 * has run out. For a started deer quest it also shows a feeding countdown and enables Update to
 * keep that countdown current. Clicking opens the feed, not hungry or info window, depending on
 * the quest state.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIWildlifeQuestButton : MonoBehaviour
{
	[SerializeField]
	private UILabel labelTime;

	private float timer;

	#region Properties
	/// <summary>
	/// A deer quest counts as started while either feeding timer is above zero.
	/// </summary>
	private bool DeerQuestStarted
	{
		get
		{
			return (WildlifeQuestManager.ActualWildlifeQuest != null && WildlifeQuestManager.ActualWildlifeQuest.Type == WildlifeQuestManager.WildlifeQuestType.Deer
				&& (WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart > 0.0f || WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd > 0.0f));
		}
	}
	#endregion

	#region public Methods
	public void UpdateButton()
	{
		if (WildlifeQuestManager.ActualWildlifeQuest != null)
		{
			if (WildlifeQuestManager.ActualWildlifeQuest.StartTime <= 0)
			{
				gameObject.SetActive(true);
				CheckTimeBar();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void OnClickOpenQuest()
	{
		if (DeerQuestStarted)
		{
			// With no feeding start time left the deer can be fed now; otherwise it is not hungry
			// yet.
			if (WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart <= 0.0f)
			{
				GameManager.GetGUIElement(typeof(GUIWildlifeQuestFeed)).Open();
			}
			else
			{
				GameManager.GetGUIElement(typeof(GUIWildlifeQuestNotHungry)).Open();
			}
		}
		else
		{
			GameManager.GetGUIElement(typeof(GUIWildlifeQuestInfo)).Open();
		}
	}
	#endregion

	#region private Methods
	private void Awake()
	{
		// Update stays off and the button stays hidden until UpdateButton decides otherwise.
		enabled = false;
		gameObject.SetActive(false);
	}

	private void CheckTimeBar()
	{
		labelTime.gameObject.SetActive(DeerQuestStarted);

		// Update runs only while the countdown is shown, so it switches itself off through here
		// once the quest ends or both timers reach zero.
		enabled = DeerQuestStarted;
	}

	private void Update()
	{
		if (timer > 0)
		{
			timer -= Time.deltaTime;
			return;
		}

		if (WildlifeQuestManager.ActualWildlifeQuest == null)
		{
			CheckTimeBar();
			return;
		}

		// TimeFeedingStart is shown while it is positive, otherwise TimeFeedingEnd.
		if (WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart > 0)
		{
			labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart,
				TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
		}
		else if (WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd > 0)
		{
			labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd,
				TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
		}
		else
		{
			CheckTimeBar();
		}
	}
	#endregion
}
