using UnityEngine;

/// <summary>
/// Confirmation for stopping a pony's feeding. The reply (StopPonyFeedingCallback) brings the
/// pony's new state and the returned items.
/// </summary>
public class GUICancelPonyFeeding : GUIBase
{
    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UILabel labelDescription;

    private ProductionManager.Pony dataPony;

    public void Initialize(ProductionManager.Pony dataPony)
    {
        this.dataPony = dataPony;

        Open();

        AtlasManager.SetIconAtlas("Icon_p_" + dataPony.PonyID, ref spriteIcon);
        labelDescription.text = TranslationManager.GetTranslation("popup_cancelPonyFeeding_desc").Replace("%%VARIABLE%%", dataPony.Name);
    }

    public void OnClickAbort()
    {
        NetworkRequests.StopPonyFeeding(dataPony.BuildingID, dataPony.SlotID);
        Close();
    }
}
