using UnityEngine;

/// <summary>
/// Hint after a level-up that diamonds can be bought; its button leads to the payment window.
/// </summary>
public class GUIBuyDiamondsInfo : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;

    public override void Open()
    {
        base.Open();

        labelDescription.text = TranslationManager.GetTranslation("popup_buyDiamondsInfo_desc");
    }

    public void OnClickBuyDiamonds()
    {
        Close();
        GameManager.OpenPaymentWindow();
    }
}
