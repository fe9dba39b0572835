/*
 * Shows details for one payment tile. Initialize copies the tile's name, diamond amount, price and
 * bonus building icons from the GUIPaymentItem, resizes the window for the bonus count and opens
 * it. Buy forwards to that tile's purchase.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIPaymentPackageInfo : GUIBase 
{
    [SerializeField]
    UILabel labelHead;
    [SerializeField]
    UILabel labelDescription;
    [SerializeField]
    UILabel labelDiamonds;
    [SerializeField]
    UISprite spriteDiamonds;
    [SerializeField]
    UILabel labelPrice;
    [SerializeField]
    UISprite[] spriteBonusItems;
    [SerializeField]
    UILabel[] labelSeperators;
    [SerializeField]
    UISprite spriteWindow;
    [SerializeField]
    UITable table;

    GUIPaymentItem item;

    public void Initialize(GUIPaymentItem item)
    {
        this.item = item;

        spriteDiamonds.spriteName = item.SpriteName;
        labelHead.text = TranslationManager.GetTranslation("PaymentItem_" + item.PaymentItemID);
        labelDiamonds.text = string.Format("{0} {1}","" + item.PaymentItem.BonusValue.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)), TranslationManager.GetTranslation("diamonds"));
        labelPrice.text = item.PaymentProduct.metadata.localizedPriceString;

        // A null bonus counts as zero. The description line appears only with two or more bonuses,
        // and the window widens by 150 per bonus from 400, so two bonuses give 700.
        int bonuscount = item.PaymentBonus != null ? item.PaymentBonus.ContentID.Count : 0;

        labelDescription.gameObject.SetActive(bonuscount >= 2);
        spriteWindow.width = 400 + 150 * bonuscount;

        for (int i = 0;  i < spriteBonusItems.Length;  i++ )
        {
            if (bonuscount > i)
            {
                // A separator shows after an icon only when another bonus follows it, so
                // labelSeperators needs an entry for each icon that can be shown.
                labelSeperators[i].gameObject.SetActive(item.PaymentBonus.ContentID.Count > i+1);
                spriteBonusItems[i].gameObject.SetActive(true);
                AtlasManager.SetIconAtlas("Icon_b_" + item.PaymentBonus.ContentID[i], ref spriteBonusItems[i]);
            }
            else
            {
                spriteBonusItems[i].gameObject.SetActive(false);
            }
        }
        // The table is repositioned after Open, once the visibility changes above are in place.
        Open();
        table.repositionNow = true;
    }
    public void OnClickBuy()
    {
        // Delegates to the stored tile, which also closes the payment window, then closes this
        // info window.
        item.OnClickPurchase();
        Close();
    }
    
}
