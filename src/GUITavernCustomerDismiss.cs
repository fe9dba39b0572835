/*
 * Confirmation popup for dismissing a tavern customer. Initialize opens it and stores the
 * customer, and the dismiss click passes that customer to TavernManager.
 */
using UnityEngine;

public class GUITavernCustomerDismiss : GUIBase
{

    private TavernManager.TavernCustomer CustomerData;

    public void Initialize(TavernManager.TavernCustomer data)
    {
        Open();
        CustomerData = data;
    }

    public void OnClickDismiss()
    {
        Close();
        TavernManager.DismissCustomer(CustomerData);
    }
}
