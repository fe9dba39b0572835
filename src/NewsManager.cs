/*
 * Decides which news entries listed by the server should be shown, and queues their windows.
 * SetActualNewsIds saves the ID list to PlayerPrefs and deletes last-seen stamps for IDs that are
 * no longer listed. It then checks each ID: unknown IDs go to a network request and cached ones go
 * to InitializeNews. InitializeNews applies the time-window and repeat rules. If an entry is due,
 * it records the stamp and starts a coroutine on the instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NewsManager : MonoBehaviour
{
	public enum NewsType
	{
		Standard,
		Payment
	}

	public class NewsEntry
	{
		public int ID;

		public DateTime StartTime;

		public DateTime EndTime;

		public string Headline;

		public string Text;

		public string ImagePath;

		public bool Daily;

		public int Interval;

		public int StartDelay;

		public Texture2D LoadedTexture;

		public NewsType Type;

		public DateTime? TimestampLastSeen
		{
			get
			{
				// Each entry has its own key. A missing or unparsable value reads as never seen,
				// which makes InitializeNews show the entry.
				string timestampText = PlayerPrefs.GetString("NewsTimestamp_" + ID, string.Empty);
				DateTime result;
				if (!string.IsNullOrEmpty(timestampText) && DateTime.TryParse(timestampText, out result))
				{
					return result;
				}
				return null;
			}
			set
			{
				if (value.HasValue)
				{
					PlayerPrefs.SetString("NewsTimestamp_" + ID, value.ToString());
				}
				else if (PlayerPrefs.HasKey("NewsTimestamp_" + ID))
				{
					PlayerPrefs.DeleteKey("NewsTimestamp_" + ID);
				}
			}
		}
	}

	private static readonly List<NewsEntry> newsEntries = new List<NewsEntry>();

	private static NewsManager instance;

	private static List<int> SavedNewsIds
	{
		get
		{
			// The IDs are stored as a comma-separated list such as "4,7,9". Empty or non-numeric
			// pieces are skipped, so an empty string gives an empty list.
			string[] idTexts = PlayerPrefs.GetString("NewsIDs", string.Empty).Split(',');
			List<int> list = new List<int>();
			foreach (string idText in idTexts)
			{
				int result;
				if (int.TryParse(idText, out result))
				{
					list.Add(result);
				}
			}
			return list;
		}
		set
		{
			string idList = string.Empty;
			if (value != null)
			{
				for (int i = 0; i < value.Count; i++)
				{
					idList += value[i];
					if (i < value.Count - 1)
					{
						idList += ",";
					}
				}
			}
			PlayerPrefs.SetString("NewsIDs", idList);
		}
	}

	public static void SetActualNewsIds(List<int> ids)
	{
		// Below level 3, nothing is stored or checked.
		if (GameManager.Player.Level < 3)
		{
			return;
		}
		List<int> savedNewsIds = SavedNewsIds;
		foreach (int savedId in savedNewsIds)
		{
			if (!ids.Contains(savedId))
			{
				PlayerPrefs.DeleteKey("NewsTimestamp_" + savedId);
			}
		}
		SavedNewsIds = ids;
		foreach (int id in ids)
		{
			CheckNewsForID(id);
		}
	}

	public static void CheckNewsForID(int newsID)
	{
		NewsEntry newsEntry = newsEntries.Find((NewsEntry obj) => obj.ID == newsID);
		if (newsEntry == null)
		{
			NetworkRequests.GetNews(newsID);
		}
		else
		{
			InitializeNews(newsEntry);
		}
	}

	public static void InitializeNews(NewsEntry newsEntry)
	{
		if (!newsEntries.Exists((NewsEntry obj) => obj.ID == newsEntry.ID))
		{
			newsEntries.Add(newsEntry);
		}
		bool showNews = false;
		DateTime now = DateTime.Now;
		if (now >= newsEntry.StartTime && now <= newsEntry.EndTime)
		{
			DateTime? timestampLastSeen = newsEntry.TimestampLastSeen;
			if (!timestampLastSeen.HasValue)
			{
				showNews = true;
			}
			else if (newsEntry.Daily)
			{
				// Daily entries come back once the calendar day changes: an entry seen at 23:50
				// shows again at 00:05 the next day.
				showNews |= timestampLastSeen.Value.Date < now.Date;
			}
			else
			{
				if (newsEntry.Interval != 0)
				{
					if (timestampLastSeen.Value.AddSeconds(newsEntry.Interval) <= now)
					{
						showNews = true;
					}
				}
				if (newsEntry.StartDelay != 0)
				{
					showNews = true;
				}
			}
		}
		else
		{
			// Outside the date window the stamp is cleared, so the entry counts as unseen if it
			// becomes active again.
			newsEntry.TimestampLastSeen = null;
		}
		if (showNews && !TutorialManager.TutorialActive)
		{
			// The entry is marked seen before its window appears, so a failed image download below
			// still counts as shown.
			newsEntry.TimestampLastSeen = now;
			instance.StartCoroutine(instance.ShowWindowCoroutine(newsEntry));
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private IEnumerator ShowWindowCoroutine(NewsEntry newsEntry)
	{
		if (newsEntry.LoadedTexture == null)
		{
			UnityWebRequest www = UnityWebRequestTexture.GetTexture(NetworkManager.BaseCdnUrl + newsEntry.ImagePath);
			www.chunkedTransfer = false;
			www.useHttpContinue = false;
			yield return www.Send();
			if (!string.IsNullOrEmpty(www.error) || ((DownloadHandlerTexture)www.downloadHandler).texture == null)
			{
				yield break;
			}
			newsEntry.LoadedTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
		}
		yield return new WaitForSeconds(1f);
		GUIDailyLoginBonus dailyLoginBonusWindow = (GUIDailyLoginBonus)GameManager.GetGUIElement(typeof(GUIDailyLoginBonus));
		// Waits until the daily login bonus window is hidden and then until the news window is
		// free, so queued entries appear one after another.
		while (dailyLoginBonusWindow.gameObject.activeSelf)
		{
			yield return null;
		}
		GUINews newsWindow = (GUINews)GameManager.GetGUIElement(typeof(GUINews));
		yield return new WaitForSeconds(newsEntry.StartDelay);
		while (newsWindow.gameObject.activeSelf)
		{
			yield return null;
		}
		newsWindow.Initialize(newsEntry);
	}
}
