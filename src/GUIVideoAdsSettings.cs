/*
 * Lets the player switch personalized ads and open the data privacy page. The page URL is fetched
 * once in Awake and arrives through OnURLReceived.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class GUIVideoAdsSettings : GUIBase
{
	[SerializeField]
	private UIToggle togglePersonalizedAds;

	[SerializeField]
	private GUIOpenJavascriptWindowButton unityDataPrivacyJavascriptButton;

	/// <summary>
	/// Stays unset until the privacy URL callback succeeds.
	/// </summary>
	private string unityDataPrivacyLink;


	private void Awake()
	{
		DataPrivacy.FetchPrivacyUrl(OnURLReceived, OnFailure);
	}	

	public override void Open()
	{
		togglePersonalizedAds.value = VideoAdsManager.PersonalizedAds;
		base.Open();
	}

	public void OnClickPersonalizedAds()
	{
		// Sends the options to the server only when the toggle really differs from the stored
		// setting.
		if(VideoAdsManager.PersonalizedAds == togglePersonalizedAds.value)
		{
			return;
		}

		VideoAdsManager.PersonalizedAds = togglePersonalizedAds.value;
		NetworkRequests.SetOptions();
	}

	private void OnURLReceived(string url)
	{
		unityDataPrivacyJavascriptButton.Initialize(url);
		unityDataPrivacyLink = url;
	}

	public void OnClickUnityDataPrivacy()
	{
		OpenURLHelper.OpenURL(unityDataPrivacyLink);
	}

	private static void OnFailure(string reason)
	{
		Debug.LogWarning(string.Format("Failed to get data privacy page URL: {0}", reason));
	}
}
