using UnityEngine;

/// <summary>
/// Confirmation for aborting a running production. The used items come back with the server's
/// reply.
/// </summary>
public class GUICancelProduction : GUIBase
{
    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UILabel labelDescription;

    private ProductionManager.Production dataProduction;

    public void Initialize(ProductionManager.Production dataProduction)
    {
        this.dataProduction = dataProduction;

        Open();

        AtlasManager.SetIconAtlas("Icon_" + dataProduction.ItemID, ref spriteIcon);
        labelDescription.text = TranslationManager.GetTranslation("popup_cancelProduction_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(ProductionManager.GetItemName(dataProduction.ItemID)));
    }

    public void OnClickAbort()
    {
        // ProductionManager only sends the abort while 5 seconds or more remain.
        ProductionManager.AbortProductionRequest(dataProduction);
        Close();
    }
}
