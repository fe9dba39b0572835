/*
 * Tests that story quest goals follow the farm's stock after a harvest and a status wait, and that
 * a reward pays once and opens the next quest. They also check that the active filter hides
 * rewarded quests. Player.Join puts the shared harvest-and-wait commands together with each test's
 * own.
 */
using Xunit;

/// <summary>Story quests: their goals are counted from the farm, a finished one is announced and pays its reward once.</summary>
public class StoryQuestTests
{
    /// <summary>
    /// Both tests share these steps: harvest the first field, then wait 61 for the status that
    /// updates the counted goals.
    /// </summary>
    private static readonly string[] HarvestWheatAndWaitForTheStatus =
        { "tap Building_22(Clone)", "click GUIRingMenuProduction.OnClickCollect", "wait 61" };

    [Fact]
    public void AQuestFinishedOnTheFarmIsAnnouncedOnTheButtonAndPaysItsReward()
    {
        // The reward click before the harvest meets a disabled button, and the click after the
        // harvest pays out.
        string screen = Player.Play(Player.Join(
            new[] { "click GUIStoryQuestButton.OnClickOpen", "show", "click GUIStoryQuest.OnClickGetReward" },
            HarvestWheatAndWaitForTheStatus,
            new[] { "show", "click GUIStoryQuestButton.OnClickOpen", "show", "click GUIStoryQuest.OnClickGetReward", "show" }));
        string[] shows = screen.Split("== windows");

        string open = StartTests.Window(shows[1], "GUIStoryQuest");
        Assert.Contains("labelHead: Quest 1 / A farm of fields", open);
        // The done goal is bold in one colour and the open one plain in another; all 4 fields are
        // owned and 6 of 8 wheat are stored.
        Assert.Contains("labelDescription: [b][67B839]Own Field (4 / 4)[-][/b]", open);
        Assert.Contains("labelDescription: [643232]Store Wheat (6 / 8)[-]", open);
        Assert.Contains("buttonReward (button): disabled", open);
        // The refused click is logged within the part after the first dump.
        Assert.Contains("button buttonReward is disabled", shows[1]);
        Assert.Contains("labelFinishedStoryTasks: 1", StartTests.Window(shows[2], "GUIActionBar"));
        string finished = StartTests.Window(shows[3], "GUIStoryQuest");
        // The harvested wheat brings the store goal to 8 of 8 and enables the button.
        Assert.Contains("Store Wheat (8 / 8)", finished);
        Assert.Contains("buttonReward (button): enabled", finished);
        // Money is 550 against the 500 a new device starts with, and once paid the counter and
        // button vanish, so the reward cannot be taken twice.
        Assert.Contains("labelMoney: 550", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.DoesNotContain("labelFinishedStoryTasks", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.DoesNotContain("buttonReward", StartTests.Window(shows[4], "GUIStoryQuest"));
    }

    [Fact]
    public void TheRewardOpensTheNextQuestAndTheActiveFilterHidesTheRewardedOnes()
    {
        string screen = Player.Play(Player.Join(HarvestWheatAndWaitForTheStatus,
            new[] { "click GUIStoryQuestButton.OnClickOpen", "click GUIStoryQuest.OnClickGetReward", "click GUIStoryQuest.OnClickClose",
                "click GUIStoryQuestButton.OnClickOpen", "show", "click GUIStoryQuest.toggleActiveQuests", "show" }));
        string[] shows = screen.Split("== windows");

        string next = StartTests.Window(shows[1], "GUIStoryQuest");
        Assert.Contains("labelHead: Quest 1 / A farm of fields", next);
        // After the reward both quests are listed: the rewarded first one and the newly opened
        // second one.
        Assert.Contains("labelHead: Quest 2 / Mill and hens", next);
        Assert.Contains("labelDescription: [643232]Keep Chicken (2 / 3)[-]", next);
        string active = StartTests.Window(shows[2], "GUIStoryQuest");
        Assert.Contains("toggleActiveQuests (toggle): on", active);
        // The active filter drops only the rewarded quest.
        Assert.DoesNotContain("labelHead: Quest 1", active);
        Assert.Contains("labelHead: Quest 2 / Mill and hens", active);
    }

}
