using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks the pony for a customer's ride. Each element shows one pony able to ride the tour's
/// level; elements past the last pony stay hidden.
/// </summary>
public class GUIChoosePony : GUIBase
{
	#region unity fields

	[SerializeField]
	private List<GUIChoosePonyElement>	ponyElements;
	[SerializeField]
	private UIButton					buttonStartRide;

	#endregion

	#region private variables

	private PonyManager.Customer		customer;
	private GUIChoosePonyElement		selectedPonyElement;

	#endregion

	#region public methods

	/// <summary>
	/// Ponies whose maximum tour level reaches the tour's level are offered, including ponies
	/// still busy; PonyManager turns a busy pick into the accelerate offer.
	/// </summary>
	public void Initialize(PonyManager.Customer customer)
	{
		Open();

		this.customer = customer;

		List<ProductionManager.Pony> ponies = ProductionManager.Ponys.FindAll(obj => obj.TourLevel >= customer.Ponytour.TourLevel);

		for (int i = 0; i < ponyElements.Count; i++)
		{
			ponyElements[i].Initialize(customer, i < ponies.Count ? ponies[i] : null);
		}

		SelectActivePonyElement(null);
	}

	/// <summary>
	/// Null clears the selection. The previous element is always deselected first, and the ride
	/// can start only while a pony is selected.
	/// </summary>
	public void SelectActivePonyElement(GUIChoosePonyElement element)
	{
		if (selectedPonyElement != null)
		{
			selectedPonyElement.SetAsSelected(false);
		}

		if (element != null)
		{
			element.SetAsSelected(true);
		}

		selectedPonyElement = element;

		buttonStartRide.isEnabled = selectedPonyElement != null;
	}

	#endregion

	#region unity events

	public void OnClickStartRide()
	{
		PonyManager.ServeCustomerRequest(customer, selectedPonyElement.Pony);
		Close();
	}

	public override void Close()
	{
		SelectActivePonyElement(null);
		base.Close();
	}

	#endregion
}
