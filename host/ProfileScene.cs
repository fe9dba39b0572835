using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the prefabs of the profile and settings windows hold: the profile's tabs and the stats
	/// tab's Google Play button are windows of their own, the settings' toggles and track rows and
	/// the rating's stars call their handlers, the achievement tab shows a page of five.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The toggles whose onChange the prefab points at a handler of their window.</summary>
		private static readonly Dictionary<Type, string[]> toggleHandlers = new Dictionary<Type, string[]>
		{
			{ typeof(GUISettings), new[] { "toggleSound", "OnClickChangeSound", "toggleMusic", "OnClickChangeMusic",
				"toggleVsync", "OnClickChangeVsync", "toggleReflections", "OnClickChangeReflections",
				"toggleDeactivateNotifications", "OnClickChangeDeactivateNotifications",
				"toggleNotificationReminder", "OnClickNotificationReminder", "toggleNotificationWholesale", "OnClickNotificationWholesale",
				"toggleNotificationEvents", "OnClickNotificationEvents",
				"toggleAutomaticChangeOfField", "ToggleAllowAutomaticChangeOfField", "toggleInstantFinishAll", "ToggleAllowInstantFinishAll" } },
			{ typeof(GUIVideoAdsSettings), new[] { "togglePersonalizedAds", "OnClickPersonalizedAds" } },
			{ typeof(GUIProfileHighscore), new[] { "togglePoints", "TogglePoints", "toggleCustomers", "ToggleCustomers", "toggleTasks", "ToggleTasks" } },
			{ typeof(GUIProfileAchievement), new[] { "toggleDisplayNextAchievements", "OnClickToggleDisplay", "toggleDisplayFinishedAchievements", "OnClickToggleDisplay" } },
			{ typeof(GUIFinishImmediately), new[] { "toggleInstantFinishAll", "ToggleAllowInstantFinishAll" } },
			{ typeof(GUIStoryQuest), new[] { "toggleActiveQuests", "OnClickToggleActiveQuests" } },
		};

		private static void ProfileWindows(GameObject uiRoot)
		{
			Nest<GUIProfileMenu, GUIProfileStats>(uiRoot, "tabStats");
			Nest<GUIProfileMenu, GUIProfileAchievement>(uiRoot, "tabAchievements");
			Nest<GUIProfileMenu, GUIProfileHighscore>(uiRoot, "tabHighscore");
			GUIProfileStats stats = uiRoot.GetComponentInChildren<GUIProfileStats>(true);
			GUIGooglePlayGamesServices google = uiRoot.GetComponentInChildren<GUIGooglePlayGamesServices>(true);
			UnityEngine.Object.DestroyImmediate(stats.transform.Find("buttonGoogle").gameObject);
			google.transform.parent = stats.transform;
			Set(stats, "buttonGoogle", google.gameObject);
			Set(uiRoot.GetComponentInChildren<GUIProfileAchievement>(true), "elementsPerPage", 5);

			foreach (KeyValuePair<Type, string[]> window in toggleHandlers)
			{
				MonoBehaviour script = Array.Find(uiRoot.GetComponentsInChildren<MonoBehaviour>(true), obj => obj.GetType() == window.Key);
				for (int i = 0; i < window.Value.Length; i += 2)
				{
					script.transform.Find(window.Value[i]).GetComponent<UIToggle>().onChange.Add(new EventDelegate(script, window.Value[i + 1]));
				}
			}

			GUIRating rating = uiRoot.GetComponentInChildren<GUIRating>(true);
			foreach (UIButton star in Get<List<UIButton>>(rating, "starButtons"))
			{
				star.onClick.Add(new EventDelegate(rating, "OnClickStar"));
			}

			// One row for each track of the playlist: its name, its toggle, play and pause.
			GUISettings settings = uiRoot.GetComponentInChildren<GUISettings>(true);
			GUISettings.UIMusicTracklist track = new GUISettings.UIMusicTracklist
			{
				LabelName = new GameObject("LabelName").AddComponent<UILabel>(),
				Toggle = new GameObject("Toggle").AddComponent<UIToggle>(),
				ButtonPlay = new GameObject("ButtonPlay").AddComponent<UIButton>(),
				ButtonPause = new GameObject("ButtonPause").AddComponent<UIButton>()
			};
			foreach (Component part in new Component[] { track.LabelName, track.Toggle, track.ButtonPlay, track.ButtonPause })
			{
				part.transform.parent = settings.transform;
			}
			track.Toggle.onChange.Add(new EventDelegate(settings, "OnClickChangeTrack"));
			track.ButtonPlay.onClick.Add(new EventDelegate(settings, "OnClickPlay"));
			track.ButtonPause.onClick.Add(new EventDelegate(settings, "OnClickPause"));
			Set(settings, "musicTrackList", new List<GUISettings.UIMusicTracklist> { track });
		}

		/// <summary>A window that the prefab of another holds in a field, as its child. (The field's
		/// placeholder was the outer window itself, a GUIBase too.)</summary>
		private static void Nest<TOuter, TInner>(GameObject uiRoot, string field) where TOuter : Component where TInner : Component
		{
			TOuter outer = uiRoot.GetComponentInChildren<TOuter>(true);
			TInner inner = uiRoot.GetComponentInChildren<TInner>(true);
			inner.transform.parent = outer.transform;
			Set(outer, field, inner);
		}
	}
}
