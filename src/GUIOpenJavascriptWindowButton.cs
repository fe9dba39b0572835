/*
 * Keeps a URL that is set in the inspector or through Initialize.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIOpenJavascriptWindowButton : MonoBehaviour {

	public string URL;

	[SerializeField]
	public bool OpenShopOnClick;

	private float clickTimer;

	/// <summary>
	/// An empty or omitted argument keeps the current URL.
	/// </summary>
	public void Initialize(string urlToOpen = "") {
		if (!string.IsNullOrEmpty(urlToOpen)) {
			URL = urlToOpen;
		}
	}

	private void FixedUpdate() {
		
	}
	
	private void OnPress(bool isPressed) {

	}
}
