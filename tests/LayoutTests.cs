using System;
using System.Linq;
using Xunit;

/// <summary>
/// The farm's layout: buying in the shop, build mode (move, turn, demolish), selling animals,
/// upgrades, extensions, obstacles, ruins, helpers and skins.
/// </summary>
public class LayoutTests
{
    private const string DevLogin = "type GUIDeveloperStart.inputSSID ";

    [Fact]
    public void AFieldBoughtInTheShopStandsInBuildModeAndAChickenJoinsTheCoop()
    {
        string[] screens = Shows(Player.Play(
            "click GUIActionBar.OnClickShop", "show", "click GUIShopElement.OnClickBuy", "show",
            "click GUIBuildMenu.OnClickDone", "click GUIActionBar.OnClickShop", "click GUIShop.OnClickTabAnimals", "click GUIShopElement.OnClickBuy", "show"));

        string shop = StartTests.Window(screens[0], "GUIBottom");
        Assert.Contains("labelHeader: Fields\n  labelName: Field\n  spriteIcon (sprite): Icon_b_22\n  labelCost: 50", shop);
        Assert.Contains("[GUIBuildMenu]", screens[1]);
        Assert.Contains("labelMoney: 450", screens[1]);
        Assert.Contains("BuildingField  id=1014 type=22 \"field\" at (1,6)", screens[1]);
        Assert.DoesNotContain("[GUIBuildMenu]", screens[2]);
        Assert.Contains("labelMoney: 350", screens[2]);
        Assert.Contains("\"chickencoop\" at (8,5)  animals=3", screens[2]);
    }

    [Fact]
    public void TheShopLocksEntriesAboveTheLevelAndRefusesOneAtItsLimit()
    {
        string screen = Player.Play("click GUIActionBar.OnClickShop", "click GUIShop.OnClickTabBuildings", "click GUIShopElement.OnClickBuy", "show");

        // The bakery needs level 3; the farm has its one feed mill.
        Assert.Contains("labelName: Bakery\n  spriteIcon (sprite): Icon_b_31\n  labelCost: 1,500\n  spriteCurrency (sprite): upcoin\n  labelRequiredLevel: 3\n  buttonBuy (button): disabled", StartTests.Window(screen, "GUIBottom"));
        Assert.Contains("labelHead: Feed mill\n  labelDescription: You own the most of these.", StartTests.Window(screen, "GUINotEnoughLevel"));
        Assert.Contains("labelMoney: 500", screen);
    }

    [Fact]
    public void TooLittleMoneyForAnEntryOpensTheCoinConversion()
    {
        // Ben (level 6, 1,200 money) and the bakery (1,500).
        string screen = Player.Play(true, DevLogin + "ben-device", "click GUIDeveloperStart.OnStart",
            "click GUIActionBar.OnClickShop", "click GUIShop.OnClickTabBuildings", "click GUIShopElement#2.OnClickBuy", "show");

        Assert.Contains("[GUICoinConvertMenu]", screen);
        Assert.Contains("labelMoney: 1,200", screen);
        Assert.DoesNotContain("type=31", screen);
    }

    [Fact]
    public void WithoutAFreeSpotTheBuildingGoesAndItsPriceComesBack()
    {
        // Clara's farm is full of ruins and stumps.
        string screen = Player.Play(true, DevLogin + "clara-device", "click GUIDeveloperStart.OnStart",
            "click GUIActionBar.OnClickShop", "click GUIShopElement.OnClickBuy", "show");

        Assert.Contains("[Popup] There is no free place for this building.\n  Okay (button): PopupManager.ClosePopup", screen.Replace("\r", ""));
        Assert.Contains("labelMoney: 700", screen);
        Assert.Equal(4, screen.Split('\n').Count(line => line.Contains("BuildingField  id=")));
    }

    [Fact]
    public void AHeldBuildingIsDraggedAndTurnedInBuildMode()
    {
        string[] screens = Shows(Player.Play(
            "hold Building_30(Clone)", "show", "drag Building_30(Clone) 2.5 9.5", "click GUIBuildMenu.OnClickRotate", "click GUIBuildMenu.OnClickDone", "show"));

        Assert.Contains("[GUIBuildMenu]", screens[0]);
        Assert.DoesNotContain("[GUIBuildMenu]", screens[1]);
        Assert.Contains("\"feedmill\" at (1,8) turned 1\n", screens[1]);
    }

