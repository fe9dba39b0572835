/*
 * Fills one shop tile for a real-money diamond package and forwards its purchase. Initialize finds
 * the package's PaymentItem and store Product by the serialized ID and picks a matching bonus from
 * SpecialOfferManager. It then sets the labels, the best-price banner, the discount tag and the
 * bonus icons, and the tile hides itself when a lookup fails. GUIPaymentPackageInfo later reads
 * the exposed PaymentItem, PaymentProduct and PaymentBonus, so Initialize must run before the info
 * or purchase buttons are used.
 */
using UnityEngine;
using Alvario.Modules.Payment;
using Alvario.Languages;
using UnityEngine.Purchasing;

public class GUIPaymentItem : MonoBehaviour
{
    public enum PaymentType
    {
        Money,
        Offerwall,
        Video,
    }

    [SerializeField]
    UICenterOnChild centerOnChild;
    [SerializeField]
    string paymentItemID;
    [SerializeField]
    UISprite spriteIcon;
    [SerializeField]
    UILabel labelName;
    [SerializeField]
    UILabel labelAmount;
    [SerializeField]
    UILabel labelPrice;
    [SerializeField]
    UILabel labelDiscount;
    [SerializeField]
    UISprite[] spritePaymentBonus;
    [SerializeField]
    UISprite spriteBonusBackground;
    [SerializeField]
    UIGridCenter gridBonus;
    [SerializeField]
    UIButton buttonInfo;
    [SerializeField]
    GameObject bastePriceBanderole;

    [SerializeField]
    PaymentType paymentType;

    public string PaymentItemID
    {
        get
        {
            return paymentItemID;
        }
    }

    public SpecialOfferManager.PaymentBonus PaymentBonus
    {
        get;
        private set;
    }

    public string SpriteName
    {
        get
        {
            return spriteIcon.spriteName;
        }
    }

    public Product PaymentProduct
    {
        get;
        set;
    }

    public PaymentItem PaymentItem
    {
        get;
        set;
    }

    public void Initialize()
    {
        // Only Money packages with a non-empty ID are shown, and only after the payment module is
        // initialized. The else branch hides offerwall and video tiles.
        if(GameManager.Payment.IsInitialized && paymentType == PaymentType.Money && !string.IsNullOrEmpty(paymentItemID))
        {
            
            labelName.text = TranslationManager.GetTranslation("PaymentItem_" + paymentItemID);
         
            PaymentItem = GameManager.Payment.GetPaymentItems().Find(obj => obj.PackageId == paymentItemID);
            PaymentProduct = GameManager.Payment.GetProduct(paymentItemID);

            // A missing item or product hides the tile, because the labels below read from both.
            if (PaymentItem == null || PaymentProduct == null)
            {
				gameObject.SetActive(false);
                return;
            }

            // Takes the first bonus in list order whose PackageMinimum is at most the package
            // Value, so list order decides the winner when several qualify. The result is null
            // when none matches.
            PaymentBonus = SpecialOfferManager.ActualPaymentBonuses.Find(obj => obj.PackageMinimum <= PaymentItem.Value);

            labelAmount.text = string.Format("{0} {1}", PaymentItem.BonusValue.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)), TranslationManager.GetTranslation("diamonds"));
            labelPrice.text = PaymentProduct.metadata.localizedPriceString;

            // A best-price tile pulls the scroll view to itself after a short delay. Other tiles
            // keep centering disabled.
            if(PaymentItem.IsBestPrice)
            {
                bastePriceBanderole.SetActive(true);
                // CenterOnItem is invoked by its method name, so renaming that method breaks this
                // delayed call.
                Invoke("CenterOnItem", 0.25F);
            }
            else
            {
                bastePriceBanderole.SetActive(false);
                centerOnChild.enabled = false;
            }

            if (PaymentItem.Discount > 0)
            {
                labelDiscount.gameObject.SetActive(true);
                labelDiscount.text = "+" + PaymentItem.Discount + "%";
            }
            else
            {
                labelDiscount.gameObject.SetActive(false);
                DeactivateCenterOnItem();
            }

            SetPaymentBonus(PaymentBonus);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Enables centering just long enough to move onto this tile, then turns it off again one
    /// second later, again through a call by name.
    /// </summary>
    private void CenterOnItem()
    {
        centerOnChild.enabled = true;
        centerOnChild.CenterOn(transform);
        Invoke("DeactivateCenterOnItem", 1F);
    }

    private void DeactivateCenterOnItem()
    {
        centerOnChild.enabled = false;
    }

    public void OnClickPurchase()
    {
        // Only Money packages start a purchase, using the store product's definition id, and the
        // payment window closes afterwards. Other types do nothing.
        switch (paymentType)
        {
            case PaymentType.Money:
            {
                    GameManager.Payment.Purchase(PaymentProduct.definition.id);
                    GameManager.GetGUIElement<GUIPayment>().Close();
            }
            break;
        }
    }

    public void OnClickInfo()
    {
        ((GUIPaymentPackageInfo)GameManager.GetGUIElement(typeof(GUIPaymentPackageInfo))).Initialize(this);
    }

    /// <summary>
    /// Without a bonus, or with a null or empty ContentID list, the bonus strip and info button are
    /// hidden. Otherwise the background grows by 60 per bonus, so three bonuses give width 180. One
    /// icon slot is shown per bonus up to the number of slots, and extra slots are hidden.
    /// </summary>
    private void SetPaymentBonus(SpecialOfferManager.PaymentBonus paymentBonus)
    {
        if (paymentBonus == null || paymentBonus.ContentID == null || paymentBonus.ContentID.Count <= 0)
        {
            spriteBonusBackground.gameObject.SetActive(false);
            buttonInfo.gameObject.SetActive(false);
            return;
        }
        
        spriteBonusBackground.gameObject.SetActive(true);
        buttonInfo.gameObject.SetActive(true); 
        
        spriteBonusBackground.width = 60 * paymentBonus.ContentID.Count;

        for (int i = 0; i < spritePaymentBonus.Length; i++)
        {
            if (paymentBonus.ContentID.Count > i)
            {                
                spritePaymentBonus[i].gameObject.SetActive(true);

                // Building bonuses use the Icon_b_ building icons and servant bonuses use a
                // Servant<id>_payment sprite. Other bonus types activate the slot without changing
                // its sprite.
                switch (paymentBonus.Type)
                {
                    case SpecialOfferManager.PaymentBonus.PaymentBonusType.Building:
                        AtlasManager.SetIconAtlas("Icon_b_" + paymentBonus.ContentID[i], ref spritePaymentBonus[i]);
                        break;
                    case SpecialOfferManager.PaymentBonus.PaymentBonusType.Servant:
                        AtlasManager.SetIconAtlas("Servant" + paymentBonus.ContentID[i] + "_payment", ref spritePaymentBonus[i]);
                        break;
                }                
            }
            else
            {
                spritePaymentBonus[i].gameObject.SetActive(false);
            }
        }

        // A re-layout is requested after slots are toggled, so the grid arranges only the visible
        // icons.
        gridBonus.repositionNow = true;
    }

}
