/*
 * Drives the anna-device farm through TavernTests.As and checks the pony farm and the pony board
 * show by show. It covers feeding with wheat or with diamonds for missing wheat, buying a pony up
 * to the farm's limit, and stopping or hurrying a meal. It also covers customers who ride a pony
 * and pay money and weekly points, and who can be sent away, fetched early or given more slots.
 * Prices are checked through the diamond and money counts on the HUD, so each expected number is a
 * starting value less or plus the step's cost.
 */
using Xunit;

/// <summary>The pony farm's ponies are fed; the pony board's customers ride them for money and weekly points.</summary>
public class PonyTests
{
    [Fact]
    public void HungryPoniesEatAndAFullFarmFeedsNone()
    {
        string screen = TavernTests.As("anna-device",
            "tap Building_262(Clone)", "click GUIRingMenuRecipe.OnClick", "click GUIRingMenuRecipe.OnClick", "show",
            "click GUIProduceWithPremium.OnClickProduce", "click GUIRingMenuRecipe.OnClick", "show");

        // Daisy eats Anna's wheat; for Pip the wheat is short and diamonds make up for it.
        string first = TavernTests.Shown(screen, 2);
        // Icon_p_1 with 00:01:5 is Daisy's meal just begun, with under two minutes to go.
        Assert.Contains("icon (sprite): Icon_p_1\n  timeText: 00:01:5", StartTests.Window(first, "GUIRingMenuPony"));
        Assert.Contains("labelDiamondAmount: 1", StartTests.Window(first, "GUIProduceWithPremium"));
        string full = TavernTests.Shown(screen);
        Assert.Contains("[Popup] None of your ponies is hungry.", full);
        // 149 is Anna's 150 diamonds less the one for Pip; the refused third feeding costs
        // nothing.
        Assert.Contains("labelCoins: 149", StartTests.Window(full, "GUIActionBar"));
    }

    [Fact]
    public void APonyFromTheShopTakesTheFreeSlotUntilTheFarmHoldsItsLimit()
    {
        string screen = TavernTests.As("anna-device",
            "click GUIActionBar.OnClickShop", "click GUIShop.OnClickTabAnimals", "click GUIShopElement#1.OnClickBuy", "tap Building_262(Clone)", "show",
            "click GUIRingMenuPony.OnClickClose", "click GUIActionBar.OnClickShop", "click GUIShop.OnClickTabAnimals", "click GUIShopElement#1.OnClickBuy", "show");

        string bought = TavernTests.Shown(screen, 2);
        // 6,000 is the 8,000 money less the pony's price of 2,000.
        Assert.Contains("labelMoney: 6,000", StartTests.Window(bought, "GUIActionBar"));
        // The bought pony appears in the farm's ring menu with its sell and skin buttons enabled.
        Assert.Contains("QualityLevel_1\n  buttonSellAnimal (button): enabled\n  buttonSetSkin (button): enabled\n  spriteEmptySlotGraphic (sprite): Icon_p_1\n  buttonProgressBar (button): disabled\n  spriteEmptySlotGraphic (sprite): Icon_b_262",
            StartTests.Window(bought, "GUIRingMenuPony"));
        string refused = TavernTests.Shown(screen);
        // At the farm's limit the second purchase is refused with the level window and costs no
        // money.
        Assert.Contains("[GUINotEnoughLevel]", refused);
        Assert.Contains("labelMoney: 6,000", StartTests.Window(refused, "GUIActionBar"));
    }

    [Fact]
    public void AMealIsStoppedWithTheFoodBackOrHurriedForDiamonds()
    {
        string screen = TavernTests.As("anna-device",
            "tap Building_262(Clone)", "click GUIRingMenuRecipe.OnClick", "click GUIRingMenuPonyProduction.OnClickAbort",
            "click GUICancelPonyFeeding.OnClickAbort", "click GUIRingMenuRecipe.OnClick",
            "click GUIRingMenuPonyProduction.OnClickFinishInstant", "show", "click GUIPonyAccelerate.OnClickAccelerate", "show");

        // The stopped meal gave the wheat back, so Daisy eats again without diamonds.
        string hurry = TavernTests.Shown(screen, 2);
        Assert.DoesNotContain("[GUIProduceWithPremium]", hurry);
        // Hurrying the running meal asks one diamond.
        Assert.Contains("labelDiamondAmount: 1", StartTests.Window(hurry, "GUIPonyAccelerate"));
        // 149 is 150 less that one diamond; the stopped meal cost none.
        Assert.Contains("labelCoins: 149", StartTests.Window(TavernTests.Shown(screen), "GUIActionBar"));
    }

