using Alvario.Languages;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the Settings Gui
/// </summary>
public class GUISettings : GUIBase
{
    #region Inspector

    // Audio
    [SerializeField]
    private UIToggle toggleSound;

    [SerializeField]
    private UIToggle toggleMusic;

    [SerializeField]
    private UIToggle toggleVsync;

    [SerializeField]
    private UIToggle toggleReflections;

    [SerializeField]
    private List<UIMusicTracklist> musicTrackList;

    // Notifications

    [SerializeField]
    private UIToggle toggleDeactivateNotifications;

    [SerializeField]
    private UIToggle toggleNotificationReminder;

    [SerializeField]
    private UIToggle toggleNotificationWholesale;

    [SerializeField]
    private UIToggle toggleNotificationEvents;

    // Game Settings
    /// <summary>
    /// Toggles whether a finished production slot should be filled automatically by the player left/right of the user
    /// </summary>
    [SerializeField()]
    private UIToggle toggleAutomaticChangeOfField;

    /// <summary>
    /// Toggles whether a production slot should be finished instantly at one click with diamonds - if not, a dialog is opened, asking for confirmation
    /// </summary>
    [SerializeField()]
    private UIToggle toggleInstantFinishAll;


    /// <summary>
    /// UpdateInfo always hides this label.
    /// </summary>
    [SerializeField()]
    private UILabel labelNotificationsNotSupported;

    /// <summary>
    /// Label of current screen resolution
    /// </summary>
    [SerializeField]
    private UILabel labelCurrentResolution;

    /// <summary>
    /// Label that displays the current fullscreen mode
    /// </summary>
    [SerializeField]
    private UILabel labelFullscreenMode;

    /// <summary>
    /// Label that displays the current antialiasing mode
    /// </summary>
    [SerializeField]
    private UILabel labelAntialiasingMode;

    /// <summary>
    /// The Gameobject that contains the notification gui elements
    /// </summary>
    [SerializeField]
    private GameObject containerNotifications;

    /// <summary>
    /// The Gameobject that contains the Audio gui elements
    /// </summary>
    [SerializeField]
    private GameObject containerAudio;

    /// <summary>
    /// The Gameobject that contains the PCSettings gui elements
    /// </summary>
    [SerializeField]
    private GameObject containerPCSettings;

    /// <summary>
    /// The prefab for the resolution elements that are spawned in the drop down menu
    /// </summary>
    [SerializeField]
    private GameObject prefabResolutionElement;

    /// <summary>
    /// grid the contains all resolution elements
    /// </summary>
    [SerializeField]
    private UIGrid gridScreenResolutions;

    /// <summary>
    /// The UIScrollview of the resolution dropdown list
    /// </summary>
    [SerializeField]
    private UIScrollView scrollviewResolutions;

    /// <summary>
    /// The container of the resolution dropdown list
    /// </summary>
    [SerializeField]
    private GameObject resolutionDropDownMenu;

    /// <summary>
    /// the container of the fullscreen drop down menu
    /// </summary>
    [SerializeField]
    private GameObject fullscreenDropDownMenu;

    /// <summary>
    /// the container of the antialiasing drop down menu
    /// </summary>
    [SerializeField]
    private GameObject antialiasingDropDownMenu;

    /// <summary>
    /// the arrow of the resolutionPulldown given on right side
    /// </summary>
    [SerializeField]
    private UISprite spriteResolutionDropDownMenuArrow;

    /// <summary>
    /// the arrow of the fullscreenPulldown given on right side
    /// </summary>
    [SerializeField]
    private UISprite spriteFullscreenDropDownMenuArrow;

    /// <summary>
    /// the arrow of the antialiasingPulldown given on right side
    /// </summary>
    [SerializeField]
    private UISprite spriteAntialiasingDropDownMenuArrow;

    #endregion Inspector

    #region Variables

    /// <summary>
    /// Indicates if the resolution drop down menu is currently open
    /// </summary>
    private bool resolutionDropDownOpened = false;

    /// <summary>
    /// indicates if the fullscreen drop down menu is currently open
    /// </summary>
    private bool fullscreenDropDownOpened = false;

    /// <summary>
    /// indicates if the antialiasing drop down menu is currently open
    /// </summary>
    private bool antialiasingDropDownOpened = false;

    /// <summary>
    /// the current resolution elements
    /// </summary>
    private List<GUIPCSettingsResolutionElement> currentResolutions;

    /// <summary>
    /// Instance of the Settings GUI
    /// </summary>
    private static GUISettings instance = null;

