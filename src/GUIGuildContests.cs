/*
 * Drives the guild contest panel, which has two views: a list of contests with details of the
 * selected one, and a current-contest view with a paged, sortable guild ranking, storage count and
 * donation buttons. Instance methods reset the views and send NetworkRequests, and the static
 * Update methods fill the views from the lists passed to them. All of them reach the scene object
 * through the single static instance set in Awake. Initialize asks for the current contest and the
 * contest list, and UpdateCurrentContest then asks for storage, rankings and past seasons.
 * FixedUpdate counts down and shows the contest timers.
 */
using System.Linq;
using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine;

/// <summary>
/// Static members read and write fields of instance, so an object of this component must have run
/// Awake or SetInstance before any of them is called.
/// </summary>
public class GUIGuildContests: MonoBehaviour
{

    /// <summary>
    /// Static
    /// </summary>
    #region Static 

    public static GuildManager.Contest CurrentContest
    {
        // Yields null both when there is no instance and when the panel is on the all-contests
        // view, because currentContest is non-null only while the current-contest view is shown.
        get { return instance != null ? instance.currentContest : null; }
    }

    public static List<GuildManager.StorageSlot> CurrentStorageSlots 
    {
        // Holds only the unlocked slots of the last storage result, and stays null until
        // UpdateCurrentContestStorageResult has run for the current contest.
        get { return instance.currentStorageSlots; }
    }

    /// <summary>
    /// Zeigt den Container für die ausgewählte Veranstaltung
    /// </summary>
    /// <param name="contest"></param>
    public static void SelectContest(GuildManager.Contest contest)
    {
        // While a current contest is shown, clicks in the contest list change nothing, so the
        // details container cannot switch underneath the current-contest view.
        if (instance.currentContest != null)
        {
            return;
        }

        instance.selectedContest = contest;
        // The jump buttons are set up only when the production side knows the contest item;
        // otherwise they keep their previous item.
        ProductionManager.Item item = ProductionManager.GetItem(instance.selectedContest.ItemID);

        if (item != null)
        {
            foreach (GUIJumpToBuilding jumpToBuilding in instance.jumpToBuilding)
            {
                jumpToBuilding.PopupToClose = GUIGuild.Instance;
                jumpToBuilding.Initialize(item);
            }
        }

        instance.containerAllContestsInfo.SetActive(true);
        instance.labelAllContestsHeader.text = contest.Name;
        // The icon sprite name is built from the item ID; for example, ItemID 12 gives "Icon_12".
        AtlasManager.SetIconAtlas("Icon_" + contest.ItemID, ref instance.spriteAllContestsItem); 

        foreach(GUIGuildContestElement element in instance.currentContests)
        {
            // The element whose contest ID equals the clicked one is marked selected and all
            // others are unmarked, so exactly one stays highlighted while IDs are unique.
            element.MarkAsSelected(element.CurrentContest.ID == contest.ID);
        }
    }

