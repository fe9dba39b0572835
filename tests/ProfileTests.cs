/*
 * Xunit tests drive a player run through Player.Play with text commands, then check the screen
 * dumps and the log for the profile's stats tab, name changes, achievement pages and filters, the
 * highscore and claimed achievements. As puts the developer-start login in front of a test's
 * commands, so the test runs as the player of a given device. Shown picks the nth dump through
 * FriendTests.Shows, and StartTests.Window cuts one window's lines out of a dump. Each test plays
 * one run and reads its dumps in the order of its show commands.
 */
using Xunit;

/// <summary>The profile: name, avatar and privacy on the stats tab, the achievements, the highscore.</summary>
public class ProfileTests
{
    /// <summary>The commands after logging in on the developer start as a player of the data file.</summary>
    public static string[] As(string device, params string[] commands)
    {
        // The array has two more slots than the commands, for the SSID typing and the start click
        // that a run begun with true needs on the developer start screen; As("x", "show") gives
        // the two login commands, then "show".
        string[] all = new string[commands.Length + 2];
        all[0] = "type GUIDeveloperStart.inputSSID " + device;
        all[1] = "click GUIDeveloperStart.OnStart";
        // Copying from index 2 keeps the login first, so every later command runs as the chosen
        // device's player.
        commands.CopyTo(all, 2);
        return all;
    }

    /// <summary>The screen of the nth show (from 0).</summary>
    public static string Shown(string screen, int n)
    {
        // n counts from 0, so Shown(screen, 0) is the dump of the first show command.
        return FriendTests.Shows(screen)[n];
    }

    [Fact]
    public void ANewNameAvatarAndPrivacyShowOnTheStatsTabAndTheName()
    {
        // Two forward clicks move the avatar on by two, and one toggle click turns messages off
        // while friend invites stay on.
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeName", "type GUIChangeName.inputName Berta",
            "click GUIChangeName.OnClickSave", "click GUIProfileStats.OnClickChangeAvatar",
            "click GUIProfileStats.OnClickChangeAvatarForward", "click GUIProfileStats.OnClickChangeAvatarForward",
            "click GUIProfileStats.toggleAllowMessages", "show");

