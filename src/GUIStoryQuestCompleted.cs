/*
 * Fills a quest-completed popup with a description and one reward slot per reward. The popup is
 * opened first, then the quest's header text is put into the description. After that, the item
 * rewards fill the leading slots, in order. Money, diamond and experience rewards each take at
 * most one of the following slots. Any slot left over is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIStoryQuestCompleted : GUIBase
{

    [SerializeField]
    private List<GUIItemCount> items;
    [SerializeField]
    private UILabel labelDescription;

    public void Initialize(StoryQuestManager.StoryQuest storyQuest)
    {
        Open();

        // The translated "popup_storyQuest_desc" text gets the quest's translated header in place
        // of its "%%VARIABLE%%" marker.
        labelDescription.text = TranslationManager.GetTranslation("popup_storyQuest_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation("storyQuest_questHead_" + storyQuest.QuestID));

        bool hasMoneySet = false;
        bool hasDiamondSet = false;
        bool hasExpSet = false;

        // Item rewards take slots first, then each currency once. For example, with 4 slots, 2
        // items, money 50, no diamonds and exp 10, the slots are item, item, upcoin 50 and Level
        // 10. A null RewardItems list skips straight to the currencies.
        for (int i = 0; i < items.Count; i++)
        {
            if (storyQuest.RewardItems != null && i < storyQuest.RewardItems.Count)
            {
                items[i].gameObject.SetActive(true);
                items[i].Initialize(storyQuest.RewardItems[i]);
            }
            else if (!hasMoneySet && storyQuest.RewardMoney > 0)
            {
                items[i].gameObject.SetActive(true);
                hasMoneySet = true;
                items[i].Initialize("upcoin", storyQuest.RewardMoney);
            }
            else if (!hasDiamondSet && storyQuest.RewardDiamonds > 0)
            {
                items[i].gameObject.SetActive(true);
                hasDiamondSet = true;
                items[i].Initialize("Diamant", storyQuest.RewardDiamonds);
            }
            else if (!hasExpSet && storyQuest.RewardExp > 0)
            {
                items[i].gameObject.SetActive(true);
                hasExpSet = true;
                items[i].Initialize("Level", storyQuest.RewardExp);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
    }

    public override void Close()
    {
        base.Close();
    }
}
