/*
 * Diamond-cost confirmation popup for skipping a cooldown, either for a trading customer or for a
 * pony slot. Initialize stores the customer, while InitializeSkipPony stores the slot and clears
 * the customer. On confirm, OnClickAddQuestSlot sends the customer skip request when a customer is
 * stored, and the pony skip request otherwise. The popup closes whenever the app returns from
 * pause.
 */
using Alvario.Languages;
using UnityEngine;

public class GUISkipCustomerCooldown : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UILabel labelDiamondAmount;
    [SerializeField]
    private UISprite spriteTrading;
    [SerializeField]
    private UISprite spritePony;

    /// <summary>
    /// Null marks pony mode for OnClickAddQuestSlot.
    /// </summary>
    private TradingManager.Customer data { get; set; }

    private int slotID { get; set; }

    public void Initialize(TradingManager.Customer quest)
    {
        this.data = quest;

        this.spriteTrading.gameObject.SetActive(true);
        this.spritePony.gameObject.SetActive(false);

        // Opens first, then fills the labels.
        this.Open();

        this.labelDescription.text = TranslationManager.GetTranslation("popup_skipCustomerCooldown_desc");
        // The cost is shown with group separators for the system language.
        this.labelDiamondAmount.text = quest.SkipCost.Value.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void InitializeSkipPony(int slotID, int skipCost)
    {
        this.slotID = slotID;
        // Clearing the customer is what routes the confirm button to the pony request.
        this.data = null;

        this.spriteTrading.gameObject.SetActive(false);
        this.spritePony.gameObject.SetActive(true);

        this.Open();

        this.labelDescription.text = TranslationManager.GetTranslation("popup_skipPonyCustomerCooldown_desc");
        this.labelDiamondAmount.text = skipCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void OnClickAddQuestSlot()
    {
        if (this.data != null)
        {
            TradingManager.SkipCooldownRequest(this.data);
        }
        else
        {
            NetworkRequests.PonySkipCooldown(this.slotID);
        }

        this.Close();
    }

    /// <summary>
    /// A pauseStatus of false means the app has resumed, and the popup is closed.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            this.Close();
        }
    }
}
