/*
 * Initialize maps TradingManager.Customers onto a fixed list of slot elements, and at most one
 * element is selected at a time. The deliver and dismiss buttons act on that selection. Update
 * polls the first truck every frame to show its remaining transit time or a ready text, and to set
 * the deliver button's state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUICustomer : GUIBase
{
	#region unity fields
	
	[SerializeField]
	private List<GUICustomerElement>	customerElements;
	[SerializeField]
	private UIButton					buttonDeliverCustomer;
	[SerializeField]
	private UIButton					buttonDismissCustomer;
	[SerializeField]
	private UILabel						labelTruckTime;
	
	#endregion
	
	#region private variables
	
	private GUICustomerElement			selectedCustomerElement;
	
	#endregion
	
	#region public methods
	
	public void Initialize()
	{
		for (int i = 0; i < customerElements.Count; i++)
		{
			// Example with 5 slots and 3 customers: slots 0 to 2 get customers, slot 3 gets null
			// and shows the buy-slot view, and slot 4 shows the plain empty view.
			if (i < TradingManager.Customers.Count)
			{
				customerElements[i].Initialize(TradingManager.Customers[i]);
			}       
			else if (i == TradingManager.Customers.Count)
			{
				customerElements[i].Initialize(null);
			}
			else
			{
				customerElements[i].InitializeEmpty();
			}
		}
		
		SelectActiveCustomerElement(null);
	}
	
	public void SelectActiveCustomerElement(GUICustomerElement customerElement)
	{
		// Deselects the previous element before selecting the new one. Passing null clears the
		// selection and hides the dismiss button.
		if (selectedCustomerElement != null)
		{
			selectedCustomerElement.SetAsSelected(false);
		}
		
		if (customerElement != null)
		{
			customerElement.SetAsSelected(true);
		}

		selectedCustomerElement = customerElement;
		
		buttonDismissCustomer.gameObject.SetActive(selectedCustomerElement != null);
	}
	
	#endregion
	
	#region unity events
	
	public void OnClickDismiss()
	{
		((GUIDeleteQuest) GameManager.GetGUIElement(typeof(GUIDeleteQuest))).Initialize(this.selectedCustomerElement.Data);
	}
	
	public void OnClickDeliver()
	{
		// With no selection, null is passed to the serve request.
		TradingManager.ServeCustomerRequest(selectedCustomerElement != null ? selectedCustomerElement.Data : null);
		this.OnClickClose();
	}
	
	public void OnClickLeaseTruck()
	{
		GameManager.GetGUIElement(typeof(GUILeaseTruck)).Open();
	}
	
	public void OnClickClose()
	{
		this.SelectActiveCustomerElement(null);
		GameManager.CloseOpenWindow(false);
	}
	
	public void OnClickWholesale()
	{
		WholesaleCustomerManager.OpenOverviewWindow();
	}
	
	public void OnClickPeriodicCustomerMenu()
	{
		PeriodicCustomerManager.OpenOverviewWindow();
	}
	
	private void Update()
	{
		// Only Trucks[0] is checked. While it is in transit the deliver button is enabled, and the
		// time shown is truncated, so 65.7 s displays as 65.
		if (TradingManager.Trucks[0].TransitDuration > 0)
		{
			if (!buttonDeliverCustomer.isEnabled)
			{
				buttonDeliverCustomer.isEnabled = true;
			}
			
			if (!labelTruckTime.gameObject.activeSelf)
			{
				labelTruckTime.gameObject.SetActive(true);
			}
			
			labelTruckTime.text = TimeAddon.ConvertSecondsToTimeString((int)TradingManager.Trucks[0].TransitDuration, TimeAddon.TimeFormatOptions.MinutesSeconds, false);
		}
		else
		{
			labelTruckTime.text = TranslationManager.GetTranslation("trading_ready");
			bool enableButton = selectedCustomerElement != null && selectedCustomerElement.HasEnoughItems;
			
			if (enableButton != buttonDeliverCustomer.isEnabled)
			{
				buttonDeliverCustomer.isEnabled = enableButton;
			}
		}
	}
	
	#endregion
}
