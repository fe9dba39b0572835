/*
 * Clicks through the tutorial popups with Continue and reads their headers. It then checks that
 * the step reached survives a password change and a new login as Farmer1 with that password.
 * ProfileTests.Shown takes the screen apart into shows, and StartTests.Window reads single
 * windows.
 */
using Xunit;

/// <summary>The tutorial of a new player: its steps' popups, moved on by Continue and kept by the server.</summary>
public class TutorialTests
{
    [Fact]
    public void ANewPlayerReadsTheTutorialStepByStepUntilItEnds()
    {
        string screen = Player.Play("show", "click GUITutorialScreen.ClickContinue", "show",
            "click GUITutorialScreen.ClickContinue", "click GUITutorialScreen.ClickContinue", "show");

        string first = StartTests.Window(ProfileTests.Shown(screen, 0), "GUITutorialScreen");
        Assert.Contains("labelTutorialHeaderTop: Tutorial\n  labelTutorialHeader: Welcome to your farm!\n  labelTutorialDescription: Your wheat is ripe.", first);
        // One Continue leads from the welcome step to "Sow again".
        Assert.Contains("labelTutorialHeader: Sow again", StartTests.Window(ProfileTests.Shown(screen, 1), "GUITutorialScreen"));
        // Two more Continues end the tutorial, so the last show has no tutorial window at all.
        Assert.DoesNotContain("[GUITutorial", ProfileTests.Shown(screen, 2));
    }

    [Fact]
    public void TheServerKeepsTheStepForTheNextLogin()
    {
        string screen = Player.Play("click GUITutorialScreen.ClickContinue",
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangePassword", "type GUIChangePassword.inputPassword secret1",
            "click GUIChangePassword.OnClickChangePassword", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Farmer1",
            "type GUIChangeAccount.inputPassword secret1", "click GUIChangeAccount.OnClickChangeAccount", "show");

        // The step shown after the new login is the one reached before the password change.
        Assert.Contains("labelTutorialHeader: Sow again", StartTests.Window(screen, "GUITutorialScreen"));
        Assert.Contains("labelName: Farmer1", StartTests.Window(screen, "GUIActionBar"));
    }
}
