/*
 * Scripts a player through the account windows with Player.Play and reads the text it returns.
 * Each show adds a block starting with "== windows", so cutting at the last marker parts the
 * earlier screens from the final one. StartTests.Window picks out one window's lines, and
 * Player.Stored and Player.Log are searched for saved values and opened links.
 */
using Xunit;

/// <summary>The account: switching to another account by name and password, a new password, deleting on the web portal.</summary>
public class AccountTests
{
    [Fact]
    public void APlayerSwitchesToAnotherAccountAndBackWithTheNewPassword()
    {
        // Farmer1 sets the password secret1, switches to Anna and shows, then switches back with
        // secret1 and shows again.
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangePassword",
            "type GUIChangePassword.inputPassword secret1", "click GUIChangePassword.OnClickChangePassword",
            "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Anna",
            "type GUIChangeAccount.inputPassword sunflower", "click GUIChangeAccount.OnClickChangeAccount", "show",
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Farmer1",
            "type GUIChangeAccount.inputPassword secret1", "click GUIChangeAccount.OnClickChangeAccount", "show");

        string anna = StartTests.Window(screen, "GUIActionBar");
        Assert.Contains("labelMoney: 8,000", anna);
        Assert.Contains("labelName: Anna", anna);
        Assert.DoesNotContain("[GUIChangeAccount]", screen);
        // Only the text before the last show is searched, so the switch to Anna must open no
        // tutorial.
        Assert.DoesNotContain("[GUITutorialScreen]", screen.Substring(0, screen.LastIndexOf("== windows")));
        string back = StartTests.Window(screen.Substring(screen.LastIndexOf("== windows")), "GUIActionBar");
        // Farmer1's 500 money, not Anna's 8,000, proves that the second switch went back.
        Assert.Contains("labelMoney: 500", back);
        Assert.Contains("labelName: Farmer1", back);
        Assert.Contains("\"userpassword\":[\"string\",\"secret1\"]", Player.Stored);
    }

    [Fact]
    public void TheNextPlayerKeepsNeitherTheGuildNorTheAchievementsOfTheLast()
    {
        // Starts as Ben through ProfileTests.As and switches to Finn. The wait of 5 gives a late
        // popup or achievement display time to open before the show.
        string screen = Player.Play(true, ProfileTests.As("ben-device",
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Finn",
            "type GUIChangeAccount.inputPassword barley", "click GUIChangeAccount.OnClickChangeAccount", "wait 5", "show"));

        Assert.Contains("labelName: Finn", StartTests.Window(screen, "GUIActionBar"));
        Assert.DoesNotContain("[Popup]", screen);
        Assert.DoesNotContain("achievementDisplayPrefab", screen);
    }

    [Fact]
    public void AWrongPasswordIsRefusedAndThePlayerStays()
    {
        // Anna switches with sunflower in the first test, so tractor is wrong.
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Anna",
            "type GUIChangeAccount.inputPassword tractor", "click GUIChangeAccount.OnClickChangeAccount", "show");

        Assert.Contains("[Popup] Name or password is wrong.", screen);
        Assert.Contains("labelName: Farmer1", StartTests.Window(screen, "GUIActionBar"));
        // With no user name in the stored data, the refused switch saved nothing.
        Assert.DoesNotContain("username", Player.Stored);
    }

    [Fact]
    public void TheDeletePageOfThePortalOpensForThePlayer()
    {
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickPortalDeleteAccount", "show",
            "click GUIPortalDeleteAccount.OnClickDelete", "show");

        // The delete page is in the first block and gone from the last one, after OnClickDelete,
        // which also logs the portal link for user 1.
        Assert.Contains("[GUIPortalDeleteAccount]", screen.Substring(0, screen.LastIndexOf("== windows")));
        Assert.DoesNotContain("[GUIPortalDeleteAccount]", screen.Substring(screen.LastIndexOf("== windows")));
        Assert.Contains("OpenURL: https://portal.example/account/delete?user=1", Player.Log);
    }
}
