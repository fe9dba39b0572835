/*
 * Story quest window with a paged list of quest buttons and a detail panel for one selected quest.
 * Open picks the quest to show: NewStoryQuestID first, then the first unfinished quest, then the
 * first quest; with no quests it shows a popup instead. UpdateElements rebuilds shownStoryQuests
 * from the ShowActiveQuests setting, resets to page 1, and refreshes both panels. ShowElements
 * fills the current page, and ShowInfo fills tasks and rewards and records shownStoryQuestID,
 * which the list buttons and the reward button depend on. The toggle changes the setting and sends
 * it with NetworkRequests.SetOptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIStoryQuest : GUIBase
{
    #region UI VARIABLES

    [SerializeField]
    private List<GUIStoryQuestElement> storyQuestElements;
    [SerializeField]
    private UILabel labelDisplayHead;
    [SerializeField]
    private UILabel labelDisplayDesc;
    [SerializeField]
    private UIToggle toggleActiveQuests;
    [SerializeField]
    private List<GUIItemCount> itemRewards;
    [SerializeField]
    private List<GUIStoryQuestTask> taskElements;
    [SerializeField]
    private Transform transformRewardDisplay;
    [SerializeField]
    private UIScrollView displayScrollView;
    [SerializeField]
    private UIImageButton buttonReward;
    [SerializeField]
    private UINumberInput inputPage;

    #endregion

    #region NON UI VARIABLES

    /// <summary>
    /// Current page, counted from 1.
    /// </summary>
    private int page;
    private int maxPage;
    /// <summary>
    /// Either a filtered copy holding unrewarded quests or the manager's own list.
    /// </summary>
    private List<StoryQuestManager.StoryQuest> shownStoryQuests;
    /// <summary>
    /// QuestID of the quest in the detail panel; its list button is disabled.
    /// </summary>
    private int shownStoryQuestID;

    #endregion

    #region METHODS

    public override void Open()
    {
        if (StoryQuestManager.ActualStoryQuests != null && StoryQuestManager.ActualStoryQuests.Count > 0)
        {
            // Determine story quest to show
            var storyQuest = StoryQuestManager.NewStoryQuestID.HasValue ? StoryQuestManager.ActualStoryQuests.Find(delegate(StoryQuestManager.StoryQuest obj) { return obj.QuestID == StoryQuestManager.NewStoryQuestID.Value; }) : null;
            if (storyQuest == null)
            {
                // Falls back to the first unfinished quest, or to the first quest when all are
                // finished.
                storyQuest = StoryQuestManager.ActualStoryQuests.Find(delegate(StoryQuestManager.StoryQuest obj) { return obj.Finished == false; }) ?? StoryQuestManager.ActualStoryQuests[0];
            }

            // Initialize
            base.Open();

            // UpdateElements shows the previously stored quest if it still exists; the ShowInfo
            // call after it replaces that with the quest chosen above.
            UpdateElements();
            ShowInfo(storyQuest);
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("storyQuest_noQuest"), TranslationManager.GetTranslation("Okay"));
        }
    }

    public void UpdateElements()
    {
        // With ShowActiveQuests on, only quests whose reward has not been claimed are listed.
        shownStoryQuests = GameManager.Settings.ShowActiveQuests ? StoryQuestManager.ActualStoryQuests.FindAll(delegate(StoryQuestManager.StoryQuest obj) { return obj.Rewarded == false; }) : StoryQuestManager.ActualStoryQuests;

        page = 1;
        // Rounds up, e.g. 13 quests on 6 buttons give 3 pages; an empty list gives 0.
        maxPage = Mathf.CeilToInt((float)shownStoryQuests.Count/storyQuestElements.Count);

        ShowInfo(shownStoryQuestID);
        ShowElements();
    }

    private void ShowElements()
    {
        // Passes the current page, the maximum and a minimum of 1; changes call OnChangePage by
        // name.
        inputPage.Initialize(new EventDelegate(this, "OnChangePage"), page, maxPage, 1);

        toggleActiveQuests.value = GameManager.Settings.ShowActiveQuests;

        for (int i = 0; i < storyQuestElements.Count; i++)
        {
            // Maps button i to a list index, e.g. page 2 with 6 buttons covers indexes 6 to 11.
            var index = ((page - 1) * storyQuestElements.Count) + i;
            if (shownStoryQuests != null && index < shownStoryQuests.Count)
            {
                storyQuestElements[i].gameObject.SetActive(true);
                storyQuestElements[i].Initialize(shownStoryQuests[index].QuestID, shownStoryQuests[index].Finished, shownStoryQuests[index].Rewarded);
            }
            else
            {
                storyQuestElements[i].gameObject.SetActive(false);
            }
        }

        foreach (var storyQuestElement in storyQuestElements)
        {
            storyQuestElement.Button.isEnabled = shownStoryQuestID != storyQuestElement.ID;
        }
    }

    /// <summary>
    /// Searches the full quest list rather than the filtered one; an unknown ID leaves the panel
    /// unchanged.
    /// </summary>
    public void ShowInfo(int storyQuestID)
    {
        var storyQuest = StoryQuestManager.ActualStoryQuests.Find(delegate(StoryQuestManager.StoryQuest obj) { return obj.QuestID == storyQuestID; });

        if (storyQuest != null)
        {
            ShowInfo(storyQuest);
        }
    }

    public void ShowInfo(StoryQuestManager.StoryQuest storyQuest)
    {
        if (storyQuest != null)
        {
            shownStoryQuestID = storyQuest.QuestID;

            foreach (var storyQuestElement in storyQuestElements)
            {
                storyQuestElement.Button.isEnabled = shownStoryQuestID != storyQuestElement.ID;
            }

            labelDisplayHead.text = TranslationManager.GetTranslation("storyQuest_questHead_" + storyQuest.QuestID);
            labelDisplayDesc.text = TranslationManager.GetTranslation("storyQuest_questDesc_" + storyQuest.QuestID);

            for (int i = 0; i < taskElements.Count; i++)
            {
                if (i < storyQuest.Elements.Count)
                {
                    taskElements[i].gameObject.SetActive(true);
                    taskElements[i].Initialize(storyQuest.Elements[i]);
                }
                else
                {
                    taskElements[i].gameObject.SetActive(false);
                }
            }

            // Claiming is possible only for a finished, unrewarded quest, and the button is hidden
            // once the reward is taken.
            buttonReward.isEnabled = storyQuest.Finished && storyQuest.Rewarded == false;
            buttonReward.gameObject.SetActive(!storyQuest.Rewarded);
            // Moves the reward block down 70 units per task after the first, e.g. 3 tasks give y =
            // -140.
            transformRewardDisplay.localPosition = new Vector3(0, -70*(storyQuest.Elements.Count - 1));

            // Reward items take the first slots one each, then the following slots take money,
            // diamonds and experience at most once each, and the rest are hidden. Example: 2 items
            // plus money and experience in 5 slots gives item, item, money, experience, hidden.
            var setMoney = false;
            var setDiamonds = false;
            var setLevel = false;

            for (int i = 0; i < itemRewards.Count; i++)
            {
                if (storyQuest.RewardItems != null && i < storyQuest.RewardItems.Count)
                {
                    itemRewards[i].gameObject.SetActive(true);
                    itemRewards[i].Initialize(storyQuest.RewardItems[i]);
                }
                else if (setMoney == false && storyQuest.RewardMoney > 0)
                {
                    itemRewards[i].gameObject.SetActive(true);
                    setMoney = true;
                    itemRewards[i].Initialize("upcoin", storyQuest.RewardMoney);
                }
                else if (setDiamonds == false && storyQuest.RewardDiamonds > 0)
                {
                    itemRewards[i].gameObject.SetActive(true);
                    setDiamonds = true;
                    itemRewards[i].Initialize("Diamant", storyQuest.RewardDiamonds);
                }
                else if (setLevel == false && storyQuest.RewardExp > 0)
                {
                    itemRewards[i].gameObject.SetActive(true);
                    setLevel = true;
                    itemRewards[i].Initialize("Level", storyQuest.RewardExp);
                }
                else
                {
                    itemRewards[i].gameObject.SetActive(false);
                }
            }
            displayScrollView.ResetPosition();
        }
    }

    #endregion

    #region EVENT HANDLING

    public void OnChangePage()
    {
        // Reads the page chosen in the number input and redraws the list for it.
        page = inputPage.ActualValue;
        ShowElements();
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow(false);
    }

    public void OnClickToggleActiveQuests()
    {
        // Acts only on a real change; UpdateElements then resets the list to page 1 before the
        // setting is sent.
        if (toggleActiveQuests.value != GameManager.Settings.ShowActiveQuests)
        {
            GameManager.Settings.ShowActiveQuests = toggleActiveQuests.value;
            UpdateElements();

            NetworkRequests.SetOptions();
        }
    }

    public void OnClickGetReward()
    {
        // Finds the shown quest by QuestID and passes its ID field, a separate value, to
        // GetReward.
        var storyQuest = StoryQuestManager.ActualStoryQuests.Find(delegate(StoryQuestManager.StoryQuest obj) { return obj.QuestID == shownStoryQuestID; });

        if (storyQuest != null)
        {
            StoryQuestManager.GetReward(storyQuest.ID);
        }
    }

    #endregion
}
