/*
 * Turns server JSON replies into client state and UI updates for guild kudos rewards, guild
 * contests, guild access, skins, video ads, the library, gifts and special offers, payments, the
 * tutorial, highscores, achievements, privacy flags, the newspaper, friend rewards and the support
 * link. Each public callback takes an IJsonResult, converts it with ToObject, reads only the keys
 * it needs and hands typed lists or objects to a manager or GUI class. The guild callbacks first
 * pass the reply to CheckForGuildMemberShip and stop when it returns false. Several callbacks
 * issue new NetworkRequests whose own callbacks finish the refresh, and many end with
 * UpdateRepeatingData to apply shared player data from the reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class NetworkCallbacks
{
    #region GUIGuildKudosRewards

    /// <summary>
    /// Claims a kudos reward. When the reply carries "gifts", open popups are force-closed before
    /// the ready message is shown, and GetGifts reloads the gift list from the server; without
    /// "gifts" only the repeating data is applied.
    /// </summary>
    public static void PickGuildKudosRewardCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        // Called with false as the second argument, unlike most callers in this class, which rely
        // on the default.
        UpdateRepeatingData(json, false);

        if (json.ContainsKey("gifts"))
        {
            GameManager.ForceCloseAllPopups();
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildRewards_rewardReady"), TranslationManager.GetTranslation("Okay"));

            NetworkRequests.GetGifts();
        }
    }


    /// <summary>
    /// Rebuilds the whole kudos reward list from "guildRewards" and replaces the GUI list with it;
    /// a reply without that key leaves the GUI untouched.
    /// </summary>
    public static void GetGuildKudosRewardsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        if (json.ContainsKey("guildRewards"))
        {
            List<GuildManager.KudosReward> guildRewards = new List<GuildManager.KudosReward>();

            JsonArray objects;

            // If "guildRewards" cannot be read as an array, the GUI still receives the empty list,
            // so it shows no rewards rather than the old ones.
            try { objects = json.GetArray("guildRewards"); }
            catch
            {
                GUIGuildKudosRewards.UpdateRewards(guildRewards);
                return;
            }

            for (int i = 0; i < objects.Count; i++)
            {
                JsonObject reward = (JsonObject)objects[i];

                GuildManager.KudosReward kudosReward = new GuildManager.KudosReward();
                // Server keys differ from field names: "pointsNeed" fills KudosNeeded and "taken"
                // fills IsTaken.
                kudosReward.ID = (int)reward.GetInt("id");
                kudosReward.KudosNeeded = (int)reward.GetInt("pointsNeed");
                kudosReward.RewardType = reward.GetString("rewardType");
                kudosReward.RewardAmount = (int)reward.GetInt("rewardAmount");
                kudosReward.RewardConfigID = (int)reward.GetInt("rewardConfigId");
                kudosReward.IsTaken = reward.GetBool("taken").Value;

                guildRewards.Add(kudosReward);
            }

            GUIGuildKudosRewards.UpdateRewards(guildRewards);
        }
    }

    #endregion

    #region GUIGuildContests

    /// <summary>
    /// Unlike the kudos rewards, the contest list is pushed to the GUI even when "currentContests"
    /// is absent, so that case shows an empty list.
    /// </summary>
    public static void GetGuildContestsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        List<GuildManager.Contest> guildContests = new List<GuildManager.Contest>();

        if (json.ContainsKey("currentContests"))
        {
            JsonArray objects;

            try { objects = json.GetArray("currentContests"); }
            catch
            {
                GUIGuildContests.UpdateContests(guildContests);
                return;
            }

            for (int i = 0; i < objects.Count; i++)
            {
                JsonObject contest = (JsonObject)objects[i];

                GuildManager.Contest guildContest = new GuildManager.Contest();
                // For entries of this list, ID and CurrentContestID both take the same "id" value.
                guildContest.ID = guildContest.CurrentContestID = (int)contest.GetInt("id");
                guildContest.StartDate = contest.GetString("start");
                guildContest.EndDate = contest.GetString("end");
                guildContest.EndTimer = (int)contest.GetInt("endsIn");
                guildContest.Season = (int)contest.GetInt("season");
                guildContest.Tier = (int)contest.GetInt("tier");
                guildContest.ItemID = (int)contest.GetInt("itemID");
                guildContest.CurrentMemberCount = (int)contest.GetInt("participantAmount");
                // The name is computed by GuildManager from the filled contest, so it is set after
                // the other fields.
                guildContest.Name = GuildManager.GetGuildContestName(guildContest);

                guildContests.Add(guildContest);
            }
        }

        GUIGuildContests.UpdateContests(guildContests);
    }

    public static void StartGuildContestCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;
    }

    /// <summary>
    /// Reads the guild's running contest and stores it both in GuildManager.CurrentGuildContest and
    /// in the contests GUI; with no "currentContest" key both receive null, which clears any
    /// earlier contest.
    /// </summary>
    public static void GetCurrentGuildContestCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        GuildManager.Contest guildContest = null;

        if (json.ContainsKey("currentContest"))
        {
            guildContest = new GuildManager.Contest();
            // Here "id" and "contestId" are separate values, unlike in the contest list above.
            guildContest.ID = (int)json.GetObject("currentContest").GetInt("id");
            guildContest.CurrentContestID = (int)json.GetObject("currentContest").GetInt("contestId");
            guildContest.CurrentMemberCount = (int)json.GetObject("currentContest").GetInt("participantAmount");
            guildContest.ItemsDonated = (int)json.GetObject("currentContest").GetInt("points");

            // "contestConfig" is read as an array here, while GetGuildContestCallback reads the
            // same key as a single object.
            JsonArray contestConfigArray = json.GetArray("contestConfig");

            // Only the first config entry is used: the break ends the loop after one pass, and an
            // empty array leaves ItemID, EndTimer and Season at their initial values.
            for (int i = 0; i < contestConfigArray.Count; i++)
            {
                JsonObject configObject = (JsonObject)contestConfigArray[i];
                guildContest.ItemID = (int)configObject.GetInt("itemID");
                guildContest.EndTimer = (int)configObject.GetInt("endsIn");
                guildContest.Season = (int)configObject.GetInt("season");
                break;
            }

            guildContest.Name = GuildManager.GetGuildContestName(guildContest);
        }

        GuildManager.CurrentGuildContest = guildContest;

        GUIGuildContests.UpdateCurrentContest(guildContest);
    }

    public static void GetUnfinishedGuildContestsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;
    }

    public static void FinishGuildContestCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        // After a contest is finished, the full guild info is requested again so the guild view
        // shows the result.
        NetworkRequests.GetGuildInfo(true);
    }

    public static void GetLastGuildContestResultCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;
    }

    /// <summary>
    /// Loads the contest buffs that can be bought on the participation screen; the GUI changes only
    /// when "buffOptions" is present.
    /// </summary>
    public static void GetGuildContestBuffOptionsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        if (json.ContainsKey("buffOptions"))
        {
            List<GuildManager.ContestBuff> options = new List<GuildManager.ContestBuff>();

            JsonArray objects;

            try { objects = json.GetArray("buffOptions"); }
            catch
            {
                GUIGuildContestParticipation.UpdateBuffOptions(options);
                return;
            }

            for (int i = 0; i < objects.Count; i++)
            {
                JsonObject contestBuff = (JsonObject)objects[i];

                GuildManager.ContestBuff guildContestBuff = new GuildManager.ContestBuff();
                guildContestBuff.ID = (int)contestBuff.GetInt("id");
                guildContestBuff.Price = (int)contestBuff.GetInt("price");
                // "type" holds the currency the price is paid in. The two multipliers arrive as
                // doubles and are narrowed to float.
                guildContestBuff.Currency = contestBuff.GetString("type");
                guildContestBuff.GuildXPBonus = (float)contestBuff.GetDouble("multiPoints");
                guildContestBuff.MemberKudosBonus = (float)contestBuff.GetDouble("multiMemberPoints");

                options.Add(guildContestBuff);
            }

            GUIGuildContestParticipation.UpdateBuffOptions(options);
        }
    }

    public static void PurchaseGuildContestBuffCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;
    }

    /// <summary>
    /// Fills one page of the contest ranking. Along with the list, the GUI receives "guildsPerPage"
    /// and "amountOfGuilds", both read from the top level of the reply.
    /// </summary>
    public static void GetGuildContestRankingsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        if (json.ContainsKey("contestRanking"))
        {
            List<GuildManager.Guild> guilds = new List<GuildManager.Guild>();

            JsonArray objects;

            try { objects = json.GetArray("contestRanking"); }
            catch
            {
                // If the ranking array cannot be read, the GUI gets an empty list with a page size
                // and total of zero.
                GUIGuildContests.UpdateGuildsList(guilds, 0, 0);
                return;
            }

            int rank = 1;

            foreach (JsonObject guildObj in objects)
            {
                GuildManager.Guild guild = new GuildManager.Guild
                {
                    Name = guildObj.GetString("name"),
                    Rank = (int)guildObj.GetInt("rank"),
                    ItemsDonatedInSeason = (int)guildObj.GetInt("points"),
                    XPForFinishingSeason = (int)guildObj.GetInt("guildXP"),
                    KudosPerMemberForFinishingSeason = (int)guildObj.GetInt("memberPoints")
                };

                guilds.Add(guild);

                rank++;
            }

            GUIGuildContests.UpdateGuildsList(guilds, (int)json.GetInt("guildsPerPage"), (int)json.GetInt("amountOfGuilds"));
        }
    }

    /// <summary>
    /// Finds the own guild's position. The reply gives a page number, which is stored in
    /// CurrentGuildPage and then requested for the season of GUIGuildContests.CurrentContest, so
    /// that contest must be set before this runs. The ranking rows themselves arrive through
    /// GetGuildContestRankingsCallback.
    /// </summary>
    public static void GetOwnGuildContestRankingCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        if (json.ContainsKey("page"))
        {
            GuildManager.CurrentGuildPage = (int)json.GetInt("page");
            NetworkRequests.GetGuildContestRankings(GuildManager.CurrentGuildPage, GUIGuildContests.CurrentContest.Season);
        }
    }

    /// <summary>
    /// Prepares the end-of-contest screen. The contest is built from "currentContest" plus a
    /// top-level "itemId", and the screen opens only when "contestResult" is present.
    /// </summary>
    public static void GetOwnLastGuildContestResultCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        GuildManager.Contest guildContest = null;

        if (json.ContainsKey("currentContest"))
        {
            guildContest = new GuildManager.Contest();
            guildContest.ID = (int)json.GetObject("currentContest").GetInt("id");
            guildContest.CurrentContestID = (int)json.GetObject("currentContest").GetInt("contestId");
            guildContest.CurrentMemberCount = (int)json.GetObject("currentContest").GetInt("participantAmount");
            guildContest.ItemsDonated = (int)json.GetObject("currentContest").GetInt("points");
            guildContest.ItemID = (int)json.GetInt("itemId");
            guildContest.Name = GuildManager.GetGuildContestName(guildContest);
        }

        if (json.ContainsKey("contestResult"))
        {
            // Without "currentContest" the contest stays null and the donated count falls back to
            // 0; that null contest is still passed to the end screen.
            int itemsDonated = guildContest != null ? guildContest.ItemsDonated : 0;

            int rank = (int)json.GetObject("contestResult").GetInt("rank");
            int xpForGuild = (int)json.GetObject("contestResult").GetInt("guildPoints");
            int kudosForMember = (int)json.GetObject("contestResult").GetInt("memberPoints");

            // The member kudos multiplier comes from an optional buff. Any exception while reading
            // the nested objects is swallowed and leaves the bonus at 0.
            float bonus = 0;

            try
            {
                if (json.GetObject("currentContest").ContainsKey("buff") &&
                    json.GetObject("currentContest").GetObject("buff").ContainsKey("multiMemberPoints"))
                    bonus = (float)json.GetObject("currentContest").GetObject("buff").GetDouble("multiMemberPoints");
            }
            catch { }

            GameManager.GetGUIElement<GUIGuildContestEnd>().Initialize(guildContest, itemsDonated, rank, xpForGuild, kudosForMember, bonus);
        }
    }

    /// <summary>
    /// The "not enough in storage" warning must match exactly; when it does, a popup is shown and
    /// the guild window is not refreshed.
    /// </summary>
    public static void DonateProductsToGuildContestCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        if(json.ContainsKey("warning") && json.GetString("warning").Equals("not enough in storage"))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildContest_notEnoughInStorage"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        // The guild window is reinitialised on its contests tab only when it exists and is active,
        // so a closed window is not reopened.
        if (GUIGuild.Instance && GUIGuild.Instance.gameObject.activeSelf)
            GUIGuild.Instance.Initialize(GUIGuild.GuildState.Contests);
    }

    /// <summary>
    /// Works like GetCurrentGuildContestCallback, but updates only the GUI and not
    /// GuildManager.CurrentGuildContest, and reads "contestConfig" as one object.
    /// </summary>
    public static void GetGuildContestCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        GuildManager.Contest guildContest = null;

        if (json.ContainsKey("currentContest"))
        {
            guildContest = new GuildManager.Contest();
            guildContest.ID = (int)json.GetObject("currentContest").GetInt("id");
            guildContest.CurrentContestID = (int)json.GetObject("currentContest").GetInt("contestId");
            guildContest.CurrentMemberCount = (int)json.GetObject("currentContest").GetInt("participantAmount");
            guildContest.ItemsDonated = (int)json.GetObject("currentContest").GetInt("points");

            JsonObject contestConfigurations = json.GetObject("contestConfig");

            guildContest.ItemID = (int)contestConfigurations.GetInt("itemID");
            guildContest.EndTimer = (int)contestConfigurations.GetInt("endsIn");
            guildContest.Season = (int)contestConfigurations.GetInt("season");
            guildContest.Name = GuildManager.GetGuildContestName(guildContest);
        }

        GUIGuildContests.UpdateCurrentContest(guildContest);
    }

    /// <summary>
    /// Lists past seasons for selection and leaves out the season of the current contest. Each
    /// entry is a string parsed with int.Parse, which throws on non-numeric text. For ["3","4","5"]
    /// with current season 5, the list becomes [3, 4]; when no current contest is set, every season
    /// is kept.
    /// </summary>
    public static void GetGuildContestSeasonsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        if (json.ContainsKey("seasons"))
        {
            List<int> seasons = new List<int>();
            JsonArray json_array = json.GetArray("seasons");

            for (int i = 0; i < json_array.Count; i++)
            {
                if (GUIGuildContests.CurrentContest == null || GUIGuildContests.CurrentContest.Season != int.Parse((string)json_array[i]))
                    seasons.Add(int.Parse((string)json_array[i]));
            }

            GUIGuildContests.UpdateLastContestSeasons(seasons);
        }
    }

    /// <summary>
    /// Searches for a guild in the ranking. A "page" in the reply loads that ranking page for the
    /// current contest's season; when it is absent, a not-found popup is shown.
    /// </summary>
    public static void FindGuildInContestCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        if (json.ContainsKey("page"))
        {
            GuildManager.CurrentGuildPage = (int)json.GetInt("page");
            NetworkRequests.GetGuildContestRankings(GuildManager.CurrentGuildPage, GUIGuildContests.CurrentContest.Season);
        }
        else
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildNotFoundExact"), TranslationManager.GetTranslation("Okay"));
    }

    #endregion

    #region Guild

    /// <summary>
    /// After the guild access setting changes, guild info is requested again so the new setting is
    /// shown.
    /// </summary>
    public static void SetGuildAccessCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (!CheckForGuildMemberShip(json))
            return;

        NetworkRequests.GetGuildInfo(true);
    }

    #endregion

    #region Skins

    /// <summary>
    /// The skin config and the owned skins are passed to SkinManager as raw arrays; replies without
    /// the key are ignored.
    /// </summary>
    public static void GetSkinModConfigCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (json.ContainsKey("skinConfig"))
            SkinManager.GetSkinModConfigCallback(json.GetArray("skinConfig"));
    }

    public static void GetAvailableSkinModsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        if (json.ContainsKey("availableSkins"))
            SkinManager.GetPurchasedkinModsCallback(json.GetArray("availableSkins"));
    }

    /// <summary>
    /// Reuses GetAvailableSkinModsCallback on the same response so the owned skins are updated
    /// before GUISkins redraws, then applies the repeating data.
    /// </summary>
    public static void BuySkinModCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        GetAvailableSkinModsCallback(response);

        GUISkins.Refresh();

        UpdateRepeatingData(json);
    }

    /// <summary>
    /// The whole reply goes to SkinManager, which applies the animal skin.
    /// </summary>
    public static void UpdateAnimalSkinDataCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        SkinManager.SetAnimalSkinCallback(json);
    }

    public static void UpdatePonySkinDataCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        SkinManager.SetPonySkinCallback(json);
    }

    public static void UpdateStructureSkinDataCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
    }

    #endregion

    #region Video Ads

    /// <summary>
    /// Each video-ad callback hands the reply to VideoAdsManager.GetStatusCallback and then replays
    /// the TV building animation; they differ only in what follows.
    /// </summary>
    public static void VideoAdsGetStatusCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();
        VideoAdsManager.GetStatusCallback(data);
        BuildingVideoAdsTV.Instance.PlayAnimation();
    }

    public static void VideoAdsWatchedVideoCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();
        VideoAdsManager.GetStatusCallback(data);
        BuildingVideoAdsTV.Instance.PlayAnimation();
        // After a watched video, the ad window is reinitialised so it shows the new status.
        GameManager.GetGUIElement<GUIVideoAds>().Initialize();
    }

    public static void VideoAdsExchangeShardsCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();
        VideoAdsManager.GetStatusCallback(data);
        BuildingVideoAdsTV.Instance.PlayAnimation();

        // Only the shard exchange also applies repeating data.
        UpdateRepeatingData(data);
    }

    #endregion

    #region Library

    /// <summary>
    /// Rebuilds every library page from "libraryPages", picks the current page and then refreshes
    /// whichever library windows are active. The active-window checks run even when the key is
    /// missing.
    /// </summary>
    public static void GetLibraryOverviewCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject(); 

        if (data.ContainsKey("libraryPages"))
        {
            JsonArray overview_array = data.GetArray("libraryPages");
            List<LibraryManager.LibraryPage> library_pages = new List<LibraryManager.LibraryPage>();

            foreach (JsonObject pageEntry in overview_array)
            {
                LibraryManager.LibraryPage page = new LibraryManager.LibraryPage();
                page.PageID = (int)pageEntry.GetInt("pageId");
                // Each page holds exactly three reward values, added in the order rewardA,
                // rewardB, rewardC.
                page.Rewards = new List<int>();

                page.Rewards.Add((int)pageEntry.GetInt("rewardA"));
                page.Rewards.Add((int)pageEntry.GetInt("rewardB"));
                page.Rewards.Add((int)pageEntry.GetInt("rewardC"));

                JsonArray items_array = pageEntry.GetArray("items");

                List<LibraryManager.LibraryItem> items = new List<LibraryManager.LibraryItem>();

                foreach (JsonObject item_obj in items_array)
                {
                    LibraryManager.LibraryItem new_item = new LibraryManager.LibraryItem { ItemID = (int)item_obj.GetInt("item_id"), ItemAmount = (int)item_obj.GetInt("amount"), Level = (int)item_obj.GetInt("level") };
                    items.Add(new_item);
                    page.LibraryBookItems = items;
                }

                library_pages.Add(page);
            }

            // The page list is replaced as a whole rather than merged with the old one.
            LibraryManager.AllLibraryPages = library_pages;
            // Keeps the page the book window is showing if it exists in the new data, and
            // otherwise falls back to page 1. CurrentLibraryPage becomes null when neither is
            // found, because List.Find returns null when nothing matches.
            LibraryManager.LibraryPage current_page = LibraryManager.AllLibraryPages.Find(obj => obj.PageID == GUILibraryBook.Instance.CurrentPage);
            LibraryManager.CurrentLibraryPage = current_page != null ? current_page : LibraryManager.AllLibraryPages.Find(obj => obj.PageID == 1);
        }

        if (GUILibraryBook.Instance.gameObject.activeInHierarchy)
            GUILibraryBook.Instance.Initialize();

        if (GUILibraryMain.Instance.gameObject.activeInHierarchy)
            GUILibraryMain.Instance.Initialize();
    }

    /// <summary>
    /// After an item is inserted into a page, both the overview for the library building and the
    /// full library item list are requested again.
    /// </summary>
    public static void InsertLibraryItemCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (data.ContainsKey("pageItem"))
        {
            int pageId = (int)data.GetObject("pageItem").GetInt("page");
            NetworkRequests.GetLibraryOverview((int)LibraryManager.LibraryBuilding.Data.ID);
            NetworkRequests.GetAllLibraryItems();
        }

        // Item changes are synced before the repeating data is applied.
        if (data.ContainsKey("itemChanges"))
            SyncItems(data.GetArray("itemChanges"));

        UpdateRepeatingData(data);
    }

    /// <summary>
    /// A library reward closes all popups and reloads gifts without a message of its own, unlike
    /// the kudos reward callback.
    /// </summary>
    public static void GetLibraryRewardCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (data.ContainsKey("gifts"))
        {
            GameManager.ForceCloseAllPopups();
            NetworkRequests.GetGifts();
        }
    }

    /// <summary>
    /// A reply with "itemList" is parsed by LibraryManager; otherwise only the star display is
    /// refreshed.
    /// </summary>
    public static void GetLibraryItemCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (data.ContainsKey("itemList"))
            LibraryManager.GetLibraryItemCallback(data);
        else
            LibraryManager.DisplayStars();
    }

    #endregion

    #region Infobot

    /// <summary>
    /// Repeating data from this reply is applied before CoinConvertManager is notified.
    /// </summary>
    public static void ConvertPremiumToMoneyCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        UpdateRepeatingData(json);

        CoinConvertManager.ConvertPremiumCallback();
    }

    /// <summary>
    /// Runs the gift handling on the purchase reply, applies repeating data, then reloads the
    /// special offers from the server.
    /// </summary>
    public static void BuySpecialOfferCallback(IJsonResult response)
    {
        GetGiftsCallback(response);
        UpdateRepeatingData(response.ToObject());

        NetworkRequests.GetSpecialOffers();
    }

    /// <summary>
    /// Opens a gift and applies each kind of content the reply carries. Each present key adds its
    /// own popup, so one gift can stack several messages. The same response then goes through
    /// BuyBuildingCallback, the gift ID is reported to SpecialOfferManager, and the user status and
    /// gifts are reloaded.
    /// </summary>
    public static void OpenGiftCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (data.ContainsKey("itemChanges"))
            AddItems(data.GetArray("itemChanges"));

        if (data.ContainsKey("newVassal"))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("newServant"), TranslationManager.GetTranslation("Okay"));
            ServantManager.AddServants(ReturnServants(data.GetArray("newVassal")));
        }

        if (data.ContainsKey("unicorn"))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("newPig"), TranslationManager.GetTranslation("Okay"));
            NetworkRequests.GetWildlifeQuest();
        }

        if (data.ContainsKey("availableSkins"))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("newSkin"), TranslationManager.GetTranslation("Okay"));
            SkinManager.GetPurchasedkinModsCallback(data.GetArray("availableSkins"));
        }

        BuyBuildingCallback(response);

        // "giftId" is read without a key check, so every reply routed here is expected to carry
        // it.
        int giftID = (int)data.GetInt("giftId");
        SpecialOfferManager.OpenGiftCallback(giftID);

        NetworkRequests.GetUserStatusUpdate();

        NetworkRequests.GetGifts();
    }

    #endregion

    #region Payment

    /// <summary>
    /// Handles the reply after a payment. HasFirstPayment is set from "is_payment" on every call
    /// and becomes false when the key is missing. The bonus popup flow runs only when the server's
    /// "coins" is greater than Player.Coins; this check happens before UpdateRepeatingData is
    /// called at the end.
    /// </summary>
    public static void HandlePaymentCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        GetGiftsCallback(response);

        GameManager.Player.HasFirstPayment = data.ContainsKey("is_payment") && data.GetInt("is_payment") == 1;

        if (data.ContainsKey("coins") && GameManager.Player.Coins < data.GetInt("coins").Value)
        {
            // The loading window is closed and the update flag is cleared only in this branch.
            // When the coins did not rise, both stay as they were.
            GameManager.GetGUIElement<GUIPaymentLoading>().Close();
            GameManager.instance.GameServerUpdateInProgress = false;
            // Bonus formats are checked in a fixed order: "payBonusStructures", then
            // "bonusselect", then "choices". Only the first key present is used, and only the
            // first package of its array is shown.
            if (data.ContainsKey("payBonusStructures"))
            {
                JsonArray packages = data.GetArray("payBonusStructures");
                if (packages.Count >= 1)
                {
                    // Here the package ID is read directly as an integer from the array.
                    SpecialOfferManager.ShowPaymentPopup((int)packages.GetInt(0), data.GetInt("coins").Value);
                }
            }
            else if (data.ContainsKey("bonusselect"))
            {
                JsonArray packages = data.GetArray("bonusselect");

                if (packages.Count > 0)
                {
                    JsonObject package = (JsonObject)packages[0];
                    // A "bonusselect" package supplies a list of selectable structures and sets
                    // isChoices to false on the selectables window.
                    List<int> structures = GetPaymentBonusSelectables(package);
                    SpecialOfferManager.ShowPaymentPopup((int)package.GetInt("id"), structures, data.GetInt("coins").Value);
                    GameManager.GetGUIElement<GUIPaymentSelectables>().isChoices = false;
                }
            }
            else if (data.ContainsKey("choices"))
            {
                JsonArray packages = data.GetArray("choices");
                if (packages.Count > 0)
                {
                    // A "choices" entry is itself an array of packages; the popup uses the ID of
                    // the first payment item of the first package, and isChoices is set to true.
                    var packageArray = (JsonArray)packages[0];
                    var listOfPackages = GetPaymentPackages(packageArray);
                    var packageItemIds = new List<int>();
                    packageItemIds.Add(listOfPackages[0].Paymentitems[0].ID);

                    SpecialOfferManager.ShowPaymentPopup(listOfPackages[0].Paymentitems[0].ID, data.GetInt("coins").Value);
                    GameManager.GetGUIElement<GUIPaymentSelectables>().isChoices = true;
                }
            }
        }

        UpdateRepeatingData(data);

        GameManager.UpdateSpecialOffersDisplay();
    }

    public static void SelectPaymentBonusCallback(IJsonResult response)
    {
        GetGiftsCallback(response);
    }

    public static void SelectPaymentItemCallback(IJsonResult response)
    {
        Debug.Log("SelectPaymentItemCallback");
        GetGiftsCallback(response);
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// Passes the server's tutorial step number to TutorialManager.
    /// </summary>
    public static void GetTutorialStepCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        TutorialManager.SetTutorial((int)json.GetInt("tutorial"));
    }

    #endregion

    #region Highscore

    /// <summary>
    /// Builds one highscore page. "pages" and "curPage" come from the top level, and any nonzero
    /// "blocked" marks the entry as blocked for the player.
    /// </summary>
    public static void GetHighscoreCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        JsonArray ranking = json.GetArray("ranking");
        List<HighscoreManager.HighscoreData> scoreData = new List<HighscoreManager.HighscoreData>();
        foreach (JsonObject data in ranking)
        {
            HighscoreManager.HighscoreData highscoreData = new HighscoreManager.HighscoreData
            {
                Name = data.GetString("name"),
                Rank = (int)data.GetInt("rank"),
                Level = (int)data.GetInt("level"),
                Points = (int)data.GetInt("points"),
                Quests = (int)data.GetInt("quests"),
                Tasks = (int)data.GetInt("tasks"),
                BlockedForPlayer = (int)data.GetInt("blocked") != 0,
            };
            scoreData.Add(highscoreData);
        }
        HighscoreManager.InitializeCallback(scoreData, (int)json.GetInt("pages"), (int)json.GetInt("curPage"));
    }

    #endregion

    #region Achievements

    /// <summary>
    /// Each achievement entry is converted by ReturnAchievement, and the whole list is handed to
    /// AchievementManager at once.
    /// </summary>
    public static void GetAchievementsCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        JsonArray achievements = json.GetArray("achievements");
        List<AchievementManager.Achievement> achievementList = new List<AchievementManager.Achievement>();
        foreach (JsonObject achievement in achievements)
        {
            achievementList.Add(ReturnAchievement(achievement));
        }

        AchievementManager.InitializeCallback(achievementList);
    }

    public static void EarnAchievementCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        // A warning aborts before repeating data is applied, so nothing from that reply reaches
        // player state.
        if (json.ContainsKey("warning"))
        {
            Debug.Log("An error occurred when tried to earn achievement:\n" + json.GetString("warning"));
            return;
        }

        UpdateRepeatingData(json);

        if (json.ContainsKey("achievement"))
        {
            JsonObject achievementJson = json.GetObject("achievement");

            // Server keys map to rewards as follows: "points" to EXPReward, "money" to MoneyReward
            // and "coins" to DiamondReward.
            AchievementManager.Achievement achievement = new AchievementManager.Achievement
            {
                ID = (int)achievementJson.GetInt("id"),
                Name = achievementJson.GetString("name"),
                Level = (int)achievementJson.GetInt("level"),
                EXPReward = (int)achievementJson.GetInt("points"),
                MoneyReward = (int)achievementJson.GetInt("money"),
                DiamondReward = (int)achievementJson.GetInt("coins")
            };

            AudioManager.PlaySound(AchievementManager.Instance.AchievementSound);
            GameManager.GetGUIElement<GUIAchievementPopup>().Initialize(achievement);
        }
    }

    #endregion

    #region Stats

    /// <summary>
    /// The block flags are true only when the value equals 1; any other number counts as unblocked.
    /// </summary>
    public static void BlockFriendListCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        StatsManager.ChangeBlockFriendRequestsCallback((int)json.GetInt("fl_block") == 1);
    }

    public static void BlockMessagesCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        StatsManager.ChangeBlockMessagesCallback((int)json.GetInt("msg_block") == 1);
    }

    #endregion

    #region Newspaper

    /// <summary>
    /// Replaces the newspaper contents. The existing list is cleared in place when present,
    /// otherwise a new list is created, and entries are appended in reply order.
    /// </summary>
    public static void GetNewspaperCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
        JsonArray newsList = json.GetArray("newsList");
        if (NewspaperManager.Instance.News != null)
            NewspaperManager.Instance.News.Clear();
        else
            NewspaperManager.Instance.News = new List<NewspaperManager.NewspaperEntry>();

        foreach (JsonObject data in newsList)
        {
            NewspaperManager.NewspaperEntry newspaperEntry = new NewspaperManager.NewspaperEntry();
            newspaperEntry.ID = (int)data.GetInt("newsId");
            newspaperEntry.Layout = (int)data.GetInt("style");
            newspaperEntry.Header01 = data.GetString("headline");
            newspaperEntry.Header02 = data.GetString("headline2");
            // The text arrives with line breaks written as the two characters backslash and n,
            // which are turned into real newlines.
            newspaperEntry.Text = data.GetString("text").Replace("\\n", "\n");
            newspaperEntry.ImagePath01 = data.GetString("image");
            newspaperEntry.ImagePath02 = data.GetString("image2");
            // Type is set only when "type" is present: "payment" gives Payment, and any other
            // value gives Standard.
            if (data.ContainsKey("type"))
            {
                switch (data.GetString("type"))
                {
                    case "payment":
                        newspaperEntry.Type = NewspaperManager.NewsType.Payment;
                        break;
                    default:
                        newspaperEntry.Type = NewspaperManager.NewsType.Standard;
                        break;
                }
            }
            newspaperEntry.Money = data.GetInt("money").Value;
            newspaperEntry.Coins = data.GetInt("coins").Value;
            newspaperEntry.PickedUpReward = data.GetBool("userStatus").Value;

            // Any unclaimed reward marks the newspaper building as finished; this code only ever
            // passes true.
            if (!newspaperEntry.PickedUpReward)
                BuildingNewspaper.Instance.SetFinishedDisplay(true);

            // Layout 3 entries carry a year and a week in their text. These are cut out of the
            // text and used to request the pony ride ranking for that week.
            if (newspaperEntry.Layout == 3)
            {
                var week = newspaperEntry.Text.Remove(0, newspaperEntry.Text.Length - 2); //last two chars seem to be the week, so we take them out
                var year = newspaperEntry.Text.Trim(new char[] { ' ', ':', 'y', 'e', 'a', 'r' });
                year = year.Remove(5, year.Length - 5);
                Debug.Log("Week: " + week + "\nYear: " + year);
                int intYear;
                // int.TryParse leaves 0 on failure, so the request below is sent only when both
                // parts parse to positive numbers.
                int.TryParse(year, out intYear);
                int intWeek;
                int.TryParse(week, out intWeek);

                if (intYear > 0 && intWeek > 0)
                {
                    NetworkRequests.GetPonyRideRanking(intYear, intWeek);
                }
            }

            NewspaperManager.Instance.News.Add(newspaperEntry);
        }
    }

    /// <summary>
    /// Claiming a reward reloads the newspaper so the claimed state is fetched again, then applies
    /// repeating data.
    /// </summary>
    public static void GetNewspaperRewardCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();

        NetworkRequests.GetNewspaper();

        UpdateRepeatingData(json);
    }

    /// <summary>
    /// Fills the pony ride ranking from "ponyRanking"; without that key the ranking is left
    /// unchanged.
    /// </summary>
    public static void GetPonyRideRankingCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
        if (json.ContainsKey("ponyRanking"))
        {
            JsonArray ponyRanking = json.GetArray("ponyRanking");
            List<NewspaperManager.PonyPlayerRank> rankings = new List<NewspaperManager.PonyPlayerRank>();
            foreach (JsonObject data in ponyRanking)
            {
                NewspaperManager.PonyPlayerRank ppr = new NewspaperManager.PonyPlayerRank();
                ppr.Rank = (int)data.GetInt("rank");
                ppr.Name = data.GetString("name");
                ppr.Points = (int)data.GetInt("points");
                rankings.Add(ppr);
            }

            NewspaperManager.Instance.SetRanking(rankings);
        }
    }

    #endregion

    #region Friend Rewards

    /// <summary>
    /// Converts friend reward entries into Reward objects. Currency types get negative item IDs as
    /// markers: "points" becomes -1, "money" -2 and "coins" -3, while any other type reads its item
    /// ID from "item". Opened is true only when "opened" equals 1.
    /// </summary>
    public static List<FriendRewardManager.Reward> GetFriendRewards(JsonArray entries)
    {
        List<FriendRewardManager.Reward> Rewards = new List<FriendRewardManager.Reward>();

        foreach (JsonObject entry in entries)
        {
            FriendRewardManager.Reward reward = new FriendRewardManager.Reward();
            reward.ID = (int)entry.GetInt("id");
            switch (entry.GetString("type"))
            {
                case "points":
                    reward.ItemID = -1;
                    break;
                case "money":
                    reward.ItemID = -2;
                    break;
                case "coins":
                    reward.ItemID = -3;
                    break;
                default:
                    reward.ItemID = (int)entry.GetInt("item");
                    break;
            }
            
            reward.Amount = (int)entry.GetInt("amount");
            reward.Opened = entry.GetInt("opened") == 1;
            Rewards.Add(reward);
        }

        return Rewards;
    }

    #endregion

    #region Support Link

    /// <summary>
    /// Passes the "supportLink" string from the reply directly to the info window.
    /// </summary>
    public static void GetSupportlinkCallback(IJsonResult response)
    {
        JsonObject json = response.ToObject();
        string supportLink = json.GetString("supportLink");
        GameManager.GetGUIElement<GUIInfo>().UpdateSupportLink(supportLink);
    }

    #endregion
}
