/*
 * Holds one cross promotion at a time in static state and shows it by downloading its picture from
 * the CDN, then opening GUICrossPromotion once the texture has arrived. Initialize keeps the data
 * only from player level 3 and shows a "payment" promotion at once; Show loads a payment promotion
 * on every call and any other at most once per 24 hours, keeping the last-seen time in PlayerPrefs
 * per promotion ID. Link follows the promotion and then Close clears the state. The static calls
 * need a component in the scene whose Awake has set instance.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class CrossPromotionManager : MonoBehaviour
{
	public class CrossPromotionData
	{
		public int ID;
		public string PicturePath;
		public Color BackgroundColor;
		public string PromoLink;

		/// <summary>
		/// Gets or sets the Timstamp of the CrossPromotion included in DateTime
		/// </summary>
		public DateTime? TimestampLastSeen
		{
			get
			{
				// The key carries the ID, so each promotion keeps its own time; a missing or
				// unparseable value reads as never seen.
				var savedString = PlayerPrefs.GetString("CrossPromoTimestamp_" + ID, String.Empty);
				DateTime result;
				if (!String.IsNullOrEmpty(savedString) && DateTime.TryParse(savedString, out result))
				{
					return result;
				}					
				else
					return null;
				
			}
			set
			{
				// Assigning null leaves the stored time as it was.
				if(value != null)
					PlayerPrefs.SetString("CrossPromoTimestamp_" + ID, ((DateTime)value).ToString());
			}
		}
	}

	public static CrossPromotionData ActualCrossPromotionData { get; private set; }
	public static Texture2D BackgroundTexture { get; private set; }

	private static CrossPromotionManager instance;

	private void Awake()
	{
		instance = this;
	}

	public static void Initialize(CrossPromotionData crossPromotionData)
	{
		// Below level 3 the data is not kept, so a later Show or Link does nothing.
		if (GameManager.Player.Level >= 3)
		{
			ActualCrossPromotionData = crossPromotionData;
			if (ActualCrossPromotionData.PromoLink.Equals("payment", StringComparison.OrdinalIgnoreCase))
				Show();
		}			
	}

	public static void Show()
	{
		if (ActualCrossPromotionData != null)
		{
			if (ActualCrossPromotionData.PromoLink.Equals("payment", StringComparison.OrdinalIgnoreCase))
			{
				instance.StartCoroutine(instance.LoadTextureCoroutine(NetworkManager.BaseCdnUrl + ActualCrossPromotionData.PicturePath));
			}
			else
			{
				Debug.Log("CrossPromoManager.Show und kein payment\nPromo-Id: " + ActualCrossPromotionData.ID + "\nLink: " + ActualCrossPromotionData.PromoLink);
				var lastSeen = ActualCrossPromotionData.TimestampLastSeen;
				var now = DateTime.Now;
				// Seen yesterday at 10:00 gives today at 10:00, and the promotion shows again from
				// then on.
				var nextSeen = lastSeen != null ? ((DateTime)lastSeen).AddHours(24) : now;
				Debug.Log("CrossPromo: lastSeenTime: " + lastSeen + "\nactualTime: " + now + "\nnextSeenTime: " + nextSeen);
				if (lastSeen == null || nextSeen <= now)
				{
					instance.StartCoroutine(instance.LoadTextureCoroutine(NetworkManager.BaseCdnUrl + ActualCrossPromotionData.PicturePath));
					// The time is saved when the download starts, so a failed download still
					// counts as seen.
					ActualCrossPromotionData.TimestampLastSeen = now;
					Debug.Log("CrossPromoTimestampLastSeen: " + ActualCrossPromotionData.TimestampLastSeen);
				}
			}
				
		}			
	}

	public static void Close()
	{
		BackgroundTexture = null;
		ActualCrossPromotionData = null;

		// The window is closed only while it is open.
		if (GameManager.GetGUIElement(typeof(GUICrossPromotion)).gameObject.activeSelf)
			GameManager.GetGUIElement(typeof(GUICrossPromotion)).Close();
	}

	public static void Link()
	{
		if (ActualCrossPromotionData != null && ActualCrossPromotionData.PromoLink != null)
		{
			if (ActualCrossPromotionData.PromoLink.Equals("payment", StringComparison.OrdinalIgnoreCase))
				GameManager.OpenPaymentWindow();
			else
				OpenURLHelper.OpenURL(ActualCrossPromotionData.PromoLink);
		}

		// Closes even when there was no promotion or no link.
		Close();
	}

	private IEnumerator LoadTextureCoroutine(string picturePath)
	{
		var www = UnityWebRequestTexture.GetTexture(picturePath);

		www.chunkedTransfer = false;		
		www.useHttpContinue = false;

		yield return www.Send();

		if (string.IsNullOrEmpty(www.error) && ((DownloadHandlerTexture)www.downloadHandler).texture != null)
		{
			BackgroundTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
			// Close may have cleared the data while the download ran; the texture is then kept but
			// the window stays shut.
			if (ActualCrossPromotionData != null)
			{
				GameManager.GetGUIElement(typeof(GUICrossPromotion)).Open();
			}
		}
	}
}
