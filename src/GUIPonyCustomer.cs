using UnityEngine;
using System.Collections.Generic;
using Alvario.Languages;

/// <summary>
/// Pony ride board. Each element shows the customer of one board slot; a selected customer can be
/// given a pony or dismissed.
/// </summary>
public class GUIPonyCustomer : GUIBase
{
	#region unity fields

	[SerializeField]
	private List<GUIPonyCustomerElement>	customerElements;
	[SerializeField]
	private UIButton						buttonStartRide;
	[SerializeField]
	private UIButton						buttonDismissCustomer;
	[SerializeField]
	private UILabel							labelWeeklyPoints;

	#endregion

	#region private variables

	private GUIPonyCustomerElement			selectedCustomerElement;

	#endregion

	#region public methods

	/// <summary>
	/// Element i shows board slot i + 1 (slots are 1-based). Owned slots show their customer, the
	/// first slot past SlotAmount offers the next slot for sale, and the rest are blank. An owned
	/// slot without a customer is blank too.
	/// </summary>
	public void Initialize()
	{
		for (int i = 0; i < customerElements.Count; i++)
		{
			int slot = i + 1;
			PonyManager.Customer customer = PonyManager.Customers.Find(obj => obj.Slot == slot);

			if (customer != null)
			{
				customerElements[i].Initialize(customer, slot);
			}
			else if (i == PonyManager.SlotAmount)
			{
				customerElements[i].Initialize(null, slot);
			}
			else
			{
				customerElements[i].InitializeEmpty();
			}
		}

		labelWeeklyPoints.text = PonyManager.WeeklyPoints.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

		SelectActiveCustomerElement(null);
	}

	/// <summary>
	/// Null clears the selection. The previous element is always deselected first. Dismiss shows
	/// while something is selected, and the ride can only start for a customer whose tour is open.
	/// </summary>
	public void SelectActiveCustomerElement(GUIPonyCustomerElement customerElement)
	{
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
		buttonStartRide.isEnabled = selectedCustomerElement != null && selectedCustomerElement.Customer.Ponytour.Return <= 0;
	}

	#endregion

	#region unity events

	/// <summary>
	/// Opens the pony chooser for the selected customer.
	/// </summary>
	public void OnClickStartRide()
	{
		((GUIChoosePony)GameManager.GetGUIElement(typeof(GUIChoosePony))).Initialize(selectedCustomerElement.Customer);
	}

	public void OnClickDismiss()
	{
		((GUIDeleteQuest)GameManager.GetGUIElement(typeof(GUIDeleteQuest))).Initialize(selectedCustomerElement.Customer);
	}

	public void OnClickClose()
	{
		SelectActiveCustomerElement(null);
		GameManager.CloseOpenWindow(false);
	}

	#endregion
}
