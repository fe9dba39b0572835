/*
 * Tests of the silo and shelter menus: the capacity and stock they show, giving goods away for
 * experience, the shelter's link to the tools shop and a harvest refused by a full silo. Each test
 * splits its run on the dump marker and reads the dumps by index.
 */
using Xunit;

/// <summary>The silo and the shelter: their stock and capacity, goods given away for experience, a full silo.</summary>
public class StorageTests
{
    [Fact]
    public void TheSiloShowsItsStockAndGoodsGivenAwayBringExperience()
    {
        string screen = Player.Play(
            "tap Building_2(Clone)", "show", "click GUIStorageMenuItem.OnClickTrash", "type UINumberInput.input 4", "show",
            "click GUIItemConvert.OnClickDonate", "show");

        // Index 0 is the text before the first dump, so shows[1] is the first show.
        string[] shows = screen.Split("== windows");
        // The 10 of 50 is the 6 wheat plus the 4 corn.
        Assert.Contains("ProgressBarCapacity (bar): 10/50\n  Icon (sprite): Icon_1\n  Text: 6\n  Icon (sprite): Icon_2\n  Text: 4",
            StartTests.Window(shows[1], "GUIStorageMenu"));
        // Half an experience point for each wheat: 2 for 4.
        Assert.Contains("labelConvertExpCount: 2", StartTests.Window(shows[2], "GUIItemConvert"));
        // Giving away 4 wheat leaves 2 and drops the used capacity from 10 to 6, and the 2
        // experience points reach the action bar.
        Assert.Contains("ProgressBarCapacity (bar): 6/50\n  Icon (sprite): Icon_1\n  Text: 2", StartTests.Window(shows[3], "GUIStorageMenu"));
        Assert.Contains("labelExperience: 2/10", StartTests.Window(shows[3], "GUIActionBar"));
    }

    [Fact]
    public void TheLastOfACropNothingGrowsIsKeptBack()
    {
        // The ripe field is collected first, adding its wheat, and only then is a gift of 8 typed.
        string screen = Player.Play(
            "tap Building_22(Clone)", "click GUIRingMenuProduction.OnClickCollect",
            "tap Building_2(Clone)", "click GUIStorageMenuItem.OnClickTrash", "type UINumberInput.input 8", "show",
            "click GUIItemConvert.OnClickDonate", "show");

        string[] shows = screen.Split("== windows");
        // The dialog offers 7, not the 8 typed, because one unit is held back; at half a point
        // each, 7 would make 3.5, and 3 is expected.
        Assert.Contains("labelConvertExpCount: 3\n  label: 7", StartTests.Window(shows[1], "GUIItemConvert"));
        Assert.Contains("Icon_1\n  Text: 1", StartTests.Window(shows[2], "GUIStorageMenu"));
        // One wheat remains, and the experience bar stands at 4 after the harvest and the gift
        // together.
        Assert.Contains("labelExperience: 4/10", StartTests.Window(shows[2], "GUIActionBar"));
    }

    [Fact]
    public void TheShelterHoldsTheToolsAndSendsToTheShopsTools()
    {
        string screen = Player.Play("tap Building_3(Clone)", "show", "click GUIStorageMenu.OnClickBuyTools", "show");

        string[] shows = screen.Split("== windows");
        // The 4 of 25 is the sum of the three tools: 1, 2 and 1.
        Assert.Contains("ProgressBarCapacity (bar): 4/25\n  Icon (sprite): Icon_40\n  Text: 1\n  Icon (sprite): Icon_41\n  Text: 2\n  Icon (sprite): Icon_42\n  Text: 1\n  labelHeader: Shelter",
            StartTests.Window(shows[1], "GUIStorageMenu"));
        // The shop button closes the storage menu and opens the tools shop at the bottom.
        Assert.DoesNotContain("[GUIStorageMenu]", shows[2]);
        Assert.Contains("labelHeader: Tools", StartTests.Window(shows[2], "GUIBottom"));
    }

    [Fact]
    public void AHarvestThatDoesNotFitIntoTheSiloStaysOnTheField()
    {
        // Ben's silo holds 49 of 50; his first field's wheat (2) is ripe.
        string screen = Player.Play(true,
            "type GUIDeveloperStart.inputSSID ben-device", "click GUIDeveloperStart.OnStart",
            "tap Building_22(Clone)", "click GUIRingMenuProduction.OnClickCollect", "show");

        // The full-silo notice appears while the field still reads ready at its place, so nothing
        // was collected.
        Assert.Contains("labelDescription: Your silo is full.", StartTests.Window(screen, "GUIFullStorage"));
        Assert.Contains("id=102004 type=22 \"field\" at (1,1)  [wheat ready]", screen);
    }
}
