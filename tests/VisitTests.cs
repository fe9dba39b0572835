using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Visits: Anna visits her friends Ben and Clara, catches the moles (pins) there for rewards and
/// friend hearts, turns the hearts' reward cards, and gives a present in the gift event.
/// </summary>
public class VisitTests
{
    /// <summary>A mole ignores taps while it hides, so the player keeps tapping until all are caught.</summary>
    private static readonly string[] CatchAllMoles = Enumerable.Repeat("tap moleAnimalPrefab(Clone)", 40).ToArray();

    private static readonly string[] VisitBen = { "click GUIActionBar.OnClickRelations", "click GUIRelationsElement.OnClickVisitFriend" };

    [Fact]
    public void TheMolesOnAFriendsFarmGiveRewardsAndHomeIsTheOwnFarmAgain()
    {
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[] { "show" }, VisitBen, new[] { "show" }, CatchAllMoles,
            new[] { "show", "click GUIVisitFriendBar.OnClickHome", "show" }));

        string[] shows = FriendTests.Shows(screen);
        string hud = StartTests.Window(shows[1], "GUIVisitFriendHUD");
        Assert.Contains("labelName: Ben", hud);
        Assert.Contains("labelMoleAmount: 3", hud);
        Assert.Contains("labelDescription: Catch the moles on Ben's farm!", StartTests.Window(shows[1], "GUIVisitFriendStart"));
        Assert.Contains("Building_60(Clone)  BuildingDecoration  id=102014", shows[1]);
        Assert.Contains("labelMoleAmount: 0", StartTests.Window(shows[2], "GUIVisitFriendHUD"));
        Assert.Contains("labelDescription: You caught every mole on Ben's farm.", StartTests.Window(shows[2], "GUIVisitFriendCompleted"));
        // The pins gave 2 wheat, 20 money and 3 points; the own farm is back as it was.
        Assert.Contains("labelMoney: 8,020", StartTests.Window(shows[3], "GUIActionBar"));
        Assert.Contains("labelExperience: 1,053/1,400", StartTests.Window(shows[3], "GUIActionBar"));
        Assert.DoesNotContain("[GUIVisitFriendHUD]", shows[3]);
        Assert.Equal(World(shows[0]), World(shows[3]));
    }

    [Fact]
    public void PinsCountOncePerDayAndFinishingAllVisitsPaysTheFriendsNotYetVisited()
    {
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, VisitBen, CatchAllMoles,
            new[] { "click GUIVisitFriendBar.OnClickChangeFarmForward", "click GUIVisitFriendBar.OnClickChangeFarmBackwards", "show",
                "click GUIVisitFriendBar.OnClickRelations", "click GUIRelations.OnClickFinishAllVisits", "click GUIFinishAllVisits.OnClickConfirm", "show",
                "click GUIRelations.OnClickFinishAllVisits", "click GUIFinishAllVisits.OnClickConfirm", "show" }));

        string[] shows = FriendTests.Shows(screen);
        // Back on Ben's farm after Clara's: no mole is left there today.
        Assert.Contains("labelName: Ben", StartTests.Window(shows[0], "GUIVisitFriendHUD"));
        Assert.Contains("labelMoleAmount: 0", StartTests.Window(shows[0], "GUIVisitFriendHUD"));
        Assert.DoesNotContain("moleAnimalPrefab", shows[0]);
        // Clara's pins for 5 diamonds, and home.
        string reward = StartTests.Window(shows[1], "GUIFinishAllVisitsReward");
        Assert.Contains("labelCount: 20 Money", reward);
        Assert.Contains("labelCount: 3 experience", reward);
        Assert.Contains("labelCount: 2 Wheat", reward);
        Assert.Contains("labelCoins: 145", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.Contains("labelMoney: 8,040", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.Contains("SpriteHeart (sprite): heart3", StartTests.Window(shows[1], "GUIBottom"));
        Assert.Contains("[Popup] You have visited all your friends today.", shows[2]);
        Assert.Contains("labelCoins: 145", StartTests.Window(shows[2], "GUIActionBar"));
    }

    [Fact]
    public void HeartsFromAVisitOpenTheRewardCardsWhichPayOutAndStartTheHeartsAgain()
    {
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, new[] { "show" }, VisitBen, CatchAllMoles,
            new[] { "click GUIVisitFriendBar.OnClickHome", "show", "click GUIActionBar.OnClickFriendRewards", "click GUIFriendRewardCardElement.OnClick",
                "click GUIFriendRewardCardElement#1.OnClick", "show", "click GUIBuyFriendReward.OnClickBuy", "show",
                "click GUIFriendRewards.OnClickAccept", "show" }));

        string[] shows = FriendTests.Shows(screen);
        // Anna has 7 hearts; the first reward level is 8.
        Assert.DoesNotContain("buttonFriendRewards", StartTests.Window(shows[0], "GUIActionBar"));
        Assert.Contains("buttonFriendRewards (button): enabled", StartTests.Window(shows[1], "GUIActionBar"));
        // One card is free at 8 hearts, the next costs 3 diamonds.
        Assert.Contains("spriteIcon (sprite): upcoin\n  labelCount: 250", StartTests.Window(shows[2], "GUIFriendRewards"));
        Assert.Contains("labelCost: 3", StartTests.Window(shows[2], "GUIBuyFriendReward"));
        Assert.Contains("spriteIcon (sprite): Icon_21\n  labelCount: 2", StartTests.Window(shows[3], "GUIFriendRewards"));
        Assert.Contains("labelCoins: 147", StartTests.Window(shows[3], "GUIActionBar"));
        string hud = StartTests.Window(shows[4], "GUIActionBar");
        Assert.Contains("labelMoney: 8,270", hud);
        Assert.DoesNotContain("buttonFriendRewards", hud);
        Assert.DoesNotContain("[GUIFriendRewards]", shows[4]);
    }

    [Fact]
    public void APresentForAFriendArrivesOnTheirFarmAndTheEventBuildingWaitsForItsCooldown()
    {
        string screen = Player.Play(true, Player.Join(FriendTests.AsAnna, VisitBen, new[]
        {
            "click GUIVisitFriendStart.Close", "tap BuildingMain", "show", "click GUIEventGiftOverviewElement.OnClickBuy",
            "click GUIEventGiftOverviewElement.BuyPresent", "show", "tap BuildingMain", "show",
            "tap Building_60(Clone)", "tap Building_60(Clone)", "show", "click GUIVisitFriendBar.OnClickHome",
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Ben",
            "type GUIChangeAccount.inputPassword tractor", "click GUIChangeAccount.OnClickChangeAccount", "show"
        }));

        string[] shows = FriendTests.Shows(screen);
        string presents = StartTests.Window(shows[0], "GUIEventGiftOverview");
        Assert.Contains("labelName: Bread\n  spriteIcon (sprite): Icon_21\n  labelAmount: x2\n  labelPrice: 30\n  labelPriceOld: [s]40[/s]", presents);
        Assert.Contains("labelName: Diamonds", presents);
        Assert.Contains(": 25%", presents);
        Assert.Contains("labelHearts: x2", StartTests.Window(shows[1], "GUIEventGiftReward"));
        // Given once: the present box now opens the overview without presents.
        Assert.Contains("labelMoney: 7,970", StartTests.Window(shows[2], "GUIPlayerData"));
        Assert.DoesNotContain("labelName: Bread", StartTests.Window(shows[2], "GUIEventGiftOverview"));
        // The event building counts down its hour after the first click; the second found it waiting.
        Assert.Contains("timeDisplayPrefab(Clone)  over Building_60(Clone)  00:59:5", shows[3]);
        Assert.Contains("giftPrefab(Clone)  BuildingGift  from Anna", shows[4]);
    }


    /// <summary>The world part of a screen in order, with the seconds of growing crops left out.</summary>
    private static string World(string show)
    {
        string world = Regex.Replace(show.Substring(show.IndexOf("== world")), @" \d+s\]", "]");
        return string.Join("\n", world.Split('\n').OrderBy(line => line, System.StringComparer.Ordinal));
    }
}
