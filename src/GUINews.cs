/*
 * Shows one news entry in a scrolling window. Initialize opens the window, fills in the headline,
 * text and background texture, and resets the scroll. It then shows either the okay button or the
 * payment button, depending on the entry's type. The payment button opens the payment window and
 * closes this one.
 */
using UnityEngine;

public class GUINews : GUIBase
{
	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelText;

	[SerializeField]
	private UITexture textureBackground;

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private UIButton buttonOkay;

	[SerializeField]
	private UIButton buttonPayment;

	public void Initialize(NewsManager.NewsEntry newsEntry)
	{
		Open();
		labelHead.text = newsEntry.Headline;
		labelText.text = newsEntry.Text;
		labelText.ResizeCollider();
		textureBackground.gameObject.SetActive(true);
		textureBackground.mainTexture = newsEntry.LoadedTexture;
		scrollView.ResetPosition();
		// Only the button pair changes; the same window serves both entry types.
		switch (newsEntry.Type)
		{
		case NewsManager.NewsType.Standard:
			buttonOkay.gameObject.SetActive(true);
			buttonPayment.gameObject.SetActive(false);
			break;
		case NewsManager.NewsType.Payment:
			buttonOkay.gameObject.SetActive(false);
			buttonPayment.gameObject.SetActive(true);
			break;
		}
	}

	public void OnClickPayment()
	{
		GameManager.OpenPaymentWindow();
		Close();
	}
}
