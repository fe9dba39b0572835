/*
 * Drives the guild window: a static instance set in Awake lets static entry points refresh the
 * guild header, buff state, member grid and donation-target carousel from data cached in
 * GuildManager. Initialize sends network requests, fills labels from whatever is already cached,
 * then starts coroutines on GuildManager that rebuild both grids after end-of-frame waits. The
 * side panel switches between member details (ShowMemberInfo) and the donation area
 * (OnClickCloseMemberInfo, UpdateDonationEvent). The click handlers act on the shared
 * currentMember and selectedDonationTarget. Update snaps the carousel to the nearest target when
 * the mouse is released, and FixedUpdate keeps the countdown labels current.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvario.Languages;
using UnityEngine;

public class GUIGuildMain : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Every static member reads it, and ShowMemberInfo and the two static properties
    /// have no null check, so Awake must have run before they are called.
    /// </summary>
    static GUIGuildMain instance;

    /// <summary>
    /// Reference point for the carousel: on mouse release, the target element nearest to it in
    /// world space becomes the selection.
    /// </summary>
    [SerializeField] GameObject donationTargetScrollViewCenterHelper;
    [SerializeField] GameObject prefabDonationTargetElement;
    /// <summary>
    /// Used for real member tiles and also for the free-slot search tiles and the slot-unlock
    /// tiles.
    /// </summary>
    [SerializeField] GameObject prefabGuildMemberElement;
    [SerializeField] UIButton buttonSettings;
    [SerializeField] UIButton buttonAbortDonationTarget;
    [SerializeField] UIButton buttonStartBuff;
    [SerializeField] UIButton buttonStartDonationTarget;
    [SerializeField] UIButton buttonChangeRank;
    [SerializeField] UIButton buttonVisit;
    [SerializeField] UIButton buttonWriteMessage;
    [SerializeField] GameObject containerDonationCurrentBonus;
    [SerializeField] GameObject containerDonationEvent;
    [SerializeField] GameObject containerDonationTargetsSetup;
    [SerializeField] GameObject containerMemberInfo;
    [SerializeField] UIGrid gridDonationTargets;
    [SerializeField] UIGrid gridMembers;
    [SerializeField] UILabel labelGuildLevel;
    [SerializeField] UILabel labelGuildMoney;
    [SerializeField] UILabel labelGuildCoins;
    [SerializeField] UILabel labelMemberName;
    [SerializeField] UILabel labelMemberLevel;
    [SerializeField] UILabel labelMemberKudos;
    [SerializeField] UILabel labelMemberRole;
    [SerializeField] UILabel labelActivity;
    [SerializeField] UILabel labelCurrentBuff;
    [SerializeField] UILabel labelContestItemAmount;
    [SerializeField] UILabel labelCurrentDonationEventBonus;
    [SerializeField] UILabel labelCurrentDonationTarget;
    [SerializeField] UILabel labelCurrentSpentDonations;
    [SerializeField] UILabel labelDonationProgress;
    [SerializeField] UILabel labelDonationsSelectedTargetBonus;
    [SerializeField] UILabel labelNoDonationTargetYet;
    [SerializeField] UILabel labelTimerCurrentDonationEvent;
    [SerializeField] UILabel labelTimerCurrentGuildBuff;
    [SerializeField] UILabel labelTimeBonusSelectedTarget;
    [SerializeField] UILabel labelTimeBonusProgressTarget;
    [SerializeField] UILabel labelTimeSelectedTargetTime;
    [SerializeField] UILabel labelTimeProgressTargetTimeA;
    [SerializeField] UILabel labelTimeProgressTargetTimeB;
    [SerializeField] UIScrollView scrollViewDonationTarget;
    [SerializeField] UIScrollView scrollviewMembers;
    [SerializeField] UISprite spriteDonationBonus;
    [SerializeField] UISprite spriteCurrentDonationBonus;
    [SerializeField] UISprite spriteDonationProgressbar;
    [SerializeField] UISprite spriteDonationProgressBonus;
    [SerializeField] UISprite spriteDonationTargetCurrency;
    [SerializeField] UISprite spriteMemberPortrait;
    [SerializeField] UISprite spriteContestIcon;
    [SerializeField] UISprite spriteForbiddenIcon;
    [SerializeField] UISprite spriteMemberRank;
    [SerializeField] UISprite spriteProgressbar;

    /// <summary>
    /// Created lazily and rebuilt from scratch by UpdateDonationTargetsNow, so it is null until the
    /// first rebuild runs.
    /// </summary>
    List<GUIGuildDonationTargetElement> listDonationTargetElements;
    /// <summary>
    /// Holds the real member tiles, then the search placeholders, then the unlock tiles, in that
    /// order. It is null until UpdateMembers first runs, which OnClickCloseMemberInfo checks for.
    /// </summary>
    List<GUIGuildMemberElement> listMemberElements;
    /// <summary>
    /// Member whose details are on screen. Only ShowMemberInfo sets it; the rank-change, visit and
    /// message handlers read it.
    /// </summary>
    GuildManager.GuildMember currentMember;
    /// <summary>
    /// Carousel entry that the start button and the info popup act on. Each rebuild resets it to
    /// the first element, and CalculateCenteredDonationTarget moves it after a drag.
    /// </summary>
    GUIGuildDonationTargetElement selectedDonationTarget;

    /// <summary>
    /// Lets other classes measure element positions against the same center marker.
    /// </summary>
    [SerializeField] public static GameObject DonationTargetScrollViewCenterHelper { get { return instance.donationTargetScrollViewCenterHelper; } }

    /// <summary>
    /// Gives other classes the current carousel elements; the list object is replaced in place by
    /// each rebuild, not reassigned.
    /// </summary>
    public static List<GUIGuildDonationTargetElement> ListDonationTargetElements { get { return instance.listDonationTargetElements; } }

    /// <summary>
    /// Marks the matching tile as selected, hides all three donation containers, shows the member
    /// panel and fills it from the member record.
    /// </summary>
    public static void ShowMemberInfo(GuildManager.GuildMember member)
    {
        instance.currentMember = member;

        // Compares IDs rather than object references. Tiles without a Member, such as search or
        // unlock placeholders, fall to the else branch and are deselected.
        foreach (GUIGuildMemberElement g in instance.listMemberElements)
        {
            if (g.Member != null && g.Member.ID == member.ID)
            {
                g.SelectElement(true);
            }
            else
            {
                g.SelectElement(false);
            }
        }

        // Roles 1 and 2 get the rank button on every member, and every player gets it on their own
        // entry. The visit and message buttons are hidden on the player's own entry.
        instance.buttonChangeRank.gameObject.SetActive(GuildManager.Me.Role <= 2 || member.UserID == GameManager.Player.ID);
        instance.buttonVisit.gameObject.SetActive(member.UserID != GameManager.Player.ID);
        instance.buttonWriteMessage.gameObject.SetActive(member.UserID != GameManager.Player.ID);
        instance.containerDonationTargetsSetup.SetActive(false);
        instance.containerDonationCurrentBonus.SetActive(false);
        instance.containerDonationEvent.SetActive(false);
        instance.containerMemberInfo.SetActive(true);
        instance.labelMemberName.text = member.Name;
        instance.labelMemberLevel.text = member.Level.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        instance.labelMemberKudos.text = member.KudosSpent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        instance.spriteMemberPortrait.spriteName = "Kunde_" + member.AvatarID;
        instance.spriteMemberRank.gameObject.SetActive(true);
        instance.labelActivity.text = TranslationManager.GetTranslation("guild_lastActivity");

        // LastLoggedIn is in seconds. Below 3600 it shows rounded-up minutes, below 86400
        // rounded-up hours, otherwise rounded-up days: 3599 gives ceil(59.98) = 60 "min", 3600
        // gives 1 "h", and 90000 gives ceil(1.04) = 2 "d". The number replaces the placeholder
        // after a line break, but the unit is appended to the end of the whole translated string.
        if (member.LastLoggedIn < 60 * 60)
        {
            instance.labelActivity.text = instance.labelActivity.text.Replace("%%%VARIABLE%%%", "\n" + Mathf.CeilToInt(member.LastLoggedIn / 60f)) + "min";
        }
        else if (member.LastLoggedIn < 60 * 60 * 24)
        {
            instance.labelActivity.text = instance.labelActivity.text.Replace("%%%VARIABLE%%%", "\n" + Mathf.CeilToInt(member.LastLoggedIn / 60f / 60f)) + "h";
        }
        else
        {
            instance.labelActivity.text = instance.labelActivity.text.Replace("%%%VARIABLE%%%", "\n" + Mathf.CeilToInt(member.LastLoggedIn / 60f / 60f / 24f)) + "d";
        }

        // A ContestContribution of -1 hides both the amount and the icon, and both also need
        // ContestItem > 0. Values of 0 or below print "0". Values of -2 or below also show the
        // forbidden icon, so -2 with an item shows "0" together with that marker.
        instance.labelContestItemAmount.gameObject.SetActive(member.ContestContribution != -1 && member.ContestItem > 0);
        instance.labelContestItemAmount.text = member.ContestContribution <= 0 ? "0" : member.ContestContribution.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        instance.spriteContestIcon.gameObject.SetActive(member.ContestContribution != -1 && member.ContestItem > 0);
        // The icon atlas is set even when the icon is hidden, so it is ready when the sprite is
        // shown again.
        AtlasManager.SetIconAtlas(string.Format("Icon_{0}", member.ContestItem), ref instance.spriteContestIcon);
        instance.spriteForbiddenIcon.gameObject.SetActive(member.ContestContribution <= -2);

        // Roles 1 and 2 share one rank sprite. A role outside 1–4 keeps the text and sprite left
        // by the previously shown member.
        switch (member.Role)
        {
            case 1:
                instance.labelMemberRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleLeader");
                instance.spriteMemberRank.spriteName = "Rang_Icon";
                break;
            case 2:
                instance.labelMemberRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleDeputy");
                instance.spriteMemberRank.spriteName = "Rang_Icon";
                break;
            case 3:
                instance.labelMemberRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleMember");
                instance.spriteMemberRank.spriteName = "Rang_Icon_2";
                break;
            case 4:
                instance.labelMemberRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleJunior");
                instance.spriteMemberRank.spriteName = "Rang_Icon_3";
                break;
        }
    }

    /// <summary>
    /// Hides the member panel and shows either the running or completed event view or the setup
    /// carousel. It then decides which leader buttons are visible.
    /// </summary>
    public static void UpdateDonationEvent()
    {
        if (instance == null || GuildManager.MyGuild == null)
        {
            return;
        }

        instance.containerMemberInfo.SetActive(false);
        // Resolves the active target by ID. An ID that is not in DonationTargets gives null and
        // falls through to the setup view.
        GuildManager.DonationTarget currentDonationEventTarget = GuildManager.DonationTargets.Find(obj => obj.ID == GuildManager.MyGuild.GuildCashTargetID);
        // Writes the capped value back into the shared guild data, not a copy, so every later
        // reader sees at most the target amount. This keeps the progress ratio at or below 1 and
        // the bar at most 493 pixels wide.
        GuildManager.MyGuild.GuildCashCurrentAmount = GuildManager.MyGuild.GuildCashCurrentAmount > GuildManager.MyGuild.GuildCashTargetAmount ? GuildManager.MyGuild.GuildCashTargetAmount : GuildManager.MyGuild.GuildCashCurrentAmount;

        // The event view needs a resolvable target plus either a running timer or a reached
        // amount. A finished target whose timer is 0 therefore stays in the event view so the buff
        // can still be started.
        if (currentDonationEventTarget != null && (GuildManager.MyGuild.GuildCashTargetEnd > 0 || GuildManager.MyGuild.GuildCashCurrentAmount >= GuildManager.MyGuild.GuildCashTargetAmount))
        {
            instance.containerDonationTargetsSetup.SetActive(false);
            instance.containerDonationEvent.SetActive(true);
            instance.labelCurrentDonationTarget.text = TranslationManager.GetTranslation("guildDonations_currentTarget").Replace("%%VARIABLE%%", GuildManager.MyGuild.GuildCashTargetAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
            // BuffTime and TargetTime are seconds rounded up to whole hours; for example 5400
            // becomes ceil(1.5) = 2.
            instance.labelTimeBonusProgressTarget.text = TranslationManager.GetTranslation("guildDonations_desc").Replace("%%HOURS%%", Mathf.CeilToInt(currentDonationEventTarget.BuffTime / 60f / 60f).ToString());
            instance.labelTimeProgressTargetTimeA.text = instance.labelTimeProgressTargetTimeB.text = TranslationManager.GetTranslation("guildDonations_headline").Replace("%%HOURS%%", Mathf.CeilToInt(currentDonationEventTarget.TargetTime / 60f / 60f).ToString());

            // A buff type other than these three leaves the icon and bonus label as they were.
            switch (currentDonationEventTarget.BuffType)
            {
                case "money":
                    AtlasManager.SetIconAtlas("upcoin", ref instance.spriteDonationProgressBonus);
                    instance.labelCurrentDonationEventBonus.text = TranslationManager.GetTranslation("guildDonations_bonusMoney").Replace("%%VARIABLE%%", currentDonationEventTarget.BuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
                    break;
                case "xp":
                    AtlasManager.SetIconAtlas("Level", ref instance.spriteDonationProgressBonus);
                    instance.labelCurrentDonationEventBonus.text = TranslationManager.GetTranslation("guildDonations_bonusXP").Replace("%%VARIABLE%%", currentDonationEventTarget.BuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
                    break;
                case "productiontime":
                    AtlasManager.SetIconAtlas("time", ref instance.spriteDonationProgressBonus);
                    instance.labelCurrentDonationEventBonus.text = TranslationManager.GetTranslation("guildDonations_bonusTime").Replace("%%VARIABLE%%", currentDonationEventTarget.BuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
                    break;
            }

            // Any TargetType other than "money" shows the premium currency sprite.
            instance.spriteDonationTargetCurrency.spriteName = currentDonationEventTarget.TargetType.Equals("money") ? "upcoin" : "Diamant";
            // Starts from an empty state, a hidden bar and "0 / target", and only computes a width
            // when something has been donated. Example: 250 of 1000 gives 0.25, and (int)(493 ×
            // 0.25) = 123 pixels.
            instance.spriteDonationProgressbar.gameObject.SetActive(false);
            instance.labelDonationProgress.text = "0 / " + GuildManager.MyGuild.GuildCashTargetAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            if (GuildManager.MyGuild.GuildCashCurrentAmount > 0)
            {
                float value = ((float)GuildManager.MyGuild.GuildCashCurrentAmount / (float)GuildManager.MyGuild.GuildCashTargetAmount);
                instance.spriteDonationProgressbar.gameObject.SetActive(true);
                instance.spriteDonationProgressbar.width = (int)(493 * value);
                instance.labelDonationProgress.text = GuildManager.MyGuild.GuildCashCurrentAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " / " + GuildManager.MyGuild.GuildCashTargetAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            }
        }
        else
        {
            instance.containerDonationTargetsSetup.SetActive(true);
            instance.containerDonationEvent.SetActive(false);
        }
        
        // Default for roles above 2: both action buttons hidden and the hint label shown. Only
        // roles 1 and 2 go past this point.
        instance.buttonAbortDonationTarget.gameObject.SetActive(false);
        instance.buttonStartBuff.gameObject.SetActive(false);
        instance.labelNoDonationTargetYet.gameObject.SetActive(true);

        if (GuildManager.Me.Role <= 2)
        {
            instance.labelNoDonationTargetYet.gameObject.SetActive(false);
            // A running, unfinished target offers abort, and a reached amount offers the buff
            // start. With no timer and the amount not reached, leaders see neither button, and the
            // hint label stays hidden for them.
            if (GuildManager.MyGuild.GuildCashTargetEnd > 0 && GuildManager.MyGuild.GuildCashCurrentAmount < GuildManager.MyGuild.GuildCashTargetAmount)
            {
                instance.buttonAbortDonationTarget.gameObject.SetActive(true);
                instance.buttonStartBuff.gameObject.SetActive(false);
            }
            else if (GuildManager.MyGuild.GuildCashCurrentAmount >= GuildManager.MyGuild.GuildCashTargetAmount)
            {
                instance.buttonAbortDonationTarget.gameObject.SetActive(false);
                instance.buttonStartBuff.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Rebuilds only while the window is active. The coroutine runs on GuildManager, so it does not
    /// depend on this object's own coroutine host.
    /// </summary>
    public static void UpdateDonationTargets()
    {
        if (instance != null && instance.gameObject.activeSelf)
        {
            GuildManager.Instance.StartCoroutine(instance.InitiateDonationTargetsUpdate());
        }
    }

    /// <summary>
    /// Refreshes the header values. Guild settings are offered only to roles 1 and 2.
    /// </summary>
    public static void UpdateGuildBasics()
    {
        if (GuildManager.MyGuild == null || instance == null)
        {
            return;
        }

        instance.buttonSettings.gameObject.SetActive(GuildManager.Me.Role <= 2);
        instance.labelGuildLevel.text = GuildManager.MyGuild.Level.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        instance.labelGuildMoney.text = GuildManager.MyGuild.GuildCashMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        instance.labelGuildCoins.text = GuildManager.MyGuild.GuildCashPremium.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // Fraction of the way from BasePoints to TargetPoints. The bar is 50 pixels wide at
        // minimum, plus up to 266. Example: 150 points with base 100 and target 300 gives 0.25, so
        // the width is (int)(50 + 66.5) = 116.
        float value = (((float)(GuildManager.MyGuild.Points - GuildManager.MyGuild.BasePoints)) / ((float)(GuildManager.MyGuild.TargetPoints - GuildManager.MyGuild.BasePoints)));

        instance.spriteProgressbar.width = (int)(50 + (266 * value));

        // A GuildBuffEnd above 0 means a buff is running. The switch uses the same buff-type keys
        // and translation strings as the donation event view.
        if (GuildManager.MyGuild.GuildBuffEnd > 0)
        {
            instance.containerDonationCurrentBonus.SetActive(true);

            switch (GuildManager.MyGuild.GuildBuffType)
            {
                case "money":
                    AtlasManager.SetIconAtlas("upcoin", ref instance.spriteCurrentDonationBonus);
                    instance.labelCurrentBuff.text = TranslationManager.GetTranslation("guildDonations_bonusMoney").Replace("%%VARIABLE%%", GuildManager.MyGuild.GuildBuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
                    break;
                case "xp":
                    AtlasManager.SetIconAtlas("Level", ref instance.spriteCurrentDonationBonus);
                    instance.labelCurrentBuff.text = TranslationManager.GetTranslation("guildDonations_bonusXP").Replace("%%VARIABLE%%", GuildManager.MyGuild.GuildBuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
                    break;
                case "productiontime":
                    AtlasManager.SetIconAtlas("time", ref instance.spriteCurrentDonationBonus);
                    instance.labelCurrentBuff.text = TranslationManager.GetTranslation("guildDonations_bonusTime").Replace("%%VARIABLE%%", GuildManager.MyGuild.GuildBuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)));
                    break;
            }
        }
        else
        {
            instance.containerDonationCurrentBonus.SetActive(false);
        }
    }

    /// <summary>
    /// Same guard and coroutine host as UpdateDonationTargets, for the member grid.
    /// </summary>
    public static void UpdateMembersCallback()
    {
        if (instance != null && instance.gameObject.activeSelf)
        {
            GuildManager.Instance.StartCoroutine(instance.InitiateMemberUpdate());
        }
    }

    /// <summary>
    /// The network requests go out first, but the calls after them render the data already cached.
    /// OnClickCloseMemberInfo resets the panel before any member tile exists, and the two grids are
    /// rebuilt only after end of frame. UpdateDonationEvent runs last, so its container choice and
    /// button states are what the player sees.
    /// </summary>
    public void Initialize()
    {
        NetworkRequests.GetGuildInfo(false);
        NetworkRequests.GetRelationListSilent();
        UpdateGuildBasics();
        OnClickCloseMemberInfo();
        GuildManager.Instance.StartCoroutine(InitiateMemberUpdate());
        GuildManager.Instance.StartCoroutine(InitiateDonationTargetsUpdate());
        UpdateDonationEvent();
    }

    public void OnClickAbortDonationTargetEvent()
    {
        GuildManager.AbortGuildDonationTarget();
    }

    public void OnClickChangeMemberState()
    {
        // Hands the currently displayed member to the rank dialog.
        GameManager.GetGUIElement<GUIGuildChangeMemberState>().Initialize(currentMember);
    }

    /// <summary>
    /// Restores the donation area that ShowMemberInfo hid and clears every tile highlight. It
    /// chooses the event or setup view from GuildCashTargetID &gt; 0 plus a running timer or a
    /// reached amount, and shows the buff container only while GuildBuffEnd &gt; 0.
    /// </summary>
    public void OnClickCloseMemberInfo()
    {
        containerMemberInfo.SetActive(false);

        if (GuildManager.MyGuild.GuildCashTargetID > 0 && (GuildManager.MyGuild.GuildCashTargetEnd > 0 || GuildManager.MyGuild.GuildCashCurrentAmount >= GuildManager.MyGuild.GuildCashTargetAmount))
        {
            containerDonationTargetsSetup.SetActive(false);
            containerDonationEvent.SetActive(true);
        }
        else
        {
            containerDonationTargetsSetup.SetActive(true);
            containerDonationEvent.SetActive(false);
        }

        if (GuildManager.MyGuild.GuildBuffEnd > 0)
        {
            containerDonationCurrentBonus.SetActive(true);
        }
        else
        {
            containerDonationCurrentBonus.SetActive(false);
        }

        // Null on the first Initialize call, because the member-rebuild coroutine has not run yet.
        if (listMemberElements != null)
        {
            foreach (GUIGuildMemberElement g in listMemberElements)
            {
                g.SelectElement(false);
            }
        }
    }

    /// <summary>
    /// Looks up the active target by GuildCashTargetID and builds a popup from nested templates.
    /// HOURS becomes BuffTime rounded up to hours, and BONUS becomes the bonus line with the
    /// percentage inserted; for example, BuffTime 7200 with 10 percent gives "2" and a bonus line
    /// showing "10".
    /// </summary>
    public void OnClickCurrentdDonationTargetInfo()
    {
        GuildManager.DonationTarget currentDonationEventTarget = GuildManager.DonationTargets.Find(obj => obj.ID == GuildManager.MyGuild.GuildCashTargetID);

        switch (currentDonationEventTarget.BuffType)
        {
            case "money":
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_infoBonusMoney").Replace("%%HOURS%%", Mathf.CeilToInt(currentDonationEventTarget.BuffTime / 60f / 60f).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))).Replace("%%BONUS%%", TranslationManager.GetTranslation("guildDonations_bonusMoney").Replace("%%VARIABLE%%", currentDonationEventTarget.BuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)))), TranslationManager.GetTranslation("Okay"));
                break;
            case "xp":
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_infoBonusXP").Replace("%%HOURS%%", Mathf.CeilToInt(currentDonationEventTarget.BuffTime / 60f / 60f).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))).Replace("%%BONUS%%", TranslationManager.GetTranslation("guildDonations_bonusXP").Replace("%%VARIABLE%%", currentDonationEventTarget.BuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)))), TranslationManager.GetTranslation("Okay"));
                break;
            case "productiontime":
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_infoBonusTime").Replace("%%HOURS%%", Mathf.CeilToInt(currentDonationEventTarget.BuffTime / 60f / 60f).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))).Replace("%%BONUS%%", TranslationManager.GetTranslation("guildDonations_bonusTime").Replace("%%VARIABLE%%", currentDonationEventTarget.BuffAmountInPercent.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)))), TranslationManager.GetTranslation("Okay"));
                break;
        }
    }

    public void OnClickDonate()
    {
        GameManager.GetGUIElement<GUIGuildDonate>().Open();
    }

    public void OnClickSettings()
    {
        // Repeats the role check made for the settings button, so the handler does nothing for
        // roles above 2 whichever way it is reached. Other popups are closed before the slogan
        // editor opens.
        if (GuildManager.Me.Role <= 2)
        {
            GameManager.ForceCloseAllPopups();
            GameManager.GetGUIElement<GUIGuildSlogan>().Open();
        }
    }

    /// <summary>
    /// Builds the same nested popup as OnClickCurrentdDonationTargetInfo, but for the carousel
    /// selection, and prints its numbers with plain ToString instead of culture formatting.
    /// </summary>
    public void OnClickSelectedDonationTargetInfo()
    {
        switch (selectedDonationTarget.CurrentTarget.BuffType)
        {
            case "money":
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_infoBonusMoney").Replace("%%HOURS%%", Mathf.CeilToInt(selectedDonationTarget.CurrentTarget.BuffTime / 60f / 60f).ToString()).Replace("%%BONUS%%", TranslationManager.GetTranslation("guildDonations_bonusMoney").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString())), TranslationManager.GetTranslation("Okay"));
                break;
            case "xp":
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_infoBonusXP").Replace("%%HOURS%%", Mathf.CeilToInt(selectedDonationTarget.CurrentTarget.BuffTime / 60f / 60f).ToString()).Replace("%%BONUS%%", TranslationManager.GetTranslation("guildDonations_bonusXP").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString())), TranslationManager.GetTranslation("Okay"));
                break;
            case "productiontime":
                PopupManager.NewPopup(TranslationManager.GetTranslation("guildDonations_infoBonusTime").Replace("%%HOURS%%", Mathf.CeilToInt(selectedDonationTarget.CurrentTarget.BuffTime / 60f / 60f).ToString()).Replace("%%BONUS%%", TranslationManager.GetTranslation("guildDonations_bonusTime").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString())), TranslationManager.GetTranslation("Okay"));
                break;
        }
    }

    public void OnClickStartDonationTarget()
    {
        // Null only before the first carousel rebuild has set a selection.
        if (selectedDonationTarget != null)
        {
            GuildManager.SetGuildDonationTarget(selectedDonationTarget.CurrentTarget);
        }
    }

    public void OnClickStartGuildBonus()
    {
        GuildManager.ActivateGuildDonationBuff();
    }

    public void OnClickVisitMember()
    {
        GameManager.VisitFriendFarmRequest(currentMember.UserID, currentMember);
    }

    public void OnClickWriteMessage()
    {
        // Closes any open popup first, then passes message search a minimal player record holding
        // only the member's ID and name.
        GameManager.ForceCloseAllPopups();
        RelationsManager.RelatedPlayer player = new RelationsManager.RelatedPlayer
        {
            ID = currentMember.ID,
            Name = currentMember.Name
        };
        MessageManager.SearchPlayerCallback(player);
    }

    void Awake()
    {
        // Every static entry point goes through this field; if more than one window awakes, the
        // last one to do so is the one used.
        instance = this;
    }

    /// <summary>
    /// The first pass starts from the current selection and replaces it only when an element is
    /// strictly closer to the center marker. It therefore ends on the nearest element, and on a tie
    /// the earlier choice is kept. The second pass enables centering only on that element,
    /// recenters it, and refreshes the selected-target labels.
    /// </summary>
    void CalculateCenteredDonationTarget()
    {
        foreach (GUIGuildDonationTargetElement g in listDonationTargetElements)
        {
            if (selectedDonationTarget == null || Vector3.Distance(g.transform.position, donationTargetScrollViewCenterHelper.transform.position) < Vector3.Distance(selectedDonationTarget.transform.position, donationTargetScrollViewCenterHelper.transform.position))
            {
                selectedDonationTarget = g;
            }
        }

        foreach (GUIGuildDonationTargetElement g in listDonationTargetElements)
        {
            if (selectedDonationTarget == g)
            {
                // Only the chosen element keeps UICenterOnChild enabled, so the scroll view snaps
                // to it and not to another child.
                g.GetComponent<UICenterOnChild>().enabled = true;
                g.GetComponent<UICenterOnChild>().Recenter();
                // Same hour rounding as the rebuild, so the labels match what
                // UpdateDonationTargetsNow showed for the first element.
                labelTimeBonusSelectedTarget.text = TranslationManager.GetTranslation("guildDonations_desc").Replace("%%HOURS%%", Mathf.CeilToInt(selectedDonationTarget.CurrentTarget.BuffTime / 60f / 60f).ToString());
                labelTimeSelectedTargetTime.text = TranslationManager.GetTranslation("guildDonations_headline").Replace("%%HOURS%%", Mathf.CeilToInt(selectedDonationTarget.CurrentTarget.TargetTime / 60f / 60f).ToString());

                switch (selectedDonationTarget.CurrentTarget.BuffType)
                {
                    case "money":
                        AtlasManager.SetIconAtlas("upcoin", ref instance.spriteDonationBonus);
                        labelDonationsSelectedTargetBonus.text = TranslationManager.GetTranslation("guildDonations_bonusMoney").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString());
                        break;
                    case "xp":
                        AtlasManager.SetIconAtlas("Level", ref instance.spriteDonationBonus);
                        labelDonationsSelectedTargetBonus.text = TranslationManager.GetTranslation("guildDonations_bonusXP").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString());
                        break;
                    case "productiontime":
                        AtlasManager.SetIconAtlas("time", ref instance.spriteDonationBonus);
                        labelDonationsSelectedTargetBonus.text = TranslationManager.GetTranslation("guildDonations_bonusTime").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString());
                        break;
                }
            }
            else
            {
                // Turns centering off on every other element so that only one snap target remains.
                g.GetComponent<UICenterOnChild>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Called on mouse press so the drag is not pulled back toward the last centered element.
    /// </summary>
    void DisableDonationTargetsCentering()
    {
        foreach (GUIGuildDonationTargetElement g in listDonationTargetElements)
        {
            g.GetComponent<UICenterOnChild>().enabled = false;
        }
    }

    /// <summary>
    /// Rewrites both countdown labels on every physics step, reading GuildCashTargetEnd and
    /// GuildBuffEnd as seconds after casting them to int. A value of 0 leaves its label unchanged.
    /// </summary>
    void FixedUpdate()
    {
        if (GuildManager.MyGuild == null)
        {
            return;
        }

        if (GuildManager.MyGuild.GuildCashTargetEnd > 0)
        {
            labelTimerCurrentDonationEvent.text = TranslationManager.GetTranslation("guildDonations_timeLeft").Replace("%%VARIABLE%%", TimeAddon.ConvertSecondsToTimeString((int)GuildManager.MyGuild.GuildCashTargetEnd, TimeAddon.TimeFormatOptions.DaysHoursMinutes, false));
        }

        if (GuildManager.MyGuild.GuildBuffEnd > 0)
        {
            labelTimerCurrentGuildBuff.text = TranslationManager.GetTranslation("guildDonations_currentBonusTimer").Replace("%%VARIABLE%%", TimeAddon.ConvertSecondsToTimeString((int)GuildManager.MyGuild.GuildBuffEnd, TimeAddon.TimeFormatOptions.DaysHoursMinutes, false));
        }
    }

    // The container sometimes no longer calculates its size correctly and children positions won't reposition. If reposition is to early on componentens are not initialized yet.
    // By waiting for the endOfFrame during this 4 frames the container SHOULD have calculated it's size, so native method calls like Reposition() can update.
    IEnumerator InitiateDonationTargetsUpdate()
    {
        // activeSelf is checked before each rebuild, so a window closed during the waits is left
        // alone. Each pass destroys and recreates every element, so overlapping runs started by
        // Initialize and UpdateDonationTargets only leave the result of the last pass.
        yield return new WaitForEndOfFrame();
        if (gameObject.activeSelf)
        {
            UpdateDonationTargetsNow();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }
        if (gameObject.activeSelf)
        {
            UpdateDonationTargetsNow();
        }
    }

    // The container sometimes no longer calculates its size correctly and children positions won't reposition. If reposition is to early on componentens are not initialized yet.
    // By waiting for the endOfFrame during this 4 frames the container SHOULD have calculated it's size, so native method calls like Reposition() can update.
    IEnumerator InitiateMemberUpdate()
    {
        // Same two-pass scheme as the donation targets. Each pass rebuilds every tile, so after
        // overlapping runs the grid matches whichever pass ran last.
        yield return new WaitForEndOfFrame();
        if (gameObject.activeSelf)
        {
            UpdateMembers();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }
        if (gameObject.activeSelf)
        {
            UpdateMembers();
        }
    }

    /// <summary>
    /// Mouse button 0 is polled globally, not only over the carousel, so any press anywhere
    /// releases centering and any release snaps to the nearest target again.
    /// </summary>
    void Update()
    {
        if (GuildManager.MyGuild == null)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            DisableDonationTargetsCentering();
        }
        if (Input.GetMouseButtonUp(0))
        {
            CalculateCenteredDonationTarget();
        }
    }

    /// <summary>
    /// Replaces every carousel element with a fresh one per DonationTarget, shows the start button
    /// to roles 1 and 2, selects the first element, and lays out the grid.
    /// </summary>
    void UpdateDonationTargetsNow()
    {
        if (GuildManager.MyGuild == null)
        {
            return;
        }

        if (listDonationTargetElements == null)
        {
            listDonationTargetElements = new List<GUIGuildDonationTargetElement>();
        }
        foreach (GUIGuildDonationTargetElement g in listDonationTargetElements)
        {
            // DestroyImmediate removes the old children at once, so Reposition later in this call
            // sees only the new elements; Destroy would leave them in place until the end of the
            // frame.
            DestroyImmediate(g.gameObject);
        }
        listDonationTargetElements.Clear();

        GUIGuildDonationTargetElement targetElement;

        foreach (GuildManager.DonationTarget g in GuildManager.DonationTargets)
        {
            targetElement = Instantiate(prefabDonationTargetElement).GetComponent<GUIGuildDonationTargetElement>();
            // Assigning transform.parent keeps the world scale, so the local scale is set back to
            // 1 on the next line.
            targetElement.gameObject.transform.parent = gridDonationTargets.transform;
            targetElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            targetElement.gameObject.SetActive(true);
            targetElement.Initialize(g);
            listDonationTargetElements.Add(targetElement);
        }

        if (GuildManager.Me.Role > 2)
        {
            instance.buttonStartDonationTarget.gameObject.SetActive(false);
        }
        else
        {
            instance.buttonStartDonationTarget.gameObject.SetActive(true);
        }

        // Indexing the first element requires DonationTargets to hold at least one entry.
        // Resetting the selection here keeps the labels in step with the element the reset scroll
        // view starts on.
        selectedDonationTarget = listDonationTargetElements[0];
        labelTimeBonusSelectedTarget.text = TranslationManager.GetTranslation("guildDonations_desc").Replace("%%HOURS%%", Mathf.CeilToInt(selectedDonationTarget.CurrentTarget.BuffTime / 60f / 60f).ToString());
        labelTimeSelectedTargetTime.text = TranslationManager.GetTranslation("guildDonations_headline").Replace("%%HOURS%%", Mathf.CeilToInt(selectedDonationTarget.CurrentTarget.TargetTime / 60f / 60f).ToString());

        // An unrecognized buff type leaves the previous icon and bonus text in place.
        switch (selectedDonationTarget.CurrentTarget.BuffType)
        {
            case "money":
                AtlasManager.SetIconAtlas("upcoin", ref instance.spriteDonationBonus);
                labelDonationsSelectedTargetBonus.text = TranslationManager.GetTranslation("guildDonations_bonusMoney").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString());
                break;
            case "xp":
                AtlasManager.SetIconAtlas("Level", ref instance.spriteDonationBonus);
                labelDonationsSelectedTargetBonus.text = TranslationManager.GetTranslation("guildDonations_bonusXP").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString());
                break;
            case "productiontime":
                AtlasManager.SetIconAtlas("time", ref instance.spriteDonationBonus);
                labelDonationsSelectedTargetBonus.text = TranslationManager.GetTranslation("guildDonations_bonusTime").Replace("%%VARIABLE%%", selectedDonationTarget.CurrentTarget.BuffAmountInPercent.ToString());
                break;
        }

        // The grid is laid out after every child is added, then pinned to x = 12, and the scroll
        // view is reset to its start.
        gridDonationTargets.Reposition();
        gridDonationTargets.transform.localPosition = new Vector3(12, gridDonationTargets.transform.localPosition.y, gridDonationTargets.transform.localPosition.z);
        scrollViewDonationTarget.ResetPosition();
    }

    /// <summary>
    /// Rebuilds the member grid: sorted real members first, then search placeholders for free
    /// slots, then up to two slot-unlock tiles for roles 1 and 2.
    /// </summary>
    void UpdateMembers()
    {
        if (GuildManager.MyGuild == null)
        {
            return;
        }

        if (listMemberElements == null)
        {
            listMemberElements = new List<GUIGuildMemberElement>();
        }
        foreach (GUIGuildMemberElement g in listMemberElements)
        {
            DestroyImmediate(g.gameObject);
        }
        listMemberElements.Clear();

        GUIGuildMemberElement memberElement;

        // OrderBy is a stable sort, so sorting by Name and then by Role gives Role ascending with
        // names alphabetical within each role. Example: (3, Ben), (1, Zoe), (3, Ann) becomes Zoe,
        // Ann, Ben.
        foreach (GuildManager.GuildMember m in GuildManager.MyGuild.Members.OrderBy(obj => obj.Name).OrderBy(obj => obj.Role).ToList())
        {
            memberElement = Instantiate(prefabGuildMemberElement).GetComponent<GUIGuildMemberElement>();
            memberElement.gameObject.transform.parent = gridMembers.transform;
            // Member tiles use 0.9 scale on x and y, again set after reparenting because the world
            // scale is kept.
            memberElement.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
            memberElement.gameObject.SetActive(true);
            memberElement.Initialize(m);
            listMemberElements.Add(memberElement);
        }

        // Roles 1 to 3 see one search placeholder per free slot: a maximum of 20 with 17 members
        // gives 3 placeholders, and a count of 0 or less adds none.
        if (GuildManager.Me.Role <= 3)
        {
            int count = GuildManager.MyGuild.MemberMaximum - GuildManager.MyGuild.MemberAmount;

            for (int i = 0; i < count; i++)
            {
                if (GuildManager.MyGuild.MemberAmount < GuildManager.MyGuild.MemberMaximum)
                {
                    memberElement = Instantiate(prefabGuildMemberElement).GetComponent<GUIGuildMemberElement>();
                    memberElement.gameObject.transform.parent = gridMembers.transform;
                    memberElement.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                    memberElement.gameObject.SetActive(true);
                    memberElement.InitializeMemberSearch();
                    listMemberElements.Add(memberElement);
                }
            }
        }


        // Roles 1 and 2 get at most one unlock tile per currency, passing true for the HC slot and
        // false for the VC slot. A tile appears only while the next price is positive and fewer
        // slots have been bought than are possible.
        if (GuildManager.Me.Role <= 2)
        {
            if (GuildManager.MyGuild.NextSlotHCPrice > 0 && GuildManager.MyGuild.SlotsHCBought < GuildManager.MyGuild.PossibleHCSlots)
            {
                memberElement = Instantiate(prefabGuildMemberElement).GetComponent<GUIGuildMemberElement>();
                memberElement.gameObject.transform.parent = gridMembers.transform;
                memberElement.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                memberElement.gameObject.SetActive(true);
                memberElement.InitializeSlotUnlock(true);
                listMemberElements.Add(memberElement);
            }

            if (GuildManager.MyGuild.NextSlotVCPrice > 0 && GuildManager.MyGuild.SlotsVCBought < GuildManager.MyGuild.PossibleVCSlots)
            {
                memberElement = Instantiate(prefabGuildMemberElement).GetComponent<GUIGuildMemberElement>();
                memberElement.gameObject.transform.parent = gridMembers.transform;
                memberElement.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                memberElement.gameObject.SetActive(true);
                memberElement.InitializeSlotUnlock(false);
                listMemberElements.Add(memberElement);
            }
        }

        // Lays out every tile added above and resets the scroll view to its start.
        gridMembers.Reposition();
        scrollviewMembers.ResetPosition();
    }

}
