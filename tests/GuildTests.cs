/*
 * Runs guild scenes through scripted sessions of the data file's players. Guild prepends a login
 * for a device id, a tap on Building_219 and the introduction's StartGuild, so its scripts start
 * in the player's guild window, or in the guild list for a player without a guild. The output is
 * split at each "== windows" marker, so shows[0] is the text before the first show, and Last keeps
 * only the final show when a test checks just the end state. Assertions read labels inside one
 * window, often several lines at once to fix their order, and popups anywhere in a show. The
 * worked numbers follow from the data file's balances, such as Anna's 8,000 money and 150
 * diamonds.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Guilds: Anna and the other players of the data file tap their guild building. The data file's
/// guilds: Green Valley (Ben leads, Emil deputy; full; has invited Finn), Night Owls (Dora;
/// invite-only; has invited Finn, and Finn applied) and Sunflower Club (Clara; open, with a
/// storeroom, a board and a log), all three in the running contest season.
/// </summary>
public class GuildTests
{
    /// <summary>The commands that log in as the player of the data file and open his guild window.</summary>
    private static string[] Guild(string ssid, params string[] commands)
    {
        // Commands passed in run after these four, in the order given.
        return new[] { "type GUIDeveloperStart.inputSSID " + ssid, "click GUIDeveloperStart.OnStart", "tap Building_219(Clone)", "click GUIGuildIntroduction.StartGuild" }
            .Concat(commands).ToArray();
    }

    private static string Last(string screen)
    {
        // Everything from the last marker on, which is the last show; with no show LastIndexOf
        // returns -1 and Substring throws.
        return screen.Substring(screen.LastIndexOf("== windows"));
    }

    [Fact]
    public void AnnaFoundsAGuildAndLandsOnItsMainTab()
    {
        // Three attempts in one session, each refusal's popup closed before the next name is
        // typed: "abc" is under four letters, "green valley" clashes with Green Valley despite its
        // lower case, and "Acorn Farmers" is founded.
        string screen = Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName abc", "click GUICreateGuild.OnClickFoundForMoney", "show",
            "click PopupManager.ClosePopup", "type GUICreateGuild.inputGuildName green valley", "click GUICreateGuild.OnClickFoundForMoney", "show",
            "click PopupManager.ClosePopup", "type GUICreateGuild.inputGuildName Acorn Farmers", "click GUICreateGuild.OnClickFoundForMoney", "show"));

        string[] shows = screen.Split("== windows");
        Assert.Contains("[Popup] The name needs four letters or more.", shows[1]);
        Assert.Contains("[Popup] A guild of this name exists already.", shows[2]);
        string guild = StartTests.Window(shows[3], "GUIGuild");
        Assert.Contains("labelHeader: Acorn Farmers", guild);
        // The new guild opens on its main tab, with Anna as its leader.
        Assert.Contains("TabMain (sprite): window_tab_activ", guild);
        Assert.Contains("labelHeadline: Anna\n  labelLevel: 10\n  labelRole: Leader", guild);
        Assert.Contains("[Popup] Your guild is founded!", shows[3]);
        // Founding for money costs 2,000 here: 8,000 - 2,000 = 6,000.
        Assert.Contains("labelMoney: 6,000", StartTests.Window(shows[3], "GUIActionBar"));
    }

    [Fact]
    public void FoundingCostsMoneyOrDiamondsAndTooLittleOfEitherStopsIt()
    {
        // Founding for diamonds leaves the money at 8,000 and takes 50 diamonds: 150 - 50 = 100.
        string anna = Last(Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName Acorn Farmers", "click GUICreateGuild.OnClickFoundForPremium", "show")));
        string hud = StartTests.Window(anna, "GUIActionBar");
        Assert.Contains("labelMoney: 8,000", hud);
        Assert.Contains("labelCoins: 100", hud);
        Assert.Contains("labelHeader: Acorn Farmers", StartTests.Window(anna, "GUIGuild"));

        // Finn has 1,000 money and 15 diamonds: too little money offers the coin exchange, too few diamonds say so.
        string[] finn = Player.Play(true, Guild("finn-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName Barley Band", "click GUICreateGuild.OnClickFoundForMoney", "show",
            "click GUICreateGuild.OnClickFoundForPremium", "show")).Split("== windows");
        // With 1,000 money the money route opens the coin exchange instead of founding; with 15
        // diamonds the diamond route opens the not-enough window, and no guild is founded.
        Assert.Contains("[GUICoinConvertMenu]", finn[1]);
        Assert.Contains("[GUINotEnoughCurrency]", finn[2]);
        Assert.Contains("labelMoney: 1,000", StartTests.Window(finn[2], "GUIActionBar"));
        Assert.DoesNotContain("Your guild is founded!", finn[2]);
    }

    [Fact]
    public void AnnaPagesThroughTheGuildsAndJoinsAnOpenOne()
    {
        // Pages forward and back again, then searches: "su" is too short, "barn" finds nothing,
        // and "sun" lists Sunflower Club, whose element is picked and joined.
        string[] shows = Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickPageForward", "show", "click GUIGuildCreateGuild.OnClickPageBackward",
            "type GUIGuildCreateGuild.inputSearch su", "click GUIGuildCreateGuild.OnClickSearch", "show", "click PopupManager.ClosePopup",
            "type GUIGuildCreateGuild.inputSearch barn", "click GUIGuildCreateGuild.OnClickSearch", "show", "click PopupManager.ClosePopup",
            "type GUIGuildCreateGuild.inputSearch sun", "click GUIGuildCreateGuild.OnClickSearch", "click GUIGuildCreateGuildElement.OnClick",
            "click GUIGuildCreateGuild.OnClickJoinGuild", "show", "click GUIGuildApplyInvite.OnClickInviteApply", "show")).Split("== windows");

        // Two guilds a page, the most guild points first: Night Owls (40) on the second page.
        string second = StartTests.Window(shows[1], "GUIGuild");
        // Night Owls stands third by guild points, so at two a page it opens page 2 of 2; the lock
        // sprite goes with its invite-only setting.
        Assert.Contains("labelName: Night Owls\n  labelRank: 3\n  spriteLocked (sprite): Locked", second);
        Assert.Contains("label: 2/2", second);
        Assert.DoesNotContain("Sunflower Club", second);
        Assert.Contains("[Popup] Type three letters or more.", shows[2]);
        // A search that finds nothing keeps the list shown, and the next search runs.
        Assert.Contains("[Popup] No guild of that name.", shows[3]);
        // After the failed search, Green Valley from the earlier list is still shown.
        Assert.Contains("labelName: Green Valley", StartTests.Window(shows[3], "GUIGuild"));
        // An open guild offers Join on the apply button.
        Assert.Contains("labelButtonInviteApply: Join", StartTests.Window(shows[4], "GUIGuildApplyInvite"));
        string joined = StartTests.Window(shows[5], "GUIGuild");
        Assert.Contains("labelHeader: Sunflower Club", joined);
        // A player who joins an open guild starts as Junior.
        Assert.Contains("labelHeadline: Anna\n  labelLevel: 10\n  labelRole: Junior", joined);
        Assert.Contains("[Popup] Welcome to the guild!", shows[5]);
    }

    [Fact]
    public void AnInviteOnlyGuildTakesAnApplicationByMailAndAnInvitationFromTheMailJoinsAGuildWithRoom()
    {
        // Night Owls is the guild on page 2; applying there opens the mail window with Dora's
        // entry instead of the guild window.
        string applied = Last(Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickPageForward", "click GUIGuildCreateGuildElement.OnClick", "click GUIGuildCreateGuild.OnClickJoinGuild",
            "click GUIGuildApplyInvite.OnClickInviteApply", "show")));
        Assert.Contains("MessageLabelPlayerName: Dora", StartTests.Window(applied, "GUIMessageMenu"));
        Assert.DoesNotContain("[GUIGuild]", applied);

        // Finn's mail: Green Valley's invitation (full by now), then Night Owls'.
        string[] shows = Player.Play(true, "type GUIDeveloperStart.inputSSID finn-device", "click GUIDeveloperStart.OnStart",
            "click GUIActionBar.OnClickMessages", "click GUIMessageMenuElement#1.OnClick", "show", "click GUIPlayerMessage.OnClickAcceptInvitation", "show",
            "click PopupManager.ClosePopup", "click GUIMessageMenuElement.OnClick", "show", "click GUIPlayerMessage.OnClickAcceptInvitation",
            "click PopupManager.ClosePopup", "tap Building_219(Clone)", "click GUIGuildIntroduction.StartGuild", "show").Split("== windows");
        // Finn's mail element #1 is Green Valley's invitation, refused because that guild is full.
        // Element 0 is Night Owls', and accepting it makes Finn a Junior there, as shown after
        // Building_219 is opened again.
        Assert.Contains("labelSubject: Invitation to Green Valley", StartTests.Window(shows[1], "GUIPlayerMessage"));
        Assert.Contains("[Popup] The guild is full.", shows[2]);
        string invitation = StartTests.Window(shows[3], "GUIPlayerMessage");
        Assert.Contains("labelSubject: Invitation to Night Owls", invitation);
        Assert.Contains("buttonAcceptInvitation (button): enabled", invitation);
        string guild = StartTests.Window(shows[4], "GUIGuild");
        Assert.Contains("labelHeader: Night Owls", guild);
        Assert.Contains("labelHeadline: Finn\n  labelLevel: 1\n  labelRole: Junior", guild);
    }

    [Fact]
    public void BenMakesHisDeputyAMemberAndThenFiresHim()
    {
        // In Ben's member list, element #1 is Emil. The change to Member asks first; firing him
        // afterwards frees his place, which turns into an invite entry.
        string[] shows = Player.Play(true, Guild("ben-device",
            "click GUIGuildMemberElement#1.OnClickElement", "click GUIGuildMain.OnClickChangeMemberState", "click GUIGuildChangeMemberState.OnClickMember", "show",
            "click GUIGuildChangeMemberState.ConfirmRoleChange", "show",
            "click GUIGuildMemberElement#1.OnClickElement", "click GUIGuildMain.OnClickChangeMemberState", "click GUIGuildChangeMemberState.OnClickFireMember",
            "click GUIGuildChangeMemberState.ConfirmFireMember", "show")).Split("== windows");

        Assert.Contains("[Popup] Make Emil Member?", shows[1]);
        // After confirming, Emil appears as Member in the member list.
        Assert.Contains("labelHeadline: Emil\n  labelLevel: 1\n  labelRole: Member", StartTests.Window(shows[2], "GUIGuild"));
        string fired = StartTests.Window(shows[3], "GUIGuild");
        Assert.DoesNotContain("Emil", fired);
        Assert.Contains("labelHeadline: Invite a player", fired);
    }

    [Fact]
    public void OnlyTheLeaderChangesADeputyAndAJuniorSeesNoSettingsNorInvitations()
    {
        // Emil opens element 0 and the member-state window: every role button is disabled and no
        // fire button exists. Firing element #1 and confirming ends with the popup saying he left.
        string[] shows = Player.Play(true, Guild("emil-device",
            "click GUIGuildMemberElement.OnClickElement", "click GUIGuildMain.OnClickChangeMemberState", "show",
            "click GUIGuildChangeMemberState.OnClickCloseWindow", "click GUIGuildMemberElement#1.OnClickElement", "click GUIGuildMain.OnClickChangeMemberState",
            "click GUIGuildChangeMemberState.OnClickFireMember", "click GUIGuildChangeMemberState.ConfirmFireMember", "show")).Split("== windows");
        // The deputy may change nobody above him, but leaves the guild himself.
        string deputy = StartTests.Window(shows[1], "GUIGuildChangeMemberState");
        Assert.Contains("[Popup] You left the guild.", shows[2]);
        Assert.Contains("labelFireMember: Dismiss", deputy);
        // Each of the four roles is checked, so none of them can be handed out by the deputy.
        foreach (string role in new[] { "Leader", "Deputy", "Member", "Junior" })
        {
            Assert.Contains("button" + role + " (button): disabled", deputy);
        }
        Assert.DoesNotContain("buttonFireMember", deputy);

        // A fresh Junior of Sunflower Club sees neither the settings button nor an invite entry.
        string junior = StartTests.Window(Last(Player.Play(true, Guild("anna-device",
            "type GUIGuildCreateGuild.inputSearch sun", "click GUIGuildCreateGuild.OnClickSearch", "click GUIGuildCreateGuildElement.OnClick",
            "click GUIGuildCreateGuild.OnClickJoinGuild", "click GUIGuildApplyInvite.OnClickInviteApply", "show"))), "GUIGuild");
        Assert.Contains("labelHeader: Sunflower Club", junior);
        Assert.DoesNotContain("buttonSettings", junior);
        Assert.DoesNotContain("Invite a player", junior);
    }

    [Fact]
    public void TheLeaderSavesTheSettingsAndBuysAMemberSlotFromTheGuildsCash()
    {
        // Ben saves a slogan, a minimum level of 4, invite-only and language element #7, then
        // reopens the settings to read them back. Member element #2 is the slot priced in diamonds
        // and element #3 the one priced in money.
        string[] shows = Player.Play(true, Guild("ben-device",
            "click GUIGuildMain.OnClickSettings", "type GUIGuildSlogan.inputGuildSlogan Sun and seeds", "type GUIGuildSlogan.inputLevel 4",
            "click GUIGuildSlogan.toggleInviteOnly", "click GUIGuildSlogan.OnClickSelectLanguage", "click GUICreateGuildLanguageElement#7.OnClickElement",
            "click GUIGuildSlogan.OnClickSave", "click GUIGuildMain.OnClickSettings", "show", "click GUIGuildSlogan.Close",
            "click GUIGuildMemberElement#2.OnClickElement", "click GUIAddGuildMemberSlot.OnClickBuy", "show",
            "click PopupManager.ClosePopup", "click GUIGuildMemberElement#3.OnClickElement", "click GUIAddGuildMemberSlot.OnClickBuy", "show")).Split("== windows");

        string settings = StartTests.Window(shows[1], "GUIGuildSlogan");
        Assert.Contains("label: Sun and seeds", settings);
        Assert.Contains("label: 4", settings);
        Assert.Contains("labelLanguage: German", settings);
        // Invite-only was toggled once from off, so it now reads on.
        Assert.Contains("toggleInviteOnly (toggle): on", settings);
        // Green Valley has 1,200 money and 10 diamonds: the diamond slot (20) is too dear, the money slot (500) is bought.
        Assert.Contains("[Popup] The guild lacks the diamonds for this.", shows[2]);
        string bought = StartTests.Window(shows[3], "GUIGuild");
        // The guild money drops to 1,200 - 500 = 700, and the bought slot shows as an invite
        // entry.
        Assert.Contains("labelGuildMoney: 700", bought);
        Assert.Contains("labelHeadline: Invite a player", bought);
        Assert.Contains("labelValue: 1,500", bought);
    }

    [Fact]
    public void AFoundedGuildInvitesAPlayerWithoutGuildAndTheLeaderAloneDeletesIt()
    {
        // Anna founds Acorn Farmers; member element #1, an open place, leads to the player search.
        // Ben is in Green Valley, so inviting him is refused; Finn has no guild, so his invitation
        // is sent. As the only member, firing herself asks to close the guild and then closes it.
        string[] shows = Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName Acorn Farmers", "click GUICreateGuild.OnClickFoundForMoney",
            "click GUICreateGuild.Close", "click PopupManager.ClosePopup",
            "click GUIGuildMemberElement#1.OnClickElement", "type GUISearchMenu.InputField Ben", "click GUISearchMenu.SearchPlayer",
            "click GUISearchMenuItem.OnClick", "click GUIGuildApplyInvite.OnClickInviteApply", "show", "click PopupManager.ClosePopup",
            "type GUISearchMenu.InputField Finn", "click GUISearchMenu.SearchPlayer", "click GUISearchMenuItem.OnClick",
            "click GUIGuildApplyInvite.OnClickInviteApply", "show", "click PopupManager.ClosePopup", "click GUISearchMenu.OnClickClose",
            "tap Building_219(Clone)", "click GUIGuildMemberElement.OnClickElement", "click GUIGuildMain.OnClickChangeMemberState",
            "click GUIGuildChangeMemberState.OnClickFireMember", "show", "click GUIGuildChangeMemberState.ConfirmFireMember", "show")).Split("== windows");

        Assert.Contains("[Popup] This player is in a guild already.", shows[1]);
        Assert.Contains("[Popup] Your invitation is sent.", shows[2]);
        Assert.Contains("[Popup] Close the guild for good?", shows[3]);
        Assert.Contains("[Popup] The guild is closed.", shows[4]);
    }

    [Fact]
    public void ALeaderTakesInAnApplicantFromHisMailUntilTheGuildIsFull()
    {
        // Dora opens her first mail, Finn's application to Night Owls, accepts it and reopens the
        // guild window to see him there.
        string[] shows = Player.Play(true, "type GUIDeveloperStart.inputSSID dora-device", "click GUIDeveloperStart.OnStart",
            "click GUIActionBar.OnClickMessages", "click GUIMessageMenuElement.OnClick", "show", "click GUIPlayerMessage.OnClickAcceptApplication",
            "click PopupManager.ClosePopup", "tap Building_219(Clone)", "click GUIGuildIntroduction.StartGuild", "show").Split("== windows");

        string application = StartTests.Window(shows[1], "GUIPlayerMessage");
        Assert.Contains("labelPlayer: Finn", application);
        Assert.Contains("labelSubject: Application to Night Owls", application);
        string guild = StartTests.Window(shows[2], "GUIGuild");
        // A player accepted from an application joins as Junior, like one who joins an open guild.
        Assert.Contains("labelHeadline: Finn\n  labelLevel: 1\n  labelRole: Junior", guild);
        // Night Owls holds two: no place is left to invite to.
        Assert.DoesNotContain("Invite a player", guild);
    }

    [Fact]
    public void BenSetsADonationTargetReachesItWithADonationAndStartsTheBonus()
    {
        // Ben starts a target of 1,000 and donates exactly 1,000, reaching it. Starting the bonus
        // then ends the target, and the last show comes after wait 60.
        string[] shows = Player.Play(true, Guild("ben-device",
            "click GUIGuildMain.OnClickStartDonationTarget", "show", "click GUIGuildMain.OnClickDonate", "type GUIGuildDonate.inputMoney 1000",
            "click GUIGuildDonate.OnClickDonate", "show", "click PopupManager.ClosePopup", "click GUIGuildMain.OnClickStartGuildBonus", "show",
            "wait 60", "show")).Split("== windows");

        string target = StartTests.Window(shows[1], "GUIGuild");
        Assert.Contains("labelCurrentDonationTarget: Target: 1,000", target);
        Assert.Contains("labelDonationProgress: 0 / 1,000", target);
        Assert.Contains("labelTimerCurrentDonationEvent: 00:23:59 left", target);
        string reached = StartTests.Window(shows[2], "GUIGuild");
        // 0 of 1,000 becomes 1,000 of 1,000 with the one donation, and the bonus button turns
        // enabled.
        Assert.Contains("labelDonationProgress: 1,000 / 1,000", reached);
        Assert.Contains("buttonStartBuff (button): enabled", reached);
        // Guild money 1,200 + 1,000 = 2,200; Ben's own money 1,200 - 1,000 = 200.
        Assert.Contains("labelGuildMoney: 2,200", reached);
        Assert.Contains("labelMoney: 200", StartTests.Window(shows[2], "GUIActionBar"));
        string bonus = StartTests.Window(shows[3], "GUIGuild");
        Assert.Contains("labelCurrentBuff: +10 % money", bonus);
        Assert.Contains("labelTimerCurrentGuildBuff: Bonus for 00:01:59", bonus);
        // Once the bonus runs, the target labels are gone.
        Assert.DoesNotContain("labelCurrentDonationTarget", bonus);
        Assert.Contains("labelTimerCurrentGuildBuff: Bonus for 00:01:58", StartTests.Window(shows[4], "GUIGuild"));
    }

    [Fact]
    public void DonationsEarnTheKudosRateTooMuchMoneyIsRefusedAndATargetCanBeAborted()
    {
        // Typing 150 money and 3 diamonds previews the kudos without donating. 5,000 is more than
        // Ben's 1,200 and opens the coin exchange instead. A target started afterwards is aborted
        // with confirmation.
        string[] shows = Player.Play(true, Guild("ben-device",
            "click GUIGuildMain.OnClickDonate", "type GUIGuildDonate.inputMoney 150", "type GUIGuildDonate.inputPremium 3", "show",
            "type GUIGuildDonate.inputMoney 5000", "type GUIGuildDonate.inputPremium 0", "click GUIGuildDonate.OnClickDonate", "show",
            "click GUICoinConvertMenu.Close", "tap Building_219(Clone)", "click GUIGuildMain.OnClickStartDonationTarget",
            "click GUIGuildMain.OnClickAbortDonationTargetEvent", "click GuildManager.ConfirmAbortGuildDonationTarget", "show")).Split("== windows");

        // One kudo a coin, ten a diamond.
        Assert.Contains("labelKudos: 180", StartTests.Window(shows[1], "GUIGuildDonate"));
        Assert.Contains("[GUICoinConvertMenu]", shows[2]);
        // The refused donation leaves Ben's 1,200 untouched.
        Assert.Contains("labelMoney: 1,200", StartTests.Window(shows[2], "GUIActionBar"));
        string aborted = StartTests.Window(shows[3], "GUIGuild");
        // Aborting leaves the guild money at 1,200, since nothing was donated, and makes the start
        // button enabled again.
        Assert.Contains("labelGuildMoney: 1,200", aborted);
        Assert.Contains("buttonStartDonationTarget (button): enabled", aborted);
        Assert.DoesNotContain("labelCurrentDonationTarget", aborted);
    }

    [Fact]
    public void BenWritesOnTheBoardPinsAMessageAndDeletesAnotherAndThenTheLast()
    {
        // Two messages are posted, the newest on top. Pinning element #1, Bring wheat, lifts it to
        // the top; deleting element #1 then removes Second note, and deleting element 0 empties
        // the board.
        string[] shows = Player.Play(true, Guild("ben-device",
            "click GUIGuild.OnClickTabMessages", "click GUIGuildMessages.OnClickWriteMessage", "type GUIGuildSendMessage.inputMessage Bring wheat",
            "click GUIGuildSendMessage.OnClickSendMessage", "click GUIGuildMessages.OnClickWriteMessage", "type GUIGuildSendMessage.inputMessage Second note",
            "click GUIGuildSendMessage.OnClickSendMessage", "show", "click GUIGuildMessageElement#1.OnClickElement", "click GUIGuildMessages.OnClickPinMessage", "show",
            "click GUIGuildMessageElement#1.OnClickElement", "click GUIGuildMessages.OnClickDeleteMessage", "click GUIGuildMessages.ConfirmDeleteMessage", "show",
            "click GUIGuildMessageElement.OnClickElement", "click GUIGuildMessages.OnClickDeleteMessage", "click GUIGuildMessages.ConfirmDeleteMessage", "show")).Split("== windows");

        // Before the pin the later note stands first, and the button between the two messages
        // stays enabled.
        Assert.Contains("labelMessage: Ben: Second note\n  buttonMain (button): enabled\n  labelMessage: Ben: Bring wheat", StartTests.Window(shows[1], "GUIGuild"));
        Assert.Contains("labelMessage: Ben: Bring wheat\n  buttonMain (button): enabled\n  labelMessage: Ben: Second note", StartTests.Window(shows[2], "GUIGuild"));
        string deleted = StartTests.Window(shows[3], "GUIGuild");
        Assert.Contains("labelMessage: Ben: Bring wheat", deleted);
        Assert.DoesNotContain("Second note", deleted);
        // With no message left, the board shows its empty label.
        string empty = StartTests.Window(shows[4], "GUIGuild");
        Assert.Contains("labelNoMessages: No messages yet.", empty);
        Assert.DoesNotContain("Bring wheat", empty);
    }

    [Fact]
    public void AJuniorReadsTheBoardAndTheLogPageByPageAndFiltersTheDonationsOut()
    {
        // Anna joins Sunflower Club and reads its messages tab as Junior, turns to the second log
        // page, then toggles filter C and saves.
        string[] shows = Player.Play(true, Guild("anna-device",
            "type GUIGuildCreateGuild.inputSearch sun", "click GUIGuildCreateGuild.OnClickSearch", "click GUIGuildCreateGuildElement.OnClick",
            "click GUIGuildCreateGuild.OnClickJoinGuild", "click GUIGuildApplyInvite.OnClickInviteApply", "click PopupManager.ClosePopup",
            "click GUIGuild.OnClickTabMessages", "show", "click GUIGuildMessages.OnClickNextLogPage", "show",
            "click GUIGuildMessages.OnClickFilter", "click GUIGuildMessageFilter.toggleFilterC", "click GUIGuildMessageFilter.OnClickSave", "show")).Split("== windows");

        string first = StartTests.Window(shows[1], "GUIGuild");
        // Anna's own join is the newest log entry.
        Assert.Contains("labelLog: Anna joined\n", first);
        // Clara's gifts fill more than one page, so the list reads page 1 of 2, with the 200 money
        // gift on page 2.
        Assert.Contains("labelLog: Clara gave 20 Wheat\n  labelLog: Clara gave 500 money", first);
        Assert.Contains("label: 1/2", first);
        Assert.Contains("labelMessage: Clara: Welcome! Wheat goes to the storeroom.\n  buttonMain (button): enabled\n  labelMessage: Clara: New contest this week.", first);
        // A Junior gets no button to write on the board.
        Assert.DoesNotContain("buttonSendMessage", first);
        string second = StartTests.Window(shows[2], "GUIGuild");
        Assert.Contains("labelLog: Clara gave 200 money", second);
        Assert.Contains("label: 2/2", second);
        // With the gift lines filtered out only Anna's join is left, so there is one page.
        string filtered = StartTests.Window(shows[3], "GUIGuild");
        Assert.Contains("labelLog: Anna joined", filtered);
        Assert.DoesNotContain("Clara gave", filtered);
        Assert.Contains("label: 1/1", filtered);
    }

    [Fact]
    public void BenFillsTheStoreroomFromHisSiloUpgradesTheSlotAndTrashesSomeForGuildPoints()
    {
        // Ben puts 10 wheat from his silo into slot 0, upgrades it for 300, trashes 4, and buys
        // slot #2 for 800; the messages tab's log lists these newest first.
        string[] shows = Player.Play(true, Guild("ben-device",
            "click GUIGuild.OnClickTabStoreRoom", "show", "click GUIGuildStorageRoomElement.OnClickSlot", "click GUIStorageMenuItem.OnClickTrash",
            "type UINumberInput.input 10", "click GUIGuildStorageProductInsert.OnClickInsert", "show",
            "click GUIGuildStorageRoomElement.OnClickUpgradeSlot", "click GUIGuildStorageRoomUpgradeSlot.OnClickUpgrade",
            "click GUIGuildStorageRoomElement.OnClickDestroy", "type UINumberInput.input 4", "click GUIGuildStorageProductInsert.OnClickInsert",
            "click GUIGuildStorageRoomElement#2.OnClickSlot", "click GuildStorageRoomBuySlot.OnClickBuy", "show",
            "click GUIGuild.OnClickTabMessages", "show")).Split("== windows");

        // Two open slots, one for 800 money and one for 20 diamonds.
        Assert.Contains("labelItemCount: 0/50\n  buttonUpgrade (button): enabled\n  labelItemCount: 0/50\n  labelSlotCost: 800", StartTests.Window(shows[1], "GUIGuild"));
        // Inserting 10 wheat fills slot 0 to 10 of 50, with the wheat icon next to it.
        Assert.Contains("labelItemCount: 10/50\n  spriteItem (sprite): Icon_1", StartTests.Window(shows[2], "GUIGuild"));
        string after = StartTests.Window(shows[3], "GUIGuild");
        // The upgrade raises the cap from 50 to 100, and trashing 4 leaves 10 - 4 = 6.
        Assert.Contains("labelItemCount: 6/100", after);
        // With slot #2 bought for 800, the next slot for sale is the one priced 20 diamonds.
        Assert.Contains("labelItemCount: 0/50\n  buttonUpgrade (button): enabled\n  labelItemCount: 0/50\n  labelSlotCost: 20", after);
        Assert.Contains("labelLog: Ben bought a slot for 800 money\n  labelLog: Ben trashed 4 Wheat\n  labelLog: Ben upgraded a slot for 300 money\n  labelLog: Ben gave 10 Wheat",
            StartTests.Window(shows[4], "GUIGuild"));
    }

    [Fact]
    public void TheStoreroomRefusesASlotTheGuildCannotPayAndAMemberWhoJoinedDuringTheContest()
    {
        // Ben tries slot #3, priced 20, and the purchase is refused with a popup while the price
        // stays shown.
        string ben = Last(Player.Play(true, Guild("ben-device",
            "click GUIGuild.OnClickTabStoreRoom", "click GUIGuildStorageRoomElement#3.OnClickSlot", "click GuildStorageRoomBuySlot.OnClickBuy", "show")));
        Assert.Contains("[Popup] The guild lacks the money for this slot.", ben);
        Assert.Contains("labelSlotCost: 20", StartTests.Window(ben, "GUIGuild"));

        // Anna joined Sunflower Club during the running contest, so its storeroom tab shows only
        // the refusal label and no slots.
        string anna = StartTests.Window(Last(Player.Play(true, Guild("anna-device",
            "type GUIGuildCreateGuild.inputSearch sun", "click GUIGuildCreateGuild.OnClickSearch", "click GUIGuildCreateGuildElement.OnClick",
            "click GUIGuildCreateGuild.OnClickJoinGuild", "click GUIGuildApplyInvite.OnClickInviteApply", "click PopupManager.ClosePopup",
            "click GUIGuild.OnClickTabStoreRoom", "show"))), "GUIGuild");
        Assert.Contains("labelLoading: You may not use the storeroom now.", anna);
        Assert.DoesNotContain("labelItemCount", anna);
    }

    [Fact]
    public void AnnasNewGuildEntersTheNextSeasonsContestGivesWheatAndSeesItsRankWhenItEnds()
    {
        // Acorn Farmers is founded after the season began, so at first the contest tab offers no
        // participation; after wait 220 it does. Bonus element 0 is refused for lack of money and
        // element #2 is confirmed. Five wheat go to the storeroom and four of them to the contest,
        // then wait 300 ends the contest.
        string[] shows = Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName Acorn Farmers", "click GUICreateGuild.OnClickFoundForMoney",
            "click GUICreateGuild.Close", "click PopupManager.ClosePopup", "click GUIGuild.OnClickTabContest", "show",
            "wait 220", "click GUIGuild.OnClickTabContest", "click GUIGuildContests.OnClickParticipate", "click GUIGuildContesBonusElement.OnClickSelect", "show",
            "click PopupManager.ClosePopup", "click GUIGuildContesBonusElement#2.OnClickSelect", "click GUIGuildContesBonusElement#2.ConfirmContestParticipation",
            "click GUIGuild.OnClickTabStoreRoom", "click GUIGuildStorageRoomElement.OnClickSlot", "click GUIStorageMenuItem.OnClickTrash",
            "type UINumberInput.input 5", "click GUIGuildStorageProductInsert.OnClickInsert", "click GUIGuild.OnClickTabContest",
            "click GUIGuildContests.OnClickDonateToContest", "type UINumberInput.input 4", "click GUIGuildStorageProductInsert.OnClickInsert", "show",
            "wait 300", "show")).Split("== windows");

        // Founded after the season began, the guild waits for the next one.
        string waiting = StartTests.Window(shows[1], "GUIGuild");
        Assert.Contains("labelAllContestDesc: Your guild is in no contest.", waiting);
        Assert.DoesNotContain("buttonParticipate", waiting);
        // Bonus element 0 costs more than the new guild holds.
        Assert.Contains("[Popup] The guild lacks the money for this.", shows[2]);
        string running = StartTests.Window(shows[3], "GUIGuild");
        // As the only guild in the new contest, Acorn Farmers ranks first with 4, and 5 - 4 = 1
        // wheat is left in stock.
        Assert.Contains("labelName: Acorn Farmers\n  labelProductsDonated: 4\n  labelRank: 1", running);
        Assert.Contains("labelCurrentContestItemsInStock: 1", running);
        string end = StartTests.Window(shows[4], "GUIGuildContestEnd");
        Assert.Contains("labelItemsDonated: 4 items given", end);
        Assert.Contains("labelRank: Rank 1", end);
        // Rank 1 in the ended contest pays 100 guild points and 50 kudos.
        Assert.Contains("labelXP: 100 guild points", end);
        Assert.Contains("labelBonus: 50 kudos (+0 %)", end);
    }

    [Fact]
    public void TheContestRanksTheGuildsByTheItemsGivenAndASearchNeedsTheWholeName()
    {
        // Dora gives 20 from a stock of 30 to the contest, then searches the contest for "night".
        string[] shows = Player.Play(true, Guild("dora-device",
            "click GUIGuild.OnClickTabContest", "show", "click GUIGuildContests.OnClickDonateToContest", "type UINumberInput.input 20",
            "click GUIGuildStorageProductInsert.OnClickInsert", "show", "type GUIGuildContests.inputCurrentContestSearch night",
            "click GUIGuildContests.OnClickSearch", "show")).Split("== windows");

        // Before the gift Green Valley leads, 40 to 25.
        Assert.Contains("labelName: Green Valley\n  labelProductsDonated: 40\n  labelRank: 1", StartTests.Window(shows[1], "GUIGuild"));
        Assert.Contains("labelName: Night Owls\n  labelProductsDonated: 25\n  labelRank: 2", StartTests.Window(shows[1], "GUIGuild"));
        string overtaken = StartTests.Window(shows[2], "GUIGuild");
        // 25 + 20 = 45 passes Green Valley's 40, which swaps the two ranks, and 30 - 20 = 10 stays
        // in stock.
        Assert.Contains("labelName: Night Owls\n  labelProductsDonated: 45\n  labelRank: 1", overtaken);
        Assert.Contains("labelName: Green Valley\n  labelProductsDonated: 40\n  labelRank: 2", overtaken);
        Assert.Contains("labelCurrentContestItemsInStock: 10", overtaken);
        // "night" is only part of Night Owls, and the search finds nothing.
        Assert.Contains("[Popup] No guild of that name in this contest.", shows[3]);
    }

    [Fact]
    public void KudosFromADonationPickAGuildRewardThatArrivesAsAGiftBox()
    {
        // Anna joins Sunflower Club and donates 150 money for 150 kudos. Reward element #1 is
        // refused; element 0 is picked up, and its gift box is tapped after the guild window is
        // closed.
        string[] shows = Player.Play(true, Guild("anna-device",
            "type GUIGuildCreateGuild.inputSearch sun", "click GUIGuildCreateGuild.OnClickSearch", "click GUIGuildCreateGuildElement.OnClick",
            "click GUIGuildCreateGuild.OnClickJoinGuild", "click GUIGuildApplyInvite.OnClickInviteApply", "click PopupManager.ClosePopup",
            "click GUIGuildMain.OnClickDonate", "type GUIGuildDonate.inputMoney 150", "click GUIGuildDonate.OnClickDonate", "click PopupManager.ClosePopup",
            "click GUIGuild.OnClickTabRewards", "show", "click GUIGuildKudosRewardsElement#1.OnClickPickUp", "show", "click PopupManager.ClosePopup",
            "click GUIGuildKudosRewardsElement.OnClickPickUp#1", "show", "click PopupManager.ClosePopup", "click GUIGuild.OnClickClose",
            "tap giftPrefab(Clone)#2", "show")).Split("== windows");

        string rewards = StartTests.Window(shows[1], "GUIGuild");
        // The money reward needs 100 kudos and can be picked up; the nail reward needs 400 and
        // stays locked.
        Assert.Contains("buttonPickup (button): enabled\n  labelAmount: 300\n  labelKudos: 100\n  labelName: Money", rewards);
        Assert.Contains("buttonLocked (button): enabled\n  labelAmount: 3\n  labelKudos: 400\n  labelName: Nail", rewards);
        Assert.Contains("labelKudos: 150\n  labelHeader: Rewards", rewards);
        // 400 - 150 = 250 kudos short.
        Assert.Contains("[Popup] You need 250 kudos more.", shows[2]);
        Assert.Contains("[Popup] Your reward waits in a gift.", shows[3]);
        Assert.Contains("giftPrefab(Clone)  BuildingGift  from Sunflower Club", shows[3]);
        // 8,000 - 150 donated + 300 from the gift = 8,150, and the guild's box is gone.
        Assert.Contains("labelMoney: 8,150", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.DoesNotContain("from Sunflower Club", shows[4]);
    }

    [Fact]
    public void TheRanksCountTheGuildsAchievementsAndFindTheOwnGuildsPage()
    {
        // Dora opens the ranks tab on page 1 of 2 and jumps to her guild's page, where Night Owls
        // stands third.
        string[] shows = Player.Play(true, Guild("dora-device",
            "click GUIGuild.OnClickTabRanks", "show", "click GUIGuildRanks.OnClickWhereAreWe", "show")).Split("== windows");

        string ranks = StartTests.Window(shows[1], "GUIGuild");
        Assert.Contains("labelDescription: 1/3 members", ranks);
        // Sunflower Club leads the ranks with its two achievements and one contest won.
        Assert.Contains("labelAchievementsAchieved: 2\n  labelContestsWon: 1\n  labelLevel: 150 / (Level 2)\n  labelMembers: 1\n  labelName: Sunflower Club\n  labelRank: 1", ranks);
        Assert.Contains("label: 1/2", ranks);
        string own = StartTests.Window(shows[2], "GUIGuild");
        Assert.Contains("labelName: Night Owls\n  labelRank: 3", own);
        Assert.Contains("label: 2/2", own);
    }
}
