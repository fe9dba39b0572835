/*
 * Turns JSON responses from guild-related server requests into client state on GuildManager, and
 * into popups and GUI refreshes. Most handlers first pass the parsed object through
 * CheckForGuildMemberShip. That gate watches for finished contests and drops the local guild when
 * the server reports no membership; otherwise it runs UpdateRepeatingData before the handler
 * continues. Handlers that change the guild usually react by calling NetworkRequests.GetGuildInfo,
 * and GetGuildInfoCallback rebuilds the guild record, members, slot, cash and buff data. A
 * per-player "openGuildWindow_" PlayerPrefs key, set by several handlers, and a
 * "guildUpdateSilent" key decide whether that rebuild opens the guild window and which views it
 * refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public static partial class NetworkCallbacks
{

    #region Guilds

    /// <summary>
    /// Handles the result of looking up a guild by its full name.
    /// </summary>
    public static void FindGuildByFullNameCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        // A false result means the local guild was already cleared and a popup shown, so the
        // handler stops before reading any key.
        if (!CheckForGuildMemberShip(data))
            return;

        // A "page" key means the guild was found: the page is stored on GuildManager and that page
        // of the guild list is requested. A "warning" tells the player nothing matched, and a
        // response with neither key does nothing.
        if (data.ContainsKey("page"))
        {
            GuildManager.CurrentGuildPage = data.GetInt("page").Value;
            NetworkRequests.ListGuilds(GuildManager.CurrentGuildPage);
        }
        else if (data.ContainsKey("warning"))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildSearch_notFoundByFullName"), TranslationManager.GetTranslation("Okay"));
        }
    }


    public static void SearchNewGuildMembersCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();
        // The gate runs on this parsed object, then SearchPlayersCallback gets the original
        // response and parses it again, so guild member search reuses the general player search
        // handling.
        if (CheckForGuildMemberShip(data))
            SearchPlayersCallback(response);
    }



    public static void GuildAbortDonationTargetCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Only a response without a warning triggers a fresh guild info request; a warning leaves
        // the current donation target state untouched.
        if (!data.ContainsKey("warning"))
            NetworkRequests.GetGuildInfo();
    }

    public static void GetGuildDonationTargetsCallback(IJsonResult response)
    {

        JsonObject data = response.ToObject();
        // No membership gate here. The list is rebuilt from scratch whenever "donationTargets" is
        // present and left as it was otherwise, so an empty array yields an empty list.
        if (data.ContainsKey("donationTargets"))
        {
            GuildManager.DonationTargets = new List<GuildManager.DonationTarget>();
            var responseData = data.GetArray("donationTargets");
            foreach (JsonObject item in responseData)
            {
                // buffAmount arrives as a multiplier around 1. For productiontime the sign is
                // flipped, so a multiplier below 1 becomes a positive percentage: 0.9 gives (0.9 -
                // 1) * 100 * -1 = 10. Any other type gives (amount - 1) * 100, so 1.1 gives 10.
                // Every field is read with .Value and no HasValue check, so each key must be
                // present.
                GuildManager.DonationTarget donationTarget = new GuildManager.DonationTarget()
                {
                    ID = item.GetInt("id").Value,
                    TargetAmount = item.GetInt("targetAmount").Value,
                    TargetTime = item.GetInt("targetTime").Value,
                    TargetType = item.GetString("targetType"),
                    BuffTime = item.GetInt("buffTime").Value,
                    BuffType = item.GetString("buffType"),
                    BuffAmountInPercent = (item.GetString("buffType") == "productiontime") ? Mathf.RoundToInt(((float)item.GetDouble("buffAmount").Value - 1f) * 100f * -1) : Mathf.RoundToInt(((float)item.GetDouble("buffAmount").Value - 1f) * 100)
                };
                GuildManager.DonationTargets.Add(donationTarget);
            }
        }
    }


    public static void SetGuildDonationTargetCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Copies the cash block into MyGuild with the same field mapping GetGuildInfoCallback
        // uses, then refreshes only the donation event view; no guild info request follows.
        // MyGuild must already exist, because it is dereferenced directly.
        if (data.ContainsKey("guildCash"))
        {
            var cashData = data.GetObject("guildCash");
            GuildManager.MyGuild.GuildCashMoney = cashData.GetInt("money").Value;
            GuildManager.MyGuild.GuildCashPremium = cashData.GetInt("coins").Value;
            GuildManager.MyGuild.GuildCashTargetEnd = cashData.GetInt("targetEnd").Value;
            GuildManager.MyGuild.GuildCashTargetAmount = cashData.GetInt("targetAmount").Value;
            GuildManager.MyGuild.GuildCashTargetID = cashData.GetInt("targetId").Value;
            GuildManager.MyGuild.GuildCashCurrentAmount = cashData.GetInt("currentAmount").Value;
            GuildManager.MyGuild.GuildCashTargetType = cashData.GetString("targetType");
            GUIGuildMain.UpdateDonationEvent();
        }
    }


    public static void ActivateGuildDonationBuffCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // On success the guild info is requested again and GameManager.ConfigRefreshTimer is set
        // to 1; on a warning neither happens.
        if (!data.ContainsKey("warning"))
        {
            NetworkRequests.GetGuildInfo();
            GameManager.ConfigRefreshTimer = 1;
        }
    }

    public static void GuildDonateMoneyCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        if (!data.ContainsKey("warning"))
        {
            // NoGuildDonationConfirmationPopup acts as a one-shot switch. If present, the success
            // popup is skipped and the key is deleted, so only the next successful money donation
            // stays silent.
            if (!PlayerPrefs.HasKey("NoGuildDonationConfirmationPopup"))
            {
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonationSuccess"), TranslationManager.GetTranslation("Okay"));
            }
            else
            {
                PlayerPrefs.DeleteKey("NoGuildDonationConfirmationPopup");
            }

            NetworkRequests.GetGuildInfo();
        }
        // Runs on success and on a warning alike, after the gate has already called
        // UpdateRepeatingData(data, true).
        UpdateRepeatingData(data);
    }

    public static void GuildDonateCoinsCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        if (!data.ContainsKey("warning"))
        {
            // Unlike the money donation, a successful coin donation always shows the popup; no
            // PlayerPrefs key suppresses it.
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonationSuccess"), TranslationManager.GetTranslation("Okay"));
            NetworkRequests.GetGuildInfo();
        }
        UpdateRepeatingData(data);
    }


    public static void GetGuildInfoCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;


        // Snapshots are taken before MyGuild is replaced, so the new numbers can be compared with
        // the old ones. When no guild was held, guildDataPresent is false, both flying displays
        // are suppressed and the old values fall back to 0.
        bool guildDataPresent = GuildManager.MyGuild != null;
        int oldKudosSpend = (GuildManager.MyGuild != null && GuildManager.MyGuild.Members != null && GuildManager.Me != null ? GuildManager.Me.KudosSpent : 0);
        int oldPoints = (GuildManager.MyGuild != null ? GuildManager.MyGuild.Points : 0);

        // Here the contest popup needs a positive contestFinished value, whereas the gate reacts
        // to the key alone.
        if (data.ContainsKey("contestFinished"))
        {
            if (data.GetInt("contestFinished").Value > 0)
            {
                GuildManager.ShowContestWonInfoDelayed();
            }
        }


        if (data.ContainsKey("guilds"))
        {
            JsonArray responseData = data.GetArray("guilds");


            // Only the first element of "guilds" is used, because the loop breaks after it; an
            // empty array leaves MyGuild as it was. The new Guild object is not given members,
            // slot, cash or buff data in its initializer; those are set below only when their keys
            // are present.
            foreach (JsonObject item in responseData)
            {
                // The server's memberMinlevel feeds both MemberMinLevel and MinLevel.
                GuildManager.MyGuild = new GuildManager.Guild()
                {
                    ID = item.GetInt("id").Value,
                    Name = item.GetString("name"),
                    Description = item.GetString("description"),
                    Language = item.GetString("language"),
                    MemberMinLevel = item.GetInt("memberMinlevel").Value,
                    MemberAmount = item.GetInt("memberAmount").Value,
                    MemberMaximum = item.GetInt("memberMaximum").Value,
                    Points = item.GetInt("points").Value,
                    BasePoints = item.GetInt("basePoints").Value,
                    TargetPoints = item.GetInt("targetPoints").Value,
                    Level = item.GetInt("level").Value,
                    InviteOnly = item.GetInt("inviteOnly").Value == 1,
                    ContestsWon = item.GetInt("contestWins").Value,
                    AchievementsAchieved = item.GetInt("achievementAmount").Value,
                    MinLevel = item.GetInt("memberMinlevel").Value
                };



                // Gained guild points fly out of the guild building, capped at 50: going from 300
                // to 420 points shows 50, and from 300 to 310 shows 10. A loss, no change, or a
                // response when no guild was held shows nothing.
                int difference = GuildManager.MyGuild.Points - oldPoints;
                if (difference > 0 && guildDataPresent)
                    ObjectInfoDisplayManager.CreateFlyingDisplay(BuildingGuild.Instance.transform, (difference > 50 ? 50 : difference), "GuildXP_Icon", ObjectInfoDisplayManager.FlyingDisplayType.GuildXP, new Vector2(30, 30));

                break;
            }
        }


        // The member list is rebuilt whole on every response that carries "members". It needs
        // MyGuild set, either from before or from the "guilds" block above.
        if (GuildManager.MyGuild != null && data.ContainsKey("members"))
        {
            GuildManager.MyGuild.Members = new List<GuildManager.GuildMember>();
            JsonArray responseData = data.GetArray("members");

            foreach (JsonObject item in responseData)
            {

                if (guildDataPresent)
                {
                    // Only the current player's entry is compared. Its "points" value, stored as
                    // KudosSpent, minus the snapshot gives the kudos gain, shown capped at 50 like
                    // the guild points.
                    if (item.GetInt("userID").Value == GameManager.Player.ID)
                    {
                        int kudosDifference = item.GetInt("points").Value - oldKudosSpend;
                        if (kudosDifference > 0)
                            ObjectInfoDisplayManager.CreateFlyingDisplay(BuildingGuild.Instance.transform, (kudosDifference > 50 ? 50 : kudosDifference), "Gilden_Kudos_Icon", ObjectInfoDisplayManager.FlyingDisplayType.GuildKudos, new Vector2(30, 30));
                    }
                }

                GuildManager.GuildMember member = new GuildManager.GuildMember()
                {
                    ID = item.GetInt("id").Value,
                    UserID = item.GetInt("userID").Value,
                    GuildID = item.GetInt("guildID").Value,
                    AvatarID = item.GetInt("avatar").Value,
                    Level = item.GetInt("level").Value,
                    KudosSpent = item.GetInt("points").Value,
                    Role = item.GetInt("role").Value,
                    JoinDate = item.GetString("date"),
                    Name = item.GetString("username"),
                    LastLoggedIn = item.GetInt("seconds_since_last_login").Value,
                    ContestContribution = item.GetInt("contestContribution").Value,
                    ContestItem = item.GetInt("contestItem").Value
                };

                GuildManager.MyGuild.Members.Add(member);
            }
        }

        // When "guilds" was present, MyGuild is a fresh object, so slot, cash and buff fields stay
        // unset on it unless their blocks are also in this response.
        if (GuildManager.MyGuild != null && data.ContainsKey("memberSlotInfo"))
        {

            var memberSlotsData = data.GetObject("memberSlotInfo");
            GuildManager.MyGuild.PossibleVCSlots = memberSlotsData.GetInt("possibleVCSlots").Value;
            GuildManager.MyGuild.SlotsVCBought = memberSlotsData.GetInt("slotsVCBought").Value;
            GuildManager.MyGuild.NextSlotVCPrice = memberSlotsData.GetInt("nextSlotVCPrice").Value;
            GuildManager.MyGuild.PossibleHCSlots = memberSlotsData.GetInt("possibleHCSlots").Value;
            GuildManager.MyGuild.SlotsHCBought = memberSlotsData.GetInt("slotsHCBought").Value;
            GuildManager.MyGuild.NextSlotHCPrice = memberSlotsData.GetInt("nextSlotHCPrice").Value;

        }

        // Same mapping as in SetGuildDonationTargetCallback, but with no GUI call here; the
        // donation event view is refreshed in the final step, and only when the update is not
        // silent.
        if (GuildManager.MyGuild != null && data.ContainsKey("guildCash"))
        {
            var cashData = data.GetObject("guildCash");

            GuildManager.MyGuild.GuildCashMoney = cashData.GetInt("money").Value;
            GuildManager.MyGuild.GuildCashPremium = cashData.GetInt("coins").Value;
            GuildManager.MyGuild.GuildCashTargetEnd = cashData.GetInt("targetEnd").Value;
            GuildManager.MyGuild.GuildCashTargetAmount = cashData.GetInt("targetAmount").Value;
            GuildManager.MyGuild.GuildCashCurrentAmount = cashData.GetInt("currentAmount").Value;
            GuildManager.MyGuild.GuildCashTargetID = cashData.GetInt("targetId").Value;
            GuildManager.MyGuild.GuildCashTargetType = cashData.GetString("targetType");
        }

        if (GuildManager.MyGuild != null && data.ContainsKey("guildBuff"))
        {
            var guildBuffData = data.GetObject("guildBuff");

            GuildManager.MyGuild.GuildBuffEnd = guildBuffData.GetInt("buffEnd").Value;
            // Same multiplier-to-percent rule as for donation targets, rounded: 1.25 gives 25, and
            // productiontime 0.75 gives 25.
            GuildManager.MyGuild.GuildBuffAmountInPercent = guildBuffData.GetString("buffType") == "productiontime" ? Mathf.RoundToInt(((float)guildBuffData.GetDouble("buffAmount").Value - 1f) * 100f * -1) : Mathf.RoundToInt(((float)guildBuffData.GetDouble("buffAmount").Value - 1f) * 100f);
            GuildManager.MyGuild.GuildBuffType = guildBuffData.GetString("buffType");
        }

        // Consumes the window flag set by BuyGuildSlotCallback, ApplyForGuildMembershipCallback,
        // SetGuildMemberRoleCallback and FireGuildMemberCallback. The guild window opens once on
        // its main view and the flag is removed. With guildUpdateSilent set, the flag stays for a
        // later non-silent update.
        if (PlayerPrefs.HasKey("openGuildWindow_" + GameManager.Player.ID) && !PlayerPrefs.HasKey("guildUpdateSilent"))
        {
            PlayerPrefs.DeleteKey("openGuildWindow_" + GameManager.Player.ID);
            GameManager.GetGUIElement<GUIGuild>().Initialize(GUIGuild.GuildState.Main);
        }
        // Cleared on every guild info response that passes the gate. This also ends the pending
        // state left set by a direct join in ApplyForGuildMembershipCallback.
        GuildManager.CreationOrJoiningInProgress = false;


        // guildUpdateSilent is only read here, never removed. While it exists, every guild info
        // response refreshes the kudos rewards view instead of the four main guild views.
        if (!PlayerPrefs.HasKey("guildUpdateSilent"))
        {
            GUIGuildMain.UpdateGuildBasics();
            GUIGuildMain.UpdateMembersCallback();
            GUIGuildMain.UpdateDonationEvent();
            GUIGuildMain.UpdateDonationTargets();
        }
        else
        {
            GUIGuildKudosRewards.UpdateKudos();
        }
    }

    public static void GetGuildDonationKudosRateCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();
        // No gate. The money and coin conversion rates are stored only if the DonationKudosrate
        // object is present.
        if (data.ContainsKey("DonationKudosrate"))
        {
            JsonObject kudosData = data.GetObject("DonationKudosrate");
            GuildManager.MoneyToKudosValue = kudosData.GetInt("money").Value;
            GuildManager.PremiumToKudosValue = kudosData.GetInt("coins").Value;
        }
    }


    public static void GetGuildCreationCostCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        // Each cost is read on its own, so a response with just one key updates only that cost.
        if (data.ContainsKey("guildCreationMoney"))
        {
            GuildManager.CreationCostMoney = data.GetInt("guildCreationMoney").Value;
        }
        if (data.ContainsKey("guildCreationCoins"))
        {
            GuildManager.CreationCostPremium = data.GetInt("guildCreationCoins").Value;
        }
    }



    public static void BuyGuildSlotCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        if (!data.ContainsKey("warning"))
        {
            // Flags the guild window to open when the refreshed guild info arrives.
            // UpdateRepeatingData runs afterwards whether or not a warning came back.
            PlayerPrefs.SetInt("openGuildWindow_" + GameManager.Player.ID, 1);
            NetworkRequests.GetGuildInfo();
        }
        UpdateRepeatingData(data);
    }


    public static void SetGuildSloganCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Only the description of the first returned guild is written into the existing MyGuild;
        // the rest of the response is ignored.
        if (data.ContainsKey("guilds"))
        {
            JsonArray responseData = data.GetArray("guilds");

            foreach (JsonObject item in responseData)
            {
                GuildManager.MyGuild.Description = item.GetString("description");
                break;
            }
        }
    }


    public static void SetGuildMinimumLevelCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Only MinLevel is updated. MemberMinLevel, which GetGuildInfoCallback fills from the same
        // server field, keeps its old value until the next guild info.
        if (data.ContainsKey("guilds"))
        {
            JsonArray responseData = data.GetArray("guilds");


            foreach (JsonObject item in responseData)
            {
                GuildManager.MyGuild.MinLevel = item.GetInt("memberMinlevel").Value;
                break;
            }
        }
    }

    public static void SetGuildLanguageCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        // Only the gate runs; nothing from the response is applied.
        if (!CheckForGuildMemberShip(data))
            return;
    }

    public static void InviteToGuildCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;


        // The first warning must match exactly, while the others only need to contain their
        // phrase. A warning matching none of them shows no popup at all, and the success popup
        // appears only when there is no warning.
        if (data.ContainsKey("warning") && data.GetString("warning").Equals("user has guild"))
            PopupManager.NewPopup(TranslationManager.GetTranslation("invitToGuild_errorPlayerAlreadyInGuild"), TranslationManager.GetTranslation("Okay"));
        else if (data.ContainsKey("warning") && data.GetString("warning").Contains("no guild building"))
            PopupManager.NewPopup(TranslationManager.GetTranslation("inviteToGuild_errorPlayerHasNoGuildBuilding"), TranslationManager.GetTranslation("Okay"));
        else if (data.ContainsKey("warning") && data.GetString("warning").Contains("invite already exists"))
            PopupManager.NewPopup(TranslationManager.GetTranslation("inviteToGuild_errorPlayerAlreadyInvited"), TranslationManager.GetTranslation("Okay"));
        else if (data.ContainsKey("warning") && data.GetString("warning").Contains("invitation limit reached"))
            PopupManager.NewPopup(TranslationManager.GetTranslation("inviteToGuild_invitationLimitReached"), TranslationManager.GetTranslation("Okay"));

        if (!data.ContainsKey("warning"))
            PopupManager.NewPopup(TranslationManager.GetTranslation("inviteToGuild_success"), TranslationManager.GetTranslation("Okay"));
    }

    public static void AcceptGuildInvitationCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        // No gate here. A "members" key marks success. Each handled outcome closes all popups,
        // shows one popup and requests guild info; a response with neither key does nothing.
        if (data.ContainsKey("members"))
        {
            GameManager.ForceCloseAllPopups();
            PopupManager.NewPopup(TranslationManager.GetTranslation("joinGuild_invitationSuccess"), TranslationManager.GetTranslation("Okay"));
            NetworkRequests.GetGuildInfo();
        }
        else if (data.ContainsKey("warning") && data.GetString("warning").Equals("member limit reached"))
        {
            GameManager.ForceCloseAllPopups();
            PopupManager.NewPopup(TranslationManager.GetTranslation("joinGuild_invitationErrorMemberLimit"), TranslationManager.GetTranslation("Okay"));
            NetworkRequests.GetGuildInfo();
        }
        else if (data.ContainsKey("warning"))
        {
            GameManager.ForceCloseAllPopups();
            PopupManager.NewPopup(TranslationManager.GetTranslation("joinGuild_invitationError"), TranslationManager.GetTranslation("Okay"));
            NetworkRequests.GetGuildInfo();
        }
    }


    public static void ApplyForGuildMembershipCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        // For an invite-only guild, the usernames in the "writeMessage" array are joined with
        // semicolons: two users "a" and "b" give "a;b". The joined string is passed to
        // MessageManager.Initialize with the MessageWrite tab.
        if (data.ContainsKey("warning") && data.GetString("warning").Equals("guild is invite only") && data.ContainsKey("writeMessage"))
        {
            GameManager.ForceCloseAllPopups();
            string targetPeopleInvite = string.Empty;
            JsonArray responseData = data.GetArray("writeMessage");

            foreach (JsonObject item in responseData)
            {
                targetPeopleInvite += (targetPeopleInvite.Equals(string.Empty) ? string.Empty : ";") + item.GetString("username");
            }
            MessageManager.Initialize(MessageManager.Tab.MessageWrite, 0, targetPeopleInvite);
            GuildManager.CreationOrJoiningInProgress = false;
        }
        else if (data.ContainsKey("warning") && data.GetString("warning").Equals("already in a guild"))
        {
            // Each listed warning clears CreationOrJoiningInProgress; a warning not listed here
            // leaves it set.
            PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_errorAlreadyInGuild"), TranslationManager.GetTranslation("Okay"));
            GuildManager.CreationOrJoiningInProgress = false;
        }
        else if (data.ContainsKey("warning") && data.GetString("warning").Contains("invite already exists"))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_errorAlreadyApplied"), TranslationManager.GetTranslation("Okay"));
            GuildManager.CreationOrJoiningInProgress = false;
        }
        else if (data.ContainsKey("warning") && data.GetString("warning").Contains("invitation limit reached"))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_invitationLimitReached"), TranslationManager.GetTranslation("Okay"));
            GuildManager.CreationOrJoiningInProgress = false;
        }


        // Checked independently of the warning chain. A direct join does not clear
        // CreationOrJoiningInProgress here. GetGuildInfoCallback clears it once the requested
        // guild info passes the gate, and the window flag makes that update open the guild window.
        if (data.ContainsKey("members"))//membership
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_memberSuccess"), TranslationManager.GetTranslation("Okay"));
            PlayerPrefs.SetInt("openGuildWindow_" + GameManager.Player.ID, 1);
            NetworkRequests.GetGuildInfo();
        }

        if (data.ContainsKey("guildApply"))//application
        {
            // An accepted application clears the in-progress flag; a false value leaves it set.
            if (data.GetBool("guildApply").Value)
            {

                PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_applySucess"), TranslationManager.GetTranslation("Okay"));
                GuildManager.CreationOrJoiningInProgress = false;
            }
        }
    }
    public static void AcceptGuildApplicantCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // The two checks are independent. A response holding both "members" and a warning shows
        // the success popup, then the error popup, and sends two guild info requests.
        if (data.ContainsKey("members"))
        {
            GameManager.ForceCloseAllPopups();
            PopupManager.NewPopup(TranslationManager.GetTranslation("joinGuild_applicantSuccess"), TranslationManager.GetTranslation("Okay"));
            NetworkRequests.GetGuildInfo();
        }
        if (data.ContainsKey("warning"))
        {
            GameManager.ForceCloseAllPopups();
            PopupManager.NewPopup(TranslationManager.GetTranslation("joinGuild_applicantError"), TranslationManager.GetTranslation("Okay"));
            NetworkRequests.GetGuildInfo();
        }
    }

    public static void DeleteGuildCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // On a "deleteGuild" entry the local guild is dropped at once, with no new guild info
        // request.
        if (data.Contains("deleteGuild"))
        {
            GuildManager.MyGuild = null;
            PopupManager.NewPopup(TranslationManager.GetTranslation("deleteGuild_success"), TranslationManager.GetTranslation("Okay"));
        }
    }

    public static void LeaveGuildCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // As with deletion, a "guildLeave" entry clears MyGuild directly and only shows the
        // confirmation.
        if (data.Contains("guildLeave"))
        {
            GuildManager.MyGuild = null;
            PopupManager.NewPopup(TranslationManager.GetTranslation("guildLeave_success"), TranslationManager.GetTranslation("Okay"));
        }
    }

    public static void SetGuildMemberRoleCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // On success the window flag is set before guild info is requested, so the refreshed data
        // reopens the guild window.
        if (!data.Contains("warning"))
        {
            PlayerPrefs.SetInt("openGuildWindow_" + GameManager.Player.ID, 1);
            NetworkRequests.GetGuildInfo();
        }
    }

    public static void FireGuildMemberCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Same flow as a role change: the window flag is set, then guild info is requested, and
        // only when no warning came back.
        if (!data.Contains("warning"))
        {
            PlayerPrefs.SetInt("openGuildWindow_" + GameManager.Player.ID, 1);
            NetworkRequests.GetGuildInfo();
        }
    }

    public static bool CheckForGuildMemberShip(JsonObject data)
    {
        // A "contestFinished" key, whatever its value, triggers the delayed contest info on every
        // gated response.
        if (data.ContainsKey("contestFinished"))
        {
            GuildManager.ShowContestWonInfoDelayed();
        }

        // Returns false only when the server reports "no guild membership" while a local guild is
        // still held: popups close, MyGuild is cleared, guild info is requested again and the
        // player is told. With no local guild held, the same warning falls through and returns
        // true.
        if (data.Contains("warning") && data.GetString("warning").Equals("no guild membership") && GuildManager.MyGuild != null)
        {
            GameManager.ForceCloseAllPopups();
            GuildManager.MyGuild = null;
            NetworkRequests.GetGuildInfo();
            PopupManager.NewPopup(TranslationManager.GetTranslation("noGuildMember"), TranslationManager.GetTranslation("Okay"));
            return false;
        }

        // Every true result runs UpdateRepeatingData(data, true) first, so handlers that also call
        // UpdateRepeatingData(data) run it twice.
        UpdateRepeatingData(data, true);
        return true;
    }


    public static void GetGuildMessagesCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        if (data.ContainsKey("shouts"))
        {
            List<GuildManager.MessageEntry> results = new List<GuildManager.MessageEntry>();

            JsonArray responseData;
            // If "shouts" cannot be read as an array, the catch still hands the message view the
            // empty list and returns.
            try
            {
                responseData = data.GetArray("shouts");
            }
            catch
            {
                GUIGuildMessages.UpdateMessages(results);
                return;
            }

            // Entries keep the order the server sent. A pinned value of 1 means pinned; any other
            // value means not pinned.
            foreach (JsonObject item in responseData)
            {

                GuildManager.MessageEntry result = new GuildManager.MessageEntry();
                result.ID = item.GetInt("id").Value;
                result.UserID = item.GetInt("userId").Value;
                result.GuildID = item.GetInt("guildId").Value;
                result.Message = item.GetString("body");
                result.Time = item.GetString("ts");
                result.UserName = item.GetString("userName");
                result.Pinned = item.GetInt("pinned").Value == 1;

                results.Add(result);
            }
            GUIGuildMessages.UpdateMessages(results);
        }
    }

    public static void GetGuildLogsCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        if (data.ContainsKey("logs"))
        {
            List<GuildManager.LogEntry> results = new List<GuildManager.LogEntry>();

            JsonArray responseData;
            // On a failed array read, the logs view gets an empty list with a page count of 1.
            try
            {
                responseData = data.GetArray("logs");
            }
            catch
            {
                GUIGuildMessages.UpdateGuildLogs(results, 1);
                return;
            }


            foreach (JsonObject item in responseData)
            {

                GuildManager.LogEntry result = new GuildManager.LogEntry();
                result.ID = item.GetInt("id").Value;
                result.UserName = item.GetString("userName");
                result.GuildID = item.GetInt("guildId").Value;
                result.Money = item.GetInt("money").Value;
                result.Premiun = item.GetInt("coins").Value;
                result.ItemID = item.GetInt("itemId").Value;
                result.ItemAmount = item.GetInt("itemAmount").Value;
                result.Points = item.GetInt("points").Value;
                result.Action = item.GetString("action");
                result.ActionDetails = item.GetString("actionDetail");
                result.Time = item.GetString("ts");
                results.Add(result);
            }

            // "pages" is read only on success and must be present then.
            GUIGuildMessages.UpdateGuildLogs(results, data.GetInt("pages").Value);
        }
    }


    public static void SendGuildMessageCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        // Only the gate runs: contest check, membership loss and repeating data. The delete, pin
        // and unpin handlers below do the same.
        if (!CheckForGuildMemberShip(data))
            return;

    }
    public static void DeleteGuildMessageCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

    }
    public static void PinGuildMessageCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

    }
    public static void UnPinGuildMessageCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

    }

    public static void GetGuildStorageCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Each store room value is applied only when its key is present, so a partial response
        // keeps the older values.
        if (data.ContainsKey("maximumSlotsPerType"))
        {
            GuildManager.StoreRoomMaximumSlotsPerType = data.GetInt("maximumSlotsPerType").Value;
        }

        if (data.ContainsKey("slotsSC"))
        {
            GuildManager.StoreRoomCurrentMoneySlots = data.GetInt("slotsSC").Value;
        }
        if (data.ContainsKey("slotsHC"))
        {
            GuildManager.StoreRoomCurrentPremiumSlots = data.GetInt("slotsHC").Value;
        }

        if (data.ContainsKey("slotPriceSC"))
        {
            GuildManager.StoreRoomSlotCostMoney = data.GetInt("slotPriceSC").Value;
        }
        if (data.ContainsKey("slotPriceHC"))
        {
            GuildManager.StoreRoomSlotCostPremium = data.GetInt("slotPriceHC").Value;
        }



        if (data.ContainsKey("storageSlots"))
        {
            List<GuildManager.StorageSlot> storageSlots = new List<GuildManager.StorageSlot>();

            JsonArray responseData;
            // On a failed array read, both the store room and the contest storage view receive the
            // empty list.
            try
            {
                responseData = data.GetArray("storageSlots");
            }
            catch
            {
                GUIGuildStorageRoom.UpdateStoreRoom(storageSlots);
                GUIGuildContests.UpdateCurrentContestStorageResult(storageSlots);
                return;
            }

            foreach (JsonObject item in responseData)
            {

                GuildManager.StorageSlot slot = new GuildManager.StorageSlot();
                slot.ID = item.GetInt("id").Value;
                slot.ItemID = item.GetInt("itemID").Value;
                slot.Amount = item.GetInt("amount").Value;
                slot.Capacity = item.GetInt("maximum").Value;
                slot.Unlocked = item.GetInt("isUnlocked").Value == 1;

                // isHC selects the currency of unlockPrice. A value of 1 makes it a premium cost
                // and 0 a money cost, with the other cost set to 0. Any other isHC value leaves
                // both costs at 0.
                slot.CostPremium = item.GetInt("isHC").Value == 1 ? item.GetInt("unlockPrice").Value : 0;
                slot.CostMoney = item.GetInt("isHC").Value == 0 ? item.GetInt("unlockPrice").Value : 0;
                // UpgradeCapacity is the gain from the next level: maximum 100 and nextMaximum 150
                // give 50.
                slot.UpgradeCapacity = item.GetInt("nextMaximum").Value - slot.Capacity;

                if (item.ContainsKey("upgradePrice"))
                {
                    // Upgrade prices are read only when upgradePrice carries a money value, and
                    // coins must then be present too. Otherwise both prices keep their defaults.
                    if (item.GetObject("upgradePrice").GetInt("money").HasValue)
                    {
                        slot.UpgradePriceMoney = item.GetObject("upgradePrice").GetInt("money").Value;
                        slot.UpgradePricePremium = item.GetObject("upgradePrice").GetInt("coins").Value;
                    }
                }

                storageSlots.Add(slot);
            }

            GUIGuildStorageRoom.UpdateStoreRoom(storageSlots);
            GUIGuildContests.UpdateCurrentContestStorageResult(storageSlots);
        }
    }

    public static void BuyGuildStorageSlotCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // After a purchase without a warning, guild info (called with true) and the storage
        // contents are both requested again.
        if (!data.ContainsKey("warning"))
        {
            NetworkRequests.GetGuildInfo(true);
            NetworkRequests.GetGuildStorage();
        }
    }

    public static void UpgradeGuildStorageSlotCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        if (!data.ContainsKey("warning"))
        {
            NetworkRequests.GetGuildInfo(true);
            NetworkRequests.GetGuildStorage();
        }
    }

    public static void DonateGuildStorageProductCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Item changes are applied and repeating data updated even when a warning came back; only
        // the refresh requests depend on there being no warning.
        if (!data.ContainsKey("warning"))
        {
            NetworkRequests.GetGuildInfo(true);
            NetworkRequests.GetGuildStorage();
        }

        if (data.ContainsKey("itemChanges"))
        {
            AddItems(data.GetArray("itemChanges"));
        }
        UpdateRepeatingData(data);
    }
    public static void TrashGuildStorageProductCallback(IJsonResult response)
    {
        JsonObject data = response.ToObject();

        if (!CheckForGuildMemberShip(data))
            return;

        // Once the gate passes, guild info is requested whatever the response holds.
        NetworkRequests.GetGuildInfo(true);
    }

    #endregion
}
