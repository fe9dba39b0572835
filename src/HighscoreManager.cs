/*
 * Keeps the last highscore page, its sort order and any searched player name in static properties.
 * It fetches pages through NetworkRequests and shows them from InitializeCallback. Each request
 * path either clears the searched name (page requests) or sets it (name search). Requests send the
 * sort order as the lowercase enum name, such as "quests".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HighscoreManager : MonoBehaviour
{
	/// <summary>
	/// Defaults to Score, the enum's first value, until a request sets it.
	/// </summary>
	public static HighscoreManager.HighscoreSorting Sorting { get; private set; }

	public static List<HighscoreManager.HighscoreData> Highscore { get; private set; }

	public static int CurrentPage { get; private set; }

	public static int MaxPages { get; private set; }

	public static string PlayerNameSearched { get; private set; }

	/// <summary>
	/// Re-requests page 0 with the current sorting; the overload it calls clears the searched name.
	/// </summary>
	public static void Initialize()
	{
		HighscoreManager.Initialize(HighscoreManager.Sorting, 0);
	}

	public static void Initialize(int page)
	{
		HighscoreManager.PlayerNameSearched = string.Empty;
		HighscoreManager.Initialize(HighscoreManager.Sorting, page);
	}

	/// <summary>
	/// Keeps the current sorting and searches by name.
	/// </summary>
	public static void Initialize(string playerName)
	{
		HighscoreManager.Initialize(HighscoreManager.Sorting, playerName);
	}

	public static void Initialize(HighscoreManager.HighscoreSorting sorting, int page)
	{
		HighscoreManager.PlayerNameSearched = string.Empty;
		HighscoreManager.Sorting = sorting;
		NetworkRequests.GetHighscore(sorting.ToString().ToLower(), page);
	}

	public static void Initialize(HighscoreManager.HighscoreSorting sorting, string playerName)
	{
		HighscoreManager.Sorting = sorting;
		HighscoreManager.PlayerNameSearched = playerName;
		NetworkRequests.GetHighscore(sorting.ToString().ToLower(), playerName);
	}

	/// <summary>
	/// Switches to the profile menu only when it is not already open, then stores the page data
	/// before opening the highscore tab that shows it.
	/// </summary>
	public static void InitializeCallback(List<HighscoreManager.HighscoreData> highscoreData, int maxPages, int currentPage)
	{
		if (GameManager.ActualGameState != GameManager.GameState.Profile)
		{
			GameManager.OpenProfileMenu();
		}
		HighscoreManager.CurrentPage = currentPage;
		HighscoreManager.MaxPages = maxPages;
		HighscoreManager.Highscore = highscoreData;
		((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabHighscore();
	}

	public static void SearchPlayer()
	{
		SearchManager.Initialize(SearchManager.SearchMode.Highscore);
	}

	public enum HighscoreSorting
	{
		Score,
		Quests,
		Tasks
	}

	public class HighscoreData
	{
		public string Name;

		public int Rank;

		public int Level;

		public int Points;

		public int Quests;

		public int Tasks;

		public bool BlockedForPlayer;
	}
}
