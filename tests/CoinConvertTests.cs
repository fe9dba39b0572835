/*
 * Opens the coin conversion menu from the HUD and from a shop purchase that is short of money,
 * then reads money and diamonds off the GUIActionBar. The #1 suffix picks the second package, the
 * 20-diamond chest.
 */
using Xunit;

/// <summary>Coin conversion: diamonds into money by the data file's packages (5 for 500, 20 for 2,200).</summary>
public class CoinConvertTests
{
    [Fact]
    public void ThePackagesShowAndABoughtOneTurnsDiamondsIntoMoney()
    {
        string screen = Player.Play("click GUIActionBar.OnClickCoinConvert", "click GUICoinConvertItem#1.OnClickPurchase", "show");

        string menu = StartTests.Window(screen, "GUICoinConvertMenu");
        Assert.Contains("labelName: Bag of coins\n  labelAmount: 500\n  labelPrice: 5", menu);
        Assert.Contains("labelName: Chest of coins\n  labelAmount: 2,200\n  labelPrice: 20", menu);
        string hud = StartTests.Window(screen, "GUIActionBar");
        // The default player's 500 money and 20 diamonds become 500 + 2,200 = 2,700 and 20 − 20 =
        // 0.
        Assert.Contains("labelMoney: 2,700", hud);
        Assert.Contains("labelCoins: 0", hud);
    }

    [Fact]
    public void MoneyTooShortInTheShopConvertsAndTheEntryOpensAgain()
    {
        // Ben (level 6, 1,200 money, 30 diamonds) and the bakery (1,500).
        string screen = Player.Play(true, "type GUIDeveloperStart.inputSSID ben-device", "click GUIDeveloperStart.OnStart", "click GUINews.Close",
            "click GUIActionBar.OnClickShop", "click GUIShop.OnClickTabBuildings", "click GUIShopElement#2.OnClickBuy",
            "click GUICoinConvertItem#1.OnClickPurchase", "click GUICoinConvertMenu.OnClickClose", "show");

        // 1,200 + 2,200 from the chest gives 3,400, so the bakery is not bought; only its shop
        // entry opens again.
        Assert.Contains("labelMoney: 3,400", StartTests.Window(screen, "GUIActionBar"));
        Assert.Contains("labelHead: Bakery", StartTests.Window(screen, "GUIShopInfo"));
        Assert.DoesNotContain("[GUICoinConvertMenu]", screen);
    }

    [Fact]
    public void TooFewDiamondsOpenTheNoticeAndConvertNothing()
    {
        // From 500 money and 20 diamonds, the bag converts first, giving 1,000 money and 15
        // diamonds. The chest then needs 20, so only the notice opens.
        string screen = Player.Play("click GUIActionBar.OnClickCoinConvert", "click GUICoinConvertItem.OnClickPurchase",
            "click GUICoinConvertItem#1.OnClickPurchase", "show");

        Assert.Contains("[GUINotEnoughCurrency]", screen);
        string hud = StartTests.Window(screen, "GUIActionBar");
        Assert.Contains("labelMoney: 1,000", hud);
        Assert.Contains("labelCoins: 15", hud);
    }
}
