/*
 * Shows the payment items once GameManager.Payment is initialized. Open hides the items behind a
 * loading label and starts a coroutine that checks once a second, up to three times. The coroutine
 * then either shows and initializes every item or closes the window.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Alvario.Languages;

public class GUIPayment : GUIBase {

	[SerializeField]
	private UILabel labelLoading;

	private string paymentURL;

	[SerializeField]
	private List<GUIPaymentItem> paymentItemList = new List<GUIPaymentItem>();

	public override void Open() {
		for (int i = 0; i < paymentItemList.Count; i++) {
			paymentItemList[i].gameObject.SetActive(false);
		}

		labelLoading.text = TranslationManager.GetTranslation("paymentIsLoading");
		labelLoading.gameObject.SetActive(true);

		base.Open();

		StartCoroutine(WaitForPaymentInitialization());
	}

	/// <summary>
	/// The do-while always waits at least one second, even when payment is already initialized; the
	/// third failed check ends the wait after about three seconds.
	/// </summary>
	private IEnumerator WaitForPaymentInitialization() {
		int trys = 0;
		do {
			trys++;
			Debug.Log("GUIPayment: !!!PAYMENT NOT INITIALIZED!!!\nTried " + trys + "times.");
			yield return new WaitForSeconds(1F);
		} while(!GameManager.Payment.IsInitialized && trys < 3);
		
        if (GameManager.Payment.IsInitialized) {
			for (int i = 0; i < paymentItemList.Count; i++) {
				paymentItemList[i].gameObject.SetActive(true);
				paymentItemList[i].Initialize();
			}

			labelLoading.gameObject.SetActive(false);
		} else {
			Close();
			Debug.LogError("GUIPayment: !!!PAYMENT NOT INITIALIZED!!!\nFinished trying 3 times after 3 seconds, doesnt work :/");
		}
	}

	private void StartSteamOverlay() {
	}
}
