/*
 * Tests of the settings window, covering the local sound and display switches and the options the
 * server keeps for each player, plus the info links and the exit popup. They play commands through
 * Player.Play and read the dumps with ProfileTests.Shown and StartTests.Window. They also check
 * Player.Stored and Player.Log, where the stored preferences and the side effects show up.
 */
using Xunit;

/// <summary>The settings (sound, music, notifications, gameplay options kept by the server, ads), the info pages and quitting.</summary>
public class SettingsTests
{
    [Fact]
    public void TheSettingsChangeSoundMusicNotificationsAndTheServersOptions()
    {
        // Sound, pause, reminder and v-sync are switched before the two server-kept toggles; the
        // instant-finish toggle asks first, hence the show before Yes.
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickAudioSettings", "show",
            "click GUISettings.OnClickChangeSound", "click GUISettings.OnClickPause", "click GUISettings.OnClickNotificationReminder",
            "click GUISettings.OnClickChangeVsync", "click GUISettings.ToggleAllowAutomaticChangeOfField",
            "click GUISettings.ToggleAllowInstantFinishAll", "show", "click GUINoteInstantFinishAll.OnClickYes", "show");

        string before = StartTests.Window(ProfileTests.Shown(screen, 0), "GUISettings");
        Assert.Contains("toggleSound (toggle): on", before);
        // Before any change the music row shows its label, an on toggle and an enabled pause
        // button; after the pause click it offers play instead.
        Assert.Contains("LabelName: Farm\n  Toggle (toggle): on\n  ButtonPause (button): enabled", before);
        string note = ProfileTests.Shown(screen, 1);
        Assert.Contains("labelDescription: Finish all productions with diamonds at one click, without asking?", StartTests.Window(note, "GUINoteInstantFinishAll"));
        // While the note is open the option is still off, and only Yes turns it on.
        Assert.Contains("toggleInstantFinishAll (toggle): off", StartTests.Window(note, "GUISettings"));
        string after = StartTests.Window(ProfileTests.Shown(screen, 2), "GUISettings");
        Assert.Contains("toggleSound (toggle): off", after);
        Assert.Contains("toggleMusic (toggle): off", after);
        Assert.Contains("toggleNotificationReminder (toggle): off", after);
        Assert.Contains("toggleDeactivateNotifications (toggle): off", after);
        Assert.Contains("toggleAutomaticChangeOfField (toggle): on", after);
        Assert.Contains("toggleInstantFinishAll (toggle): on", after);
        Assert.Contains("ButtonPlay (button): enabled", after);
        // With the sound off, the stored preferences hold a float volume of 0.
        Assert.Contains("\"VolumeSound\":[\"float\",\"0\"]", Player.Stored);
        Assert.Contains("\"v-sync\":[\"int\",\"1\"]", Player.Stored);
        // The log shows that the Yes reached the setting kept in the game manager.
        Assert.Contains("GameManager.Settings.AllowInstantFinishAll = True", Player.Log);
    }

    [Fact]
    public void TheServerKeepsEachPlayersOptionsAcrossANewLogin()
    {
        // The first player changes automatic field change and personalized ads and logs into the
        // second account, which shows its settings. The first player then logs back in, and their
        // settings are shown again.
        string screen = Player.Play(true, ProfileTests.As("anna-device",
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickAudioSettings", "click GUISettings.ToggleAllowAutomaticChangeOfField",
            "click GUIProfileStats.OnClickInfo", "click GUIInfo.OnClickVideoAdsSettings", "click GUIVideoAdsSettings.OnClickPersonalizedAds",
            "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Ben", "type GUIChangeAccount.inputPassword tractor",
            "click GUIChangeAccount.OnClickChangeAccount", "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickAudioSettings", "show",
            "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Anna", "type GUIChangeAccount.inputPassword sunflower",
            "click GUIChangeAccount.OnClickChangeAccount", "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickAudioSettings",
            "click GUIProfileStats.OnClickInfo", "click GUIInfo.OnClickVideoAdsSettings", "show"));

        string ben = ProfileTests.Shown(screen, 0);
        Assert.Contains("labelName: Ben", StartTests.Window(ben, "GUIActionBar"));
        // The other player's option is not touched by the first player's toggle.
        Assert.Contains("toggleAutomaticChangeOfField (toggle): off", StartTests.Window(ben, "GUISettings"));
        string anna = ProfileTests.Shown(screen, 1);
        Assert.Contains("labelName: Anna", StartTests.Window(anna, "GUIActionBar"));
        // Both options come back after the new login, so they belong to the player, not to the
        // device.
        Assert.Contains("toggleAutomaticChangeOfField (toggle): on", StartTests.Window(anna, "GUISettings"));
        Assert.Contains("togglePersonalizedAds (toggle): on", StartTests.Window(anna, "GUIVideoAdsSettings"));
    }

    [Fact]
    public void TheInfoPagesOpenTheirAddressesAndTheSupportPageNamesThePlayer()
    {
        // Nothing is shown here, so each of the four info buttons is checked only by the page it
        // logs as opened.
        Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickInfo", "click GUIInfo.OnClickTermsOfUse",
            "click GUIInfo.OnClickDataPrivacy", "click GUIInfo.OnClickImprint", "click GUIInfo.OnClickSupport");

        Assert.Contains("OpenURL: https://publisher.example/terms", Player.Log);
        Assert.Contains("OpenURL: https://publisher.example/mprivacy", Player.Log);
        Assert.Contains("OpenURL: https://publisher.example/imprint", Player.Log);
        // The support page carries the player's user id, which is 1 for a new device.
        Assert.Contains("OpenURL: https://support.example/ticket?user=1", Player.Log);
    }

    [Fact]
    public void YesInTheExitPopupEndsTheProgramAndNoKeepsItRunning()
    {
        // Three shows are asked for: the first exit popup is closed through the close action of
        // the No button, and the second is confirmed by quitting.
        string screen = Player.Play(
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickButtonExit", "show", "click PopupManager.ClosePopup#1", "show",
            "click GUIProfileStats.OnClickButtonExit", "click GameManager.QuitApplication", "show");

        Assert.Contains("[Popup] Quit the game?\n  Yes (button): PopupManager.ClosePopup, GameManager.QuitApplication\n  No (button): PopupManager.ClosePopup", ProfileTests.Shown(screen, 0));
        Assert.DoesNotContain("[Popup]", ProfileTests.Shown(screen, 1));
        // Splitting on the marker gives one part more than there are dumps; two dumps mean the
        // show after quitting never ran.
        Assert.Equal(2, screen.Split("== windows").Length - 1);
    }
}
