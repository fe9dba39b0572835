/*
 * Popup for skipping a tavern customer's wait. Initialize opens it, hides the skip button and asks
 * the server for the price. UpdateWindow is called with the answer, shows the button and stores
 * the price. OnClickSkip checks that price against Player.Coins before sending the skip request.
 * FixedUpdate closes the popup once the customer's SpawnTime has run out.
 */
using UnityEngine;

public class GUITavernCustomerSkip : GUIBase
{

    private TavernManager.TavernCustomer customerData;
    [SerializeField]
    private UnityEngine.GameObject buttonSkip;
    [SerializeField]
    private UILabel labelDiamondCost;
    private int premiumCost;

    public void Initialize(TavernManager.TavernCustomer customer)
    {
        Open();
        customerData = customer;
        // The skip button stays hidden until UpdateWindow arrives, so no skip can be clicked
        // before a price is known. Until then, premiumCost keeps its earlier value, which starts
        // at zero.
        buttonSkip.SetActive(false);
        NetworkRequests.GetSkipTavernCustomerWaitTimeCost(TavernManager.TavernBuilding.Data.ID.Value, customer.CustomerID);
    }

    public void OnClickSkip()
    {
        Close();
        if (GameManager.Player.Coins < premiumCost)
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
            return;
        }

        NetworkRequests.SkipTavernCustomerWaitTime(TavernManager.TavernBuilding.Data.ID.Value, customerData.CustomerID);
    }

    public void UpdateWindow(int premiumPrice)
    {
        buttonSkip.SetActive(true);
        labelDiamondCost.text = premiumPrice.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        premiumCost = premiumPrice;
    }

    private void FixedUpdate()
    {
        // Once the wait has ended, a skip no longer applies, so the popup closes itself.
        if (customerData != null && customerData.SpawnTime <= 0)
        {
            Close();
        }
    }
}
