/*
 * Previews a newspaper page with a set layout, headers, text and two placeholder pictures. Awake
 * starts the picture downloads and writes the date. Start applies the inspector's previewLayout
 * and placeholder texts, and the public setters let other code replace each part. Pictures load
 * from NetworkManager.BaseCdnUrl plus a relative path.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Threading;
using System.Globalization;
using UnityEngine.Networking;
using Alvario.Languages;

public class GUINewspaperPreview : GUIBase {

	/// <summary>
	/// Layout that Start passes to SetLayout: 1 selects the one-picture layout, and any other value
	/// selects the two-picture one.
	/// </summary>
	[SerializeField]
	private int previewLayout;

	[SerializeField]
	private UILabel header01;
	[SerializeField]
	private UILabel header02;

	[SerializeField]
	private UILabel labelDate;

	[SerializeField]
	private UITexture texturePicture01;

	[SerializeField]
	private UITexture texturePicture02;
	
	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UIButton buttonPayment;
	
	private const string CloseColorTag = "[-]";
	private const string DefaultColorTag01 = "[434343]";
	private const string DefaultColorTag02 = "[002E4C]";

	private void Awake() {
		SetNewsPicture01("images/newspaper/newspaper_dummy_1.jpg");
		SetNewsPicture02("images/newspaper/newspaper_dummy_2.jpg");
		
        CultureInfo culture = LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage);
		
        if (culture != null) {
			// Sets the culture for the whole current thread, so ToLongDateString below and any
			// later culture-dependent formatting on this thread use it.
			Thread.CurrentThread.CurrentCulture = culture;
		}
		
		labelDate.text = System.DateTime.Now.ToLongDateString();
	}
	
	private void Start() {
		SetLayout(previewLayout);
		SetHeader01("Ich bin Header1");
		SetHeader02("Und ich Header 2");
		SetNewsText("Und zusammen sind wir ein Text!");
	}

	public void SetHeader01(string header) {
		header01.text = DefaultColorTag01 + header + CloseColorTag;
	}
	
	public void SetHeader02(string header) {
		header02.text = DefaultColorTag02 + header + CloseColorTag;
	}

	public void SetNewsText(string text) {
		labelDescription.text = DefaultColorTag01 + text + CloseColorTag;
	}

	public void SetNewsPicture01(string url) {
		StartCoroutine(ShowTexture01Coroutine(url));
	}

	public void SetNewsPicture02(string url) {
		StartCoroutine(ShowTexture02Coroutine(url));
	}

	/// <summary>
	/// Shows the button only for the exact, case-sensitive string "payment".
	/// </summary>
	public void SetPaymentButton(string newsType) {
		buttonPayment.gameObject.SetActive(newsType == "payment");
	}

	/// <summary>
	/// Layout 1 sizes the description and the first picture for a single-picture page and hides the
	/// second picture. Every other value uses a wider, shorter description and a smaller first
	/// picture, and shows the second picture.
	/// </summary>
	public void SetLayout(int layout) {
		if (layout == 1) {
			labelDescription.width = 400;
			labelDescription.height = 335;
			labelDescription.transform.localPosition = new Vector3(36.5F, 115F, 0F);

			texturePicture01.width = 440;
			texturePicture01.height = 383;
			texturePicture01.transform.localPosition = new Vector3(-217F, -75F, 0F);

			texturePicture02.gameObject.SetActive(false);
		} else {
			labelDescription.width = 870;
			labelDescription.height = 147;
			labelDescription.gameObject.transform.localPosition = new Vector3(-440F, -115F, 0F);
			
			texturePicture01.width = 430;
			texturePicture01.height = 174;
			texturePicture01.gameObject.transform.localPosition = new Vector3(-224.5F, 10F, 0F);

			texturePicture02.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Does nothing if the widget is unassigned. On a request error or a missing texture, the
	/// previous texture stays.
	/// </summary>
	private IEnumerator ShowTexture01Coroutine(string url) {
		if (texturePicture01 != null) {
			UnityWebRequest www = UnityWebRequestTexture.GetTexture(NetworkManager.BaseCdnUrl + url);
			yield return www.SendWebRequest();

			if (www.error == null && ((DownloadHandlerTexture)www.downloadHandler).texture != null) {
				texturePicture01.mainTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
			}
		}
	}
	
	/// <summary>
	/// Works like ShowTexture01Coroutine, but for the second picture.
	/// </summary>
	private IEnumerator ShowTexture02Coroutine(string url) {
		if (texturePicture02 != null) {
			UnityWebRequest www = UnityWebRequestTexture.GetTexture(NetworkManager.BaseCdnUrl + url);
			yield return www.SendWebRequest();

			if (www.error == null && ((DownloadHandlerTexture)www.downloadHandler).texture != null) {
				texturePicture02.mainTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
			}
		}
	}
}
