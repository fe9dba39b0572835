using System.Linq;
using Xunit;

/// <summary>
/// Guilds: Anna and the other players of the data file tap their guild building. The data file's
/// guilds: Green Valley (Ben leads, Clara deputy; full), Night Owls (Dora; invite-only, has invited
/// Anna, Finn applied) and Sunflower Club (Emil; open, with a storeroom, a board and a log), all
/// three in the running contest season.
/// </summary>
public class GuildTests
{
    /// <summary>The commands that log in as the player of the data file and open his guild window.</summary>
    private static string[] Guild(string ssid, params string[] commands)
    {
        return new[] { "type GUIDeveloperStart.inputSSID " + ssid, "click GUIDeveloperStart.OnStart", "tap Building_219(Clone)", "click GUIGuildIntroduction.StartGuild" }
            .Concat(commands).ToArray();
    }

    private static string Last(string screen)
    {
        return screen.Substring(screen.LastIndexOf("== windows"));
    }

    [Fact]
    public void AnnaFoundsAGuildAndLandsOnItsMainTab()
    {
        string screen = Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName abc", "click GUICreateGuild.OnClickFoundForMoney", "show",
            "click PopupManager.ClosePopup", "type GUICreateGuild.inputGuildName green valley", "click GUICreateGuild.OnClickFoundForMoney", "show",
            "click PopupManager.ClosePopup", "type GUICreateGuild.inputGuildName Acorn Farmers", "click GUICreateGuild.OnClickFoundForMoney", "show"));

        string[] shows = screen.Split("== windows");
        Assert.Contains("[Popup] createGuild_errorName", shows[1]);
        Assert.Contains("[Popup] createGuild_errorGuildExists", shows[2]);
        string guild = StartTests.Window(shows[3], "GUIGuild");
        Assert.Contains("labelHeader: Acorn Farmers", guild);
        Assert.Contains("TabMain (sprite): window_tab_activ", guild);
        Assert.Contains("labelHeadline: Anna\n  labelLevel: 10\n  labelRole: windowGuild_memberRoleLeader", guild);
        Assert.Contains("[Popup] createGuild_success", shows[3]);
        Assert.Contains("labelMoney: 6,000", StartTests.Window(shows[3], "GUIActionBar"));
    }

    [Fact]
    public void FoundingCostsMoneyOrDiamondsAndTooLittleOfEitherStopsIt()
    {
        string anna = Last(Player.Play(true, Guild("anna-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName Acorn Farmers", "click GUICreateGuild.OnClickFoundForPremium", "show")));
        string hud = StartTests.Window(anna, "GUIActionBar");
        Assert.Contains("labelMoney: 8,000", hud);
        Assert.Contains("labelCoins: 100", hud);
        Assert.Contains("labelHeader: Acorn Farmers", StartTests.Window(anna, "GUIGuild"));

        // Finn has 1,000 money and 15 diamonds: too little money offers the coin exchange, too few diamonds say so.
        string[] finn = Player.Play(true, Guild("finn-device",
            "click GUIGuildCreateGuild.OnClickCreateGuild", "type GUICreateGuild.inputGuildName Barley Band", "click GUICreateGuild.OnClickFoundForMoney", "show",
            "click GUICreateGuild.OnClickFoundForPremium", "show")).Split("== windows");
        Assert.Contains("[GUICoinConvertMenu]", finn[1]);
        Assert.Contains("[GUINotEnoughCurrency]", finn[2]);
        Assert.Contains("labelMoney: 1,000", StartTests.Window(finn[2], "GUIActionBar"));
        Assert.DoesNotContain("createGuild_success", finn[2]);
    }
}
