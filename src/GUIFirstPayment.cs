/*
 * Button handler closes this popup, then opens the game's payment window.
 */
using UnityEngine;

public class GUIFirstPayment : GUIBase
{
    public void OnClickBuyDiamonds()
    {
        Close();
        GameManager.OpenPaymentWindow();
    }
}
