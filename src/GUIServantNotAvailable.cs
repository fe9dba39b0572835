using System;
using Alvario.Languages;
using UnityEngine;

/// <summary>
/// Controls the none available servant window
/// </summary>
public class GUIServantNotAvailable : GUIBase
{
    #region Inspector

    /// <summary>
    /// Label showing the head line
    /// </summary>
    [SerializeField]
    private UILabel labelHead;

    /// <summary>
    /// Label showing the description
    /// </summary>
    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// Button to show the payment
    /// </summary>
    [SerializeField]
    private UIButton buttonPayment;

    /// <summary>
    /// Button to buy the servant
    /// </summary>
    [SerializeField]
    private UIButton buttonBuy;

    /// <summary>
    /// Servant's available diamond cost
    /// </summary>
    [SerializeField]
    private UILabel labelDiamondCost;

    /// <summary>
    /// Characters one per servant type
    /// </summary>
    [SerializeField]
    private GameObject[] portraitCharacter;

    #endregion Inspector

    /// <summary>
    /// Current servant type
    /// </summary>
    private ServantManager.ServantConfig actualServantType;

    #region Methods

    /// <summary>
    /// Initializes the description and model depending on the given servant type
    /// </summary>
    public override void Open()
    {
        // no selected building available -> break
        if (GameManager.SelectedBuilding == null) return;

        // initalize actualServantType
        actualServantType = ServantManager.GetServantConfigForBuilding(GameManager.SelectedBuilding);

        // no selected servant available -> break
        if (actualServantType == null || !actualServantType.IsAvailable) return;

        // initialize headline
        labelHead.text = TranslationManager.GetTranslation("servant_notAvailable" + actualServantType.TypeID + "_head");

        // initialize the right portrait
        for (int i = 0; i < portraitCharacter.Length; i++)
        {
            portraitCharacter[i].SetActive(false);
            // Same one based mapping as the portraits: TypeID 1 uses index 0. Each portrait is
            // hidden first, so at most one shows.
            if ((i + 1) == actualServantType.TypeID)
            {
                portraitCharacter[i].SetActive(true);
            }
        }

        // setup description
        bool paymentPossible = SpecialOfferManager.ActualPaymentBonuses.Exists(obj => obj.Type == SpecialOfferManager.PaymentBonus.PaymentBonusType.Servant && obj.ContentID[0] == actualServantType.TypeID);
        // A payment bonus for this servant type is matched by the first ContentID. When one
        // exists, the payment button replaces the buy button.
        if (!paymentPossible)
        {
            buttonBuy.gameObject.SetActive(true);
            buttonPayment.gameObject.SetActive(false);
            labelDescription.text = TranslationManager.GetTranslation("servant_notAvailable" + actualServantType.TypeID + "_buyDesc").Replace("%%VARIABLE%%", actualServantType.ProductionReductionInPercent + "%");
            // The diamond cost is only set in the buy branch. It is grouped per the system
            // language, for example 1,500.
            labelDiamondCost.text = actualServantType.DiamondCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
        else
        {
            buttonBuy.gameObject.SetActive(false);
            buttonPayment.gameObject.SetActive(true);
            labelDescription.text = TranslationManager.GetTranslation("servant_notAvailable" + actualServantType.TypeID + "_paymentDesc").Replace("%%VARIABLE%%", actualServantType.ProductionReductionInPercent + "%");
        }
        

        // activate the popup
        base.Open();
    }

    /// <summary>
    /// Opens the payment window
    /// </summary>
    public void OnClickPayment()
    {
        // This popup closes before the payment window opens.
        Close();
        GameManager.OpenPaymentWindow();
    }

    /// <summary>
    /// Starts the buy dialog for the servant
    /// </summary>
    public void OnClickBuy()
    {
        // Close is not overridden here, so actualServantType is still set when it is passed to
        // BuyServant.
        Close();
        ServantManager.BuyServant(actualServantType);
    }
    #endregion Methods
}
