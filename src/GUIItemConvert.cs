/*
 * Dialog for converting a stored item into a reward. It shows the reward for one item and for all
 * of them, lets the player choose an amount, and sends that amount with DonateItemRequest.
 * Initialize fills the labels and sets the input range, and the input's change callback recomputes
 * the reward for the chosen amount.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIItemConvert : GUIBase
{
    [SerializeField] private UILabel labelHeader;
    [SerializeField] private UISprite spriteInfoIcon;
    [SerializeField] private UILabel labelInfoHead;
    [SerializeField] private UILabel labelItemCount;
    [SerializeField] private UILabel labelInfoValueOneItem;
    [SerializeField] private UILabel labelInfoValueAllItems;
    [SerializeField] private UILabel labelInfoItemCount;
    [SerializeField] private UILabel labelConvertHead;
    [SerializeField] private UISprite spriteConvertIcon;
    [SerializeField] private UILabel labelConvertExpCount;
    [SerializeField] private UINumberInput inputItemAmount;

    // properties
    public ProductionManager.Item Data { get; private set; }

    //methods
    public void Initialize(ProductionManager.Item item)
    {
        Open();
        // Data prefers the matching entry in ProductionManager.Items and falls back to the passed
        // item; the labels below still read the passed item.
        Data = ProductionManager.Items.Find(obj => obj.ItemID == item.ItemID) ?? item;

        // set sprites
        AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref spriteInfoIcon);
        AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref spriteConvertIcon);
        // set labels
        labelHeader.text = TranslationManager.GetTranslation(item.IsSilo ? "itemConvert_headSilo" : "itemConvert_head");
        labelItemCount.text = TranslationManager.GetTranslation(item.Name) + " (" + item.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "x)";
        labelInfoHead.text = TranslationManager.GetTranslation(item.IsSilo ? "itemConvert_infoSilo" : "itemConvert_info");
        labelConvertHead.text = TranslationManager.GetTranslation(item.IsSilo ? "itemConvert_convertSilo" : "itemConvert_convert");
        labelInfoItemCount.text = item.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "x";
        // Rewards are rounded down, e.g. a TrashReward of 2.5 shows 2 for one item and 7 for three
        // items (7.5 floored).
        labelInfoValueOneItem.text = Mathf.Floor(item.TrashReward).ToString();
        labelInfoValueAllItems.text = Mathf.Floor(item.TrashReward * item.Amount).ToString();

        // set input
        if (Data.Category == "crop" && !ProductionManager.Productions.Exists(obj => obj.ItemID == item.ItemID))
        {
            if (item.Amount <= 1)
            {
                // The callback is bound by the name OnChangeValue, so renaming that method breaks
                // the binding without any compile error.
                inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 0, 0, 0);
            }
            else
            {
                inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 1, item.Amount - 1, 1);
            }
        }
        else
        {
            // Other items may use the whole stock.
            inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 1, item.Amount, 1);
        }

        // Called once so the reward label matches the starting value before the player touches the
        // input.
        OnChangeValue();
    }

    private void OnChangeValue()
    {
        // Uses Data's TrashReward, floored the same way as the labels.
        labelConvertExpCount.text = Mathf.Floor(inputItemAmount.ActualValue * Data.TrashReward).ToString();
    }

    public void OnClickDonate()
    {
        ProductionManager.DonateItemRequest(Data.ItemID, inputItemAmount.ActualValue);
        Close();
    }

}