    [Fact]
    public void ABuildingDraggedOntoOthersGoesBackAndATapOnAStumpEntersNoBuildMode()
    {
        string[] screens = Shows(Player.Play(
            "hold Building_30(Clone)", "drag Building_30(Clone) 2.5 2.5", "show", "click GUIBuildMenu.OnClickDone", "show",
            "hold Building_4(Clone)", "show"));

        Assert.Contains("\"feedmill\" at (1,1)\n", screens[0]);
        Assert.Contains("\"feedmill\" at (8,1)\n", screens[1]);
        Assert.DoesNotContain("[GUIBuildMenu]", screens[2]);
    }

    [Fact]
    public void ADemolishedFieldGoesAndHalfItsPriceComesBack()
    {
        string[] screens = Shows(Player.Play(
            "hold Building_22(Clone)#3", "click GUIBuildMenu.OnClickDemolish", "show", "click GUIDeleteBuilding.OnClickDelete", "show"));

        Assert.Contains("labelRefundAmount: 25", StartTests.Window(screens[0], "GUIDeleteBuilding"));
        Assert.Contains("labelMoney: 525", screens[1]);
        Assert.DoesNotContain("id=1007", screens[1]);
        Assert.DoesNotContain("[GUIBuildMenu]", screens[1]);
    }

    [Fact]
    public void TheSiloIsNotDemolished()
    {
        string screen = Player.Play("hold Building_2(Clone)", "click GUIBuildMenu.OnClickDemolish", "show");

        Assert.DoesNotContain("[GUIDeleteBuilding]", screen);
        Assert.Contains("BuildingStorage  id=1002", screen);
    }

    [Fact]
    public void ASoldChickenLeavesTheCoopForHalfItsPrice()
    {
        string[] screens = Shows(Player.Play(
            "tap Building_40(Clone)", "click GUIRingMenuProduction.OnClickSellAnimal", "show", "click GUIDeleteBuilding.OnClickDelete", "show"));

        Assert.Contains("labelHead: Sell animal\n  labelDescription: Sell this animal? You get:\n  labelButton: Sell\n  labelRefundAmount: 50", StartTests.Window(screens[0], "GUIDeleteBuilding"));
        Assert.Contains("labelMoney: 550", screens[1]);
        Assert.Contains("\"chickencoop\" at (8,5)  animals=1", screens[1]);
    }

    [Fact]
    public void TheLastAnimalSoldLeavesAnEmptyStable()
    {
        string screen = Player.Play(
            "tap Building_40(Clone)", "click GUIRingMenuProduction.OnClickSellAnimal", "click GUIDeleteBuilding.OnClickDelete",
            "click GUIRingMenuProduction.OnClickSellAnimal", "click GUIDeleteBuilding.OnClickDelete", "tap Building_40(Clone)", "show");

        Assert.Contains("[GUIEmptyStable]", screen);
        Assert.Contains("labelMoney: 600", screen);
        Assert.Contains("\"chickencoop\" at (8,5)  animals=0", screen);
    }

