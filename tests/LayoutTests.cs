/*
 * Runs scripted sessions of the farm game and checks the text each "show" step prints: windows
 * with their labels, money and diamonds, and buildings with id, type, position and state. Each
 * test passes Player.Play a list of commands (click, tap, hold, drag, wait, show). Tests read
 * screens[i] from FriendTests.Shows as the output of the i-th "show". StartTests.Window narrows a
 * screen to one named window before matching. Scripts that don't log in with DevLogin start from
 * 500 money and 20 diamonds, the figures behind the traced numbers below.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The farm's layout: buying in the shop, build mode (move, turn, demolish), selling animals,
/// upgrades, extensions, obstacles, ruins, helpers and skins.
/// </summary>
public class LayoutTests
{
    /// <summary>
    /// Command prefix that types into the developer start screen's SSID input; tests append a
    /// device name such as ben-device and then click OnStart to load that farm.
    /// </summary>
    private const string DevLogin = "type GUIDeveloperStart.inputSSID ";

    [Fact]
    public void AFieldBoughtInTheShopStandsInBuildModeAndAChickenJoinsTheCoop()
    {
        // Three shows. First, the shop listing the field at 50. Second, build mode after buying
        // it, where 500 - 50 = 450 and new field id 1014 sits at (1,6). Third, after Done and a
        // chicken at 100: 450 - 100 = 350, and the coop at (8,5) goes from two animals to three.
        string[] screens = FriendTests.Shows(Player.Play(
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
    public void AToolboxFromTheShelterPutsItsToolsInTheShelter()
    {
        // GUIShopElement#1 picks the Builder's box, since money falls from 500 to 400, its price,
        // not the 60 of the box of axes; tapping the shelter again after buying reopens its menu
        // so the second show lists the stock.
        string[] screens = FriendTests.Shows(Player.Play(
            "tap Building_3(Clone)", "click GUIStorageMenu.OnClickBuyTools", "show", "click GUIShopElement#1.OnClickBuy", "tap Building_3(Clone)", "show"));

        string tools = StartTests.Window(screens[0], "GUIBottom");
        Assert.Contains("labelHeader: Tools\n  labelName: Box of axes\n  spriteIcon (sprite): Icon_t_502\n  labelCost: 60", tools);
        Assert.Contains("labelName: Builder's box\n  spriteIcon (sprite): Icon_t_501\n  labelCost: 100", tools);
        Assert.Contains("labelMoney: 400", screens[1]);
        Assert.Contains("Icon (sprite): Icon_41\n  Text: 6\n  Icon (sprite): Icon_42\n  Text: 5", StartTests.Window(screens[1], "GUIStorageMenu"));
    }

    [Fact]
    public void AChickenBoughtForAnEmptyCoopGoesIntoIt()
    {
        // Ben's coop at (8,5) keeps two chickens, the one at (1,8) none.
        string screen = Player.Play(true, DevLogin + "ben-device", "click GUIDeveloperStart.OnStart",
            "tap Building_41(Clone)#1", "click GUIEmptyStable.OnClickYes", "click GUIShopElement.OnClickBuy", "show");

        // Tapping the second coop (#1) opens the empty-stable prompt, and answering yes leads to a
        // chicken purchase that lands in that coop, while the coop at (8,5) keeps its two.
        Assert.Contains("\"chickencoop\" at (1,8)  animals=1", screen);
        Assert.Contains("\"chickencoop\" at (8,5)  animals=2", screen);
    }

    [Fact]
    public void TheShopLocksEntriesAboveTheLevelAndRefusesOneAtItsLimit()
    {
        // Buying the first entry of the buildings tab, the feed mill, is refused because the farm
        // is at its limit; money stays 500 and the reason appears in a GUINotEnoughLevel window.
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

        // Here the bakery is GUIShopElement#2; 1,200 is 300 short of 1,500, so money is unchanged,
        // no type 31 building appears and the coin conversion window opens.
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

        // Replace drops carriage returns so the popup text and its button line match whatever line
        // endings the output uses; money reads 700 with the price returned, and exactly four
        // fields are listed.
        Assert.Contains("[Popup] There is no free place for this building.\n  Okay (button): PopupManager.ClosePopup", screen.Replace("\r", ""));
        Assert.Contains("labelMoney: 700", screen);
        Assert.Equal(4, screen.Split('\n').Count(line => line.Contains("BuildingField  id=")));
    }

    [Fact]
    public void AHeldBuildingIsDraggedAndTurnedInBuildMode()
    {
        // Holding opens build mode (first show). Dragging to (2.5, 9.5) puts the feed mill on tile
        // (1,8), Rotate turns it once, and Done closes build mode with place and turn kept.
        string[] screens = FriendTests.Shows(Player.Play(
            "hold Building_30(Clone)", "show", "drag Building_30(Clone) 2.5 9.5", "click GUIBuildMenu.OnClickRotate", "click GUIBuildMenu.OnClickDone", "show"));

        Assert.Contains("[GUIBuildMenu]", screens[0]);
        Assert.DoesNotContain("[GUIBuildMenu]", screens[1]);
        Assert.Contains("\"feedmill\" at (1,8) turned 1\n", screens[1]);
    }

    [Fact]
    public void ABuildingDraggedOntoOthersGoesBackAndATapOnAStumpEntersNoBuildMode()
    {
        // Dropped at (2.5, 2.5), the mill is shown at (1,1) while still held, but Done sends it
        // back to (8,1); holding the stump (Building_4) afterwards opens no build menu.
        string[] screens = FriendTests.Shows(Player.Play(
            "hold Building_30(Clone)", "drag Building_30(Clone) 2.5 2.5", "show", "click GUIBuildMenu.OnClickDone", "show",
            "hold Building_4(Clone)", "show"));

        Assert.Contains("\"feedmill\" at (1,1)\n", screens[0]);
        Assert.Contains("\"feedmill\" at (8,1)\n", screens[1]);
        Assert.DoesNotContain("[GUIBuildMenu]", screens[2]);
    }

    [Fact]
    public void ADemolishedFieldGoesAndHalfItsPriceComesBack()
    {
        // Building_22#3 is the field with id 1007. Its refund is half the 50 price, 25, so money
        // goes from 500 to 525 and build mode closes.
        string[] screens = FriendTests.Shows(Player.Play(
            "hold Building_22(Clone)#3", "click GUIBuildMenu.OnClickDemolish", "show", "click GUIDeleteBuilding.OnClickDelete", "show"));

        Assert.Contains("labelRefundAmount: 25", StartTests.Window(screens[0], "GUIDeleteBuilding"));
        Assert.Contains("labelMoney: 525", screens[1]);
        Assert.DoesNotContain("id=1007", screens[1]);
        Assert.DoesNotContain("[GUIBuildMenu]", screens[1]);
    }

    [Fact]
    public void TheSiloIsNotDemolished()
    {
        // Demolish on the silo (Building_2, id 1002) opens no delete window, and the silo stays
        // listed.
        string screen = Player.Play("hold Building_2(Clone)", "click GUIBuildMenu.OnClickDemolish", "show");

        Assert.DoesNotContain("[GUIDeleteBuilding]", screen);
        Assert.Contains("BuildingStorage  id=1002", screen);
    }

    [Fact]
    public void ASoldChickenLeavesTheCoopForHalfItsPrice()
    {
        // Selling one chicken refunds 50, half its 100 shop price, so 500 becomes 550 and the coop
        // drops from two animals to one.
        string[] screens = FriendTests.Shows(Player.Play(
            "tap Building_41(Clone)", "click GUIRingMenuProduction.OnClickSellAnimal", "show", "click GUIDeleteBuilding.OnClickDelete", "show"));

        Assert.Contains("labelHead: Sell animal\n  labelDescription: Sell this animal? You get:\n  labelButton: Sell\n  labelRefundAmount: 50", StartTests.Window(screens[0], "GUIDeleteBuilding"));
        Assert.Contains("labelMoney: 550", screens[1]);
        Assert.Contains("\"chickencoop\" at (8,5)  animals=1", screens[1]);
    }

    [Fact]
    public void TheLastAnimalSoldLeavesAnEmptyStable()
    {
        // Two sales at 50 each take money from 500 to 600 and leave the coop with no animals, and
        // tapping it then opens the empty stable window.
        string screen = Player.Play(
            "tap Building_41(Clone)", "click GUIRingMenuProduction.OnClickSellAnimal", "click GUIDeleteBuilding.OnClickDelete",
            "click GUIRingMenuProduction.OnClickSellAnimal", "click GUIDeleteBuilding.OnClickDelete", "tap Building_41(Clone)", "show");

        Assert.Contains("[GUIEmptyStable]", screen);
        Assert.Contains("labelMoney: 600", screen);
        Assert.Contains("\"chickencoop\" at (8,5)  animals=0", screen);
    }

    [Fact]
    public void AnUpgradedFeedMillGetsASecondSlot()
    {
        // GUIRingMenuProduction#1 is the feed mill's upgrade entry. The menu shows have/need
        // pairs, 2/1 of Icon_41 and 500/300 money. Paying 300 leaves 200, and the ring then shows
        // two empty slots.
        string[] screens = FriendTests.Shows(Player.Play(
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
        string[] screens = FriendTests.Shows(Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuProduction#1.OnClickUpgrade", "click GUIUpgradeMenu.OnClickUpgrade",
            "click GUIRingMenuProduction#2.OnClickUpgrade", "click GUIUpgradeMenu.OnClickUpgrade", "show", "click GUIProduceWithPremium.OnClickProduce", "show"));

        // 700 money at 100 a diamond, a nail at least one.
        Assert.Contains("labelDiamondAmount: 8", StartTests.Window(screens[0], "GUIProduceWithPremium"));
        // The 8 diamonds come out of 20, leaving 12, and all 200 money left after the second level
        // is spent, leaving 0; the mill now has three empty slots.
        Assert.Contains("labelMoney: 0\n  labelCoins: 12", screens[1]);
        Assert.Equal(3, StartTests.Window(screens[1], "GUIRingMenu").Split("spriteEmptySlotGraphic").Length - 1);
    }

    [Fact]
    public void TheSilosUpgradeShowsTheRoomItAdds()
    {
        // The silo's upgrade menu shows the +25 it adds and its current fill of 10 out of 75; its
        // cost pairs read have/need for two kinds of items and 500 of 500 money.
        string screen = Player.Play("tap Building_2(Clone)", "click GUIUpgradeButton.OnClickUpgrade", "show");

        Assert.Contains("labelDescription: More room in the silo.\n  spriteIconBuilding (sprite): Icon_b_2\n  labelStorageIncrease: +25\n  labelUpgradeButton: Enlarge\n"
            + "  barStorage (bar): 10/75\n  spriteIcon (sprite): Icon_41\n  labelCost: 2/2\n  spriteIcon (sprite): Icon_42\n  labelCost: 1/2\n  spriteIcon (sprite): upcoin\n  labelCost: 500/500", StartTests.Window(screen, "GUIUpgradeMenu"));
    }

    [Fact]
    public void ABoughtPlotIsOwnedAndItsNeighbourGoesOnSale()
    {
        // Plot #4 (id 5) asks 300 money plus items. Extending takes money from 500 to 200, marks
        // id 5 owned and puts id 6, closed before, on sale.
        string[] screens = FriendTests.Shows(Player.Play("tap Extension(Clone)#4", "show", "click GUIExtensionMenu.OnClickExtend", "show", "tap Extension(Clone)#4", "show"));

        Assert.Contains("spriteIcon (sprite): Icon_41\n  labelCost: 2/1\n  spriteIcon (sprite): Icon_42\n  labelCost: 1/1\n  spriteIcon (sprite): upcoin\n  labelCost: 500/300",
            StartTests.Window(screens[0], "GUIExtensionMenu"));
        Assert.Contains("Extension  id=6 closed", screens[0]);
        Assert.Contains("labelMoney: 200", screens[1]);
        Assert.Contains("Extension  id=5 owned", screens[1]);
        Assert.Contains("Extension  id=6 for sale", screens[1]);
        // An owned plot is no longer a tap for purchase.
        Assert.DoesNotContain("[GUIExtensionMenu]", screens[2]);
    }

    [Fact]
    public void TheNextPlotCostsMoreAndWhatIsMissingIsPaidInDiamonds()
    {
        // After the first plot, plot #5 (id 6) asks 600 money with only 200 on hand. It also asks
        // two Icon_41, of which one is held, and two Icon_42, of which none are held. The diamond
        // price covers everything missing and takes diamonds from 20 to 14.
        string[] screens = FriendTests.Shows(Player.Play(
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

    [Fact]
    public void AStumpIsClearedForAnAxeAndGoesWhenItsTimeIsOver()
    {
        // Clearing the stump costs 20 money and one Icon_40, so money goes from 500 to 480 and a
        // timer under a minute shows over it. After waiting 60 seconds, stump id 1011 is gone
        // while id 1012 is still listed.
        string[] screens = FriendTests.Shows(Player.Play(
            "tap Building_4(Clone)", "show", "click GUIObstacles.OnClickRemove", "show", "wait 60", "tap Building_4(Clone)", "show"));

        Assert.Contains("spriteIcon (sprite): upcoin\n  labelCost: 500/20\n  buttonRemove (button): enabled\n  spriteIcon (sprite): Icon_40\n  labelCost: 1/1", StartTests.Window(screens[0], "GUIObstacles"));
        Assert.Contains("labelMoney: 480", screens[1]);
        Assert.Contains("over Building_4(Clone)  00:00:5", screens[1]);
        Assert.DoesNotContain("id=1011", screens[2]);
        Assert.Contains("id=1012 type=4", screens[2]);
    }

    [Fact]
    public void AClearingIsFinishedWithDiamondsAndAMissingAxeIsPaidInDiamonds()
    {
        // The tap during clearing opens the finish window, and one diamond finishes it. The next
        // removal has no Icon_40 left, so it costs another diamond plus 20 money: 20 - 1 - 1
        // leaves 18 diamonds, and 500 - 40 leaves 460 money.
        string[] screens = FriendTests.Shows(Player.Play(
            "tap Building_4(Clone)", "click GUIObstacles.OnClickRemove", "tap Building_4(Clone)", "show", "click GUIFinishObstacle.OnClickAccelerate",
            "wait 4", "tap Building_4(Clone)", "tap Building_4(Clone)", "click GUIObstacles.OnClickRemove", "show", "click GUIProduceWithPremium.OnClickProduce", "show"));

        // A diamond a minute left.
        Assert.Contains("labelDiamondAmount: 1\n  labelDescription: Clear it right now?", StartTests.Window(screens[0], "GUIFinishObstacle"));
        Assert.DoesNotContain("id=1011", screens[1]);
        Assert.Contains("labelDiamondAmount: 1\n  labelDescription: Tools or money are missing to clear this. Use diamonds instead?", StartTests.Window(screens[1], "GUIProduceWithPremium"));
        Assert.Contains("labelMoney: 460\n  labelCoins: 18", screens[2]);
        Assert.Contains("over Building_4(Clone)  00:00:5", screens[2]);
    }

    [Fact]
    public void ARenovatedRuinBecomesABakery()
    {
        // The anna-device farm renovates its ruin for 1,000, taking money from 8,000 to 7,000 (the
        // same start the pony sale shows). A ten-minute timer starts, and after 600 seconds a
        // production building 101010 of type 31, the bakery's shop type, stands in its place.
        string[] screens = FriendTests.Shows(Player.Play(true, DevLogin + "anna-device", "click GUIDeveloperStart.OnStart",
            "tap Building_5(Clone)", "show", "click GUIRenovateRuin.OnClickRenovate", "show", "wait 600", "tap Building_5(Clone)", "show"));

        Assert.Contains("labelDescription: Renovate the Old bakery?\n  buttonRenovate (button): enabled\n  labelRenovate: Renovate (level 3)", StartTests.Window(screens[0], "GUIRenovateRuin"));
        Assert.Contains("labelMoney: 7,000", screens[1]);
        Assert.Contains("over Building_5(Clone)  00:09:5", screens[1]);
        Assert.Contains("BuildingProduction  id=101010 type=31", screens[2]);
        Assert.DoesNotContain("BuildingRuin", screens[2]);
    }

    [Fact]
    public void ARuinIsRenovatedOnlyFromItsLevel()
    {
        // On the default farm, renovating below level 3 is refused with a popup, money stays 500
        // and ruin id 1010 is still listed.
        string screen = Player.Play("tap Building_5(Clone)", "click GUIRenovateRuin.OnClickRenovate", "show");

        Assert.Contains("[Popup] Renovating needs level 3.", screen);
        Assert.Contains("labelMoney: 500", screen);
        Assert.Contains("BuildingRuin  id=1010 type=5", screen);
    }

    [Fact]
    public void AHiredHelperPutToWorkShortensTheFeedMillsTime()
    {
        // Hiring costs 10 diamonds (20 to 10) and gives an idle helper. Assigning it to the feed
        // mill, id 1008, and then starting a recipe shows 00:03:59: four minutes for a five-minute
        // product, 20% off.
        string[] screens = FriendTests.Shows(Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuServant.OnClickNoServant", "show", "click GUIServantNotAvailable.OnClickBuy", "show",
            "click GUIRingMenuServant.OnClickAddServant", "click GUIServantAddToBuilding.OnClickAssign", "click GUIRingMenuRecipe.OnClick", "show"));

        Assert.Contains("labelHead: No helper\n  labelDescription: Hire a helper: production here takes 20% less time.\n  buttonBuy (button): enabled\n  labelDiamondCost: 10",
            StartTests.Window(screens[0], "GUIServantNotAvailable"));
        Assert.Contains("labelCoins: 10", screens[1]);
        Assert.Contains("helper idle", screens[1]);
        Assert.Contains("helper at id=1008", screens[2]);
        // Five minutes of chicken feed take four.
        Assert.Contains("timeText: 00:03:59", StartTests.Window(screens[2], "GUIRingMenu"));
    }

    [Fact]
    public void AHelpersRentRunsOutAfterTenMinutes()
    {
        // After 605 seconds, just past the ten minutes of rent, no helper is listed and the same
        // recipe shows its full 00:04:59.
        string screen = Player.Play(
            "tap Building_30(Clone)", "click GUIRingMenuServant.OnClickNoServant", "click GUIServantNotAvailable.OnClickBuy",
            "click GUIRingMenuServant.OnClickAddServant", "click GUIServantAddToBuilding.OnClickAssign", "wait 605",
            "tap Building_30(Clone)", "click GUIRingMenuRecipe.OnClick", "show");

        Assert.DoesNotContain("helper", screen);
        Assert.Contains("timeText: 00:04:59", StartTests.Window(screen, "GUIRingMenu"));
    }

    [Fact]
    public void ARestingPonyIsSoldAndLeavesItsSlot()
    {
        // Anna's pony farm: Daisy, Comet (the second kind) and Pip.
        string[] screens = FriendTests.Shows(Player.Play(true, DevLogin + "anna-device", "click GUIDeveloperStart.OnStart",
            "tap Building_262(Clone)", "click GUIRingMenuPonyProduction#1.OnClickSellAnimal", "show", "click GUIDeleteBuilding.OnClickDelete", "tap Building_262(Clone)", "show"));

        // #1 selects the second pony, whose Icon_p_2 shows in the sale window; the sale refunds
        // 300, taking money from 8,000 to 8,300, and that icon leaves the pony ring.
        Assert.Contains("spriteIcon (sprite): Icon_p_2\n  spriteRefundAmountIcon (sprite): upcoin\n  labelHead: Sell pony", StartTests.Window(screens[0], "GUIDeleteBuilding"));
        Assert.Contains("labelRefundAmount: 300", StartTests.Window(screens[0], "GUIDeleteBuilding"));
        Assert.Contains("labelMoney: 8,300", screens[1]);
        Assert.DoesNotContain("Icon_p_2", StartTests.Window(screens[1], "GUIRingMenuPony"));
    }

    [Fact]
    public void AGoldenSkinBoughtForDiamondsIsWornByTheFirstChicken()
    {
        // GUISkinElement#2 is the golden skin at 10 diamonds. After buying it (20 to 10) and
        // toggling it on, the coop's ring shows the golden icon in a chicken slot and the skin
        // list marks it worn and on.
        string[] screens = FriendTests.Shows(Player.Play(
            "tap Building_41(Clone)", "click GUIRingMenuProduction.OnClickSetSkin", "click GUISkinElement#2.OnClickPurchase", "show",
            "click GUISkinPurchase.OnClickPurchase", "click GUISkinElement#2.OnClickToggle", "click GUIRingMenuProduction.OnClickSetSkin", "show"));

        Assert.Contains("labelDescription: A chicken that shines like gold.\n  labelHeadline: Golden chicken\n  labelPurchaseButton: 10\n  spriteCurrency (sprite): Diamant",
            StartTests.Window(screens[0], "GUISkinPurchase"));
        Assert.Contains("labelCoins: 10", screens[1]);
        Assert.Contains("spriteEmptySlotGraphic (sprite): Icon_a_201_golden", StartTests.Window(screens[1], "GUIRingMenu"));
        Assert.Contains("labelActive: Worn\n  labelName: Golden chicken\n  spriteSkin (sprite): Icon_a_201_golden\n  toggleSetActive (toggle): on", StartTests.Window(screens[1], "GUISkins"));
    }

    [Fact]
    public void APonyWearsABoughtPonySkin()
    {
        // The anna-device farm buys the first pony skin and turns it on; after paying, 135
        // diamonds remain and the pony's slot in the ring shows the spotted icon.
        string screen = Player.Play(true, DevLogin + "anna-device", "click GUIDeveloperStart.OnStart",
            "tap Building_262(Clone)", "click GUIRingMenuPonyProduction.OnClickSetSkin", "click GUISkinElement#1.OnClickPurchase",
            "click GUISkinPurchase.OnClickPurchase", "click GUISkinElement#1.OnClickToggle", "show");

        Assert.Contains("labelCoins: 135", screen);
        Assert.Contains("spriteEmptySlotGraphic (sprite): Icon_p_1_spotted", StartTests.Window(screen, "GUIRingMenuPony"));
    }
}
