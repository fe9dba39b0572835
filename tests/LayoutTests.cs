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

    /// <summary>Each show of a run, line ends as "\n".</summary>
    private static string[] Shows(string screen)
    {
        return screen.Replace("\r", "").Split("== windows", StringSplitOptions.RemoveEmptyEntries);
    }
}
