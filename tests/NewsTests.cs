/*
 * Drives the host in developer mode through Player.Play and checks the screen that each "show"
 * prints. The tests cover three behaviours: the news window with its payment button opens only
 * once, it waits behind the daily login bonus window, and the cross-promotion window opens from
 * the HUD and closes through its ad.
 */
using Xunit;

/// <summary>
/// The news of the data file (a payment news entry, shown once on a device) and the promoted app
/// behind the HUD's cross-promotion button; both for players from level 3.
/// </summary>
public class NewsTests
{
    [Fact]
    public void TheNewsShowsOnceAndLeadsToThePayment()
    {
        string screen = Player.Play(true, GiftTests.Concat(FriendTests.AsAnna, "wait 2", "show", "click GUINews.OnClickPayment", "show", "click GUIPayment.Close", "wait 70", "show"));

        // Splitting on the header that each show prints leaves the output before the first show in
        // shows[0], so shows[1] to shows[3] are the shows in order.
        string[] shows = screen.Split("== windows");
        string news = StartTests.Window(shows[1], "GUINews");
        Assert.Contains("labelHead: Diamond week", news);
        Assert.Contains("buttonPayment (button): enabled", news);
        Assert.Contains("[GUIPayment]", shows[2]);
        // The second and third shows are joined so that one check covers both: neither the payment
        // screen nor the screen 70 seconds later brings the news back.
        Assert.DoesNotContain("[GUINews]", shows[2] + shows[3]);
    }

    [Fact]
    public void TheNewsWaitsForTheDailyBonusWindow()
    {
        string screen = Player.Play(true, "type GUIDeveloperStart.inputSSID clara-device", "click GUIDeveloperStart.OnStart", "wait 2", "show",
            "click GUIDailyLoginBonus.Close", "wait 2", "show");

        string[] shows = screen.Split("== windows");
        Assert.Contains("[GUIDailyLoginBonus]", shows[1]);
        Assert.DoesNotContain("[GUINews]", shows[1]);
        // The news appears only after the bonus window is closed.
        Assert.Contains("labelHead: Diamond week", StartTests.Window(shows[2], "GUINews"));
    }

    [Fact]
    public void TheCrossPromotionOpensOnceADayAndItsAdClosesIt()
    {
        string screen = Player.Play(true, GiftTests.Concat(FriendTests.AsAnna, "click GUINews.Close", "click GUIActionBar.OnClickCrossPromotion", "show",
            "click GUICrossPromotion.OnClickAd", "show", "click GUIActionBar.OnClickCrossPromotion", "show"));

        string[] shows = screen.Split("== windows");
        Assert.Contains("buttonCrossPromotion (button): enabled", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.Contains("[GUICrossPromotion]", shows[1]);
        // A second click on the HUD button that same day opens nothing.
        Assert.DoesNotContain("[GUICrossPromotion]", shows[2] + shows[3]);
    }
}
