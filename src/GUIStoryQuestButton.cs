/*
 * HUD button for the story quest window. Awake hides it, and UpdateButton shows it only when story
 * quests exist. UpdateButton also shows a particle effect while NewStoryQuestID is set, and a
 * badge counting finished but unrewarded quests unless a friend is being visited.
 * UpdateState(true) enlarges the button and shows a second effect, and UpdateState(false) reverses
 * both.
 */
using UnityEngine;

public class GUIStoryQuestButton : MonoBehaviour 
{
    #region UI VARIABLES

    [SerializeField]
    private ParticleSystem particleNewQuest;

    [SerializeField]
    private ParticleSystem particleWindowOpen;

    [SerializeField]
    private UILabel labelFinishedStoryTasks;

    #endregion

    #region EVENT HANDLING

    public void OnClickOpen()
    {
        StoryQuestManager.Initialize();
    }

    public void UpdateButton()
    {
        gameObject.SetActive(StoryQuestManager.ActualStoryQuests != null && StoryQuestManager.ActualStoryQuests.Count > 0);

        particleNewQuest.gameObject.SetActive(StoryQuestManager.NewStoryQuestID.HasValue);

        if (GameManager.ActualVisitedFriendID == null)
        {
            // Counts quests that are finished but whose reward has not been claimed.
            var finishedElements = StoryQuestManager.ActualStoryQuests.FindAll(delegate(StoryQuestManager.StoryQuest obj) { return obj.Finished && obj.Rewarded == false; });

            labelFinishedStoryTasks.gameObject.SetActive(finishedElements != null && finishedElements.Count > 0);
            labelFinishedStoryTasks.text = finishedElements != null ? finishedElements.Count.ToString() : string.Empty;
        }
        else
        {
            labelFinishedStoryTasks.gameObject.SetActive(false);
        }
    }

    public void UpdateState(bool enabled)
    {
        if (enabled)
        {
            // Scales the button to 1.25 times its size while the state is on.
            transform.localScale = Vector3.one * 1.25f;
            particleWindowOpen.gameObject.SetActive(true);
        }
        else
        {
            transform.localScale = Vector3.one;
            particleWindowOpen.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
