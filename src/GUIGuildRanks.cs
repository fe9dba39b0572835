/*
 * Runs a guild ranking window. It requests guild pages and guild achievements through
 * NetworkRequests, then rebuilds the visible rows from prefabs when UpdateGuildsList or
 * UpdateAchievementsList is called with the results. Header clicks change a shared sort key and
 * direction and re-sort the cached guildList locally, with no new request. Paging, search and
 * page-entry handlers move GuildManager.CurrentGuildPage and request either the plain list or a
 * keyword search, choosing the search when the search box holds at least three characters. A
 * static instance, set in Awake and by both update methods when empty, lets the static
 * UpdateAchievements reach the live window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUIGuildRanks : MonoBehaviour
{
	/// <summary>
	/// Sort keys for the guild rows. Place sorts by guild.Rank, and Points is the key the Level
	/// header selects.
	/// </summary>
	private enum GuildOrder
	{
		Place,
		Name,
		Points,
		Members,
		ContestsWon,
		AchievementsAchieved
	}

	/// <summary>
	/// Window reached by the static UpdateAchievements; it stays null until Awake or one of the
	/// update methods has run.
	/// </summary>
	private static GUIGuildRanks instance;

	private List<GUIProfileAchievementElement> achievementsList;
	[SerializeField]
	private GameObject buttonPageBackward;

	[SerializeField]
	private GameObject buttonPageForward;

	/// <summary>
	/// The sort key and direction persist between list refreshes, so every new page arrives already
	/// sorted the way the user last chose.
	/// </summary>
	private GuildOrder currentGuildOrder;

	private bool currentGuildOrderAscending;

	private bool filterEnabled;

	[SerializeField]
	private UIGrid gridAchievements;

	[SerializeField]
	private UIGrid gridGuilds;

	private List<GUIGuildsRankingElement> guildElementsList;

	private List<GuildManager.Guild> guildList;

	/// <summary>
	/// Last page size and total guild count from a server result; calls that pass 0 for either
	/// reuse these, and the page count is their ratio rounded up.
	/// </summary>
	private int guildsPerPage;

	[SerializeField]
	private UIInput inputSearch;

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UIInput labelGuildPage;

	[SerializeField]
	private UILabel labelHeadline;

	[SerializeField]
	private UILabel labelNoGuildsFound;

	[SerializeField]
	private UILabel labelWhereAreWe;

	private int maxGuilds;

	[SerializeField]
	private GameObject prefabAchievement;

	[SerializeField]
	private GameObject prefabGuildElement;

	[SerializeField]
	private UIScrollView scrollViewAchievements;

	[SerializeField]
	private UIScrollView scrollViewGuilds;

	private string searchPhrase;

	[SerializeField]
	private UISprite spriteArrowAchievementsAchieved;

	[SerializeField]
	private UISprite spriteArrowContestsWon;

	[SerializeField]
	private UISprite spriteArrowLevel;

	[SerializeField]
	private UISprite spriteArrowMembers;

	[SerializeField]
	private UISprite spriteArrowName;

	[SerializeField]
	private UISprite spriteArrowRank;

	[SerializeField]
	private UIToggle toggleOnlyActiveAchievements;
	[SerializeField]
	private UIToggle toggleOnlyCompletedAchievements;

	/// <summary>
	/// Set by OnClickWhereAreWe and cleared by the first row that matches the player's own guild,
	/// so only one refresh highlights it.
	/// </summary>
	private bool whereAreWeActive;

	public UIScrollView ScrollViewGuilds
	{
		get
		{
			return scrollViewGuilds;
		}
	}

	public static void UpdateAchievements()
	{
		// Does nothing when no window exists yet, so achievement data arriving early is not shown
		// until the list is rebuilt later.
		if (instance == null)
		{
			return;
		}
		instance.UpdateAchievementsList();
	}

	public void Initialize()
	{
		// Resets to rank order, ascending, before any data arrives.
		currentGuildOrder = GuildOrder.Place;
		currentGuildOrderAscending = true;
		// Removing before adding keeps a single validator attached even when Initialize runs more
		// than once.
		inputSearch.onValidate -= ValidateGuildSearch;
		inputSearch.onValidate += ValidateGuildSearch;
		NetworkRequests.GetGuildAchievements();
		// Empty call clears old rows and sets up the lists before the page-1 request answers.
		UpdateGuildsList(new List<GuildManager.Guild>());
		NetworkRequests.ListGuilds(1);
		labelWhereAreWe.text = TranslationManager.GetTranslation("windowGuild_whereAreWe");
		labelHeadline.text = TranslationManager.GetTranslation("windowGuild_farmguilds");
		labelDescription.text = TranslationManager.GetTranslation("windowGuild_guildOverviewDesc");
		// Must follow the UpdateGuildsList call above, which sets the label to the no-guilds text;
		// this replaces it with the loading text until real data arrives.
		labelNoGuildsFound.text = TranslationManager.GetTranslation("windowGuild_loadingGuilds");
	}

	public void OnClickCreateGuild()
	{
		GameManager.GetGUIElement<GUICreateGuild>().Open();
	}

	public void OnClickJoinGuild()
	{
		// Checks run in order: no selection, full guild, level too low, then an apply or join
		// prompt depending on InviteOnly.
		if (GuildManager.CurrentSelectedGuild == null)
		{
			return;
		}
		// A guild with 20 of 20 members counts as full, since equality already blocks joining.
		if (GuildManager.CurrentSelectedGuild.MemberAmount >= GuildManager.CurrentSelectedGuild.MemberMaximum)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_guildFull"), TranslationManager.GetTranslation("Okay"));
			return;
		}
		if (GameManager.Player.Level < GuildManager.CurrentSelectedGuild.MemberMinLevel)
		{
			// The %%variable%% placeholder in the translated text is replaced with the guild's
			// minimum level.
			PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_levelToLow").Replace("%%variable%%", GuildManager.CurrentSelectedGuild.MemberMinLevel.ToString()), TranslationManager.GetTranslation("Okay"));
			return;
		}
		if (GuildManager.CurrentSelectedGuild.InviteOnly)
		{
			PopupManager.ChangePopupNumber(1);
			// The confirm button names the GuildManager.Instance method to call by string, and the
			// No button has no target.
			PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_applyForGuild").Replace("%%variable%%", GuildManager.CurrentSelectedGuild.Name), new PopupManager.PopupButton(TranslationManager.GetTranslation("ApplyForGuild"), GuildManager.Instance, "ApplyForGuild"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
			PopupManager.ChangePopupNumber(0);
		}
		else
		{
			PopupManager.ChangePopupNumber(1);
			PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_joinTheGuild").Replace("%%variable%%", GuildManager.CurrentSelectedGuild.Name), new PopupManager.PopupButton(TranslationManager.GetTranslation("JoinGuild"), GuildManager.Instance, "JoinGuild"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
			PopupManager.ChangePopupNumber(0);
		}
	}

	public void OnClickOrderByAchievementsAchieved()
	{
		// Clicking the active header flips the direction; clicking a different header starts at
		// ascending. The active arrow points at 90 degrees for ascending and -90 for descending,
		// while every other arrow is reset to 90 and hidden.
		currentGuildOrderAscending = (currentGuildOrder == GuildOrder.AchievementsAchieved) ? (!currentGuildOrderAscending) : true;
		currentGuildOrder = GuildOrder.AchievementsAchieved;
		spriteArrowAchievementsAchieved.transform.localEulerAngles = new Vector3(0f, 0f, (!currentGuildOrderAscending) ? (-90f) : 90f);
		spriteArrowLevel.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowMembers.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowRank.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowContestsWon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.gameObject.SetActive(false);
		spriteArrowMembers.gameObject.SetActive(false);
		spriteArrowName.gameObject.SetActive(false);
		spriteArrowRank.gameObject.SetActive(false);
		spriteArrowContestsWon.gameObject.SetActive(false);
		spriteArrowAchievementsAchieved.gameObject.SetActive(true);
		UpdateGuildsList(guildList);
	}

	public void OnClickOrderByContestsWon()
	{
		// Same header pattern as OnClickOrderByAchievementsAchieved, for contests won.
		currentGuildOrderAscending = (currentGuildOrder == GuildOrder.ContestsWon) ? (!currentGuildOrderAscending) : true;
		currentGuildOrder = GuildOrder.ContestsWon;
		spriteArrowContestsWon.transform.localEulerAngles = new Vector3(0f, 0f, (!currentGuildOrderAscending) ? (-90f) : 90f);
		spriteArrowLevel.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowMembers.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowRank.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowAchievementsAchieved.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.gameObject.SetActive(false);
		spriteArrowMembers.gameObject.SetActive(false);
		spriteArrowName.gameObject.SetActive(false);
		spriteArrowRank.gameObject.SetActive(false);
		spriteArrowContestsWon.gameObject.SetActive(true);
		spriteArrowAchievementsAchieved.gameObject.SetActive(false);
		UpdateGuildsList(guildList);
	}

	public void OnClickOrderByLevel()
	{
		// The Level header sorts by guild.Points and shows spriteArrowLevel.
		currentGuildOrderAscending = (currentGuildOrder == GuildOrder.Points) ? (!currentGuildOrderAscending) : true;
		currentGuildOrder = GuildOrder.Points;
		spriteArrowLevel.transform.localEulerAngles = new Vector3(0f, 0f, (!currentGuildOrderAscending) ? (-90f) : 90f);
		spriteArrowContestsWon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowMembers.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowRank.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowAchievementsAchieved.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.gameObject.SetActive(true);
		spriteArrowMembers.gameObject.SetActive(false);
		spriteArrowName.gameObject.SetActive(false);
		spriteArrowRank.gameObject.SetActive(false);
		spriteArrowContestsWon.gameObject.SetActive(false);
		spriteArrowAchievementsAchieved.gameObject.SetActive(false);
		UpdateGuildsList(guildList);
	}

	public void OnClickOrderByMembers()
	{
		// Same header pattern, for member count.
		currentGuildOrderAscending = (currentGuildOrder == GuildOrder.Members) ? (!currentGuildOrderAscending) : true;
		currentGuildOrder = GuildOrder.Members;
		spriteArrowMembers.transform.localEulerAngles = new Vector3(0f, 0f, (!currentGuildOrderAscending) ? (-90f) : 90f);
		spriteArrowContestsWon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowRank.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowAchievementsAchieved.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.gameObject.SetActive(false);
		spriteArrowMembers.gameObject.SetActive(true);
		spriteArrowName.gameObject.SetActive(false);
		spriteArrowRank.gameObject.SetActive(false);
		spriteArrowAchievementsAchieved.gameObject.SetActive(false);
		spriteArrowContestsWon.gameObject.SetActive(false);
		UpdateGuildsList(guildList);
	}

	public void OnClickOrderByName()
	{
		// Same header pattern, for guild name.
		currentGuildOrderAscending = (currentGuildOrder == GuildOrder.Name) ? (!currentGuildOrderAscending) : true;
		currentGuildOrder = GuildOrder.Name;
		spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, (!currentGuildOrderAscending) ? (-90f) : 90f);
		spriteArrowContestsWon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowMembers.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowRank.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowAchievementsAchieved.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.gameObject.SetActive(false);
		spriteArrowMembers.gameObject.SetActive(false);
		spriteArrowName.gameObject.SetActive(true);
		spriteArrowRank.gameObject.SetActive(false);
		spriteArrowAchievementsAchieved.gameObject.SetActive(false);
		spriteArrowContestsWon.gameObject.SetActive(false);
		UpdateGuildsList(guildList);
	}

	public void OnClickOrderByPlace()
	{
		// Same header pattern, for rank (Place).
		currentGuildOrderAscending = ((currentGuildOrder == GuildOrder.Place) ? (!currentGuildOrderAscending) : true);
		currentGuildOrder = GuildOrder.Place;
		spriteArrowRank.transform.localEulerAngles = new Vector3(0f, 0f, (!currentGuildOrderAscending) ? (-90f) : 90f);
		spriteArrowLevel.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowContestsWon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowMembers.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowAchievementsAchieved.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		spriteArrowLevel.gameObject.SetActive(false);
		spriteArrowMembers.gameObject.SetActive(false);
		spriteArrowName.gameObject.SetActive(false);
		spriteArrowRank.gameObject.SetActive(true);
		spriteArrowAchievementsAchieved.gameObject.SetActive(false);
		spriteArrowContestsWon.gameObject.SetActive(false);
		UpdateGuildsList(guildList);
	}

	public void OnClickPageBackward()
	{
		// Three characters is also the minimum OnClickSearch accepts, so paging stays on the
		// keyword search while one is active.
		if (inputSearch.value.Length >= 3)
		{
			// The shared page is decremented before the request, and the page sent is clamped to
			// at least 1.
			int page = --GuildManager.CurrentGuildPage;
			NetworkRequests.FindGuildByKeyword(inputSearch.value, (page <= 0) ? 1 : page);
		}
		else
		{
			int page = --GuildManager.CurrentGuildPage;
			NetworkRequests.ListGuilds((page <= 0) ? 1 : page);
		}
	}

	public void OnClickPageForward()
	{
		// No upper clamp here; UpdateGuildsList only shows this button while the current page is
		// below the last page.
		if (inputSearch.value.Length >= 3)
		{
			GuildManager.CurrentGuildPage++;
			NetworkRequests.FindGuildByKeyword(inputSearch.value, GuildManager.CurrentGuildPage);
		}
		else
		{
			int page = ++GuildManager.CurrentGuildPage;
			NetworkRequests.ListGuilds(page);
		}
	}

	public void OnClickSearch()
	{
		// Ignored while no guilds are loaded, for example before the first list answer arrives.
		if (guildList.Count == 0)
		{
			return;
		}
		// An empty box goes back to the plain list at page 1; one or two characters shows a
		// too-short popup; longer text starts a keyword search at page 1.
		if (string.IsNullOrEmpty(inputSearch.value))
		{
			GuildManager.CurrentGuildPage = 1;
			NetworkRequests.ListGuilds(1);
		}
		else if (inputSearch.value.Length < 3)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("guildSearch_toShort"), TranslationManager.GetTranslation("Okay"));
		}
		else
		{
			GuildManager.CurrentGuildPage = 1;
			NetworkRequests.FindGuildByKeyword(inputSearch.value, 1);
		}
	}

	public void OnClickToggle()
	{
		// Only a toggle that was just switched on clears the other one, so the filters are
		// exclusive; with both off, all achievements show.
		if (UIToggle.current.value)
		{
			if (UIToggle.current == toggleOnlyCompletedAchievements)
			{
				toggleOnlyActiveAchievements.value = false;
			}
			else if (UIToggle.current == toggleOnlyActiveAchievements)
			{
				toggleOnlyCompletedAchievements.value = false;
			}
		}
		// Rebuilds only once the player's guild and its achievements are loaded, because
		// UpdateAchievementsList reads them without a check.
		if (instance != null && GuildManager.MyGuild != null && GuildManager.MyGuild.Achievements != null)
		{
			UpdateAchievementsList();
		}
	}

	public void OnClickWhereAreWe()
	{
		// Clearing the box makes later paging use the plain list instead of the keyword search.
		inputSearch.value = string.Empty;
		NetworkRequests.FindMyGuild();
		whereAreWeActive = true;
	}

	public void OnEnterPageNumber()
	{
		bool UpdateLabel = true;
		// With 45 guilds at 20 per page, maxPage is ceil(2.25) = 3.
		int maxPage = Mathf.CeilToInt((float)maxGuilds / (float)guildsPerPage);
		if (labelGuildPage.value.Length > 0)
		{
			int newPage = 1;
			// With maxPage 3, "3" loads page 3. "5", "abc" or an empty box leave UpdateLabel true,
			// so the label is restored to something like "2/3".
			if (int.TryParse(labelGuildPage.value, out newPage) && newPage >= 1 && newPage <= maxPage)
			{
				UpdateLabel = false;
				GuildManager.CurrentGuildPage = newPage;
				NetworkRequests.ListGuilds(newPage);
			}
		}
		if (UpdateLabel)
		{
			labelGuildPage.value = GuildManager.CurrentGuildPage + "/" + maxPage;
		}
	}

	public void SelectGuild(GuildManager.Guild guild)
	{
		GuildManager.CurrentSelectedGuild = guild;
		labelHeadline.text = guild.Name;
		// An empty description falls back to the translated no-slogan text.
		labelDescription.text = ((guild.Description.Length <= 0) ? TranslationManager.GetTranslation("windowGuild_noSlogan") : guild.Description);
		foreach (GUIGuildsRankingElement guildElement in guildElementsList)
		{
			// Rows are matched by ID, so exactly the rows with the selected guild's ID are
			// highlighted and all others are cleared.
			if (guildElement.Guild.ID == guild.ID)
			{
				guildElement.Select(true);
			}
			else
			{
				guildElement.Select(false);
			}
		}
	}

	public void UpdateAchievementsList()
	{
		if (instance == null)
		{
			instance = this;
		}
		if (achievementsList == null)
		{
			achievementsList = new List<GUIProfileAchievementElement>();
		}
		else
		{
			// Old elements are destroyed and the list emptied before rebuilding, so every call
			// produces a fresh set.
			foreach (GUIProfileAchievementElement achievementElement in achievementsList)
			{
				DestroyImmediate(achievementElement.gameObject);
			}
			achievementsList.Clear();
		}
		foreach (GuildManager.Achievement achievement in GuildManager.MyGuild.Achievements)
		{
			// "Only active" skips achievements whose current amount has reached the target; "only
			// completed" skips those below it.
			if (toggleOnlyActiveAchievements.value && achievement.CurrentAmount >= achievement.TargetAmount)
			{
				continue;
			}
			if (toggleOnlyCompletedAchievements.value && achievement.CurrentAmount < achievement.TargetAmount)
			{
				continue;
			}
			GUIProfileAchievementElement achievementElement = Instantiate(prefabAchievement).GetComponent<GUIProfileAchievementElement>();
			achievementElement.gameObject.transform.parent = gridAchievements.transform;
			achievementElement.gameObject.transform.localScale = new Vector3(0.81f, 0.81f, 1f);
			achievementElement.InitializeGuildAchievement(achievement);
			achievementsList.Add(achievementElement);
		}
		// Lays out the new children in the grid, then returns the scroll view to its start
		// position.
		gridAchievements.Reposition();
		scrollViewAchievements.ResetPosition();
	}

	/// <summary>
	/// Passing 0 for the page size or the total keeps the values from the last call. Example:
	/// guilds on page 2 with (list, 20, 45) gives 3 pages, so the back button shows, the forward
	/// button shows, and the label reads "2/3".
	/// </summary>
	public void UpdateGuildsList(List<GuildManager.Guild> guilds, int currentGuildsPerPage = 0, int currentMaxGuilds = 0)
	{
		if (instance == null)
		{
			instance = this;
		}
		// The first call sets the default order and creates both lists, so guildList is never null
		// once this has run.
		if (guildElementsList == null)
		{
			currentGuildOrder = GuildOrder.Place;
			currentGuildOrderAscending = true;
			guildList = new List<GuildManager.Guild>();
			guildElementsList = new List<GUIGuildsRankingElement>();
		}
		buttonPageBackward.SetActive((GuildManager.CurrentGuildPage > 1));
		buttonPageForward.SetActive(value: false);
		if (currentGuildsPerPage == 0)
		{
			currentGuildsPerPage = guildsPerPage;
		}
		if (currentMaxGuilds == 0)
		{
			currentMaxGuilds = maxGuilds;
		}
		guildsPerPage = currentGuildsPerPage;
		maxGuilds = currentMaxGuilds;
		int maxPageNumber = Mathf.CeilToInt((float)currentMaxGuilds / (float)currentGuildsPerPage);
		buttonPageForward.SetActive(GuildManager.CurrentGuildPage < maxPageNumber);
		labelGuildPage.value = GuildManager.CurrentGuildPage + "/" + maxPageNumber;
		switch (currentGuildOrder)
		{
			case GuildOrder.Place:
				// Place and Name sort ascending when the flag is true (rank 1 first, A to Z). The
				// count keys below reverse this: when the flag is true, the largest value comes
				// first.
				guilds = ((!currentGuildOrderAscending) ? guilds.OrderByDescending((GuildManager.Guild guild) => guild.Rank).ToList() : guilds.OrderBy((GuildManager.Guild guild) => guild.Rank).ToList());
				break;
			case GuildOrder.ContestsWon:
				guilds = ((!currentGuildOrderAscending) ? guilds.OrderBy((GuildManager.Guild guild) => guild.ContestsWon).ToList() : guilds.OrderByDescending((GuildManager.Guild guild) => guild.ContestsWon).ToList());
				break;
			case GuildOrder.AchievementsAchieved:
				guilds = ((!currentGuildOrderAscending) ? guilds.OrderBy((GuildManager.Guild guild) => guild.AchievementsAchieved).ToList() : guilds.OrderByDescending((GuildManager.Guild guild) => guild.AchievementsAchieved).ToList());
				break;
			case GuildOrder.Points:
				guilds = ((!currentGuildOrderAscending) ? guilds.OrderBy((GuildManager.Guild guild) => guild.Points).ToList() : guilds.OrderByDescending((GuildManager.Guild guild) => guild.Points).ToList());
				break;
			case GuildOrder.Members:
				guilds = ((!currentGuildOrderAscending) ? guilds.OrderBy((GuildManager.Guild guild) => guild.MemberAmount).ToList() : guilds.OrderByDescending((GuildManager.Guild guild) => guild.MemberAmount).ToList());
				break;
			case GuildOrder.Name:
				guilds = ((!currentGuildOrderAscending) ? guilds.OrderByDescending((GuildManager.Guild guild) => guild.Name).ToList() : guilds.OrderBy((GuildManager.Guild guild) => guild.Name).ToList());
				break;
		}
		// Keeps the sorted list so header clicks can re-sort it without a new request.
		guildList = guilds;
		foreach (GUIGuildsRankingElement guildElement in guildElementsList)
		{
			// DestroyImmediate removes the old rows at once, so the grid's Reposition below only
			// sees the new children.
			DestroyImmediate(guildElement.gameObject);
		}
		guildElementsList.Clear();
		int index = 0;
		foreach (GuildManager.Guild currentGuild in guilds)
		{
			bool Add = true;
			if (Add)
			{
				GUIGuildsRankingElement rankingElement = Instantiate(prefabGuildElement).GetComponent<GUIGuildsRankingElement>();
				rankingElement.gameObject.transform.parent = gridGuilds.transform;
				rankingElement.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				// The own-guild highlight from OnClickWhereAreWe takes precedence over a match
				// with searchPhrase (trimmed, case-insensitive). Each flag is consumed by its
				// first matching row, and index is the row's position in sorted order.
				if (whereAreWeActive && GuildManager.MyGuild != null && GuildManager.MyGuild.ID == currentGuild.ID)
				{
					rankingElement.Initialize(currentGuild, this, index++, true, true);
					whereAreWeActive = false;
				}
				else if (!string.IsNullOrEmpty(searchPhrase) && searchPhrase.Trim().ToLower().Equals(currentGuild.Name.Trim().ToLower()))
				{
					rankingElement.Initialize(currentGuild, this, index++, true, true);
					searchPhrase = string.Empty;
				}
				else
				{
					rankingElement.Initialize(currentGuild, this, index++, false, false);
				}
				guildElementsList.Add(rankingElement);
			}
		}
		gridGuilds.Reposition();
		scrollViewGuilds.ResetPosition();
		// Replaces the loading text from Initialize; the label is shown only when no rows were
		// built.
		labelNoGuildsFound.text = TranslationManager.GetTranslation("windowGuild_noGuildsFound");
		labelNoGuildsFound.gameObject.SetActive(guildElementsList.Count == 0);
	}

	private void Awake()
	{
		// Registers this window for the static UpdateAchievements.
		instance = this;
	}

	private char ValidateGuildSearch(string text, int pos, char ch)
	{
		// Letters, digits, underscore, space and hyphen pass, so "Farm-Team_1" is accepted; any
		// other character gets '\0', which rejects it.
		if (char.IsLetterOrDigit(ch) || ch == '_' || ch == ' ' || ch == '-')
		{
			return ch;
		}
		return '\0';
	}
}
