/*
 * Shows one task of a story quest. The element's type picks the lookup: a shop entry for
 * structures and animals, an item record for items. That lookup supplies the translated name, the
 * info text, the icon and the jump target. The text is then coloured by progress and written to
 * the label.
 */
using UnityEngine;

public class GUIStoryQuestTask : MonoBehaviour
{

    [SerializeField]
    private UISprite spriteIcon;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UIImageButton buttonReward;

    [SerializeField]
    private GUIJumpToBuilding jumpToBuildingScript;


    public void Initialize(StoryQuestManager.StoryQuestElement storyQuestElement)
    {
        string description = string.Empty;

        // A task counts as finished once the amount held reaches the amount needed; it does not
        // have to match exactly.
        bool isFinished = storyQuestElement.AmountHave >= storyQuestElement.AmountNeeded;
        // The held count is capped at the needed count. Having 7 of 5 shows " (5 / 5)", and having
        // 2 of 5 shows " (2 / 5)".
        string numbers = " (" + (isFinished ? storyQuestElement.AmountNeeded : storyQuestElement.AmountHave) + " / " + storyQuestElement.AmountNeeded + ")";

        string elementName = string.Empty;
        string questInfo = string.Empty;

        switch (storyQuestElement.Type)
        {
            // Structures and animals can share a BuildingID, so the shop lookup is split by
            // whether the entry's category is Animals.
            case StoryQuestManager.StoryQuestElementType.Structure:
                //STRUCTURE

                elementName = TranslationManager.GetTranslation(ShopManager.ShopEntries.Find(obj => { return obj.Category != ShopManager.ShopTab.Animals && obj.BuildingID == storyQuestElement.ID; }).Name);
                questInfo = TranslationManager.GetTranslation("storyQuest_questInfo_structure");

                AtlasManager.SetIconAtlas("Icon_b_" + storyQuestElement.ID, ref spriteIcon);
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopBuilding, storyQuestElement.ID);

                break;
            case StoryQuestManager.StoryQuestElementType.Animal:
                //ANIMAL

                elementName = TranslationManager.GetTranslation(ShopManager.ShopEntries.Find(obj => { return obj.Category == ShopManager.ShopTab.Animals && obj.BuildingID == storyQuestElement.ID; }).Name);
                questInfo = TranslationManager.GetTranslation("storyQuest_questInfo_animal");

                AtlasManager.SetIconAtlas("Icon_a_" + storyQuestElement.ID, ref spriteIcon);
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopCategory, 3);

                break;
            case StoryQuestManager.StoryQuestElementType.Item:
                //ITEM

                var itemData = ProductionManager.Items.Find(obj => { return obj.ItemID == storyQuestElement.ID; });

                elementName = TranslationManager.GetTranslation(itemData.Name);
                // Items whose Category is "product" use the product info text. Every other
                // category uses the crop text.
                questInfo = TranslationManager.GetTranslation(itemData.Category == "product" ? "storyQuest_questInfo_product" : "storyQuest_questInfo_crop");

                AtlasManager.SetIconAtlas("Icon_" + storyQuestElement.ID, ref spriteIcon);
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.Item, storyQuestElement.ID);

                break;
        }

        // A finished task is bold and uses the first colour tag; an unfinished one uses the
        // second. The "[-]" after the text closes the colour, and "[/b]" closes bold only when it
        // was opened.
        description += isFinished ? "[b][67B839]" : "[643232]";
        description += questInfo.Replace("%%VARIABLE%%", elementName) + numbers;
        description += "[-]";
        if (isFinished) { description += "[/b]"; }

        labelDescription.text = description;
    }
}
