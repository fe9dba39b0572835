/*
 * Each test here lists commands for Player.Play: Anna's login, sometimes the pumpkin hand-in, then
 * clicks, taps and waits, joined by GiftTests.Concat. The returned text is split at each "==
 * windows" marker. Index 0 of that split is the text before the first show, so shows[n] is the
 * screen printed by the n-th show, and StartTests.Window cuts one named window out of it for the
 * assertions. The waits carry a script past the start or end of a timed event, for example wait
 * 900 for the 15-minute collect event. Each test starts from the data file again and shares no
 * state with the others.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The events of the data file, for players from level 3: a collect event (pumpkins from field
/// harvests, 15 minutes), a cashback event (from the second to the twelfth minute) and a
/// friend-reward event (points from the flower beds on friends' farms).
/// </summary>
public class EventTests
{
    /// <summary>
    /// Starts every script in this class as Anna; unlike FriendTests.AsAnna it also closes GUINews
    /// before the first event click.
    /// </summary>
    private static readonly string[] AsAnna = { "type GUIDeveloperStart.inputSSID anna-device", "click GUIDeveloperStart.OnStart", "click GUINews.Close" };

    /// <summary>
    /// Collects the harvest at Building_22, opens the collect event and confirms the spend twice,
    /// which hands one pumpkin in; the tests that use it expect the event's progress to read 1
    /// afterwards.
    /// </summary>
    private static readonly string[] GiveAPumpkin = { "tap Building_22(Clone)", "click GUIRingMenuProduction.OnClickCollect", "click Event_80.OnClickButton",
        "click GUIEventHalloweenOverview.OnClickSpend", "click GUIEventHalloweenSpend.OnClickSpend" };

    [Fact]
    public void HarvestedPumpkinsGoToTheCollectEventWhoseMilestonesPayAfterItsEnd()
    {
        // The three shows are the running event, the same window after wait 900 has passed the
        // event's end, and the action bar after the second gift box, the milestone gift, is
        // tapped.
        string screen = Player.Play(true, GiftTests.Concat(GiftTests.Concat(AsAnna, GiveAPumpkin), "show", "wait 900", "click Event_80.OnClickButton", "show",
            "click GUIEventHalloweenOverview.OnClickSpend", "tap giftPrefab(Clone)#2", "show"));

        string[] shows = screen.Split("== windows");
        string running = StartTests.Window(shows[1], "GUIEventHalloweenOverview");
        // One pumpkin handed in gives progress 1, enough for the first milestone that pays out
        // later.
        Assert.Contains("labelProgressAmount: 1", running);
        Assert.Contains("labelHead: Collect pumpkins!", running);
        // Once the event is over the same overview window changes its header; the milestone gift
        // then lifts Anna's money from the 8,000 the other tests start from to 8,300.
        Assert.Contains("labelHead: Pumpkin harvest is over", StartTests.Window(shows[2], "GUIEventHalloweenOverview"));
        Assert.Contains("labelMoney: 8,300", StartTests.Window(shows[3], "GUIActionBar"));
    }

    [Fact]
    public void ACollectEventTakesOnlyStoredItemsAndPaysOnceOnlyTheMilestonesReached()
    {
        // The first spend uses up the one stored pumpkin, so the spend window shown right after
        // has its button disabled. After the wait the event pays once, and a further click on
        // Event_80 finds no event to open.
        string screen = Player.Play(true, GiftTests.Concat(GiftTests.Concat(AsAnna, GiveAPumpkin), "click Event_80.OnClickButton",
            "click GUIEventHalloweenOverview.OnClickSpend", "show", "click GUIEventHalloweenSpend.Close", "wait 900", "click Event_80.OnClickButton",
            "click GUIEventHalloweenOverview.OnClickSpend", "click Event_80.OnClickButton", "show"));

        string[] shows = screen.Split("== windows");
        Assert.Contains("buttonSpend (button): disabled", StartTests.Window(shows[1], "GUIEventHalloweenSpend"));
        // The missing button is reported in the screen text and the script goes on, so the whole
        // output is searched rather than a single show.
        Assert.Contains("no open Event_80", screen);
        // Ben's and Clara's gifts and the one of the first milestone.
        Assert.Equal(3, shows[2].Split('\n').Count(line => line.Contains("BuildingGift")));
    }

    [Fact]
    public void TheCashbackEventGivesBackAPartOfTheDiamondsSpent()
    {
        // The announcement comes before the start; wait 180 carries the clock past the second
        // minute, a diamond purchase of 20 follows through the coin exchange, and wait 600 passes
        // the twelfth minute, so the finished window appears.
        string screen = Player.Play(true, GiftTests.Concat(AsAnna, "click Event_81.OnClickButton", "show", "wait 180",
            "click GUIActionBar.OnClickCoinConvert", "click GUICoinConvertItem#1.OnClickPurchase", "click GUICoinConvertMenu.OnClickClose",
            "click Event_81.OnClickButton", "show", "wait 600", "click Event_81.OnClickButton", "show", "click GUIEventCashbackFinished.OnClickCollect", "show"));

        string[] shows = screen.Split("== windows");
        // At the first show the start is still one minute away, which the wait 180 that follows
        // covers.
        Assert.Contains("labelStart: Cashback starts in 0d 0h 1m", StartTests.Window(shows[1], "GUIEventCashbackAnnouncement"));
        string overview = StartTests.Window(shows[2], "GUIEventCashbackOverview");
        // 20 diamonds spent while the event runs give 2 back, and the overview lists both numbers
        // one after the other.
        Assert.Contains("labelAmountSpent: 20\n  labelCashbackAmount: 2", overview);
        Assert.Contains("labelDescription: You get 2 diamonds back.", StartTests.Window(shows[3], "GUIEventCashbackFinished"));
        // Anna starts with 150 diamonds (150 - 3 = 147 in ACardBeyondThePointsCostsDiamonds); 150
        // - 20 + 2 = 132 once the cashback is collected.
        Assert.Contains("labelCoins: 132", StartTests.Window(shows[4], "GUIActionBar"));
    }

    [Fact]
    public void APointFromAFriendsFlowerBedTurnsACardWhoseRewardIsCollected()
    {
        // Visits the first friend, taps the Building_60 flower bed there for one point, returns
        // home and turns the first card of the friend-reward event.
        string screen = Player.Play(true, GiftTests.Concat(AsAnna, "click GUIActionBar.OnClickRelations", "click GUIRelationsElement.OnClickVisitFriend",
            "click GUIVisitFriendStart.Close", "tap Building_60(Clone)", "click GUIVisitFriendBar.OnClickHome", "click Event_90.OnClickButton",
            "click GUIEventFriendRewardsInfo.Close", "click GUIEventFriendRewardCardElement.OnClick", "show", "click GUIEventFriendRewards.OnClickCollect", "show"));

        string[] shows = screen.Split("== windows");
        string cards = StartTests.Window(shows[1], "GUIEventFriendRewards");
        Assert.Contains("labelPoints: 1", cards);
        // The turned card holds 300 upcoin; collecting it lifts money from 8,000 to 8,300 and
        // closes the rewards window.
        Assert.Contains("spriteIcon (sprite): upcoin\n  labelCount: 300", cards);
        Assert.Contains("labelMoney: 8,300", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.DoesNotContain("[GUIEventFriendRewards]", shows[2]);
    }

    [Fact]
    public void CollectingWithAnEarnedCardUnturnedAsksFirst()
    {
        // Visits two different friends and taps each one's flower bed, which earns two points, but
        // turns only one card. Collecting then asks for confirmation, and accepting pays only the
        // turned card's 300.
        string screen = Player.Play(true, GiftTests.Concat(AsAnna, "click GUIActionBar.OnClickRelations", "click GUIRelationsElement.OnClickVisitFriend",
            "click GUIVisitFriendStart.Close", "tap Building_60(Clone)", "click GUIVisitFriendBar.OnClickHome", "click GUIActionBar.OnClickRelations",
            "click GUIRelationsElement#1.OnClickVisitFriend", "click GUIVisitFriendStart.Close", "tap Building_60(Clone)", "click GUIVisitFriendBar.OnClickHome",
            "click Event_90.OnClickButton", "click GUIEventFriendRewardsInfo.Close", "click GUIEventFriendRewardCardElement.OnClick",
            "click GUIEventFriendRewards.OnClickCollect", "show", "click GUIEventFriendRewards.AcceptEventFriendRewards", "show"));

        string[] shows = screen.Split("== windows");
        Assert.Contains("labelPoints: 2", StartTests.Window(shows[1], "GUIEventFriendRewards"));
        Assert.Contains("[Popup] You may still turn cards. Collect anyway?", shows[1]);
        Assert.Contains("labelMoney: 8,300", StartTests.Window(shows[2], "GUIActionBar"));
    }

    [Fact]
    public void TheEventsShopTabSellsItsFlowerBed()
    {
        // The info window's shop tab lists the flower bed under the Event header at 30. Buying and
        // placing it leaves 8,000 - 30 = 7,970 and adds a decoration of type 60.
        string[] shows = Player.Play(true, GiftTests.Concat(AsAnna, "click Event_90.OnClickButton", "click GUIEventFriendRewardsInfo.OnClickShop", "show",
            "click GUIShopElement.OnClickBuy", "click GUIBuildMenu.OnClickDone", "show")).Split("== windows");

        Assert.Contains("labelHeader: Event\n  labelName: Flower bed\n  spriteIcon (sprite): Icon_b_60\n  labelCost: 30", StartTests.Window(shows[1], "GUIBottom"));
        Assert.Contains("labelMoney: 7,970", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("BuildingDecoration  id=1001 type=60 \"flowerbed\"", shows[2]);
    }

    [Fact]
    public void ACardBeyondThePointsCostsDiamonds()
    {
        // With no points yet, turning a card opens the buy window at 3 diamonds; buying leaves 150
        // - 3 = 147 and shows the card's 300 upcoin.
        string screen = Player.Play(true, GiftTests.Concat(AsAnna, "click Event_90.OnClickButton", "click GUIEventFriendRewardsInfo.Close",
            "click GUIEventFriendRewardCardElement.OnClick", "show", "click GUIBuyFriendReward.OnClickBuy", "show"));

        string[] shows = screen.Split("== windows");
        Assert.Contains("labelCost: 3", StartTests.Window(shows[1], "GUIBuyFriendReward"));
        Assert.Contains("labelCoins: 147", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("spriteIcon (sprite): upcoin\n  labelCount: 300", StartTests.Window(shows[2], "GUIEventFriendRewards"));
    }
}
