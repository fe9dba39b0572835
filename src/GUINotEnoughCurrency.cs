/*
 * Popup whose buy button opens the payment window and closes the popup.
 */
using UnityEngine;
using Alvario.Languages;

public class GUINotEnoughCurrency : GUIBase {
	
	public void OnClickBuy() {
		GameManager.OpenPaymentWindow();
		Close();
	}
}
