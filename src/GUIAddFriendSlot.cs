using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Confirmation for buying one more friend slot with diamonds.
/// </summary>
public class GUIAddFriendSlot : GUIBase
{
    [SerializeField]
    private UILabel labelCost;

    /// <summary>
    /// The price is read on every Open, so it shows the one the last relation list brought.
    /// </summary>
    public override void Open()
    {
        base.Open();

        labelCost.text = RelationsManager.SlotPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void OnClickAddSlot()
    {
        // The coin check and the not-enough-currency window are RelationsManager's.
        Close();
        RelationsManager.AddFriendSlotConfirmation();
    }
}
