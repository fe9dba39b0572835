/*
 * Caches the story quests fetched from the server and drives the story quest menu and its button.
 * Initialize and NewStoryQuest both fetch the overview. The openWindow flag tells
 * InitializeCallback whether the fetch was for opening the menu, and only in that case is the menu
 * opened, NewStoryQuestID cleared and the button set to its open state. NewStoryQuest clears the
 * flag, so a pending open from Initialize is dropped if a new quest arrives before the answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryQuestManager : MonoBehaviour
{
	[SerializeField] private GUIStoryQuestButton storyQuestButton;

	public static List<StoryQuest> ActualStoryQuests { get; private set; }

	public static int? NewStoryQuestID { get; private set; }

	private static StoryQuestManager instance;

	bool openWindow;

	void Awake(){
		instance = this;
		openWindow = false;
	}

	public static void Initialize(){
		instance.openWindow = true;
		NetworkRequests.GetStoryQuestOverview ();

	}

	public static void InitializeCallback(List<StoryQuest> storyQuests){
		ActualStoryQuests = storyQuests;

		if (instance.openWindow) {
            GameManager.OpenStoryQuestMenu();
            instance.openWindow = false;
			NewStoryQuestID = null;
			instance.storyQuestButton.UpdateState (true);
		}

		// Runs on every overview answer, so the button also updates after the silent refresh from
		// NewStoryQuest.
		instance.storyQuestButton.UpdateButton ();
	}

	public static void GetReward(int storyQuestID){
		NetworkRequests.GetStoryQuestReward (storyQuestID);
	}

	/// <summary>
	/// Matches on QuestID, not ID. Unknown quests are ignored.
	/// </summary>
	public static void GetRewardCallback(int storyQuestID){
		StoryQuest element = ActualStoryQuests.Find (obj => obj.QuestID == storyQuestID);
		if (element != null) {
			element.Rewarded = true;
			GameManager.GetGUIElement<GUIStoryQuest> ().UpdateElements ();
		}
	}

	public static void NewStoryQuest(int storyQuestID){
		NewStoryQuestID = storyQuestID;
		instance.openWindow = false;
		NetworkRequests.GetStoryQuestOverview ();
	}

	public static void CloseWindow(){
		instance.storyQuestButton.UpdateState (false);
	}

	#region StoryQuest

	public class StoryQuest
	{
		public int ID;
		public int QuestID;
		public bool Rewarded;
		public bool Finished;
		public List<StoryQuestElement> Elements;
		public List<ProductionManager.Item> RewardItems;
		public int RewardMoney;
		public int RewardDiamonds;
		public int RewardExp;
	}

	public class StoryQuestElement
	{
		public int ID;
		public StoryQuestElementType Type;
		public int AmountNeeded;
		public int AmountHave;
	}

	public enum StoryQuestElementType
	{
		Structure,
		Animal,
		Item
	}
	#endregion
}
