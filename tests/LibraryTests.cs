/*
 * These tests cover donating to the library building. The first test fills a page of two items and
 * picks up its reward, which appears as an extra gift building that is then tapped open. The
 * second checks that the pick-up does nothing on a page that is not yet full, and that the
 * donation amount cannot pass what the next level needs.
 */
using System.Linq;
using Xunit;

/// <summary>The library: items donated fill a page's levels; a full page's reward comes as a gift box.</summary>
public class LibraryTests
{
    [Fact]
    public void DonationsFillAPageWhoseRewardComesAsAGift()
    {
        // The first donation raises the amount once before inserting, and the second donates to
        // the next element at its default amount. The fourth capture is taken after tapping the
        // third gift.
        string screen = TavernTests.As("anna-device",
            "tap Building_254(Clone)", "click GUILibrary.OnClickTabBook", "click GUILibraryBookElement.OnClickDonate",
            "click UINumberInput#1.OnClickForward", "click GUILibraryDonate.OnClickInsert",
            "click GUILibraryBookElement#1.OnClickDonate", "click GUILibraryDonate.OnClickInsert", "show",
            "click GUILibraryBook.OnClickPickUp", "click GUILibrary.OnClickClose", "show", "tap giftPrefab(Clone)#2", "show");

        string full = StartTests.Window(TavernTests.Shown(screen, 3), "GUILibrary");
        // The two filled stars mark the page as full, and the button then reads "Pick up".
        Assert.Equal(2, full.Split('\n').Count(line => line.Contains("spriteStar0 (sprite): Star_Fill")));
        Assert.Contains("labelButton: Pick up", full);
        // After the pick-up there are three gift buildings; the second test counts two before any
        // pick-up, so the reward adds exactly one gift.
        Assert.Equal(3, TavernTests.Shown(screen, 2).Split('\n').Count(line => line.Contains("BuildingGift")));
        Assert.Contains("labelMoney: 8,100", StartTests.Window(TavernTests.Shown(screen), "GUIActionBar"));
    }

    [Fact]
    public void APagesRewardWaitsUntilThePageIsFullAndADonationForTheNextLevel()
    {
        string screen = TavernTests.As("anna-device",
            "tap Building_254(Clone)", "click GUILibrary.OnClickTabBook", "click GUILibraryBook.OnClickPickUp",
            "click GUILibraryBookElement.OnClickDonate", "click UINumberInput#1.OnClickForward", "click UINumberInput#1.OnClickForward", "show");

        // Nothing is given for a page not yet full.
        Assert.Equal(2, TavernTests.Shown(screen).Split('\n').Count(line => line.Contains("BuildingGift")));
        // An unfilled page shows its progress, here 0 of 2, in place of "Pick up".
        Assert.Contains("labelButton: 0/2", StartTests.Window(TavernTests.Shown(screen), "GUILibrary"));
        // Wheat's first level takes two: the input stops there.
        string donate = StartTests.Window(TavernTests.Shown(screen), "GUILibraryDonate");
        // Two forward clicks are made, yet the amount shows 2 with forward disabled: the input is
        // capped at the level's need.
        Assert.Contains("label: 2\n  buttonForward (button): disabled", donate);
    }
}
