/*
 * Menu for a selected tree decoration. Open looks up the tree by the selected building's ID and
 * finds the building it belongs to. It then sets the header from the building name and the
 * description from the remaining crop cycles. Finally, it passes the tree to the production ring
 * GUI and opens the window.
 */
using UnityEngine;

public class GUITreeMenu : GUIBase
{

    [SerializeField]
    private GUIRingMenuProduction productionGUI;

    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UILabel labelDescription;

    public override void Open()
    {
        var treeData = (DecorationManager.TreeDecoration)DecorationManager.Decorations.Find(obj => { return obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value; });
        var buildingData = BuildingManager.Buildings.Find(obj => { return obj.Data.ID.Value == treeData.BuildingID; }).Data;

        labelHead.text = TranslationManager.GetTranslation(buildingData.Name);

        labelDescription.text = TranslationManager.GetTranslation("ringmenu_cropRemaining") + ": " + treeData.CyclesRemaining;

        productionGUI.Initialize(treeData);

        // The window opens only after every label and the production GUI have been filled in.
        base.Open();
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }
}
