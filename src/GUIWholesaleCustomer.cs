/*
 * Window for the wholesale customer, who is either waiting to arrive (StartTime above zero) or
 * active. Open fills the reward slider, countdown, description, requested item slots and buttons
 * for whichever state holds, and Update keeps the countdown current every frame. Delivering passes
 * the slider's left value to WholesaleCustomerManager, while dismissing first asks for
 * confirmation through a popup.
 */
using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine;

public class GUIWholesaleCustomer : GUIBase
{
	[SerializeField]
	private UILabel labelTimeRemaining;

	[SerializeField]
	private UILabel labelTimeRemainingDescription;

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UIValueShift valueShift;

	[SerializeField]
	private UIButton buttonDeliver;

	[SerializeField]
	private UIButton buttonDismiss;

	[SerializeField]
	private UIButton buttonSkipCooldown;

	[SerializeField]
	private List<GUIItemCost> itemList = new List<GUIItemCost>();

	#region Properties
	/// <summary>
	/// True once StartTime has counted down to zero or below. Before then, only the arrival
	/// countdown and the skip button are shown.
	/// </summary>
	private static bool isActive
	{
		get { return WholesaleCustomerManager.StartTime <= 0.0f; }
	}

	#endregion


	public override void Open()
	{
		// Without requested items the window does not open at all.
		if (WholesaleCustomerManager.RequestedItems == null)
		{
			return;
		}

		base.Open();

		valueShift.gameObject.SetActive(isActive);

		valueShift.BaseValue = WholesaleCustomerManager.RewardValue;
		valueShift.ExchangeRateLeft = WholesaleCustomerManager.RewardValueExchangeRatio;
		valueShift.ResetValues();

		// An active customer counts down EndTime and a waiting one StartTime, both cut to whole
		// seconds.
		labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString(
			isActive ? (int)WholesaleCustomerManager.EndTime : (int)WholesaleCustomerManager.StartTime,
			TimeAddon.TimeFormatOptions.HoursMinutesSeconds);

		labelDescription.text = isActive ? TranslationManager.GetTranslation("wholesale_activeDesc") : TranslationManager.GetTranslation("wholesale_inactiveDesc");
		labelTimeRemainingDescription.text = isActive ? TranslationManager.GetTranslation("wholesale_activeTimeRemainingDesc") : TranslationManager.GetTranslation("wholesale_inactiveTimeRemainingDesc");														 

		bool itemsAvailable = true;

		for (int i = 0; i < itemList.Count; i++)
		{
			if (isActive && i < WholesaleCustomerManager.RequestedItems.Count)
			{
				// Takes the first inventory entry with the requested item ID and compares the
				// player's stock with the requested amount.
				int availableAmount = ProductionManager.Items.Find(obj => obj.ItemID == WholesaleCustomerManager.RequestedItems[i].ItemID).Amount;
				itemList[i].gameObject.SetActive(true);
				// Each slot's result is ANDed in, so one short item, say the second of three,
				// disables the Deliver button.
				itemsAvailable &= itemList[i].Initialize("Icon_" + WholesaleCustomerManager.RequestedItems[i].ItemID, availableAmount, WholesaleCustomerManager.RequestedItems[i].Amount);

				itemList[i].GetComponent<GUIJumpToBuilding>().Initialize(WholesaleCustomerManager.RequestedItems[i]);
			}
			else
			{
				itemList[i].gameObject.SetActive(false);
			}
		}

		buttonDeliver.gameObject.SetActive(isActive);

		if (isActive)
		{
			buttonDeliver.isEnabled = itemsAvailable;
		}

		buttonDismiss.gameObject.SetActive(isActive);
		// Skipping the cooldown is offered only while the customer is still waiting.
		buttonSkipCooldown.gameObject.SetActive(!isActive);
	}

	public void OnClickDeliver()
	{
		WholesaleCustomerManager.ServeCustomerRequest(valueShift.ValueLeft);
	}

	public void OnClickDismiss()
	{
		// Popup creation is wrapped in ChangePopupNumber(1) and then back to 0. The Yes button
		// calls OnClickDismissConfirmation on this object by name, so renaming that method breaks
		// the confirmation.
		PopupManager.ChangePopupNumber(1);
		PopupManager.NewPopup(
		TranslationManager.GetTranslation("wholesale_dismissConfirmation"),
		new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty),
		new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "OnClickDismissConfirmation"));
		PopupManager.ChangePopupNumber(0);
	}

	public void OnClickDismissConfirmation()
	{
		WholesaleCustomerManager.DismissCustomerRequest();
	}

	public void OnClickSkipCooldown()
	{
		WholesaleCustomerManager.OpenSkipCustomerCooldownWindowRequest();
	}

	public void OnClickClose()
	{
		GameManager.CloseOpenWindow();
	}

	public void OnClickCustomerMenu()
	{
		TradingManager.InitializeMenu();
	}

	public void OnClickPeriodicCustomerMenu()
	{
		PeriodicCustomerManager.OpenOverviewWindow();
	}

	private void Update()
	{
		labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString(isActive ? (int)WholesaleCustomerManager.EndTime : (int)WholesaleCustomerManager.StartTime,
			TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
	}
}
