/*
 * Popup for a full queue whose texts and button action depend on which queue is full. Initialize
 * stores the state and builds translation keys from the enum member's name. The action button
 * opens the shop on the matching tab, or the upgrade menu for building upgrades, and then closes
 * the popup.
 */
using UnityEngine;

public class GUIFullQueue : GUIBase
{
    public enum GUIFullQueueState
    {
        FieldNew, BuildingUpgrade, BuildingNew, Animal
    }

    [SerializeField]
    private UILabel spriteHeader;

    [SerializeField]
    private UILabel spriteText;

    [SerializeField]
    private UILabel spriteActionButton;

    private GUIFullQueueState state;

    public void Initialize(GUIFullQueueState state)
    {
        Open();
        this.state = state;
        // For Animal the keys are popup_queue_Animal, popup_queue_Animal_desc and
        // popup_queue_Animal_btn, so renaming an enum member changes its keys.
        this.spriteHeader.text = TranslationManager.GetTranslation("popup_queue_" + state.ToString());
        this.spriteText.text = TranslationManager.GetTranslation("popup_queue_" + state.ToString() + "_desc");
        this.spriteActionButton.text = TranslationManager.GetTranslation("popup_queue_" + state.ToString() + "_btn");
    }

    public void OnClickButtonAction()
    {
        switch (state)
        {
            case GUIFullQueueState.Animal:
                ShopManager.Initialize();
                ShopManager.ActualShopTab = ShopManager.ShopTab.Animals;
                break;
            case GUIFullQueueState.BuildingNew:
                ShopManager.Initialize();
                ShopManager.ActualShopTab = ShopManager.ShopTab.Buildings;
                break;
            case GUIFullQueueState.FieldNew:
                ShopManager.Initialize();
                ShopManager.ActualShopTab = ShopManager.ShopTab.Fields;
                break;
            case GUIFullQueueState.BuildingUpgrade:
                UpgradeManager.InitializeMenu();
                break;
        }
        // Runs for every state, after the target menu has been opened.
        Close();
    }
}