        string stats = StartTests.Window(screen, "GUIProfileMenu");
        Assert.Contains("labelPlayerName: Berta", stats);
        Assert.Contains("spritePlayerIcon (sprite): Kunde_3", stats);
        Assert.Contains("toggleAllowFriendInvites (toggle): on", stats);
        Assert.Contains("toggleAllowMessages (toggle): off", stats);
        // The trailing newline pins the whole value, so 9 cannot also match a longer count such as
        // 90.
        Assert.Contains("labelStatsStructure: 9\n", stats);
        Assert.Contains("labelStatsAnimals: 2\n", stats);
        Assert.Contains("labelStatsExtensions: 16\n", stats);
        // The saved name must reach the action bar as well as the profile.
        Assert.Contains("labelName: Berta", StartTests.Window(screen, "GUIActionBar"));
    }

    [Fact]
    public void ATakenOrTooShortNameIsRefusedAndTheOldOneStays()
    {
        // Each refused save is followed by its own show, and the first popup is closed before the
        // second try.
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeName", "type GUIChangeName.inputName Ben",
            "click GUIChangeName.OnClickSave", "show", "click PopupManager.ClosePopup",
            "click GUIProfileStats.OnClickChangeName", "type GUIChangeName.inputName Al", "click GUIChangeName.OnClickSave", "show");

        // Cutting at the last dump separates the two results: everything before it belongs to the
        // taken name, and the last dump belongs to the short one.
        string taken = screen.Substring(0, screen.LastIndexOf("== windows"));
        Assert.Contains("[Popup] This name is taken.", taken);
        string tooShort = screen.Substring(screen.LastIndexOf("== windows"));
        Assert.Contains("[Popup] The name is too short.", tooShort);
        // After both refusals the default name is still on the profile and on the action bar.
        Assert.Contains("labelPlayerName: Farmer1", StartTests.Window(tooShort, "GUIProfileMenu"));
        Assert.Contains("labelName: Farmer1", StartTests.Window(tooShort, "GUIActionBar"));
    }

    [Fact]
    public void TheAchievementTabPagesThroughAllAndFiltersTheNextAndTheFinished()
    {
        // The run has four shows: the first page, the next page, the filter for the next
        // achievements only, then the filter for finished ones only.
        string screen = Player.Play(true, As("anna-device",
            "click GUIActionBar.OnClickProfile", "click GUIProfileMenu.OnClickAchievements", "show",
            "click UINumberInput.OnClickForward", "show",
            "click GUIProfileAchievement.toggleDisplayNextAchievements", "show",
            "click GUIProfileAchievement.toggleDisplayFinishedAchievements", "show"));

        string first = StartTests.Window(Shown(screen, 0), "GUIProfileMenu");
        Assert.Contains("labelHeader: Climber I\n  labelDescription: 2/2 levels reached", first);
        Assert.Contains("labelHeader: Field hand II\n  labelDescription: 4/10 fields built", first);
        Assert.DoesNotContain("Breeder", first);
        string second = StartTests.Window(Shown(screen, 1), "GUIProfileMenu");
        Assert.Contains("labelHeader: Landowner II\n  labelDescription: 16/25 plots owned", second);
        Assert.DoesNotContain("Climber", second);
        string next = StartTests.Window(Shown(screen, 2), "GUIProfileMenu");
        Assert.Contains("Field hand I\n", next);
        Assert.Contains("Breeder I\n", next);
        Assert.Contains("Landowner I\n", next);
        Assert.DoesNotContain("Climber", next);
        // Once only the next achievements show, no second-tier entry may remain, so every listed
        // one is at tier I.
        Assert.DoesNotContain(" II\n", next);
        string finished = StartTests.Window(Shown(screen, 3), "GUIProfileMenu");
        Assert.Contains("Climber I\n", finished);
        Assert.Contains("Climber III\n", finished);
        Assert.DoesNotContain("Field hand", finished);
    }

    [Fact]
    public void TheHighscoreRanksAllPlayersPageByPageAndFindsTheOwnRankAndASearchedName()
    {
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileMenu.OnClickHighscore", "show",
            "click GUIProfileHighscore.ToggleCustomers", "show", "click GUIProfileHighscore.OnClickJump", "show",
            "click GUIProfileHighscore.TogglePoints", "click GUIProfileHighscore.OnClickSearch", "type GUISearchMenu.InputField Ben",
            "click GUISearchMenu.SearchPlayer", "click GUISearchMenuItem.OnClick", "show");

        string points = StartTests.Window(Shown(screen, 0), "GUIProfileMenu");
        // The highscore starts on points with ranks from 1, and a player who is not on the first
        // page is absent.
        Assert.Contains("labelRank: 1\n  labelName: Dora\n  labelPoints: 11 (1,799)", points);
        Assert.Contains("labelRank: 2\n  labelName: Anna", points);
        Assert.Contains("labelRank: 3\n  labelName: Ben", points);
        Assert.DoesNotContain("Clara", points);
        string customers = StartTests.Window(Shown(screen, 1), "GUIProfileMenu");
        Assert.Contains("labelRank: 2\n  labelName: Ben\n  labelPoints: 6 (250)\n  labelTasks: 1\n  labelQuests: 20", customers);
        string own = StartTests.Window(Shown(screen, 2), "GUIProfileMenu");
        // The jump lands on the player's own rank, 5, and the profile header follows the shown
        // player.
        Assert.Contains("labelRank: 5\n  labelName: Farmer1\n  labelPoints: 1 (0)", own);
        Assert.Contains("labelPlayerName: Farmer1", own);
        Assert.Contains("label: 2\n", own);
        string searched = StartTests.Window(Shown(screen, 3), "GUIProfileMenu");
        Assert.Contains("labelRank: 3\n  labelName: Ben", searched);
        Assert.Contains("labelPlayerName: Ben", searched);
        // Choosing the search result shows the points ranking, which was toggled back on before
        // the search.
        Assert.Contains("togglePoints (toggle): on", searched);
    }

    [Fact]
    public void AClaimedAchievementPaysItsRewardAndTheBadgeGoesWithTheLast()
    {
        // The first show comes before any tap; three taps on the main building each claim one
        // achievement, and the level-up and diamond info windows are closed before the profile
        // opens.
        string screen = Player.Play(true, As("anna-device",
            "show", "tap BuildingMain", "show", "click GUIAchievementPopup.Close", "tap BuildingMain", "click GUIAchievementPopup.Close",
            "tap BuildingMain", "click GUIAchievementPopup.Close", "click GUILevelupMenu.Close", "click GUIBuyDiamondsInfo.Close",
            "click GUIActionBar.OnClickProfile", "click GUIGooglePlayGamesServices.OnClickElement", "show"));

        Assert.Contains("BuildingMain  BuildingMain  id=101001 type=1 \"mainbuilding\" at (6,10)  (badge)", Shown(screen, 0));
        string claimed = Shown(screen, 1);
        string popup = StartTests.Window(claimed, "GUIAchievementPopup");
        Assert.Contains("labelHeader: Climber I\n  spriteIcon (sprite): upcoin\n  labelCount: 50\n  spriteIcon (sprite): Diamant\n  labelCount: 1", popup);
        Assert.Contains("labelMoney: 8,050", StartTests.Window(claimed, "GUIActionBar"));
        string last = Shown(screen, 2);
        // The newline right after the position shows that the badge suffix is gone after the third
        // claim.
        Assert.Contains("BuildingMain  BuildingMain  id=101001 type=1 \"mainbuilding\" at (6,10)\n", last);
        Assert.Contains("labelStatsAchievements: 3", last);
        Assert.Contains("spriteIcon (sprite): btn_google_play_gray", last);
        // The sign-in element in the profile is expected to fail in the test run and to leave its
        // message in the log.
        Assert.Contains("Google Play Games sign-in failed", Player.Log);
    }

    [Fact]
    public void AnAchievementReachedInPlayComesWithTheStatusAndShowsTheBadge()
    {
        // After two claims, shows before and after a 60-second wait catch the status reply that
        // raises the badge again for an achievement reached in play.
        string screen = Player.Play(true, As("ben-device",
            "tap BuildingMain", "click GUIAchievementPopup.Close", "tap BuildingMain", "click GUIAchievementPopup.Close",
            "click GUILevelupMenu.Close", "show", "wait 60", "show", "tap BuildingMain", "show",
            "click GUIAchievementPopup.Close", "tap BuildingMain", "show"));

        Assert.Contains("labelLevel: 7", Shown(screen, 0));
        Assert.Contains("\"mainbuilding\" at (6,10)\n", Shown(screen, 0));
        Assert.Contains("\"mainbuilding\" at (6,10)  (badge)", Shown(screen, 1));
        Assert.Contains("labelHeader: Climber III", StartTests.Window(Shown(screen, 2), "GUIAchievementPopup"));
        // Read twice from the status reply, it was queued once: claimed, the badge goes and no tap is refused.
        Assert.Contains("\"mainbuilding\" at (6,10)\n", Shown(screen, 3));
        Assert.DoesNotContain("[GUIAchievementPopup]", Shown(screen, 3));
        // No refused-earn message may be logged, although the achievement came through the status
        // reply.
        Assert.DoesNotContain("tried to earn achievement", Player.Log);
    }
}
