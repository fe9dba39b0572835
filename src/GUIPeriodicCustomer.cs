/*
 * Shows the periodic customer's request window and refreshes its countdown every frame. With no
 * requested items, Open shows a not-available message, with the time until the next campaign when
 * one is known. Otherwise it lists the requested items against stock, sets up the reward slider
 * and shows the buttons that fit the current phase. The customer counts as active once StartTime
 * reaches zero, and the timer then shows EndTime. Before that it shows StartTime and offers a
 * cooldown skip. Dismissal goes through a confirmation popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIPeriodicCustomer : GUIBase
{
    [SerializeField]
    UILabel labelTimeRemaining;
    [SerializeField]
    UILabel labelTimeRemainingDescription;
    [SerializeField]
    UILabel labelDescription;
    [SerializeField]
    UIValueShift valueShift;
    [SerializeField]
    UIButton buttonDeliver;
    [SerializeField]
    UIButton buttonDismiss;
    [SerializeField]
    UIButton buttonSkipCooldown;
    [SerializeField]
    UILabel labelNotAvailableDescription;
    [SerializeField]
    GameObject objectContent;
    [SerializeField]
    List<GUIItemCost> itemList = new List<GUIItemCost>();

    /// <summary>
    /// StartTime at or below zero means the request has started. With StartTime at 30, the timer
    /// shows those 30 seconds, and the item rows and the deliver button stay hidden.
    /// </summary>
    private static bool isActive
    {
        get
        {
            return PeriodicCustomerManager.StartTime <= 0;
        }
    }

    public override void Open()
    {
        base.Open();

        if(PeriodicCustomerManager.RequestedItems != null)
        {
            objectContent.SetActive(true);
            labelNotAvailableDescription.gameObject.SetActive(false);
            buttonDismiss.gameObject.SetActive(true);
            buttonDeliver.gameObject.SetActive(true);

            valueShift.gameObject.SetActive(isActive);

            // The slider gets the reward and exchange ratio before ResetValues, so the reset
            // starts from the current values.
            valueShift.BaseValue = PeriodicCustomerManager.RewardValue;
            valueShift.ExchangeRateLeft = PeriodicCustomerManager.RewardValueExchangeRatio;
            valueShift.ResetValues();

            labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString(isActive ? (int)PeriodicCustomerManager.EndTime : (int)PeriodicCustomerManager.StartTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);

            labelDescription.text = isActive ? TranslationManager.GetTranslation("wholesale_activeDesc") : TranslationManager.GetTranslation("wholesale_inactiveDesc");
            labelTimeRemainingDescription.text = isActive ? TranslationManager.GetTranslation("wholesale_activeTimeRemainingDesc") : TranslationManager.GetTranslation("periodic_inactiveTimeRemainingDesc"); 

            bool isValueEnough = true;

            // Item rows show only while active and only for as many rows as there are requests.
            // Extra rows are hidden.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (isActive && i < PeriodicCustomerManager.RequestedItems.Count)
                {
                    // The requested item must be present in ProductionManager.Items for this
                    // lookup to give a stock amount.
                    int itemAmount = ProductionManager.Items.Find(obj => obj.ItemID == PeriodicCustomerManager.RequestedItems[i].ItemID).Amount;
                    itemList[i].gameObject.SetActive(true);
                    // Each row reports whether stock covers its request, and the results are
                    // combined with AND, so a single short item disables delivery.
                    isValueEnough &= itemList[i].Initialize("Icon_" + PeriodicCustomerManager.RequestedItems[i].ItemID, itemAmount, PeriodicCustomerManager.RequestedItems[i].Amount);
                    itemList[i].GetComponent<GUIJumpToBuilding>().Initialize(PeriodicCustomerManager.RequestedItems[i]);
                }
                else
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }

            // Deliver and Dismiss show only while active, and skip-cooldown shows only while the
            // customer is still waiting.
            buttonDeliver.gameObject.SetActive(isActive);
            if(isActive)
            {
                buttonDeliver.isEnabled = isValueEnough;
            }

            buttonDismiss.gameObject.SetActive(isActive);
            buttonSkipCooldown.gameObject.SetActive(!isActive);
        }
        else
        {
            objectContent.SetActive(false);
            buttonDismiss.gameObject.SetActive(false);
            buttonDeliver.gameObject.SetActive(false);

            labelNotAvailableDescription.gameObject.SetActive(true);

            // NextCampaignTime, when it has a value, is appended as a countdown from days down to
            // seconds.
            if (CampaignManager.NextCampaignTime.HasValue)
            {
                string time = TranslationManager.GetTranslation("periodic_notAvailableTime") + "\n" + TimeAddon.ConvertSecondsToTimeString((int)CampaignManager.NextCampaignTime.Value, TimeAddon.TimeFormatOptions.DaysHoursMinutesSeconds, true);
                labelNotAvailableDescription.text = TranslationManager.GetTranslation("periodic_notAvailable") + "\n\n" + time;
            }
            else
            {
                labelNotAvailableDescription.text = TranslationManager.GetTranslation("periodic_notAvailable");
            }
        }
    }

    public void OnClickDeliver()
    {
        PeriodicCustomerManager.ServeCustomerRequest(valueShift.ValueLeft);
    }

    public void OnClickDismiss()
    {
        // The popup number is set to 1 for this confirmation and back to 0 right after it.
        PopupManager.ChangePopupNumber(1);
        // The Yes button calls OnClickDismissConfirmation by name on this window, so that method
        // must keep its name. The No button has no handler.
        PopupManager.NewPopup(TranslationManager.GetTranslation("periodic_dismissConfirmation"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty), new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "OnClickDismissConfirmation"));
        PopupManager.ChangePopupNumber(0);
    }

    public void OnClickDismissConfirmation()
    {
        PeriodicCustomerManager.DismissCustomerRequest();
    }

    public void OnClickSkipCooldown()
    {
        PeriodicCustomerManager.OpenSkipCustomerCooldownWindowRequest();
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow(false);
    }

    public void OnClickCustomerMenu()
    {
        TradingManager.InitializeMenu();
    }

    public void OnClickWholesaleCustomerMenu()
    {
        WholesaleCustomerManager.OpenOverviewWindow();
    }

    void Update()
    {
        // Redraws the countdown every frame, using the same phase choice as Open.
        labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString(isActive ? (int)PeriodicCustomerManager.EndTime : (int)PeriodicCustomerManager.StartTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
    }
}