    /// <summary>
    /// Indicates whether the settings are open or not
    /// </summary>
    public bool IsOpen = false;


    #endregion Variables

    #region Properties

    /// <summary>
    /// Indicates whether all notifications are deactivated or not
    /// </summary>
    private bool allNotificationsDisabled
    {
        // True only when all three notification kinds are off. The master toggle mirrors this
        // value.
        get { return !NotificationsManager.ReminderEnabled && !NotificationsManager.WholesaleEnabled && !NotificationsManager.EventsEnabled; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Opens the config ring menu
    /// </summary>
    public override void Open()
    {
        // assign instance
        IsOpen = true;
        // The static setters below use instance, which is also set in Awake. They throw if neither
        // Awake nor Open has run.
        instance = this;

        // The controls are filled before base.Open, so the window never shows stale states.
        UpdateInfo();

        base.Open();
    }

    /// <summary>
    /// Closes the config ring menu
    /// </summary>
    public override void Close()
    {
        IsOpen = false;

        base.Close();
    }

    /// <summary>
    /// updates the list of music tracks
    /// </summary>
    private void UpdateMusicTrackList()
    {
        // Index i also addresses AudioPlaylistManager.MusicNames and the clip status.
        // musicTrackList must not have more entries than the playlist.
        for (int i=0; i<musicTrackList.Count; i++)
        {
            musicTrackList[i].LabelName.text = TranslationManager.GetTranslation("music_" + AudioPlaylistManager.MusicNames[i]);
            musicTrackList[i].Toggle.value = AudioPlaylistManager.GetClipStatus(i);
            // While music is on, every row shows play except the playing clip, which shows pause.
            // With music off, all rows show play and none shows pause.
            musicTrackList[i].ButtonPlay.gameObject.SetActive(!toggleMusic.value || (i != AudioPlaylistManager.ActualPlayedClipIndex));
            musicTrackList[i].ButtonPause.gameObject.SetActive(toggleMusic.value && (i == AudioPlaylistManager.ActualPlayedClipIndex));
        }
    }

    /// <summary>
    /// State of checkbox changes
    /// </summary>
    public void OnClickChangeSound()
    {
        // check if volume need to be updated
        var newValue = toggleSound.value ? 1 : 0;
        // The volume is only written when it differs from the toggle. Values are 0 or 1, so a
        // stored 0.5 with the toggle on is raised to 1.
        if(Mathf.Abs(AudioManager.GetSoundVolume() - newValue) > 0)
        {
            AudioManager.ChangeSoundVolume(newValue);
        }
    }


    /// <summary>
    /// State of checkbox changes
    /// </summary>
    public void OnClickChangeMusic()
    {
        // check if volume need to be updated
        var newValue = toggleMusic.value ? 1 : 0;
        // Same rule as for sound. The track list is refreshed because the play and pause buttons
        // depend on toggleMusic.
        if (Mathf.Abs(AudioManager.GetMusicVolume() - newValue) > 0)
        {
            AudioManager.ChangeMusicVolume(newValue);

            // update the musiclist
            UpdateMusicTrackList();

            // check if music currently is playing -> start/stop
            if (toggleMusic.value && AudioPlaylistManager.IsPlayingClip)
            {
                // Runs only when music was just switched on and the playlist reports a clip as
                // playing.
                AudioPlaylistManager.PlayClip();
            }
        }
    }

    /// <summary>
    /// A tracklist toggle has been changed
    /// </summary>
    public void OnClickChangeTrack()
    {
        // find index
        int index = musicTrackList.FindIndex(obj => obj.Toggle == UIToggle.current);
        // UIToggle.current tells which track fired. A toggle outside the list gives -1 and is
        // ignored.
        if (index >= 0)
        {
            // UpdateMusicTrackList sets each toggle to the stored status, so this check stops
            // those updates from writing the status back.
            if (musicTrackList[index].Toggle.value != AudioPlaylistManager.GetClipStatus(index))
            {
                // update track settings
                AudioPlaylistManager.ChangeClipStatus(index, musicTrackList[index].Toggle.value);

                // update the musiclist
                UpdateMusicTrackList();
            }
        }
    }

    /// <summary>
    /// A track play button has been clicked
    /// </summary>
    public void OnClickPlay()
    {
        // find index
        int index = musicTrackList.FindIndex(obj => obj.ButtonPlay == UIButton.current);
        // A play button outside the list gives -1 and is ignored.
        if (index >= 0)
        {
            // enable music if not selected yet
            if (!toggleMusic.value) toggleMusic.value = true;

            // play music clip
            AudioPlaylistManager.PlayClip(index);

            // update the musiclist
            UpdateMusicTrackList();
        }
    }

    /// <summary>
    /// The pause button has been clicked
    /// </summary>
    public void OnClickPause()
    {
        // disable music if still selected
        if (toggleMusic.value) toggleMusic.value = false;

        // update the musiclist
        UpdateMusicTrackList();
    }

    /// <summary>
    /// Deactivate all notifications if needed
    /// </summary>
    public void OnClickChangeDeactivateNotifications()
    {
        // check if error
        if (toggleDeactivateNotifications.value != allNotificationsDisabled)
        {
            // This method sets only the three toggles and never writes NotificationsManager
            // itself.
            if (toggleDeactivateNotifications.value)
            {
                toggleNotificationReminder.value = false;
                toggleNotificationWholesale.value = false;
                toggleNotificationEvents.value = false;
            }
            else if (allNotificationsDisabled)
            {
                // Switching the master toggle off while every kind is off turns all three back on.
                toggleNotificationReminder.value = true;
                toggleNotificationWholesale.value = true;
                toggleNotificationEvents.value = true;
            }
        }
    }

    /// <summary>
    /// State of checkbox changes
    /// </summary>
    public void OnClickNotificationReminder()
    {
        // check if error
        if (toggleNotificationReminder.value != NotificationsManager.ReminderEnabled)
        {
            // Comparing with the stored value skips writes when the toggle was only set to match,
            // for example by UpdateInfo.
            NotificationsManager.ReminderEnabled = toggleNotificationReminder.value;
            // The master toggle follows the combined state after each single change.
            toggleDeactivateNotifications.value = allNotificationsDisabled;
        }
    }

    /// <summary>
    /// State of checkbox changes
    /// </summary>
    public void OnClickNotificationWholesale()
    {
        // check if error
        if (toggleNotificationWholesale.value != NotificationsManager.WholesaleEnabled)
        {
            // Same rule as for the reminder toggle.
            NotificationsManager.WholesaleEnabled = toggleNotificationWholesale.value;
            toggleDeactivateNotifications.value = allNotificationsDisabled;
        }
    }

    /// <summary>
    /// State of checkbox changes
    /// </summary>
    public void OnClickNotificationEvents()
    {
        // check if error
        if (toggleNotificationEvents.value != NotificationsManager.EventsEnabled)
        {
            // Same rule as for the reminder toggle.
            NotificationsManager.EventsEnabled = toggleNotificationEvents.value;
            toggleDeactivateNotifications.value = allNotificationsDisabled;
        }
    }

    /// <summary>
    /// Called when the user presses the select resolution button
    /// </summary>
    public void OnClickSelectResolution()
    {
        // Only one dropdown may be open at a time, so the other two are closed first.
        CloseFullscreenDropDown();
        CloseAntialiasingDropDown();
        // check if the container is open already or not
        if (resolutionDropDownOpened)
        {
            // it must be closed
            CloseResolutionDropDown();
        }
        else
        {
            // open it now
            resolutionDropDownMenu.SetActive(true);
            resolutionDropDownOpened = true;
            // Sprite names "Arrow_Up" and "Arrow_Down" must exist in the atlas.
            spriteResolutionDropDownMenuArrow.spriteName = "Arrow_Up";
        }
        // use this order because otherwise the grid will sometimes not reposition correctly
        gridScreenResolutions.Reposition();
        // Runs on both open and close of the resolution list.
        scrollviewResolutions.ResetPosition();
    }

    /// <summary>
    /// closes the resolution drop down menu
    /// </summary>
    private void CloseResolutionDropDown()
    {
        resolutionDropDownMenu.SetActive(false);
        resolutionDropDownOpened = false;
        spriteResolutionDropDownMenuArrow.spriteName = "Arrow_Down";
    }

    /// <summary>
    /// The method that is called when the fullscreenswitch element is clicked
    /// </summary>
    public void OnClickSelectFullscreen()
    {
        // The other two dropdowns are closed first.
        CloseResolutionDropDown();
        CloseAntialiasingDropDown();
        // check if the container is open already or not
        if (fullscreenDropDownOpened)
        {
            // it must be closed
            CloseFullscreenDropDown();
        }
        else
        {
            // open it now
            fullscreenDropDownMenu.SetActive(true);
            fullscreenDropDownOpened = true;
            spriteFullscreenDropDownMenuArrow.spriteName = "Arrow_Up";
        }
    }

    /// <summary>
    /// closes the fullscreen drop down menu
    /// </summary>
    private void CloseFullscreenDropDown()
    {
        fullscreenDropDownMenu.SetActive(false);
        fullscreenDropDownOpened = false;
        spriteFullscreenDropDownMenuArrow.spriteName = "Arrow_Down";
    }

    /// <summary>
    /// The method that is called when the antialiasingswitch element is clicked
    /// </summary>
    public void OnClickSelectAntialiasing()
    {
        // The other two dropdowns are closed first.
        CloseFullscreenDropDown();
        CloseResolutionDropDown();
        // check if the container is open already or not
        if (antialiasingDropDownOpened)
        {
            // it must be closed
            CloseAntialiasingDropDown();
        }
        else
        {
            // open it now
            antialiasingDropDownMenu.SetActive(true);
            antialiasingDropDownOpened = true;
            spriteAntialiasingDropDownMenuArrow.spriteName = "Arrow_Up";
        }
    }

    /// <summary>
    /// closes the antialiasing drop down menu
    /// </summary>
    private void CloseAntialiasingDropDown()
    {
        antialiasingDropDownMenu.SetActive(false);
        antialiasingDropDownOpened = false;
        spriteAntialiasingDropDownMenuArrow.spriteName = "Arrow_Down";
    }

    /// <summary>
    /// Changes vsync
    /// </summary>
    public void OnClickChangeVsync()
    {
        // Stored as 1 or 0 under "v-sync" and applied at once. A vSyncCount of 1 waits for every
        // vertical blank.
        PlayerPrefs.SetInt("v-sync", toggleVsync.value ? 1 : 0);
        QualitySettings.vSyncCount = toggleVsync.value ? 1 : 0;
    }

    /// <summary>
    /// Changes the reflections
    /// </summary>
    public void OnClickChangeReflections()
    {
        PlayerPrefs.SetInt("reflection", toggleReflections.value ? 1 : 0);
        // The pref is written before GameManager.SetPCQualitySettings runs.
        GameManager.SetPCQualitySettings();
    }

    /// <summary>
    /// Sets the resolution to the given resolution and closes the drop down menu
    /// </summary>
    /// <param name="resolution">Resolution to apply</param>
    public static void SetScreenResolution(Resolution resolution)
    {
        // Static, so it works through instance. The label reads for example "1920 x 1080".
        instance.labelCurrentResolution.text = resolution.width.ToString() + " x " + resolution.height.ToString();
        // Keeps the current fullscreen state and only changes the size.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        PlayerPrefs.SetInt("Resolution-Width", resolution.width);
        PlayerPrefs.SetInt("Resolution-Height", resolution.height);
        instance.CloseResolutionDropDown();
        // Every popup is force-closed after the resolution changes, this window included.
        GameManager.ForceCloseAllPopups();
    }

    /// <summary>
    /// Sets the fullsreenMode, closes the drop down menu and saves it to playerprefs
    /// </summary>
    /// <param name="mode">Fullscreen mode to apply</param>
    public static void SetFullscreenMode(GUIPCSettingsFullscreenElement.FullScreenMode mode)
    {
        switch(mode)
        {
            case GUIPCSettingsFullscreenElement.FullScreenMode.Fullscreen:
                // Keeps the current size and switches only the fullscreen flag. Any other mode
                // changes nothing on screen, but it is still labelled and stored.
                Screen.SetResolution(Screen.width, Screen.height, true);
                break;
            case GUIPCSettingsFullscreenElement.FullScreenMode.Windowed:
                Screen.SetResolution(Screen.width, Screen.height, false);
                break;
            default:
                break;
        }
        instance.CloseFullscreenDropDown();
        // The translation key is built from the enum name, for example
        // "profile_screenmode_Windowed".
        instance.labelFullscreenMode.text = TranslationManager.GetTranslation("profile_screenmode_" + mode);
        // Stored as the enum name, not its number.
        PlayerPrefs.SetString("fullscreen", mode.ToString());
    }

    /// <summary>
    /// Sets the antialiasing mode to the given mode, closes the corresponding dropdown menu und saves the mode to playerprefs
    /// </summary>
    /// <param name="mode">Antialiasing mode to apply</param>
    public static void SetAntialiasingMode(GUIPCSettingsAntialiasingElement.AntialiasingScreenMode mode)
    {
        switch (mode)
        {
            case GUIPCSettingsAntialiasingElement.AntialiasingScreenMode.Off:
                // In Unity, 0 turns multisampling off and 4 means four samples per pixel.
                QualitySettings.antiAliasing = 0;
                break;
            case GUIPCSettingsAntialiasingElement.AntialiasingScreenMode.MSAA:
                QualitySettings.antiAliasing = 4;
                break;
            default:
                break;
        }
        // The translation key is built from the enum name, as for the fullscreen mode.
        instance.labelAntialiasingMode.text = TranslationManager.GetTranslation("profile_antialiasingmode_" + mode);
        // Stored as the enum name under "Antialiasing-Mode". Modes other than Off and MSAA leave
        // the quality setting unchanged.
        PlayerPrefs.SetString("Antialiasing-Mode", mode.ToString());
        instance.CloseAntialiasingDropDown();
    }

    /// <summary>
    /// Toggle wether a finished production should be filled automatically by the players on his left or right side
    /// </summary>
    public void ToggleAllowAutomaticChangeOfField()
    {
        // Set locally first; SetOptions then sends the options to the server.
        GameManager.Settings.AllowAutomaticChangeOfField = toggleAutomaticChangeOfField.value;

        //send to server
        NetworkRequests.SetOptions();
    }


    /// <summary>
    /// Toggle if a production be instantly finished when clicking on the 'finish' button with diamonds, if not, a dialog is opened to confirm this.
    /// </summary>
    public void ToggleAllowInstantFinishAll()
    {
        Debug.Log("Clicked Toggle and activated ToggleAllowInstantFinishAll");
        Debug.Log("AllowInstantFinishAll = " + GameManager.Settings.AllowInstantFinishAll + "\nActual toggleInstantFinishAll.value = " + toggleInstantFinishAll.value);
        // If it was disabled before, a dialog asks for confirmation -- else it is disabled now
        if (GameManager.Settings.AllowInstantFinishAll != toggleInstantFinishAll.value)
        {
            // Turning the option on needs confirmation. UpdateInfo resets the toggle to the stored
            // off state before the note opens, and the setting itself is not changed here.
            if (!GameManager.Settings.AllowInstantFinishAll)
            {
                // updates Info
                UpdateInfo();

                // Show information
                GameManager.GetGUIElement<GUINoteInstantFinishAll>().Open();
            }
            else
            {
                // Turning the option off applies at once and is sent to the server.
                GameManager.Settings.AllowInstantFinishAll = toggleInstantFinishAll.value;
                //send to server
                NetworkRequests.SetOptions();
            }
        }
    }

    /// <summary>
    /// Initialize
    /// </summary>
    private void Awake()
    {
        // assign instance
        instance = this;
    }

    /// <summary>
    /// Pushes all states to GUI controls
    /// </summary>
    public void UpdateInfo()
    {
        // update values
        toggleSound.value = AudioManager.GetSoundVolume() > Mathf.Epsilon;
        // Any volume above Epsilon counts as on.
        toggleMusic.value = AudioManager.GetMusicVolume() > Mathf.Epsilon;

        toggleNotificationReminder.value = NotificationsManager.ReminderEnabled;
        toggleNotificationWholesale.value = NotificationsManager.WholesaleEnabled;
        toggleNotificationEvents.value = NotificationsManager.EventsEnabled;
        // The master toggle is set after the three kinds, since it is derived from them.
        toggleDeactivateNotifications.value = allNotificationsDisabled;

        toggleAutomaticChangeOfField.value = GameManager.Settings.AllowAutomaticChangeOfField;
        toggleInstantFinishAll.value = GameManager.Settings.AllowInstantFinishAll;

        // Runs after toggleMusic is set, because the play and pause buttons read it.
        UpdateMusicTrackList();

        // activate/deactivate certain ui groups
        labelNotificationsNotSupported.gameObject.SetActive(false);
        containerNotifications.SetActive(true);
        containerAudio.SetActive(true);

        // The PC settings group is always hidden here, while notifications and audio are always
        // shown.
        containerPCSettings.SetActive(false);
    }

    /// <summary>
    /// Holds the track and all related controls
    /// </summary>
    [Serializable]
    public class UIMusicTracklist
    {
        /// <summary>
        /// Name label
        /// </summary>
        public UILabel LabelName;

        /// <summary>
        /// Toggle for this track
        /// </summary>
        public UIToggle Toggle;

        /// <summary>
        /// Play button
        /// </summary>
        public UIButton ButtonPlay;

        /// <summary>
        /// Pause button
        /// </summary>
        public UIButton ButtonPause;
    }

    #endregion Methods
}
