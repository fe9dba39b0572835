/*
 * Runs a paged guild browser. UpdateGuildsList takes a list of guilds with a page size and a total
 * count, sorts the list by the active column, filters it if the filter is on, and rebuilds one row
 * element per guild under the grid. Rows call back into SelectGuild, which stores the guild in
 * GuildManager.CurrentSelectedGuild, shows its text, highlights that row and enables the join
 * button. Paging, search and the page-number input each change GuildManager.CurrentGuildPage and
 * then send a list or keyword request, so the shown and requested page share that one value.
 * Initialize must run before the click handlers, because its call to UpdateGuildsList creates the
 * lists they read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GUIGuildCreateGuild : MonoBehaviour
{
#region Fields

    [Header("Buttons")]
    [SerializeField]
    private UIButton buttonFilter;
    [SerializeField]
    private UIButton buttonJoinGuild;

    [Header("Additional Buttons")]
    [SerializeField]
    private GameObject buttonPageBackward;
    [SerializeField]
    private GameObject buttonPageForward;

    [Header("Lists & Grids")]
    [SerializeField]
    private UIGrid gridGuilds;

    [Header("Inputs")]
    [SerializeField]
    private UIInput inputSearch;

    [Header("Labels")]
    [SerializeField]
    private UILabel labelButtonJoinGuild;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UIInput labelGuildPage;
    [SerializeField]
    private UILabel labelHeadline;
    [SerializeField]
    private UILabel labelNoGuildsFound;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabGuildElement;

    [Header("ScrollView")]
    [SerializeField]
    private UIScrollView scrollViewGuilds;

    [Header("Sprite")]
    [SerializeField]
    private UISprite spriteArrowLanguage;
    [SerializeField]
    private UISprite spriteArrowLevel;
    [SerializeField]
    private UISprite spriteArrowMembers;
    [SerializeField]
    private UISprite spriteArrowName;
    [SerializeField]
    private UISprite spriteArrowRank;

    /// <summary>
    /// Column used for sorting in UpdateGuildsList, with its direction in the next field; clicking
    /// the same column flips the direction, and clicking another column starts it ascending.
    /// </summary>
    private GuildOrder      currentGuildOrder;
    private bool            currentGuildOrderAscending;
    /// <summary>
    /// Toggled by OnClickFilter; while true, UpdateGuildsList skips guilds that fail the filter
    /// rule instead of creating rows for them.
    /// </summary>
    private bool            filterEnabled;
    /// <summary>
    /// Row instances currently under the grid. They are destroyed and rebuilt on every
    /// UpdateGuildsList, and SelectGuild walks this list to set each row's highlight.
    /// </summary>
    private List<GUIGuildCreateGuildElement>    guildElementsList;
    /// <summary>
    /// Last sorted, unfiltered list, reused by the sort and filter handlers so they can redraw
    /// without a new request.
    /// </summary>
    private List<GuildManager.Guild>    guildList;
    /// <summary>
    /// Page size and total guild count from the last update that passed nonzero values; the page
    /// count is ceil(maxGuilds / guildsPerPage).
    /// </summary>
    private int             guildsPerPage;
    private int             maxGuilds;
    private string          searchPhrase;
#endregion

#region Properties
    public UIScrollView ScrollViewGuilds
    {
        get { return scrollViewGuilds; }
    }
#endregion

#region Public Methods

    /// <summary>
    /// Resets sorting to rank ascending, clears the rows and requests the first page. The join
    /// button stays disabled until SelectGuild runs.
    /// </summary>
    public void Initialize()
    {
        currentGuildOrder = GuildOrder.Place;
        currentGuildOrderAscending = true;
        // Removing before adding keeps the validator attached once, even when Initialize runs
        // again.
        inputSearch.onValidate -= ValidateGuildSearch;
        inputSearch.onValidate += ValidateGuildSearch;
        // Zeros make UpdateGuildsList keep the stored page size and total. On the first call this
        // also creates the lists that the handlers rely on.
        UpdateGuildsList(new List<GuildManager.Guild>(), 0, 0);
        NetworkRequests.ListGuilds(1);
        buttonJoinGuild.isEnabled = false;
        labelHeadline.text = TranslationManager.GetTranslation("windowGuild_farmguilds");
        labelDescription.text = TranslationManager.GetTranslation("windowGuild_guildOverviewDesc");
        // Set after the UpdateGuildsList call above, which writes the no-guilds text; in the
        // reverse order the label would read "no guilds found" while the request is still loading.
        labelNoGuildsFound.text = TranslationManager.GetTranslation("windowGuild_loadingGuilds");
    }

    public void OnClickCreateGuild()
    {
        GameManager.GetGUIElement<GUICreateGuild>().Open();
    }

    /// <summary>
    /// Ignored while no guilds are loaded. Otherwise it toggles the filter, recolors the button to
    /// show its state and redraws from guildList.
    /// </summary>
    public void OnClickFilter()
    {
        if (guildList.Count == 0)
            return;

        filterEnabled = !filterEnabled;
        buttonFilter.defaultColor = filterEnabled ? ColorConverter.HexToColor("0xC7FD55") : ColorConverter.HexToColor("0x687988");
        buttonFilter.UpdateColor(filterEnabled, true);
        UpdateGuildsList(guildList);
    }


    /// <summary>
    /// Checks run in order: a selection must exist, the guild must not be full, and the player must
    /// meet the minimum level. For example, 20 of 20 members shows the full popup. An invite-only
    /// guild opens the apply flow; any other guild opens the join flow.
    /// </summary>
    public void OnClickJoinGuild()
    {
        if (GuildManager.CurrentSelectedGuild == null)
            return;

        // alert if guild is full
        if (GuildManager.CurrentSelectedGuild.MemberAmount >= GuildManager.CurrentSelectedGuild.MemberMaximum)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_guildFull"),
                                  TranslationManager.GetTranslation("Okay"));
            return;
        }

        // alert if level to low to join
        if (GameManager.Player.Level < GuildManager.CurrentSelectedGuild.MemberMinLevel)
        {
            // The translated text carries a placeholder that is replaced with the guild's minimum
            // level.
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_levelToLow").Replace("%%variable%%", GuildManager.CurrentSelectedGuild.MemberMinLevel.ToString()),
                                  TranslationManager.GetTranslation("Okay"));
            return;
        }

        // otherwise apply/join
        if (GuildManager.CurrentSelectedGuild.InviteOnly)
        {
            GameManager.GetGUIElement<GUIGuildApplyInvite>().InitializeApplyForMembership();
        }
        else
        {
            GameManager.GetGUIElement<GUIGuildApplyInvite>().InitializeJoinGuild();
        }
    }

    public void OnClickOrderByLanguage()
    {
        // Example: with Language ascending, a Language click switches to descending; a later Level
        // click gives Level ascending.
        currentGuildOrderAscending = (currentGuildOrder != GuildOrder.Language) ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Language;
        // The active arrow points one way for ascending (90) and the other for descending (-90).
        // The other arrows are reset to 90 and hidden, so only the active column shows an arrow.
        spriteArrowLanguage.transform.localEulerAngles = new Vector3(0, 0, currentGuildOrderAscending ? 90 : -90);
        spriteArrowLevel.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowMembers.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowRank.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLevel.gameObject.SetActive(false);
        spriteArrowMembers.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowRank.gameObject.SetActive(false);
        spriteArrowLanguage.gameObject.SetActive(true);
        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Same toggle as the language header, applied to guild level.
    /// </summary>
    public void OnClickOrderByLevel()
    {
        currentGuildOrderAscending = (currentGuildOrder != GuildOrder.Level) ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Level;
        spriteArrowLevel.transform.localEulerAngles = new Vector3(0, 0, currentGuildOrderAscending ? 90 : -90);
        spriteArrowLanguage.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowMembers.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowRank.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLevel.gameObject.SetActive(true);
        spriteArrowMembers.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowRank.gameObject.SetActive(false);
        spriteArrowLanguage.gameObject.SetActive(false);
        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Same toggle, applied to member count.
    /// </summary>
    public void OnClickOrderByMembers()
    {
        currentGuildOrderAscending = (currentGuildOrder != GuildOrder.Members) ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Members;
        spriteArrowMembers.transform.localEulerAngles = new Vector3(0, 0, currentGuildOrderAscending ? 90 : -90);
        spriteArrowLanguage.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLevel.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowRank.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLevel.gameObject.SetActive(false);
        spriteArrowMembers.gameObject.SetActive(true);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowRank.gameObject.SetActive(false);
        spriteArrowLanguage.gameObject.SetActive(false);
        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Same toggle, applied to guild name.
    /// </summary>
    public void OnClickOrderByName()
    {
        currentGuildOrderAscending = (currentGuildOrder != GuildOrder.Name) ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Name;
        spriteArrowName.transform.localEulerAngles = new Vector3(0, 0, currentGuildOrderAscending ? 90 : -90);
        spriteArrowLanguage.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLevel.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowMembers.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowRank.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLevel.gameObject.SetActive(false);
        spriteArrowMembers.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(true);
        spriteArrowRank.gameObject.SetActive(false);
        spriteArrowLanguage.gameObject.SetActive(false);
        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Same toggle, applied to Rank, and drives the rank arrow.
    /// </summary>
    public void OnClickOrderByPlace()
    {
        currentGuildOrderAscending = (currentGuildOrder != GuildOrder.Place) ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Place;
        spriteArrowRank.transform.localEulerAngles = new Vector3(0, 0, currentGuildOrderAscending ? 90 : -90);
        spriteArrowLevel.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLanguage.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowMembers.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0, 0, 90);
        spriteArrowLevel.gameObject.SetActive(false);
        spriteArrowMembers.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowRank.gameObject.SetActive(true);
        spriteArrowLanguage.gameObject.SetActive(false);
        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Search mode is judged from the current input text: three or more characters, the same
    /// minimum OnClickSearch enforces. The shared page counter is decremented before the request is
    /// sent.
    /// </summary>
    public void OnClickPageBackward()
    {
        // if we are in search mode
        if (inputSearch.value.Length >= 3)
        {
            GuildManager.CurrentGuildPage--;
            NetworkRequests.FindGuildByKeyword(inputSearch.value, GuildManager.CurrentGuildPage);
        }
        else
        {
            int currentPage = --GuildManager.CurrentGuildPage;
            NetworkRequests.ListGuilds(currentPage);
        }
    }

    /// <summary>
    /// Mirror of OnClickPageBackward: the page counter is incremented first, then the keyword or
    /// list request is sent for the new page.
    /// </summary>
    public void OnClickPageForward()
    {
        // if we are in search mode
        if (inputSearch.value.Length >= 3)
        {
            GuildManager.CurrentGuildPage++;
            NetworkRequests.FindGuildByKeyword(inputSearch.value, GuildManager.CurrentGuildPage);
        }
        else
        {
            int currentPage = ++GuildManager.CurrentGuildPage;
            NetworkRequests.ListGuilds(currentPage);
        }
    }

    /// <summary>
    /// Ignored while no guilds are loaded. Empty input returns to page 1 of the full list, one or
    /// two characters show a popup, and a longer phrase starts a keyword search at page 1.
    /// </summary>
    public void OnClickSearch()
    {
        if (guildList.Count == 0)
            return;


        if (string.IsNullOrEmpty(inputSearch.value))
        {
            GuildManager.CurrentGuildPage = 1;
            NetworkRequests.ListGuilds(1);
            return;
        }

        if (inputSearch.value.Length < 3)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildSearch_toShort"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        GuildManager.CurrentGuildPage = 1;
        NetworkRequests.FindGuildByKeyword(inputSearch.value, 1);
    }

    public void OnClickWhereAreWe()
    {
    }

    /// <summary>
    /// Accepts only a whole number within 1 to the page count and then requests that list page.
    /// Example: 45 guilds at 20 per page gives 3 pages; "2" requests page 2, while "4" or "2/3"
    /// fails and the field is reset to "current/3".
    /// </summary>
    public void OnEnterPageNumber()
    {
        bool invalidValue = true;
        // Same page-count formula as UpdateGuildsList.
        int totalNumbersOfPage = Mathf.CeilToInt((float)maxGuilds / (float)guildsPerPage);
        if (labelGuildPage.value.Length > 0)
        {
            int currentPage = 1;
            if (int.TryParse(labelGuildPage.value, out currentPage))
            {
                if (currentPage >= 1 && currentPage <= totalNumbersOfPage)
                {
                    invalidValue = false;
                    GuildManager.CurrentGuildPage = currentPage;
                    NetworkRequests.ListGuilds(currentPage);
                }
            }
        }

        // if invalid restore current page
        if (invalidValue)
            labelGuildPage.value = GuildManager.CurrentGuildPage.ToString() + "/" + totalNumbersOfPage.ToString();
    }

    /// <summary>
    /// Matches rows by ID rather than by reference, so the highlight survives a rebuilt list. The
    /// button label follows the same InviteOnly split that OnClickJoinGuild uses.
    /// </summary>
    public void SelectGuild(GuildManager.Guild guild)
    {
        GuildManager.CurrentSelectedGuild = guild;
        labelHeadline.text = guild.Name;
        // Escaped "\n" sequences in the description become real line breaks; an empty description
        // falls back to the no-slogan text.
        labelDescription.text = guild.Description.Length > 0 ? guild.Description.Replace("\\n", "\n") : TranslationManager.GetTranslation("windowGuild_noSlogan");

        foreach (var element in guildElementsList)
        {
            if (element.Guild.ID == guild.ID)
            {
                element.Select(true);
            }
            else
            {
                element.Select(false);
            }
        }

        labelButtonJoinGuild.text = guild.InviteOnly ? TranslationManager.GetTranslation("windowGuild_apply") : TranslationManager.GetTranslation("windowGuild_join");
        buttonJoinGuild.isEnabled = true;
    }

    /// <summary>
    /// Rebuilds the table from guilds. Passing 0 for page size or total keeps the stored value, so
    /// sort and filter redraws can omit both.
    /// </summary>
    public void UpdateGuildsList(List<GuildManager.Guild> guilds, int currentGuildsPerPage = 0, int currentMaxGuilds = 0)
    {
        // Initialize lists and order
        if (this.guildElementsList == null)
        {
            currentGuildOrder = GuildOrder.Place;
            currentGuildOrderAscending = true;
            guildList = new List<GuildManager.Guild>();
            guildElementsList = new List<GUIGuildCreateGuildElement>();
        }


        // show backward button only when the current page is greater than page one
        buttonPageBackward.SetActive(GuildManager.CurrentGuildPage > 1);
        buttonPageForward.SetActive(false);

        if (currentGuildsPerPage == 0)
            currentGuildsPerPage = this.guildsPerPage;
        if (currentMaxGuilds == 0)
            currentMaxGuilds = this.maxGuilds;

        // Initialize new pages
        guildsPerPage = currentGuildsPerPage;
        maxGuilds = currentMaxGuilds;
        // Example: 45 guilds at 20 per page gives 2.25, rounded up to 3 pages, so the forward
        // button shows only while the current page is below 3.
        var numbersOfPage = Mathf.CeilToInt((float)currentMaxGuilds / (float)currentGuildsPerPage);
        buttonPageForward.SetActive(GuildManager.CurrentGuildPage < numbersOfPage);
        labelGuildPage.value = GuildManager.CurrentGuildPage.ToString() + "/" + numbersOfPage.ToString();

        // Order guilds to the current settings
        switch (currentGuildOrder)
        {
            case GuildOrder.Place:
                guilds = currentGuildOrderAscending ? guilds.OrderBy(guild => guild.Rank).ToList() : guilds.OrderByDescending(guild => guild.Rank).ToList();
                break;
            case GuildOrder.Language:
                guilds = currentGuildOrderAscending ? guilds.OrderBy(guild => guild.Language).ToList() :  guilds.OrderByDescending(guild => guild.Language).ToList();
                break;

            case GuildOrder.Level:
                guilds = currentGuildOrderAscending ? guilds.OrderBy(guild => guild.Level).ToList() : guilds.OrderByDescending(guild => guild.Level).ToList();
                break;

            case GuildOrder.Members:
                guilds = currentGuildOrderAscending ? guilds.OrderBy(guild => guild.MemberAmount).ToList() : guilds.OrderByDescending(guild => guild.MemberAmount).ToList();
                break;

            case GuildOrder.Name:
                guilds = currentGuildOrderAscending ? guilds.OrderBy(guild => guild.Name).ToList() : guilds.OrderByDescending(guild => guild.Name).ToList();
                break;

            default:
                break;
        }

        // save guild list
        guildList = guilds;

        // destroy old instances
        foreach (var element in this.guildElementsList)
        {
            // Immediate destruction removes the old rows as children now; deferred Destroy would
            // leave them in place when the grid repositions below.
            DestroyImmediate(element.gameObject);
        }
        guildElementsList.Clear();

        // Generate new elements
        var index = 0;
        foreach (var guild in guilds)
        {
            var available = true;

            if (available && filterEnabled)
            {
                // Under the filter a guild is hidden if its language is not "German", it is full,
                // it is invite-only, or its minimum level is above the player's.
                if (!guild.Language.Equals("German") ||
                    guild.MemberAmount >= guild.MemberMaximum ||
                    guild.InviteOnly ||
                    guild.MemberMinLevel > GameManager.Player.Level)
                {
                    available = false;
                }
            }

            if (available)
            {
                // Each row is parented under the grid, and its scale is reset to 1 after
                // reparenting.
                var element = Instantiate(prefabGuildElement).GetComponent<GUIGuildCreateGuildElement>();
                element.gameObject.transform.parent = gridGuilds.transform;
                element.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                // The first guild whose name equals searchPhrase, ignoring case and surrounding
                // spaces, is created selected and centered; clearing the phrase keeps later
                // matches unselected. index counts only the rows created, so stripes alternate
                // over visible rows.
                if (!string.IsNullOrEmpty(searchPhrase) && searchPhrase.Trim().ToLower().Equals(guild.Name.Trim().ToLower()))
                {
                    element.Initialize(guild, this, index++, true, true);
                    searchPhrase = string.Empty;
                }
                else
                {
                    element.Initialize(guild, this, index++, false, false);
                }
                guildElementsList.Add(element);
            }
        }

        gridGuilds.Reposition();
        scrollViewGuilds.ResetPosition();

        labelNoGuildsFound.text = TranslationManager.GetTranslation("windowGuild_noGuildsFound");
        // The no-guilds label shows only when no row was created, which includes the case where
        // the filter hid every guild.
        labelNoGuildsFound.gameObject.SetActive(guildElementsList.Count == 0);
    }

#endregion

#region Private Methods

    /// <summary>
    /// Input validator: letters, digits, underscore, space and hyphen pass through; returning '\0'
    /// drops the typed character.
    /// </summary>
    private char ValidateGuildSearch(string text, int pos, char ch)
    {
        if (char.IsLetterOrDigit(ch) || ch == '_' || ch == ' ' || ch == '-')
            return ch;

        return '\0';
    }
#endregion

#region Enums
    /// <summary>
    /// Sort columns; Place sorts by Rank.
    /// </summary>
    private enum GuildOrder
    {
        Place,
        Name,
        Level,
        Members,
        Language
    }
#endregion
}
