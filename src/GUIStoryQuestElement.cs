/*
 * One row in the story quest list. It shows the quest number and header, and marks whether the
 * quest is finished and rewarded. Clicking the row asks the GUIStoryQuest window to show this
 * quest's info.
 */
using UnityEngine;

public class GUIStoryQuestElement : MonoBehaviour
{

    public UIImageButton Button;
    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UISprite spriteCheck;
    [SerializeField]
    private UISprite spriteReady;

    public int ID { get; private set; }

    public void Initialize(int storyQuestID, bool finished, bool rewarded)
    {
        ID = storyQuestID;

        // The header has two lines: a translated "quest number" label with the ID, then the
        // quest's translated header.
        labelHead.text = TranslationManager.GetTranslation("storyQuest_questNumber") + " " + storyQuestID + "\n" + TranslationManager.GetTranslation("storyQuest_questHead_" + storyQuestID);
        // At most one marker shows: the check when the quest is finished and rewarded, the ready
        // sprite when it is finished but not yet rewarded, and neither while it is unfinished.
        spriteCheck.gameObject.SetActive(finished && rewarded);
        spriteReady.gameObject.SetActive(finished && !rewarded);
    }

    public void OnClickOpen()
    {
        ((GUIStoryQuest)GameManager.GetGUIElement(typeof(GUIStoryQuest))).ShowInfo(ID);
    }
}