    [Fact]
    public void AnUpgradedFeedMillGetsASecondSlot()
    {
        string[] screens = Shows(Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuProduction#1.OnClickUpgrade", "show", "click GUIUpgradeMenu.OnClickUpgrade", "show"));

        Assert.Contains("labelHeader: Upgrade Feed mill\n  labelDescription: One more production slot.\n  spriteIconBuilding (sprite): Icon_b_30\n  labelUpgradeButton: Upgrade\n"
            + "  spriteIcon (sprite): Icon_41\n  labelCost: 2/1\n  spriteIcon (sprite): upcoin\n  labelCost: 500/300", StartTests.Window(screens[0], "GUIUpgradeMenu"));
        Assert.Contains("labelMoney: 200", screens[1]);
        Assert.Equal(2, StartTests.Window(screens[1], "GUIRingMenu").Split("spriteEmptySlotGraphic").Length - 1);
    }

    [Fact]
    public void AnUpgradeWithItemsMissingIsPaidInDiamonds()
    {
        // The second level takes the last nail; the third needs two nails, a plank and 900 money.
        string[] screens = Shows(Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuProduction#1.OnClickUpgrade", "click GUIUpgradeMenu.OnClickUpgrade",
            "click GUIRingMenuProduction#2.OnClickUpgrade", "click GUIUpgradeMenu.OnClickUpgrade", "show", "click GUIProduceWithPremium.OnClickProduce", "show"));

        // 700 money at 100 a diamond, a nail at least one.
        Assert.Contains("labelDiamondAmount: 8", StartTests.Window(screens[0], "GUIProduceWithPremium"));
        Assert.Contains("labelMoney: 0\n  labelCoins: 12", screens[1]);
        Assert.Equal(3, StartTests.Window(screens[1], "GUIRingMenu").Split("spriteEmptySlotGraphic").Length - 1);
    }

    [Fact]
    public void TheSilosUpgradeShowsTheRoomItAdds()
    {
        string screen = Player.Play("tap Building_2(Clone)", "click GUIUpgradeButton.OnClickUpgrade", "show");

        Assert.Contains("labelDescription: More room in the silo.\n  spriteIconBuilding (sprite): Icon_b_2\n  labelStorageIncrease: +25\n  labelUpgradeButton: Enlarge\n"
            + "  barStorage (bar): 10/75\n  spriteIcon (sprite): Icon_41\n  labelCost: 2/2\n  spriteIcon (sprite): Icon_42\n  labelCost: 1/2\n  spriteIcon (sprite): upcoin\n  labelCost: 500/500", StartTests.Window(screen, "GUIUpgradeMenu"));
    }

    [Fact]
    public void ABoughtPlotIsOwnedAndItsNeighbourGoesOnSale()
    {
        string[] screens = Shows(Player.Play("tap Extension(Clone)#4", "show", "click GUIExtensionMenu.OnClickExtend", "show"));

        Assert.Contains("spriteIcon (sprite): Icon_41\n  labelCost: 2/1\n  spriteIcon (sprite): Icon_42\n  labelCost: 1/1\n  spriteIcon (sprite): upcoin\n  labelCost: 500/300",
            StartTests.Window(screens[0], "GUIExtensionMenu"));
        Assert.Contains("Extension  id=6 closed", screens[0]);
        Assert.Contains("labelMoney: 200", screens[1]);
        Assert.Contains("Extension  id=5 owned", screens[1]);
        Assert.Contains("Extension  id=6 for sale", screens[1]);
    }

    [Fact]
    public void TheNextPlotCostsMoreAndWhatIsMissingIsPaidInDiamonds()
    {
        string[] screens = Shows(Player.Play(
            "tap Extension(Clone)#4", "click GUIExtensionMenu.OnClickExtend", "tap Extension(Clone)#5", "show",
            "click GUIExtensionMenu.OnClickExtend", "show", "click GUIProduceWithPremium.OnClickProduce", "show"));

        Assert.Contains("labelCost: 1/2\n  spriteIcon (sprite): Icon_42\n  labelCost: 0/2\n  spriteIcon (sprite): upcoin\n  labelCost: 200/600", StartTests.Window(screens[0], "GUIExtensionMenu"));
        // A nail and two planks at a diamond at least each kind, 400 money at 100 a diamond.
        Assert.Contains("labelDiamondAmount: 6", StartTests.Window(screens[1], "GUIProduceWithPremium"));
        Assert.Contains("Extension  id=6 for sale", screens[1]);
        Assert.Contains("labelMoney: 0\n  labelCoins: 14", screens[2]);
        Assert.Contains("Extension  id=6 owned", screens[2]);
        Assert.Contains("Extension  id=12 for sale", screens[2]);
    }

    /// <summary>Each show of a run, line ends as "\n".</summary>
    private static string[] Shows(string screen)
    {
        return screen.Replace("\r", "").Split("== windows", StringSplitOptions.RemoveEmptyEntries);
    }
}
