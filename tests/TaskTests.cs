/*
 * Tests of the characters' tasks: finishing one pays its reward and starts the next character's
 * timer. An unfinished task offers only a cancel, and the cooldown for the next character can be
 * skipped for one diamond. Each run is split on the dump marker and read by show index.
 */
using Xunit;

/// <summary>Tasks: characters come to the farm with a wish, are paid by it, or leave and make room for the next.</summary>
public class TaskTests
{
    [Fact]
    public void AFinishedTaskTakesItsItemsPaysItsRewardAndTheNextCharacterIsOnItsWay()
    {
        string screen = Player.Play("tap Character_1(Clone)", "show", "click GUITaskMenu.OnClickFinish", "show");
        string[] shows = screen.Split("== windows");

        string menu = StartTests.Window(shows[1], "GUITaskMenu");
        Assert.Contains("labelDescription: Please bring me 4x Wheat.", menu);
        // With the wheat in the silo, the finish button is enabled and the character wears a
        // badge.
        Assert.Contains("labelReward: 40\n  buttonFinishTask (button): enabled", menu);
        Assert.Contains("Character_1(Clone)  BuildingCharacter  (badge)", shows[1]);
        string hud = StartTests.Window(shows[2], "GUIActionBar");
        // The 540 is the starting 500 plus the 40 reward.
        Assert.Contains("labelMoney: 540", hud);
        // The prefix matches any time from 00:09:50 to 00:09:59, so the exact second of the show
        // does not matter.
        Assert.Contains("labelDesc: 00:09:5", hud);
        Assert.Contains("spriteIcon (sprite): Character_small_3", hud);
        // The newline right after the type shows that the badge is gone.
        Assert.Contains("Character_1(Clone)  BuildingCharacter\n", shows[2].Replace("\r", ""));
    }

    [Fact]
    public void ACharacterComesAfterItsStartTimeAnUnfinishedTaskCanOnlyBeCancelledAndTheNextIsCalledForADiamond()
    {
        // After 110 seconds the second character has not arrived yet, and 10 more seconds bring
        // it.
        string screen = Player.Play(
            "wait 110", "show", "wait 10", "tap Character_2(Clone)", "show",
            "click GUITaskMenu.OnClickCancel", "click GUITaskElement#1.OnClickOpen", "show",
            "click GUISkipTaskCooldown.OnClickFinish", "wait 10", "show");
        string[] shows = screen.Split("== windows");

        Assert.DoesNotContain("Character_2(Clone)", shows[1]);
        string menu = StartTests.Window(shows[2], "GUITaskMenu");
        Assert.Contains("labelDescription: Please bring me 5x Corn.", menu);
        Assert.Contains("buttonCancelTask (button): enabled", menu);
        Assert.DoesNotContain("buttonFinishTask", menu);
        // Calling the next character early costs 1 diamond against the running cooldown.
        Assert.Contains("labelCost: 1\n  labelTimer: 00:09:5", StartTests.Window(shows[3], "GUISkipTaskCooldown"));
        // The 20 starting coins less that diamond leave 19.
        Assert.Contains("labelCoins: 19", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.Contains("labelDescription: Serve 1 customers at the trading post.", StartTests.Window(shows[4], "GUITaskMenu"));
        Assert.Contains("Character_3(Clone)  BuildingCharacter", shows[4]);
        Assert.DoesNotContain("Character_2(Clone)", shows[4]);
    }
}
