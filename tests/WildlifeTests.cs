/*
 * Plays the deer's feeding quest on the default farm and the stray pets on Ben's farm, using
 * scripted taps, clicks, typed names and waits. Each output is split at "== windows", so shows[k]
 * is the k-th show. The deer is fed through its quest windows with waits between meals. A pet is
 * either kept for diamonds and named, or let go for its reward. The asserts follow Ben's balances
 * through these choices; they work out to a start of 1,200 money and 30 diamonds.
 */
using Xunit;

/// <summary>Wildlife: the deer is fed at its feeding times and stays; a stray pet is kept for diamonds or let go for a reward.</summary>
public class WildlifeTests
{
    /// <summary>
    /// Logs in as Ben through the developer start. Each pet test puts these commands in front of
    /// its own.
    /// </summary>
    private static readonly string[] AsBen = { "type GUIDeveloperStart.inputSSID ben-device", "click GUIDeveloperStart.OnStart" };

    [Fact]
    public void TheDeerFedAtEachFeedingTimeStaysNamedAndPaysItsExperience()
    {
        string screen = Player.Play(
            "wait 310", "tap wildlifeDeerPrefab(Clone)", "show", "click GUIWildlifeQuestStart.OnClickStart", "show",
            "click GUIWildlifeQuestFeed.OnClickFeed", "wait 120", "tap wildlifeDeerPrefab(Clone)", "click GUIWildlifeQuestFeed.OnClickFeed",
            "wait 120", "tap wildlifeDeerPrefab(Clone)", "click GUIWildlifeQuestFeed.OnClickFeed",
            "click GUIWildlifeQuestPetName.OnClickConfirm", "show",
            "type GUIWildlifeQuestPetName.inputName Bambi", "click GUIWildlifeQuestPetName.OnClickConfirm", "show");
        // shows[0] is the output before the first show.
        string[] shows = screen.Split("== windows");

        Assert.Contains("[GUIWildlifeQuestStart]", shows[1]);
        string feed = StartTests.Window(shows[2], "GUIWildlifeQuestFeed");
        // Once the quest has started, the feeding asks for 2 of Icon_1 with 6 in stock.
        Assert.Contains("labelDesc: Feed the deer 3 more times.", feed);
        Assert.Contains("spriteIcon (sprite): Icon_1\n  labelCost: 6/2", feed);
        // An empty name is not taken.
        Assert.Contains("labelHead: Deer", StartTests.Window(shows[3], "GUIWildlifeQuestPetName"));
        // Fed three times, 120 seconds apart, and named Bambi, the deer pays 30 experience and
        // stays as a named deer, no longer wild.
        Assert.Contains("labelCount: 30 experience", StartTests.Window(shows[4], "GUIWildlifeQuestReward"));
        Assert.Contains("labelExperience: 30/70", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.Contains("nameDisplayPrefab(Clone)  over deerPrefab(Clone)  Bambi", shows[4]);
        Assert.DoesNotContain("wildlifeDeerPrefab", shows[4]);
    }

    [Fact]
    public void AFullDeerWaitsForItsNextFeedingAndAMissedFeedingDrivesItAway()
    {
        string screen = Player.Play(
            "wait 310", "tap wildlifeDeerPrefab(Clone)", "click GUIWildlifeQuestStart.OnClickStart", "click GUIWildlifeQuestFeed.OnClickFeed",
            "tap wildlifeDeerPrefab(Clone)", "show", "wait 430", "show");
        string[] shows = screen.Split("== windows");

        // Tapped again right after its first meal, the deer reports 1:5x until the next one.
        Assert.Contains("labelDescription: The deer is full. Next meal in 00:01:5", StartTests.Window(shows[1], "GUIWildlifeQuestNotHungry"));
        // The 430 seconds waited pass that feeding time, so the deer leaves.
        Assert.Contains("[Popup] The deer went hungry and ran away.", shows[2]);
        Assert.DoesNotContain("wildlifeDeerPrefab", shows[2]);
    }

    [Fact]
    public void AKeptCatRoamsByItsNameIsRenamedAndWokenForTheMoneyItFound()
    {
        string screen = Player.Play(true, Player.Join(AsBen, new[] {
            "tap catPrefab(Clone)", "show", "click GUIWildlifeQuestPetFinish.OnClickKeepAnimal",
            "type GUIWildlifeQuestPetName.inputName Tom", "click GUIWildlifeQuestPetName.OnClickConfirm", "show",
            "tap catPrefab(Clone)", "show", "click GUIWildlifeQuestPetInfo.OnClickRename", "type GUIWildlifeQuestPetName.inputName",
            "click GUIWildlifeQuestPetName.OnClickConfirm", "type GUIWildlifeQuestPetName.inputName Felix",
            "click GUIWildlifeQuestPetName.OnClickConfirm", "show", "wait 3600", "show", "tap catPrefab(Clone)", "wait 60", "show" }));
        string[] shows = screen.Split("== windows");

        string finish = StartTests.Window(shows[1], "GUIWildlifeQuestPetFinish");
        // Let go, the cat would pay 100 money; keeping it costs 10 diamonds.
        Assert.Contains("labelRewardAmount: 100", finish);
        Assert.Contains("labelKeepCost: 10", finish);
        // 30 - 10 = 20 diamonds after keeping it.
        Assert.Contains("labelCoins: 20", StartTests.Window(shows[2], "GUIActionBar"));
        Assert.Contains("nameDisplayPrefab(Clone)  over catPrefab(Clone)  Tom", shows[2]);
        Assert.Contains("labelRenameDesc: Rename Cat Tom for 5 diamonds.", StartTests.Window(shows[3], "GUIWildlifeQuestPetInfo"));
        Assert.Contains("labelProduction: 10 money an hour", StartTests.Window(shows[3], "GUIWildlifeQuestPetInfo"));
        // The first confirm had an empty name and changed nothing. The second, Felix, cost the 5
        // diamonds: 20 - 5 = 15.
        Assert.Contains("labelCoins: 15", StartTests.Window(shows[4], "GUIActionBar"));
        Assert.Contains("nameDisplayPrefab(Clone)  over catPrefab(Clone)  Felix", shows[4]);
        // After an hour the cat sleeps on what it found.
        Assert.Contains("sleepDisplayPrefab(Clone)  over catPrefab(Clone)", shows[5]);
        Assert.DoesNotContain("sleepDisplayPrefab(Clone)  over catPrefab(Clone)", shows[6]);
        // Woken, it hands over its hour's 10 money: 1,200 + 10 = 1,210.
        Assert.Contains("labelMoney: 1,210", StartTests.Window(shows[6], "GUIActionBar"));
    }

    [Fact]
    public void AKeptUnicornWokenBringsTheItemsItFound()
    {
        // Ben's cat and the dog after it are let go; the unicorn comes next.
        string[] shows = Player.Play(true, Player.Join(AsBen, new[] {
            "tap catPrefab(Clone)", "click GUIWildlifeQuestPetFinish.OnClickReward", "wait 610", "tap dogPrefab(Clone)",
            "click GUIWildlifeQuestPetFinish.OnClickReward", "wait 610", "tap wildlifePigPrefab(Clone)", "click GUIWildlifeQuestPetFinish.OnClickKeepAnimal",
            "type GUIWildlifeQuestPetName.inputName Luna", "click GUIWildlifeQuestPetName.OnClickConfirm", "wait 1810", "tap pigPrefab(Clone)", "wait 61",
            "tap pigPrefab(Clone)", "tap Building_2(Clone)", "show" })).Split("== windows");

        // The 1,810 seconds waited pass the unicorn's 30 minutes. After the later taps its info
        // window is open, and Building_2's storage lists 3 of Icon_3.
        Assert.Contains("labelDesc: Your Unicorn finds 3 carrots every 30 minutes.", StartTests.Window(shows[1], "GUIWildlifeQuestPetInfo"));
        Assert.Contains("Icon (sprite): Icon_3\n  Text: 3", StartTests.Window(shows[1], "GUIStorageMenu"));
    }

    [Fact]
    public void AStrayLetGoPaysItsRewardAndTheNextAnimalComesAfterTheWait()
    {
        string screen = Player.Play(true, Player.Join(AsBen, new[] {
            "tap catPrefab(Clone)", "click GUIWildlifeQuestPetFinish.OnClickReward", "show", "wait 580", "show", "wait 30", "show" }));
        string[] shows = screen.Split("== windows");

        // 1,200 + 100 = 1,300, and the cat is gone.
        Assert.Contains("labelMoney: 1,300", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.DoesNotContain("catPrefab", shows[1]);
        // 580 seconds on, no dog has come. 30 seconds later it is there, marked as finished; the
        // 610 seconds in total match the waits in the unicorn test.
        Assert.DoesNotContain("dogPrefab", shows[2]);
        Assert.Contains("taskFinishedDisplayPrefab(Clone)  over dogPrefab(Clone)", shows[3]);
    }

}