    /// <summary>
    /// Erhält die aktuellen Veranstaltungen.
    /// </summary>
    /// <param name="contests"></param>
    public static void UpdateContests(List<GuildManager.Contest> contests)
    {
        // The list is stored before the firstContestUpdate check, so currentGuildContests always
        // holds the newest server list even when the view is not rebuilt.
        instance.currentGuildContests = contests;

        // The list is rebuilt only while firstContestUpdate is true; Awake sets it true each time
        // the panel object wakes.
        if (firstContestUpdate)
        {
            // With no contests, the loading label shows the no-contests text and the method
            // returns before ClearContests, so elements from an earlier list stay in the grid.
            if (contests.Count == 0)
            {
                instance.labelAllContestsLoading.text = TranslationManager.GetTranslation("guildContests_noContests");
                return;
            }
            
            instance.labelAllContestsLoading.gameObject.SetActive(false);
            instance.labelAllContestDesc.text = TranslationManager.GetTranslation("guildContests_contestDesc");
            instance.spriteAllContestDescBG.gameObject.SetActive(false);

            // ClearContests also sets selectedContest to null, so the date check below always
            // falls back to the first contest of the new list.
            instance.ClearContests();

            // The list container replaces the current-contest container only when no current
            // contest is known, so a running contest keeps its view.
            if ((contests != null) && (contests.Count > 0) && (instance.currentContest == null))
            {
                instance.containerAllContests.SetActive(true);
                instance.containerCurrentContest.SetActive(false);
            }

            //Create the elements
            foreach (GuildManager.Contest contest in contests)
            {
                // One element is created per contest in list order, so currentContests[0] belongs
                // to contests[0], which the later code treats as the most recent contest.
                GameObject containerGo = GameObject.Instantiate(instance.prefabContentElement);
                GUIGuildContestElement element = containerGo.GetComponent<GUIGuildContestElement>();

                element.gameObject.SetActive(true);
                element.Initialize(contest);
                instance.currentContests.Add(element);
                // Assigning transform.parent keeps the world scale, so the local scale is reset to
                // 1 afterwards to match the grid.
                element.transform.parent = instance.gridAllContests.transform;
                element.transform.localScale = new Vector3(1f, 1f, 1f);
                element.gameObject.SetActive(true);
            }

            // Any exception from the culture lookup or the date checks is only logged, so the
            // first element is still selected and the grid still laid out below.
            try
            {
                var culture = LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage);

                if (culture == null)
                {
                    culture = LanguageHelper.GetDefaultCultureInfo(SystemLanguage.English);
                }

                System.DateTime dtJoinedGuild;
                System.DateTime dtLastContest;

                // Both dates are parsed with the thread culture. If either fails to parse, the
                // join check is skipped and the contest stays open to the player.
                if (System.DateTime.TryParse(GuildManager.Me.JoinDate, out dtJoinedGuild))
                {
                    //selectedContest was already selected
                    if (System.DateTime.TryParse((instance.selectedContest != null)? instance.selectedContest.StartDate : instance.currentGuildContests[0].StartDate, out dtLastContest) && instance.currentGuildContests[0] != null)
                    {
                        // Example: joined on the 10th and the newest contest started on the 8th,
                        // so the player sees the not-allowed text and no participate button.
                        if (dtJoinedGuild > dtLastContest) //Wer zuletzt rejoint guck guck, darf nicht daran teilnehmen bzw sich überhaupt anschauen
                        {
                            // In this branch the background sprite is shown, the participate
                            // button is hidden and the timer label is switched on, which lets
                            // FixedUpdate show the lengthened EndTimer of contest 0.
                            instance.labelAllContestDesc.text = TranslationManager.GetTranslation("guild_noContest");
                            instance.spriteAllContestDescBG.gameObject.SetActive(true);
                            instance.buttonParticipate.gameObject.SetActive(false);
                            //should be most recent contest (index 0)
                            instance.selectedContest = instance.currentGuildContests[0];
                            // EndTimer is in seconds, so for example 600 becomes 7800, which
                            // FixedUpdate then shows in the hours format.
                            instance.selectedContest.EndTimer += 7200d; //Prepare for a new contest initialization in about 2 hours.
                            instance.labelAllContestsTimer.gameObject.SetActive(true);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("Dumm gelaufen, Keule: " + e.ToString());
            }

            // The list cannot be empty here, because an empty list returned early above. Clicking
            // the first element makes it the shown contest.
            instance.currentContests[0].OnClickElement();
            // Reposition lays out the new children in the grid, and ResetPosition then scrolls the
            // list back to its start.
            instance.gridAllContests.Reposition();
            instance.scrollViewAllContest.ResetPosition();
        }
    }

    /// <summary>
    /// Zeigt den Container für die aktuelle Veranstaltung an.
    /// </summary>
    /// <param name="contest"></param>
    public static void UpdateCurrentContest(GuildManager.Contest contest)
    {
        // Stored even when null. A null contest leaves the views as they are, but it stops the
        // countdown in FixedUpdate and lets SelectContest work again.
        instance.currentContest = contest;
        
        if (contest != null)
        {
            instance.containerAllContests.SetActive(false);
            instance.containerCurrentContest.SetActive(true);

            //add the validation for the search input
            instance.inputCurrentContestSearch.onValidate -= instance.ValidateGuildSearch;
            // The handler was removed just above before being added again, so repeated calls to
            // this method leave exactly one validator attached.
            instance.inputCurrentContestSearch.onValidate += instance.ValidateGuildSearch;

            // The same value -3 also hides the donate-to-guild button further down, so an excluded
            // member sees the not-ready text and cannot donate.
            if (GuildManager.Me.ContestContribution == -3) //Wurde von der aktuellen Teilnahme exkludiert.
            {
                instance.spriteCurrentContestDescBG.gameObject.SetActive(true);
                instance.labelcurrentContestDesc.text = TranslationManager.GetTranslation("guild_contestNotReady");
            }
            else
            {
                instance.spriteCurrentContestDescBG.gameObject.SetActive(false);
                instance.labelcurrentContestDesc.text = string.Empty;
            }


            // The ranking loading label stays visible until UpdateGuildsList hides it, or shows
            // the no-results text when no rows come back.
            instance.labelContestRanksLoading.gameObject.SetActive(true);
            instance.labelContestRanksLoading.text = TranslationManager.GetTranslation("guildContests_loadingRanking");

            // The previous-contest button stays disabled until UpdateLastContestSeasons receives a
            // non-empty list, which the seasons request at the end of this method asks for.
            instance.buttonLastContest.isEnabled = false;
            
            instance.buttonDonateToGuild.gameObject.SetActive(GuildManager.Me.ContestContribution != -3);
            // Donating to the contest is offered only while the current season is shown and only
            // to members whose Role is 2 or lower.
            instance.buttonDonateToContest.gameObject.SetActive(instance.lastSelectedPastContestSeason == null && GuildManager.Me.Role <= 2);

            ProductionManager.Item item = ProductionManager.GetItem(contest.ItemID);

            if (item != null)
            {
                foreach (GUIJumpToBuilding jumpToBuilding in instance.jumpToBuilding)
                {
                    jumpToBuilding.PopupToClose = GUIGuild.Instance;
                    jumpToBuilding.Initialize(item);
                }
            }
            
            foreach (UILabel label in instance.labelCurrentContest)
            {
                label.text = contest.Name;
            }
            
            foreach (UISprite sprite in instance.spriteCurrentContestItem)
            {
                // A foreach variable cannot be passed by ref, so each sprite goes through a local
                // copy; a new reference assigned to temp is discarded after each pass.
                UISprite temp = sprite;
                AtlasManager.SetIconAtlas("Icon_" + contest.ItemID, ref temp);
            }
            
            // The "N0" format adds group separators and no decimals; for example, 12345 becomes
            // "12,345" with an English culture.
            instance.labelCurrentContestItemsDonated.text = contest.ItemsDonated.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            // The placeholder stays until UpdateCurrentContestStorageResult writes the summed
            // amount.
            instance.labelCurrentContestItemsInStock.text = "-";
            instance.labelContestSelection.text = instance.lastSelectedPastContestSeason == null ? TranslationManager.GetTranslation("guildContests_selectionCurrentContest") : TranslationManager.GetTranslation("guildContests_selectionPreviousContest");
            
            // For a past season the timer label says ended at once, because FixedUpdate does not
            // count down while lastSelectedPastContestSeason is set.
            if (instance.lastSelectedPastContestSeason != null)
            {
                instance.labelCurrentContestTimer.text = TranslationManager.GetTranslation("ended");    
            }

            // The ranking page is reset to 1 before the request, so the paging buttons and the
            // page label start at the first page for the newly shown contest.
            GuildManager.CurrentGuildPage = 1;
            NetworkRequests.GetGuildStorage();
            NetworkRequests.GetGuildContestRankings(GuildManager.CurrentGuildPage, contest.Season);
            
            NetworkRequests.GetGuildContestSeasons();
        }
    }

    /// <summary>
    /// Wird aufgerufen sobald das Result für den Storagebestand zurückkommt.
    /// </summary>
    /// <param name="slots"></param>
    public static void UpdateCurrentContestStorageResult(List<GuildManager.StorageSlot> slots)
    {
        // Storage results that arrive while the panel is inactive, or while no current contest is
        // shown, are dropped without touching the labels.
        if (instance == null || !instance.gameObject.activeSelf || instance.currentContest == null)
        {
            return;
        }

        // Only unlocked slots are kept for the donation buttons, but the stock sum below adds the
        // amounts of all slots in the result, locked ones included.
        instance.currentStorageSlots = slots.FindAll(obj => obj.Unlocked == true);

        int amount = 0;

        foreach (GuildManager.StorageSlot slot in slots)
        {
            if (slot.ItemID == instance.currentContest.ItemID)
            {
                amount += slot.Amount;
            }
        }

        // Example: two slots of the contest item with 300 and 1200 give "1,500" with an English
        // culture.
        instance.labelCurrentContestItemsInStock.text = amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    /// <summary>
    /// Erhaltet die Liste der Rankings der aktuellen Veranstaltung.
    /// </summary>
    /// <param name="guilds"></param>
	/// <param name="currentGuildsPerPage"></param>
    /// <param name="currentMaxGuilds"></param>
	public static void UpdateGuildsList(List<GuildManager.Guild> guilds, int currentGuildsPerPage = 0, int currentMaxGuilds = 0)
    {
        // A null list leaves the table and the paging untouched.
        if (guilds == null)
        {
            return;
        }
        // The first call creates the lists and starts with the Place order, ascending. Later calls
        // keep whatever sort order the user picked.
        if (instance.guildElementsList == null)
        {
            instance.currentGuildOrder = GuildOrder.Place;
            instance.currentGuildOrderAscending = true;
            instance.guildList = new List<GuildManager.Guild>();
            instance.guildElementsList = new List<GUIGuildContestRankingElement>();
        }

        // The back button shows on any page after the first; the forward button is switched off
        // here and switched on again below from the page count.
        instance.buttonPageBackward.SetActive(GuildManager.CurrentGuildPage > 1);
        instance.buttonPageForward.SetActive(false);

        // A value of 0 means the caller passed none, as the sort buttons do, so the sizes from the
        // last server result are reused.
        if (currentGuildsPerPage == 0)
        {
            currentGuildsPerPage = instance.guildsPerPage;
        }

        if (currentMaxGuilds == 0)
        {
            currentMaxGuilds = instance.maxGuilds;
        }

        instance.guildsPerPage = currentGuildsPerPage;
        instance.maxGuilds = currentMaxGuilds;
        // The page count rounds up; for example, 45 guilds at 20 per page gives 2.25, so 3 pages
        // and the label "1/3".
        int page = Mathf.CeilToInt((float)((float)currentMaxGuilds * 1f / (float)currentGuildsPerPage * 1f));
        instance.buttonPageForward.SetActive(GuildManager.CurrentGuildPage < page);
        instance.labelCurrentContestRanksPage.value = GuildManager.CurrentGuildPage + "/"
            + page;

        // For Place, ascending puts the lowest rank number first. For every other column the
        // ascending flag sorts highest first, so it means the column's default direction.
        switch (instance.currentGuildOrder)
        {
            case GuildOrder.Place:
                guilds = instance.currentGuildOrderAscending ? guilds.OrderBy(guild => guild.Rank).ToList() : guilds.OrderByDescending(guild => guild.Rank).ToList();
                break;
            case GuildOrder.GuildKudos:
                guilds = instance.currentGuildOrderAscending ? guilds.OrderByDescending(guild => guild.KudosPerMemberForFinishingSeason).ToList() : guilds.OrderBy(guild => guild.KudosPerMemberForFinishingSeason).ToList();
                break;
            case GuildOrder.GuildXP:
                guilds = instance.currentGuildOrderAscending ? guilds.OrderByDescending(guild => guild.XPForFinishingSeason).ToList() : guilds.OrderBy(guild => guild.XPForFinishingSeason).ToList();
                break;
            case GuildOrder.Name:
                // With the ascending flag set, names sort in reverse order, so "Zeta" comes before
                // "Alpha".
                guilds = instance.currentGuildOrderAscending ? guilds.OrderByDescending(guild => guild.Name).ToList() : guilds.OrderBy(guild => guild.Name).ToList();
                break;
            case GuildOrder.Products:
                guilds = instance.currentGuildOrderAscending ? guilds.OrderByDescending(guild => guild.ItemsDonatedInSeason).ToList() : guilds.OrderBy(guild => guild.ItemsDonatedInSeason).ToList();
                break;
        }
        // The sorted list is kept so that the sort buttons can re-sort it without a new request.
        instance.guildList = guilds;

        foreach (GUIGuildContestRankingElement element in instance.guildElementsList)
        {
            // Rows are destroyed at once rather than at frame end, so the Reposition below lays
            // out only the new rows.
            GameObject.DestroyImmediate(element.gameObject);
        }

        instance.guildElementsList.Clear();
        int Counter = 0;

        foreach (GuildManager.Guild guild in guilds)
        {
            // Rows are created in sorted order, and Counter gives each row its index in that
            // order.
            GUIGuildContestRankingElement element = GameObject.Instantiate(instance.prefabGuildContestRankingElement).GetComponent<GUIGuildContestRankingElement>();
                        
            element.gameObject.transform.parent = instance.gridGuildRanking.transform;
            // The new rows are scaled to 0.9, set after parenting because assigning the parent
            // keeps the world scale.
            element.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

            //falls WhereAreWe gedrückt wurde, soll seine Gilde automatisch markiert werden.
            if (instance.whereAreWeActive && GuildManager.MyGuild != null && GuildManager.MyGuild.Name.Equals(guild.Name))
            {
                // Only the first row whose name matches the player's guild is highlighted, because
                // the flag is cleared there; later refreshes, such as sorting, do not highlight it
                // again.
                element.Initialize(guild, instance, Counter++, true, true);
                instance.whereAreWeActive = false;
            }
            //falls die Suche verwendet wurde findet dies auch hier Anwendung.
            else if (!string.IsNullOrEmpty(instance.inputCurrentContestSearch.value) && instance.inputCurrentContestSearch.value.Trim().ToLower().Equals(guild.Name.Trim().ToLower()))
            {
                // A search match compares trimmed, lower-cased names, so " MyGuild " matches
                // "myguild", and every matching row is highlighted.
                element.Initialize(guild, instance, Counter++, true, true);
            }
            else
            {
                element.Initialize(guild, instance, Counter++, false, false);
            }
            instance.guildElementsList.Add(element);
        }

        instance.gridGuildRanking.Reposition();
        instance.scrollViewGuildRanking.ResetPosition();
        instance.labelContestRanksLoading.text = TranslationManager.GetTranslation("guildContests_noRankingResults");
        // The no-results text set just above shows only when no rows were created.
        instance.labelContestRanksLoading.gameObject.SetActive(instance.guildElementsList.Count == 0);
    }

    /// <summary>
    /// List of past contest seasons
    /// </summary>
    /// <param name="seasons"></param>
    public static void UpdateLastContestSeasons(List<int> seasons)
    {
        // The seasons are stored even when empty, but an empty list does not disable the button;
        // UpdateCurrentContest disables it before asking for seasons.
        instance.lastContestSeasons = seasons;

        if (seasons.Count > 0)
        {
            instance.buttonLastContest.isEnabled = true;
        }
    }
    #endregion Static

    /// <summary>
    /// Public actions
    /// </summary>
    #region Public actions

    /// <summary>
    /// Setzt die Ansicht wieder auf die Übersicht der Veranstaltungen.
    /// </summary>
    public void Initialize()
    {
        // Returns the panel to the contest list with the loading text, and drops both the current
        // contest and the past-season choice before asking the server again.
        ClearContests();
        containerAllContests.SetActive(true);
        containerAllContestsInfo.SetActive(false);
        containerCurrentContest.SetActive(false);

        labelAllContestsLoading.gameObject.SetActive(true);
        labelAllContestsLoading.text = TranslationManager.GetTranslation("guildContests_loading");

        // The participate button shows only for Role 2 or lower; the join-date check in
        // UpdateContests may hide it again.
        buttonParticipate.gameObject.SetActive(GuildManager.Me.Role <= 2);

        currentContest = null;
        lastSelectedPastContestSeason = null;

        // Both requests go out together, and whichever answer sets a current contest decides which
        // container ends up shown.
        NetworkRequests.GetCurrentGuildContest(); //field will be filled on the method triggered by the server with the result respectively
        NetworkRequests.GetGuildContests();
    }

    /// <summary>
    /// Zeigt die Ansicht für den aktuellen Contest (bzw. für den ausgewählt letzten Contest)
    /// </summary>
    public void OnClickCurrentContest()
    {
        dropDownContestSelection.SetActive(false);
        spriteArrowContestSelection.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        // The past-season choice is cleared here and again in Initialize, so the next
        // UpdateCurrentContest shows the current season with its countdown.
        lastSelectedPastContestSeason = null;
        Initialize();  //Do not add a savegurd, if the user changed a languege the informations are updated by this method.
    }

    /// <summary>
    /// Schaltet auf Ascending/Descending für das Guild Rankings.
    /// </summary>
    public void OnClickCurrentContestResultsGuildKudos()
    {
        // Clicking a new column starts in ascending order, and clicking the same column again
        // flips the direction; for example, Kudos clicked twice gives descending.
        currentGuildOrderAscending = currentGuildOrder != GuildOrder.GuildKudos ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.GuildKudos;

        // The active arrow points at 90 degrees for ascending and at -90 for descending. All other
        // arrows are reset to 90 and hidden, so only one arrow shows.
        spriteArrowGuildKudos.transform.localEulerAngles = new Vector3(0f, 0f, currentGuildOrderAscending ? 90 : -90);
        spriteArrowRanks.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowGuildXP.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowProducts.transform.localEulerAngles = new Vector3(0f, 0f, 90);

        spriteArrowGuildKudos.gameObject.SetActive(true);
        spriteArrowGuildXP.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowProducts.gameObject.SetActive(false);
        spriteArrowRanks.gameObject.SetActive(false);
        
        // Re-sorts the cached guildList locally with the stored page sizes; no network request is
        // sent.
        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Schaltet auf Ascending/Descending für das Guild Rankings
    /// </summary>
    public void OnClickCurrentContestResultsGuildXP()
    {
        // Same toggle as the other columns: switching to XP starts ascending, which for this
        // column puts the highest XP first.
        currentGuildOrderAscending = currentGuildOrder != GuildOrder.GuildXP ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.GuildXP;

        spriteArrowGuildXP.transform.localEulerAngles = new Vector3(0f, 0f, currentGuildOrderAscending ? 90 : -90);
        spriteArrowGuildKudos.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowRanks.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowProducts.transform.localEulerAngles = new Vector3(0f, 0f, 90);

        spriteArrowGuildKudos.gameObject.SetActive(false);
        spriteArrowGuildXP.gameObject.SetActive(true);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowProducts.gameObject.SetActive(false);
        spriteArrowRanks.gameObject.SetActive(false);

        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Schaltet auf Ascending/Descending für das Guild Rankings
    /// </summary>
    public void OnClickCurrentContestResultsName()
    {
        // Same toggle as the other columns; ascending here puts names in reverse order first.
        currentGuildOrderAscending = currentGuildOrder != GuildOrder.Name ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Name;

        spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, currentGuildOrderAscending ? 90 : -90);
        spriteArrowGuildKudos.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowGuildXP.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowRanks.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowProducts.transform.localEulerAngles = new Vector3(0f, 0f, 90);

        spriteArrowGuildKudos.gameObject.SetActive(false);
        spriteArrowGuildXP.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(true);
        spriteArrowProducts.gameObject.SetActive(false);
        spriteArrowRanks.gameObject.SetActive(false);

        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Schaltet auf Ascending/Descending für das Guild Rankings
    /// </summary>
    public void OnClickCurrentContestResultsProducts()
    {
        // Same toggle as the other columns; ascending here puts the guild with the most donated
        // items first.
        currentGuildOrderAscending = currentGuildOrder != GuildOrder.Products ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Products;

        spriteArrowProducts.transform.localEulerAngles = new Vector3(0f, 0f, currentGuildOrderAscending ? 90 : -90);
        spriteArrowGuildKudos.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowGuildXP.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowRanks.transform.localEulerAngles = new Vector3(0f, 0f, 90);

        spriteArrowGuildKudos.gameObject.SetActive(false);
        spriteArrowGuildXP.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowProducts.gameObject.SetActive(true);
        spriteArrowRanks.gameObject.SetActive(false);

        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Schaltet auf Ascending/Descending für das Guild Rankings
    /// </summary>
    public void OnClickCurrentContestResultsRank()
    {
        // For the rank column, ascending puts rank 1 at the top, unlike the other columns.
        currentGuildOrderAscending = currentGuildOrder != GuildOrder.Place ? true : !currentGuildOrderAscending;
        currentGuildOrder = GuildOrder.Place;

        spriteArrowRanks.transform.localEulerAngles = new Vector3(0f, 0f, currentGuildOrderAscending ? 90 : -90);
        spriteArrowGuildKudos.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowGuildXP.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowName.transform.localEulerAngles = new Vector3(0f, 0f, 90);
        spriteArrowProducts.transform.localEulerAngles = new Vector3(0f, 0f, 90);

        spriteArrowGuildKudos.gameObject.SetActive(false);
        spriteArrowGuildXP.gameObject.SetActive(false);
        spriteArrowName.gameObject.SetActive(false);
        spriteArrowProducts.gameObject.SetActive(false);
        spriteArrowRanks.gameObject.SetActive(true);

        UpdateGuildsList(guildList);
    }

    /// <summary>
    /// Öffnet die Warenhallenkiste um KP spenden zu können
    /// </summary>
    public void OnClickDonateToContest()
    {
        // If several slots hold the contest item with an amount above zero, the loop keeps the
        // last one found.
        GuildManager.StorageSlot productSlot = null;

        if (currentStorageSlots != null)
        {
            foreach (GuildManager.StorageSlot slot in currentStorageSlots)
            {
                if (slot.ItemID == currentContest.ItemID && slot.Amount > 0)
                {
                    //storageSlot found with quantity
                    productSlot = slot;
                }
            }
        }

        ProductionManager.Item prodItem = ProductionManager.GetItem(currentContest.ItemID);

        // The insert dialog opens in DonateToContest mode only when both a stocked slot and the
        // production item exist; otherwise the not-in-storage popup shows.
        if (productSlot != null && prodItem != null)
        {
            GameManager.GetGUIElement<GUIGuildStorageProductInsert>().Initialize(prodItem, productSlot, GUIGuildStorageProductInsert.Mode.DonateToContest);
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildContest_notInStorage"), TranslationManager.GetTranslation("Okay"));
        }
    }

    /// <summary>
    /// Öffnet das Warenhallenmenü um Produkte von der Production in den Warenhallenkisten zu verstauen.
    /// </summary>

    public void OnClickDonateToGuild()
    {
        // Without storage data or unlocked slots, the guild store room view opens instead of the
        // dialog.
        if (currentStorageSlots == null || currentStorageSlots.Count == 0)
        {
            GUIGuild.Instance.Initialize(GUIGuild.GuildState.StoreRoom);
            return;
        }

        GuildManager.StorageSlot productSlot = null;

        //1. Versuche eines zu finden in dem etwas ist und ein Platz ist
        foreach (GuildManager.StorageSlot slot in currentStorageSlots)
        {
            // The first pass keeps the last slot that already holds the contest item and still has
            // room; the second pass keeps the last empty slot of any item.
            if (slot.ItemID == currentContest.ItemID && slot.Amount < slot.Capacity)
            {
                //storageSlot found
                productSlot = slot;
            }
        }

        //2. Ansonsten find einen freien Platz
        if (productSlot == null)
        {
            foreach (GuildManager.StorageSlot slot in currentStorageSlots)
            {
                if (slot.Amount == 0)
                {
                    //storageSlot with null quantity found
                    productSlot = slot;
                }
            }
        }


        //wenn immer noch kein Platz ist einfach das Menü öffnen
        if (productSlot == null)
        {
            GUIGuild.Instance.Initialize(GUIGuild.GuildState.StoreRoom);
            return;
        }

        ProductionManager.Item prodItem = ProductionManager.GetItem(currentContest.ItemID);

        // An unknown item counts as zero in production. For the last agriculture item one unit is
        // held back; for example, Amount 1 becomes 0 and the not-in-silo popup shows.
        int amountInProd = prodItem != null ? prodItem.Amount : 0;

        //Nicht den letzte Getreideertrag spenden, wenn Erträge gelagert sind.
        if (amountInProd > 0 && ProductionManager.IsLastAgricultureItem(prodItem))
        {
            amountInProd--;
        }

        if (amountInProd > 0)
        {
            GameManager.GetGUIElement<GUIGuildStorageProductInsert>().Initialize(prodItem, productSlot, GUIGuildStorageProductInsert.Mode.Donate);
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildStorage_notInSilo"), TranslationManager.GetTranslation("Okay"));
        }
    }

    /// <summary>
    /// Blättert um eine Seite zurück.
    /// </summary>
    public void OnClickPageBackwards()
    {
        // Paging follows the search while the input has at least 3 characters, the same minimum
        // that OnClickSearch requires; otherwise it pages the plain ranking.
        if (inputCurrentContestSearch.value.Length >= 3)
        {
            // The page bounds are kept by UpdateGuildsList, which shows this button only above
            // page 1 and the forward button only below the last page.
            GuildManager.CurrentGuildPage--;
            NetworkRequests.FindGuildInContest(inputCurrentContestSearch.value, currentContest.Season, GuildManager.CurrentGuildPage);
        }
        else
        {
            GuildManager.CurrentGuildPage--;
            NetworkRequests.GetGuildContestRankings(GuildManager.CurrentGuildPage, currentContest.Season);
        }
    }

    /// <summary>
    /// Blättert eine Seite vor.
    /// </summary>
    public void OnClickPageForward()
    {
        if (inputCurrentContestSearch.value.Length >= 3)
        {
            GuildManager.CurrentGuildPage++;
            NetworkRequests.FindGuildInContest(inputCurrentContestSearch.value, currentContest.Season, GuildManager.CurrentGuildPage);
        }
        else
        {
            GuildManager.CurrentGuildPage++;
            NetworkRequests.GetGuildContestRankings(GuildManager.CurrentGuildPage, currentContest.Season);
        }
    }

    /// <summary>
    /// Öffnet das Teilnahmemenü für die anstehende Veranstaltung.
    /// </summary>
    public void OnClickParticipate()
    {
        // The participation menu gets the contest chosen in the list, or contest 0 after the
        // join-date check in UpdateContests replaced it.
        GameManager.GetGUIElement<GUIGuildContestParticipation>().Initialize(selectedContest);
    }

    /// <summary>
    /// Zeigt den letzten Contest an.
    /// </summary>
    public void OnClickPreviousContest()
    {
        dropDownContestSelection.SetActive(false);
        spriteArrowContestSelection.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        // Only the first entry of the seasons list is used. It is stored before the request so
        // that the next UpdateCurrentContest shows the past-season labels and hides donating to
        // the contest.
        if (lastContestSeasons.Count > 0)
        {
            lastSelectedPastContestSeason = lastContestSeasons[0];
            NetworkRequests.GetGuildContest(lastSelectedPastContestSeason.Value);
        }
    }

    /// <summary>
    /// Durchsucht die GuildRankings nach der angefragten Gilde
    /// </summary>
    public void OnClickSearch()
    {
        //Falls die Suche nach einem neuen MasterReset ausgeführt wird kann es passieren, dass die Guildlist noch keine Werte enthält (0). In dem Fall gibt es auch nichts zu durchsuchen.
        if (guildList == null || guildList.Count == 0)
        {
            return;
        }

        // An empty input goes back to page 1 of the plain ranking. One or two characters give a
        // popup, and three or more search from page 1.
        if (string.IsNullOrEmpty(inputCurrentContestSearch.value))
        {
            GuildManager.CurrentGuildPage = 1;
            NetworkRequests.GetGuildContestRankings(GuildManager.CurrentGuildPage, currentContest.Season);
            return;
        }
        else if (inputCurrentContestSearch.value.Length < 3)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildSearch_toShortExact"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        GuildManager.CurrentGuildPage = 1;

        NetworkRequests.FindGuildInContest(inputCurrentContestSearch.value, currentContest.Season, GuildManager.CurrentGuildPage);
    }

    /// <summary>
    /// Ein und Ausklappen des Dropdownmenüs für ausgewählte Veranstaltung.
    /// </summary>
    public void OnClickSelectContest()
    {
        dropDownContestSelection.SetActive(!dropDownContestSelection.activeSelf);
        // The arrow points at 180 degrees while the dropdown is open and at 0 when it is closed.
        spriteArrowContestSelection.transform.localEulerAngles = new Vector3(0f, 0f, dropDownContestSelection.activeSelf ? 180 : 0);
    }

    /// <summary>
    /// Suche die eigene Gilde im Ranking raus
    /// </summary>
    public void OnClickWhereAreWe()
    {
        // The search text is cleared first so that only the player's own guild gets highlighted in
        // the rows that come back.
        inputCurrentContestSearch.value = string.Empty;
        NetworkRequests.GetOwnGuildContestRanking(currentContest.Season);
        // The flag is read and cleared by UpdateGuildsList when it builds the row of the player's
        // guild.
        whereAreWeActive = true;
    }

    /// <summary>
    /// Wird aufgerufen wenn die Seitenzahl des Ranings manuell verändert wird.
    /// </summary>
    public void OnEnterPageNumber()
    {
        //ignored wenn alles fehlschlägt.
        bool ignored = true;

        // Same page-count formula as in UpdateGuildsList, built from the stored sizes.
        int page = Mathf.CeilToInt((float)((float)maxGuilds * 1f / (float)guildsPerPage * 1f));

        if (labelCurrentContestRanksPage.value.Length > 0)
        {
            int goToPage = 1;

            // The input must be a plain integer in the range 1 to page count. For example, with 3
            // pages "4" or the shown text "1/3" are rejected and the label goes back to "1/3".
            if (int.TryParse(labelCurrentContestRanksPage.value, out goToPage))
            {
                if (goToPage >= 1 && goToPage <= page)
                {
                    ignored = false;

                    GuildManager.CurrentGuildPage = goToPage;
                    // The stored page is updated before the request, so the label and paging built
                    // by UpdateGuildsList match the page that was asked for.
                    NetworkRequests.GetGuildContestRankings(goToPage, currentContest.Season);
                }
            }
        }

        if (ignored)
        {
            labelCurrentContestRanksPage.value = GuildManager.CurrentGuildPage + "/"
            + page;
        }
    }
    #endregion Public actions

    /// <summary>
    /// Enums
    /// </summary>
    #region Enums

    private enum GuildOrder
    {
        /// <summary>
        /// The ranking columns that UpdateGuildsList can sort by.
        /// </summary>
        Place,
        Name,
        Products,
        GuildXP,
        GuildKudos
    }
    #endregion Enums

    /// <summary>
    /// Variables
    /// </summary>
    #region Variables

    private static GUIGuildContests instance = null;

    [SerializeField]
    private UIButton buttonDonateToContest;
    [SerializeField]
    private UIButton buttonDonateToGuild;
    [SerializeField]
    private UIButton buttonLastContest;
    [SerializeField]
    private GameObject buttonPageBackward;
    [SerializeField]
    private GameObject buttonPageForward;
    [SerializeField]
    private UIButton buttonParticipate;
    [SerializeField]
    //Containers
    private GameObject containerAllContests;
    [SerializeField]
    private GameObject containerAllContestsInfo;
    [SerializeField]
    private GameObject containerCurrentContest;
    
    /// <summary>
    /// Non-null while the current-contest view is shown; SelectContest, the storage result and the
    /// countdown all check it.
    /// </summary>
    private GuildManager.Contest currentContest;
    /// <summary>
    /// Holds the list elements in the order of the contest list, so index 0 belongs to the first
    /// contest.
    /// </summary>
    private List<GUIGuildContestElement> currentContests = null;
    private List<GuildManager.Contest> currentGuildContests = null;
    /// <summary>
    /// The sort column and direction survive refreshes, and are set only on the first
    /// UpdateGuildsList call and by the sort buttons.
    /// </summary>
    private GuildOrder currentGuildOrder;
    private bool currentGuildOrderAscending;
    /// <summary>
    /// Only unlocked slots from the last storage result; null until the first result.
    /// </summary>
    private List<GuildManager.StorageSlot> currentStorageSlots;
    
    [SerializeField]
    private GameObject dropDownContestSelection;

    [SerializeField]
    private UIGrid gridAllContests;
    [SerializeField]
    private UIGrid gridGuildRanking;
    
    /// <summary>
    /// Null until the first UpdateGuildsList call, which creates it together with guildList and the
    /// default order.
    /// </summary>
    private List<GUIGuildContestRankingElement> guildElementsList = null;
    private List<GuildManager.Guild> guildList;
    /// <summary>
    /// Zero until a ranking result passes a page size; both sizes feed the page-count formula.
    /// </summary>
    private int guildsPerPage;

    [SerializeField]
    private UIInput inputCurrentContestSearch;
    
    [SerializeField]
    private List<GUIJumpToBuilding> jumpToBuilding;
    
    [SerializeField]
    private UILabel labelAllContestsHeader;
    [SerializeField]
    private UILabel labelAllContestDesc;
    [SerializeField]
    private UILabel labelAllContestsLoading;
    [SerializeField]
    private UILabel labelAllContestsTimer;
    [SerializeField]
    private UILabel labelContestRanksLoading;
    [SerializeField]
    private UILabel labelContestSelection;
    [SerializeField]
    private List<UILabel> labelCurrentContest;
    [SerializeField]
    private UILabel labelCurrentContestItemsDonated;
    [SerializeField]
    private UILabel labelCurrentContestItemsInStock;
    [SerializeField]
    private UIInput labelCurrentContestRanksPage;
    [SerializeField]
    private UILabel labelCurrentContestTimer;
    [SerializeField]
    private UILabel labelcurrentContestDesc;
    private List<int> lastContestSeasons;
    /// <summary>
    /// Null means the current season is shown; a value is the season number picked from
    /// lastContestSeasons.
    /// </summary>
    private int? lastSelectedPastContestSeason;
    private int maxGuilds;

    [SerializeField]
    private GameObject prefabContentElement;
    [SerializeField]
    private GameObject prefabGuildContestRankingElement;

    [SerializeField]
    private UIScrollView scrollViewAllContest;
    [SerializeField]
    private UIScrollView scrollViewGuildRanking;

    /// <summary>
    /// The contest shown in the details container. FixedUpdate only displays its EndTimer and does
    /// not count it down.
    /// </summary>
    private GuildManager.Contest selectedContest;

    [SerializeField]
    private UISprite spriteAllContestsItem;
    [SerializeField]
    private UISprite spriteArrowContestSelection;
    [SerializeField]
    private UISprite spriteArrowGuildKudos;
    [SerializeField]
    private UISprite spriteArrowGuildXP;
    [SerializeField]
    private UISprite spriteArrowName;
    [SerializeField]
    private UISprite spriteArrowProducts;
    [SerializeField]
    private UISprite spriteArrowRanks;
    [SerializeField]
    private List<UISprite> spriteCurrentContestItem;
    [SerializeField]
    private UISprite spriteCurrentContestDescBG;
    [SerializeField]
    private UISprite spriteAllContestDescBG;
    /// <summary>
    /// Set by the where-are-we button and cleared once the player's guild row is highlighted.
    /// </summary>
    private bool whereAreWeActive = false;

    #endregion Variables

    /// <summary>
    /// Unity
    /// </summary>
    #region Unity

    /// <summary>
    /// Fügt dieses Menü der Instanzliste hinzu.
    /// </summary>
    private void Awake()
    {
        // The most recent Awake wins, so with several objects of this component the static methods
        // act on the last one woken.
        instance = this;
        
        currentContests = new List<GUIGuildContestElement>();
        lastContestSeasons = new List<int>();
        // Resetting the flag lets the next UpdateContests rebuild the contest list.
        firstContestUpdate = true;
    }

    public void SetInstance()
    {
        // Sets up the instance and its lists only when none exists yet, and leaves
        // firstContestUpdate as it is.
        if (instance == null)
        {
            instance = this;
            currentContests = new List<GUIGuildContestElement>();
            lastContestSeasons = new List<int>();
        }

    }

    /// <summary>
    /// Löscht die bisherige Liste an Inhalten
    /// </summary>
    private void ClearContests()
    {
        foreach (GUIGuildContestElement element in instance.currentContests)
        {
            // Destroyed at once, so the grid does not lay out old elements next to the new ones.
            GameObject.DestroyImmediate(element.gameObject);
        }

        currentContests.Clear();
        // Clearing selectedContest also stops the details timer in FixedUpdate until a new contest
        // is selected.
        selectedContest = null;
    }

    private void FixedUpdate()
    {
        // Formats are chosen by size: above 86400 seconds with days, above 3600 with hours, and
        // otherwise minutes and seconds. For example, 90000 shows days, 5000 hours and 3599
        // minutes.
        if (selectedContest != null && selectedContest.EndTimer > 0d)
        {
            labelAllContestsTimer.gameObject.SetActive(true);

            if (selectedContest.EndTimer > 86400d)
            {
                labelAllContestsTimer.text = TranslationManager.GetTranslation("guildContest_contestEndsIn").Replace("%%TIMER%%",
                    TimeAddon.ConvertSecondsToTimeString((int)selectedContest.EndTimer, TimeAddon.TimeFormatOptions.DaysHoursMinutesSeconds));
            }
            else if (selectedContest.EndTimer > 3600d)
            {
                labelAllContestsTimer.text = TranslationManager.GetTranslation("guildContest_contestEndsIn").Replace("%%TIMER%%",
                    TimeAddon.ConvertSecondsToTimeString((int)selectedContest.EndTimer, TimeAddon.TimeFormatOptions.HoursMinutesSeconds));
            }
            else//only Minutes and Seconds
            {
                labelAllContestsTimer.text = TranslationManager.GetTranslation("guildContest_contestEndsIn").Replace("%%TIMER%%",
                    TimeAddon.ConvertSecondsToTimeString((int)selectedContest.EndTimer, TimeAddon.TimeFormatOptions.MinutesSeconds));
            }
        }
        else if (selectedContest != null && selectedContest.EndTimer <= 0d)
        {
            // At zero or below the details timer label is hidden; selectedContest is not counted
            // down here, so this follows changes made elsewhere.
            labelAllContestsTimer.gameObject.SetActive(false);
        }

        if (currentContest != null && currentContest.EndTimer > 0d)
        {
            // A past season is not counted down; its timer label was already set to ended by
            // UpdateCurrentContest.
            if (lastSelectedPastContestSeason == null)
            {
                // Subtracts one fixed step per call; with a 0.02 second step, 50 calls take one
                // second off.
                currentContest.EndTimer -= Time.fixedDeltaTime;

                if (currentContest.EndTimer > 86400d)
                {
                    labelCurrentContestTimer.text = TimeAddon.ConvertSecondsToTimeString((int)currentContest.EndTimer, TimeAddon.TimeFormatOptions.DaysHoursMinutesSeconds);
                }
                else if (currentContest.EndTimer > 3600d)
                {
                    labelCurrentContestTimer.text = TimeAddon.ConvertSecondsToTimeString((int)currentContest.EndTimer, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
                }
                else
                {
                    labelCurrentContestTimer.text = TimeAddon.ConvertSecondsToTimeString((int)currentContest.EndTimer, TimeAddon.TimeFormatOptions.MinutesSeconds);
                }

                if (currentContest.EndTimer <= 0d)
                {
                    // Once the timer reaches zero the panel reloads after 2 seconds. The outer
                    // check then fails on every later step, so Initialize is scheduled only once
                    // and the ended text shows meanwhile.
                    Invoke("Initialize", 2f);
                }
            }
        }
        else if (currentContest != null && currentContest.EndTimer <= 0d)
        {
            labelCurrentContestTimer.text = TranslationManager.GetTranslation("ended");
        }

    }

    /// <summary>
    /// Ermöglicht vor dem Text zu validieren ob der eingabe Charakter gültig ist.
    /// </summary>
	private char ValidateGuildSearch(string text, int pos, char ch)
    {
        // Letters, digits, underscore, space and hyphen pass through. Any other character yields
        // '\0', which the input rejects, so "a*b" typed gives "ab".
        return (char.IsLetterOrDigit(ch) || ch == '_' || ch == ' ' || ch == '-') ? ch : '\0';
    }
    #endregion Unity

    /// <summary>
    /// Primitive Datatypes
    /// </summary>
    #region Primitive Datatypes
    private static bool firstContestUpdate = true;
    #endregion
}
