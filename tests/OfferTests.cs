/*
 * Drives a new farm through Player.Play and checks the special-offer and campaign windows and what
 * buying or harvesting changes on the HUD. Diamonds are followed as HUD counts: a new farm has 20,
 * and the offer costs 15 of them.
 */
using Xunit;

/// <summary>
/// Special offers: the data file's toolbox offer (nails, planks and 1,000 money for 15 diamonds)
/// has its button on the HUD for two days.
/// </summary>
public class OfferTests
{
    [Fact]
    public void ABoughtOfferArrivesAsAGiftAndItsButtonGoes()
    {
        string screen = Player.Play("click GUISpecialOfferButton.OnClickButton", "show", "click GUISpecialOffer.OnClickBuy",
            "tap giftPrefab(Clone)", "show");

        string[] shows = screen.Split("== windows");
        string offer = StartTests.Window(shows[1], "GUISpecialOffer");
        Assert.Contains("labelHead: Toolbox offer", offer);
        // 47:59: means two days less under a minute.
        Assert.Contains("labelTime: 47:59:", offer);
        Assert.Contains("labelCost: 15", offer);
        Assert.Contains("SpriteIcon (sprite): Icon_41\n  Label: x 5", offer);
        Assert.Contains("Label: 1,000 Money", offer);

        string hud = StartTests.Window(shows[2], "GUIActionBar");
        // The 1,500 includes the offer's 1,000 money.
        Assert.Contains("labelMoney: 1,500", hud);
        // 5 is the 20 diamonds less the offer's 15.
        Assert.Contains("labelCoins: 5", hud);
        // Once the gift is tapped, both the offer's HUD timer and the gift are gone.
        Assert.DoesNotContain("labelTimer", hud);
        Assert.DoesNotContain("BuildingGift", shows[2]);
    }

    [Fact]
    public void TheCampaignButtonShowsTheItemChangesWhichAHarvestGets()
    {
        string screen = Player.Play(true, "type GUIDeveloperStart.inputSSID anna-device", "click GUIDeveloperStart.OnStart", "click GUINews.Close",
            "click Campaign_ItemModifier.OnClickButton", "show", "tap Building_22(Clone)", "click GUIRingMenuProduction.OnClickCollect", "show");

        string[] shows = screen.Split("== windows");
        string campaign = StartTests.Window(shows[1], "GUICampaignItemModifier");
        // 2d 23h 59m is three days less under a minute.
        Assert.Contains("labelTime: 2d 23h 59m", campaign);
        Assert.Contains("labelCount: Wheat / +100% experience / +50% harvest", campaign);
        // Three wheat for two, two experience for one.
        Assert.Contains("icon (sprite): Icon_1\n  labelAmount: 9", StartTests.Window(shows[2], "GUIRingMenu"));
        Assert.Contains("labelExperience: 1,052/1,400", StartTests.Window(shows[2], "GUIActionBar"));
    }

    [Fact]
    public void AnOfferNeedsItsDiamonds()
    {
        // Converting diamonds to coins first leaves 0 diamonds, too few for the offer's 15.
        string screen = Player.Play("click GUIActionBar.OnClickCoinConvert", "click GUICoinConvertItem#1.OnClickPurchase", "click GUICoinConvertMenu.OnClickClose",
            "click GUISpecialOfferButton.OnClickButton", "click GUISpecialOffer.OnClickBuy", "show");

        Assert.Contains("[GUINotEnoughCurrency]", screen);
        string hud = StartTests.Window(screen, "GUIActionBar");
        Assert.Contains("labelCoins: 0", hud);
        // After the refused purchase the offer's HUD timer keeps counting: 1d 23h is under two
        // days, and no gift is placed.
        Assert.Contains("labelTimer: 1d 23h", hud);
        Assert.DoesNotContain("BuildingGift", screen);
    }
}
