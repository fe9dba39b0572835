/*
 * Scripts the relations window, the player search and the friend slots, then checks each printed
 * screen through StartTests.Window. The tests that skip AsAnna start as a new player, who finds
 * Anna's request waiting. Shows turns the output of Player.Play into one entry per show, so
 * shows[0] here is the first show, while the other test classes index the raw split from 1. Count
 * tallies how often a label occurs in a window, for the number of friend slots.
 */
using Xunit;

/// <summary>
/// Friends: the relations window with its tabs, requests and ignored players, and the search for
/// players. A new player finds Anna's request (data file); Anna's friends are Ben and Clara.
/// </summary>
public class FriendTests
{
    /// <summary>
    /// Logs in as Anna without closing any window; GiftTests reuses it for its own scripts.
    /// </summary>
    public static readonly string[] AsAnna = { "type GUIDeveloperStart.inputSSID anna-device", "click GUIDeveloperStart.OnStart" };

    [Fact]
    public void AnAcceptedRequestMakesAFriendAndTheHudCountFollows()
    {
        // The one-argument Player.Play with no login commands runs as a new player. The four shows
        // are the HUD before, the invites tab, the screen after accepting and the friends tab.
        string screen = Player.Play(
            "show", "click GUIActionBar.OnClickRelations", "click GUIRelations.ShowPlayersInvite", "show",
            "click GUIRelationsElement.OnClickAcceptFriendship", "show", "click GUIRelations.ShowFriends", "show");

        string[] shows = Shows(screen);
        // The HUD counts the one open request.
        Assert.Contains("labelOpenFriendInvites: 1", StartTests.Window(shows[0], "GUIActionBar"));
        Assert.Contains("LabelName: Anna\n  LabelLevel: 10", StartTests.Window(shows[1], "GUIBottom"));
        Assert.Contains("labelDescription: Anna is your friend now.", StartTests.Window(shows[2], "GUIFriendRequestAccepted"));
        Assert.Contains("labelWarning: No requests.", StartTests.Window(shows[2], "GUIBottom"));
        // Once the only request is accepted, the counter label leaves the HUD instead of reading
        // 0.
        Assert.DoesNotContain("labelOpenFriendInvites", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("LabelName: Anna\n  LabelLevel: 10", StartTests.Window(shows[3], "GUIBottom"));
    }

    [Fact]
    public void AFriendsInfoShowsTheWeeksVisitsAndAnEndedFriendshipCanBlockUntilUnblocked()
    {
        // Opens the info of the first friend, Ben, ends the friendship with message blocking
        // toggled on, which puts him on the ignores tab, and then lifts the block from there.
        string screen = Player.Play(true, GiftTests.Concat(AsAnna,
            "click GUIActionBar.OnClickRelations", "click GUIRelationsElement.OnClickShowInfo", "show",
            "click GUIFriendInfo.OnClickCancelFriendship", "click GUICancelFriendship.toggleBlockMessages",
            "click GUICancelFriendship.OnClickCancelFriendship", "show", "click GUIRelations.ShowIgnores", "show",
            "click GUIRelationsElement.OnClickCancelIgnore", "click GUIRelations.ShowIgnores", "show"));

        string[] shows = Shows(screen);
        // Ben visited Anna today, she has not visited him this week.
        Assert.Contains("playerName: Ben", StartTests.Window(shows[0], "GUIFriendInfo"));
        Assert.Contains("labelDate: Today\n  spriteYourVisit (sprite): heart0\n  spriteFriendsVisit (sprite): heart3",
            StartTests.Window(shows[0], "GUIFriendInfo"));
        Assert.Contains("Ben is no longer your friend.", shows[1]);
        Assert.DoesNotContain("LabelName: Ben", StartTests.Window(shows[1], "GUIBottom"));
        Assert.Contains("LabelName: Clara", StartTests.Window(shows[1], "GUIBottom"));
        // Blocking while ending the friendship is what lists Ben among the ignores in shows[2].
        Assert.Contains("LabelName: Ben", StartTests.Window(shows[2], "GUIBottom"));
        Assert.Contains("You no longer ignore Ben.", shows[3]);
        Assert.DoesNotContain("LabelName: Ben", StartTests.Window(shows[3], "GUIBottom"));
    }

    [Fact]
    public void AFriendSlotCostsDiamondsAndTooFewAreRefused()
    {
        // A new player has 20 diamonds and 5 slots; a slot costs 10.
        string screen = Player.Play(
            "click GUIActionBar.OnClickRelations", "click GUIRelationsElement#5.OnClickAddSlot", "click GUIAddFriendSlot.OnClickAddSlot",
            "click GUIRelationsElement#6.OnClickAddSlot", "click GUIAddFriendSlot.OnClickAddSlot", "show",
            "click GUIRelationsElement#7.OnClickAddSlot", "click GUIAddFriendSlot.OnClickAddSlot", "show");

        // 20 - 10 - 10 = 0 diamonds after two slots, and 5 + 2 = 7 slots all reading "Add a
        // friend". The third purchase, at element #7, opens the not-enough window and the count
        // stays 7.
        string[] shows = Shows(screen);
        Assert.Contains("labelCoins: 0", StartTests.Window(shows[0], "GUIActionBar"));
        Assert.Equal(7, Count(StartTests.Window(shows[0], "GUIBottom"), "LabelName: Add a friend"));
        Assert.Contains("[GUINotEnoughCurrency]", shows[1]);
        Assert.Equal(7, Count(StartTests.Window(shows[1], "GUIBottom"), "LabelName: Add a friend"));
    }

    [Fact]
    public void ARequestSentFromTheSearchWaitsAmongTheOtherPlayersRequests()
    {
        // Suggestions come first, then "be" is below the three-letter minimum and "ben" finds Ben.
        // After the request is sent, the script changes account to Ben with his password and opens
        // his invites tab.
        string screen = Player.Play(
            "click GUIActionBar.OnClickRelations", "click GUIRelationsElement.OnClickSearchFriend", "click GUISearchMenu.OnClickFriendSuggestions", "show",
            "type GUISearchMenu.InputField be", "click GUISearchMenu.SearchPlayer", "show",
            "type GUISearchMenu.InputField ben", "click GUISearchMenu.SearchPlayer", "show",
            "click GUISearchMenuItem.OnClick", "click GUIFriendRequest.OnClickSend", "show",
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Ben",
            "type GUIChangeAccount.inputPassword tractor", "click GUIChangeAccount.OnClickChangeAccount",
            "click GUIActionBar.OnClickRelations", "click GUIRelations.ShowPlayersInvite", "show");

        string[] shows = Shows(screen);
        // Suggested are the players neither friends nor asked yet, with level and points.
        Assert.Contains("LabelName: Anna\n  LabelLevel: 10 (1,050)", StartTests.Window(shows[0], "GUISearchMenu"));
        Assert.Contains("LabelName: Clara\n  LabelLevel: 4 (80)", StartTests.Window(shows[0], "GUISearchMenu"));
        // A too-short search shows the error and lists no player at all.
        Assert.Contains("LabelError: Type three letters or more.", StartTests.Window(shows[1], "GUISearchMenu"));
        Assert.DoesNotContain("LabelName:", StartTests.Window(shows[1], "GUISearchMenu"));
        Assert.Contains("LabelName: Ben", StartTests.Window(shows[2], "GUISearchMenu"));
        // The full search narrows the list to Ben, so Clara from the suggestions is gone.
        Assert.DoesNotContain("LabelName: Clara", StartTests.Window(shows[2], "GUISearchMenu"));
        Assert.Contains("labelDescription: Your friend request went to Ben.", StartTests.Window(shows[3], "GUIFriendRequestSent"));
        // Ben's invites tab holds Clara and Farmer1; the test checks only that both are there.
        string invites = StartTests.Window(shows[4], "GUIBottom");
        Assert.Contains("LabelName: Clara", invites);
        Assert.Contains("LabelName: Farmer1", invites);
    }

    [Fact]
    public void ARequestToAFriendIsRefusedAndAnIgnoredPlayerIsListed()
    {
        // Ben is already Anna's friend, so sending to him is refused with a popup. From the
        // ignores tab, "zzz" matches no player, while ignoring Ben lists him on that tab.
        string screen = Player.Play(true, GiftTests.Concat(AsAnna,
            "click GUIActionBar.OnClickRelations", "click GUIRelationsElement#2.OnClickSearchFriend",
            "type GUISearchMenu.InputField ben", "click GUISearchMenu.SearchPlayer", "click GUISearchMenuItem.OnClick",
            "click GUIFriendRequest.OnClickSend", "show", "click GUIActionBar.OnClickRelations", "click GUIRelations.ShowIgnores",
            "click GUIRelationsElement.OnClickSearchIgnore", "type GUISearchMenu.InputField zzz", "click GUISearchMenu.SearchPlayer", "show",
            "type GUISearchMenu.InputField ben", "click GUISearchMenu.SearchPlayer", "click GUISearchMenuItem.OnClick",
            "click SearchManager.ClickAddToIgnores", "click GUIActionBar.OnClickRelations", "click GUIRelations.ShowIgnores", "show"));

        string[] shows = Shows(screen);
        Assert.Contains("[Popup] Ben is your friend already.", shows[0]);
        Assert.Contains("LabelError: No player of that name.", StartTests.Window(shows[1], "GUISearchMenu"));
        Assert.Contains("You ignore Ben now.", shows[2]);
        Assert.Contains("LabelName: Ben", StartTests.Window(shows[2], "GUIBottom"));
    }

    /// <summary>The screens printed by each show, in order.</summary>
    public static string[] Shows(string screen)
    {
        // Dropping carriage returns lets the assertions use "\n" whatever line endings the output
        // has. The range skips the text before the first marker, so index 0 is the first show;
        // with no marker the result is empty.
        string[] parts = screen.Replace("\r", "").Split("== windows");
        return parts[1..];
    }

    private static int Count(string text, string part)
    {
        // Splitting yields one piece more than there are matches: "a x a" split on "a" gives 3
        // pieces and so a count of 2. Matches do not overlap.
        return text.Split(part).Length - 1;
    }
}