    [Fact]
    public void ACustomerRidesAPonyAndPaysWithWeeklyPointsOnceBack()
    {
        string screen = TavernTests.As("anna-device",
            "tap BuildingPonyQuestboard", "show", "click GUIPonyCustomerElement#1.OnClickActiveSlot", "click GUIPonyCustomer.OnClickStartRide",
            "click GUIChoosePonyElement.OnClickActiveSlot", "click GUIChoosePony.OnClickStartRide", "tap Building_262(Clone)", "show",
            "wait 905", "show", "tap BuildingPonyQuestboard", "tap BuildingPonyQuestboard", "show");

        string board = StartTests.Window(TavernTests.Shown(screen, 4), "GUIPonyCustomer");
        // The board's first customer offers 150 money, and a further slot costs 10 diamonds.
        Assert.Contains("labelMoneyReward: 150", board);
        Assert.Contains("labelBuyNewSlotCost: 10", board);
        // The ride shows at the farm with under fifteen minutes to go; the 905-second wait
        // outlasts it.
        Assert.Contains("icon (sprite): Icon_p_2\n  timeText: 00:14:5", StartTests.Window(TavernTests.Shown(screen, 3), "GUIRingMenuPony"));
        // The finished ride puts a badge on the board before the board is opened.
        Assert.Contains("BuildingPonyQuestboard  BuildingPonyQuestboard  (badge)", TavernTests.Shown(screen, 2));
        string paid = TavernTests.Shown(screen);
        // 8,150 is the 8,000 money plus the ride's 150.
        Assert.Contains("labelMoney: 8,150", StartTests.Window(paid, "GUIActionBar"));
        // The paid ride adds 30 weekly points, the same points Anna has on the newspaper's
        // ranking.
        Assert.Contains("labelWeeklyPoints: 30", StartTests.Window(paid, "GUIPonyCustomer"));
        // The next customer comes ten minutes after this one is paid; 09:5 matches the first
        // seconds of that cooldown.
        Assert.Contains("labelCooldownDesc: Next customer in 09:5", StartTests.Window(paid, "GUIPonyCustomer"));
    }

    [Fact]
    public void ACustomerFetchedEarlyAfterOneOfTheTradingPostComesToTheBoard()
    {
        string screen = TavernTests.As("anna-device",
            "tap BuildingTradingPost", "click GUICustomerElement.OnClickActiveSlot", "click GUICustomer.OnClickDismiss",
            "click GUIDeleteQuest.OnClickDelete", "click GUICustomerElement.OnClickInactiveSlot", "click GUISkipCustomerCooldown.OnClickAddQuestSlot",
            "tap BuildingPonyQuestboard", "click GUIPonyCustomerElement#1.OnClickActiveSlot", "click GUIPonyCustomer.OnClickDismiss",
            "click GUIDeleteQuest.OnClickDelete", "click GUIPonyCustomerElement#1.OnClickSkipCooldown", "click GUISkipCustomerCooldown.OnClickAddQuestSlot",
            "tap BuildingPonyQuestboard", "show");

        // No inactive-slot button is left: the customer fetched early at the board fills its slot,
        // even though a trading post customer was fetched early first.
        Assert.DoesNotContain("buttonDisplayInactiveSlot", StartTests.Window(TavernTests.Shown(screen), "GUIPonyCustomer"));
    }

    [Fact]
    public void CustomersAreSentAwayFetchedEarlyAndGivenMoreSlotsAndRidesCutShortForDiamonds()
    {
        string screen = TavernTests.As("anna-device",
            "tap BuildingPonyQuestboard", "click GUIPonyCustomerElement#1.OnClickActiveSlot", "click GUIPonyCustomer.OnClickDismiss",
            "click GUIDeleteQuest.OnClickDelete", "click GUIPonyCustomerElement#1.OnClickSkipCooldown", "show",
            "click GUISkipCustomerCooldown.OnClickAddQuestSlot", "tap BuildingPonyQuestboard",
            "click GUIPonyCustomerElement#2.OnClickEmptySlot", "click GUIAddQuestSlot.OnClickAddQuestSlot", "show",
            "click GUIPonyCustomerElement#1.OnClickActiveSlot", "click GUIPonyCustomer.OnClickStartRide",
            "click GUIChoosePonyElement#1.OnClickActiveSlot", "click GUIChoosePony.OnClickStartRide",
            "tap Building_262(Clone)", "click GUIRingMenuPonyProduction#1.OnClickFinishInstant", "click GUIPonyAccelerate.OnClickAccelerate",
            "tap BuildingPonyQuestboard", "show");

        // Fetching the next customer early costs one diamond.
        Assert.Contains("labelDiamondAmount: 1", StartTests.Window(TavernTests.Shown(screen, 3), "GUISkipCustomerCooldown"));
        // One diamond for the skip, ten for the third slot; the fourth costs 25.
        string slots = TavernTests.Shown(screen, 2);
        // 139 is Anna's 150 diamonds less 1 and 10.
        Assert.Contains("labelCoins: 139", StartTests.Window(slots, "GUIActionBar"));
        Assert.Contains("labelBuyNewSlotCost: 25", StartTests.Window(slots, "GUIPonyCustomer"));
        // The second customer, come early, rides Comet; the rest of the ride costs one diamond.
        Assert.Contains("labelMoney: 8,050", StartTests.Window(TavernTests.Shown(screen), "GUIActionBar"));
        Assert.Contains("labelCoins: 138", StartTests.Window(TavernTests.Shown(screen), "GUIActionBar"));
    }
}
