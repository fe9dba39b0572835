/*
 * These tests cover level-ups. Each test logs in on a device, plays a scripted list of taps,
 * clicks and waits, and captures the screen at each "show" step. The first test harvests across
 * level 12 and checks the unlocks, then rates with three stars. The second checks what follows the
 * level-up window at levels 11 and 7: the diamonds hint on the odd level, and neither it nor the
 * rating below ten.
 */
using Xunit;

/// <summary>Level-up: the experience of a harvest crosses a level; the level-up window with its unlocks, then the rating or the diamonds hint.</summary>
public class LevelTests
{
    [Fact]
    public void AHarvestThatReachesLevelTwelveShowsItsUnlocksAndThenTheRatingThatOpensTheStorePage()
    {
        // The three-second wait lets the collect finish before the first capture. Closing the
        // level-up window brings up the rating, and a star must be chosen before rate is clicked.
        // The three captures are read as 0, 1 and 2.
        string screen = Player.Play(true, ProfileTests.As("dora-device",
            "tap Building_22(Clone)", "click GUIRingMenuProduction.OnClickCollect", "wait 3", "show",
            "click GUILevelupMenu.Close", "show", "click GUIRating.OnClickStar#3", "click GUIRating.OnClickRate", "show"));

        string levelup = ProfileTests.Shown(screen, 0);
        Assert.Contains("labelDesc: Level 12! New on your farm:\n  spriteIcon (sprite): Icon_b_254\n  spriteIcon (sprite): upcoin\n  labelCount: 1,400\n  spriteIcon (sprite): Diamant\n  labelCount: 12",
            StartTests.Window(levelup, "GUILevelupMenu"));
        string hud = StartTests.Window(levelup, "GUIActionBar");
        Assert.Contains("labelLevel: 12", hud);
        Assert.Contains("labelMoney: 10,400", hud);
        Assert.Contains("labelNewShopItems: 1", hud);
        // Before a star is picked, the rate button is disabled; the third star is clicked only
        // after this capture.
        Assert.Contains("buttonRate (button): disabled", StartTests.Window(ProfileTests.Shown(screen, 1), "GUIRating"));
        Assert.DoesNotContain("[GUIRating]", ProfileTests.Shown(screen, 2));
        // Rating is checked through the player's log, where opening the store page shows up as an
        // OpenURL entry.
        Assert.Contains("OpenURL: https://store.example/", Player.Log);
    }

    [Fact]
    public void TheRatingAsksOnEvenLevelsFromTenTheDiamondsHintOnOddOnesAndNothingBelow()
    {
        // Three taps on the main building, each closing its achievement popup, take Anna to level
        // 11, an odd level, so the diamonds hint follows the level-up window instead of the
        // rating.
        string odd = Player.Play(true, ProfileTests.As("anna-device",
            "tap BuildingMain", "click GUIAchievementPopup.Close", "tap BuildingMain", "click GUIAchievementPopup.Close",
            "tap BuildingMain", "click GUIAchievementPopup.Close", "click GUILevelupMenu.Close", "show"));
        // Two taps bring Ben only to level 7. The capture after closing the level-up window must
        // hold no follow-up window at all.
        string below = Player.Play(true, ProfileTests.As("ben-device",
            "tap BuildingMain", "click GUIAchievementPopup.Close", "tap BuildingMain", "click GUIAchievementPopup.Close", "show",
            "click GUILevelupMenu.Close", "show"));

        Assert.Contains("labelLevel: 11", odd);
        Assert.Contains("labelMoney: 9,950", odd);
        Assert.Contains("[GUIBuyDiamondsInfo]", odd);
        Assert.DoesNotContain("[GUIRating]", odd);
        Assert.Contains("labelDesc: Level 7!", StartTests.Window(ProfileTests.Shown(below, 0), "GUILevelupMenu"));
        Assert.DoesNotContain("[GUIBuyDiamondsInfo]", ProfileTests.Shown(below, 1));
        Assert.DoesNotContain("[GUIRating]", ProfileTests.Shown(below, 1));
        Assert.DoesNotContain("[GUILevelupMenu]", ProfileTests.Shown(below, 1));
    }
}
