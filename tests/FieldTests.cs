/*
 * Plays planting a field and harvesting it after a wait of 130, then checks the screen after each
 * step.
 */
using Xunit;

/// <summary>The field: a seed from the ring menu grows on the field and comes back into the silo at harvest.</summary>
public class FieldTests
{
    [Fact]
    public void APlantedFieldGrowsAndItsHarvestGoesIntoTheSilo()
    {
        string screen = Player.Play(
            "tap Building_22(Clone)#2", "click GUIRingMenuRecipe.OnClick", "show",
            "wait 130", "tap Building_22(Clone)#2", "click GUIRingMenuProduction.OnClickCollect", "show");

        // Everything before the last "== windows" header belongs to the first show, taken right
        // after planting.
        string planted = screen.Substring(0, screen.LastIndexOf("== windows"));
        Assert.Contains("icon (sprite): Icon_1\n  labelAmount: 5", StartTests.Window(planted, "GUIRingMenu"));
        Assert.Contains("id=1006 type=22 \"field\" at (1,4)  [wheat", planted);

        string harvested = screen.Substring(screen.LastIndexOf("== windows"));
        // The seed count in the ring menu rises from 5 to 7 across the harvest.
        Assert.Contains("icon (sprite): Icon_1\n  labelAmount: 7", StartTests.Window(harvested, "GUIRingMenu"));
        Assert.Contains("labelExperience: 1/10", StartTests.Window(harvested, "GUIActionBar"));
        // Removing carriage returns lets the line end match on any platform; the field line ending
        // at its position means no crop is listed.
        Assert.Contains("id=1006 type=22 \"field\" at (1,4)\n", harvested.Replace("\r", ""));
    }
}
