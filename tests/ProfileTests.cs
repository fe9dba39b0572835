using Xunit;

/// <summary>The profile: name, avatar and privacy on the stats tab.</summary>
public class ProfileTests
{
    [Fact]
    public void ANewNameAvatarAndPrivacyShowOnTheStatsTabAndTheName()
    {
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeName", "type GUIChangeName.inputName Berta",
            "click GUIChangeName.OnClickSave", "click GUIProfileStats.OnClickChangeAvatar",
            "click GUIProfileStats.OnClickChangeAvatarForward", "click GUIProfileStats.OnClickChangeAvatarForward",
            "click GUIProfileStats.toggleAllowMessages", "show");

        string stats = StartTests.Window(screen, "GUIProfileMenu");
        Assert.Contains("labelPlayerName: Berta", stats);
        Assert.Contains("spritePlayerIcon (sprite): Kunde_3", stats);
        Assert.Contains("toggleAllowFriendInvites (toggle): on", stats);
        Assert.Contains("toggleAllowMessages (toggle): off", stats);
        Assert.Contains("labelStatsStructure: 9\n", stats);
        Assert.Contains("labelStatsAnimals: 2\n", stats);
        Assert.Contains("labelStatsExtensions: 16\n", stats);
        Assert.Contains("labelName: Berta", StartTests.Window(screen, "GUIActionBar"));
    }

    [Fact]
    public void ATakenOrTooShortNameIsRefusedAndTheOldOneStays()
    {
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeName", "type GUIChangeName.inputName Ben",
            "click GUIChangeName.OnClickSave", "show", "click PopupManager.ClosePopup",
            "click GUIProfileStats.OnClickChangeName", "type GUIChangeName.inputName Al", "click GUIChangeName.OnClickSave", "show");

        string taken = screen.Substring(0, screen.LastIndexOf("== windows"));
        Assert.Contains("[Popup] This name is taken.", taken);
        string tooShort = screen.Substring(screen.LastIndexOf("== windows"));
        Assert.Contains("[Popup] The name is too short.", tooShort);
        Assert.Contains("labelPlayerName: Farmer1", StartTests.Window(tooShort, "GUIProfileMenu"));
        Assert.Contains("labelName: Farmer1", StartTests.Window(tooShort, "GUIActionBar"));
    }
}
