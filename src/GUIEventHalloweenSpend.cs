/*
 * Lets the player pick how many of the event's item to spend from stock, then sends that amount.
 * Initialize sets the upper limit from the stock. The plus, minus, first and last buttons and
 * typed input all change the same amount, and UpdateDisplay clamps it, writes it back to the input
 * field and enables the buttons. OnClickSpend sends the current amount and closes the window.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Alvario;
using Alvario.Languages;
using UnityEngine;

public class GUIEventHalloweenSpend : GUIBase
{
    [SerializeField]
    private UILabel labelSpendAmount;
    [SerializeField]
    private UIButton buttonDecrease;
    [SerializeField]
    private UIButton buttonIncrease;
    [SerializeField]
    private UIButton buttonFirst;
    [SerializeField]
    private UIButton buttonLast;
    [SerializeField]
    private UIInput inputSiloAmount;
    [SerializeField]
    private UIButton buttonSpend;
    [SerializeField]
    private UISprite spriteIconLeft;
    [SerializeField]
    private UISprite spriteIconRight;
    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UILabel labelInSilo;
    [SerializeField]
    private UILabel labelSpent;
    /// <summary>
    /// Amount to spend, kept within 0 to maxAmount by UpdateDisplay.
    /// </summary>
    private int amount;
    /// <summary>
    /// Highest amount that may be spent, set from the item's stock in Initialize.
    /// </summary>
    private int maxAmount;
    private EventManager.CollectEvent collectEvent;

    /// <summary> awake </summary>
    private void Awake()
    {
        // call method on change of input fields
        List<EventDelegate> onChangeMethods = new List<EventDelegate>();
        // The delegate names the handler by string, so OnChangeInput must keep this exact name.
        onChangeMethods.Add(new EventDelegate(this, "OnChangeInput"));
        inputSiloAmount.onChange = onChangeMethods;
    }

    /// <summary> initialize layout </summary>
    public void Initialize(EventManager.CollectEvent collectEvent)
    {
        ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == collectEvent.ItemID);
        if (item != null)
        {
            // Opens only when inactive, so calling this again while the window is shown just
            // refreshes the contents.
            if (!gameObject.activeSelf)
            {
                Open();
            }

            this.collectEvent = collectEvent;
            AtlasManager.SetIconAtlas("Icon_" + collectEvent.ItemID, ref spriteIconLeft);
            AtlasManager.SetIconAtlas("Icon_" + collectEvent.ItemID, ref spriteIconRight);
            
            string itemName = TranslationManager.GetTranslation(item.Name);
            labelHeader.text = TranslationManager.GetTranslation("eventCollect_spend_head").Replace("%%VARIABLE3%%", itemName);
            labelDescription.text = TranslationManager.GetTranslation("eventCollect_spend_desc").Replace("%%VARIABLE3%%", itemName);
            labelInSilo.text = TranslationManager.GetTranslation("eventCollect_spend_silo").Replace("%%VARIABLE3%%", itemName);
            labelSpent.text = TranslationManager.GetTranslation("eventCollect_spend_spent");
            // Shows the amount the event has already collected, not the amount being chosen.
            labelSpendAmount.text = collectEvent.AmountCollected.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            maxAmount = item.Amount;

            // decrease amount by 1 if item is last created in agrarwerkstatt
            if (ProductionManager.IsLastAgricultureItem(item))
            {
                // When IsLastAgricultureItem holds, one fewer may be spent: a stock of 5 allows 4.
                maxAmount--;
            }

            // set standard value
            amount = maxAmount > 0 ? 1 : 0;
            
            // update display
            UpdateDisplay();
        }
    }

    /// <summary> called on change of input fields </summary>
    public void OnChangeInput()
    {
        int amountParsed;
        // Empty or non-numeric input counts as 0, which disables spending.
        amount = int.TryParse(inputSiloAmount.value, out amountParsed) ? amountParsed : 0;
        
        UpdateDisplay();
    }

    /// <summary> increase value </summary>
    public void IncreaseValue()
    {
        amount++;
        UpdateDisplay();
    }

    /// <summary> decrease value </summary>
    public void DecreaseValue()
    {
        amount--;
        UpdateDisplay();
    }

    /// <summary> first onClick </summary>
    public void OnClickFirst()
    {
        // With maxAmount 0, the clamp in UpdateDisplay turns this 1 back into 0.
        amount = 1;
        UpdateDisplay();
    }

    /// <summary> last onClick </summary>
    public void OnClickLast()
    {
        amount = maxAmount;
        UpdateDisplay();
    }

    /// <summary> update display </summary>
    private void UpdateDisplay()
    {
        // Clamps to 0 to maxAmount before anything is shown. With maxAmount 5, a typed 7 becomes 5
        // and the increase and last buttons are disabled.
        if (amount < 0)
        {
            amount = 0;
        }

        if (amount > maxAmount)
        {
            amount = maxAmount;
        }

        inputSiloAmount.value = amount.ToString();

        // Spending needs at least 1, and decrease and first stop at 1.
        buttonSpend.isEnabled = amount > 0;
        buttonDecrease.isEnabled = amount > 1;
        buttonIncrease.isEnabled = amount < maxAmount;
        buttonFirst.isEnabled = amount > 1;
        buttonLast.isEnabled = amount < maxAmount;
    }

    /// <summary> spend onClick</summary>
    public void OnClickSpend()
    {
        // Sends the amount as last clamped by UpdateDisplay, then closes.
        EventManager.SpendCollectEventItemsRequest(collectEvent, amount);
        Close();
    }
}
