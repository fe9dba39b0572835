/*
 * Tests of the first screens that a new device and the developer start show, plus Window, the
 * helper the other test classes use to cut one bracketed window's lines out of a screen dump.
 */
using System.Linq;
using Xunit;

/// <summary>The start: a new device logs in, gets its farm and sees the HUD; a field opens its ring menu.</summary>
public class StartTests
{
    [Fact]
    public void ANewDeviceSeesItsMoneyCoinsAndLevelAndTheFarmsBuildings()
    {
        string screen = Player.Play("show");

        string hud = Window(screen, "GUIActionBar");
        Assert.Contains("labelMoney: 500", hud);
        Assert.Contains("labelCoins: 20", hud);
        Assert.Contains("labelLevel: 1", hud);
        Assert.Contains("labelExperience: 0/10", hud);
        Assert.Contains("BuildingMain  id=1001 type=1", screen);
        // Counting the dump lines that carry the field marker must give exactly four fields.
        Assert.Equal(4, screen.Split('\n').Count(line => line.Contains("BuildingField  id=")));
        Assert.Contains("BuildingStorage  id=1002", screen);
        Assert.Contains("BuildingStable  id=1009", screen);
        Assert.Contains("BuildingRuin  id=1010", screen);
        Assert.Contains("[wheat ready]", screen);
        // The loading window must be gone by the first show.
        Assert.DoesNotContain("[GUILoading]", screen);
    }

    [Fact]
    public void ATapOnAFieldOpensItsRingMenuWithItsRecipes()
    {
        string screen = Player.Play("tap Building_22(Clone)#2", "show");

        string ringMenu = Window(screen, "GUIRingMenu");
        // Wheat and corn with the silo's amounts; carrot locked until level 3.
        Assert.Contains("icon (sprite): Icon_1\n  labelAmount: 6", ringMenu);
        Assert.Contains("icon (sprite): Icon_2\n  labelAmount: 4", ringMenu);
        Assert.Contains("icon (sprite): Icon_3\n  labelLevel: Level 3", ringMenu);
    }

    [Fact]
    public void TheDeveloperStartScreenLogsInWithTheChosenSsidAndKeepsIt()
    {
        // The first show catches the developer start screen before login, and the last dump, taken
        // after login, holds the HUD.
        string screen = Player.Play(true, "show", "type GUIDeveloperStart.inputSSID tester-device", "click GUIDeveloperStart.OnStart", "show");

        Assert.Contains("labelServer: DevServer", Window(screen, "GUIDeveloperStart"));
        Assert.Contains("labelMoney: 500", Window(screen.Substring(screen.LastIndexOf("== windows")), "GUIActionBar"));
        // The chosen SSID must be kept in the stored preferences.
        Assert.Contains("\"SSID\":[\"string\",\"tester-device\"]", Player.Stored);
    }

    /// <summary>The lines of one open window in a screen dump.</summary>
    public static string Window(string screen, string window)
    {
        // A window begins at its bracketed header, and when the header is missing the assert
        // prints the whole dump.
        int start = screen.IndexOf("[" + window + "]");
        Assert.True(start >= 0, window + " is not open:\n" + screen);
        // The window ends at the next line starting with a bracket or at the world marker,
        // whichever comes first; carriage returns are dropped so expected strings can use plain
        // newlines.
        int end = screen.IndexOf("\n[", start + 1);
        int world = screen.IndexOf("== world", start);
        return screen.Substring(start, (end < 0 || world < end ? world : end) - start).Replace("\r", "");
    }
}
