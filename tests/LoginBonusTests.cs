/*
 * These tests cover the daily login bonus and the reward for coming back after days away. They log
 * in as Clara and close the welcome popup, then work the slot machine or open the waiting gift.
 * Captures are split on the "== windows" marker.
 */
using Xunit;

/// <summary>
/// The daily login bonus and the absence reward: Clara (data file) comes back after three days,
/// so her bonus is due and 300 money wait for her.
/// </summary>
public class LoginBonusTests
{
    /// <summary>
    /// These steps log in by device id and close the welcome-back popup. Tests that need to see
    /// that popup spell out their own login steps instead.
    /// </summary>
    private static readonly string[] AsClara = { "type GUIDeveloperStart.inputSSID clara-device", "click GUIDeveloperStart.OnStart", "click PopupManager.ClosePopup" };

    [Fact]
    public void TheSlotMachineStopsOnTheDrawnPrizeWhichArrives()
    {
        string screen = Player.Play(true, GiftTests.Concat(AsClara, "show", "click GUIDailyLoginBonus.ShowSlotScreen", "click GUIDailyLoginBonus.StopSlotMachine",
            "wait 3", "show", "click GUIDailyLoginBonus.Close", "tap Building_3(Clone)", "show"));

        // Splitting on the marker puts the text before the first capture at index 0, so shows[1]
        // is the first "show".
        string[] shows = screen.Split("== windows");
        Assert.Contains("labelDay: 6", StartTests.Window(shows[1], "GUIDailyLoginBonus"));
        string reward = StartTests.Window(shows[2], "GUIDailyLoginBonus");
        Assert.Contains("spriteSlotmachineItemPrefab(Clone) (sprite): Diamant", reward);
        Assert.Contains("labelSlotmachineMultiplierPrefab(Clone): 1.5", reward);
        // Besides the slot prize, the reward window announces the diamond reward of day 6: four of
        // item Icon_42.
        Assert.Contains("labelDiamondRewardDesc: Diamonds in 6 days\n  spriteRewardIcon (sprite): Icon_42\n  labelRewardAmount: x 4", reward);
        // Tapping the storage building shows that item's count in storage once the reward has been
        // collected.
        Assert.Contains("Icon (sprite): Icon_42\n  Text: 5", StartTests.Window(shows[3], "GUIStorageMenu"));
    }

    [Fact]
    public void TheBonusComesOnceADayAndNotOnTheFirstDay()
    {
        string clara = Player.Play(true, GiftTests.Concat(AsClara, "click GUIDailyLoginBonus.ShowSlotScreen", "click GUIDailyLoginBonus.StopSlotMachine",
            "wait 3", "click GUIDailyLoginBonus.Close", "wait 70", "show"));
        // A fresh device gets no bonus window on its first day, even after 70 seconds.
        string newDevice = Player.Play("wait 70", "show");

        Assert.DoesNotContain("[GUIDailyLoginBonus]", clara);
        Assert.DoesNotContain("[GUIDailyLoginBonus]", newDevice);
    }

    [Fact]
    public void AfterDaysAwayTheMoneyWaitsInAGift()
    {
        string screen = Player.Play(true, "type GUIDeveloperStart.inputSSID clara-device", "click GUIDeveloperStart.OnStart", "show",
            "click PopupManager.ClosePopup", "tap giftPrefab(Clone)", "show");

        string[] shows = screen.Split("== windows");
        Assert.Contains("[Popup] Welcome back! 300 money wait for you in a gift.", shows[1]);
        // The popup promises 300, and opening the gift brings the money to 1,000, so 700 were
        // there before. The gift building is gone afterwards.
        Assert.Contains("labelMoney: 1,000", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.DoesNotContain("BuildingGift", shows[2]);
    }
}
