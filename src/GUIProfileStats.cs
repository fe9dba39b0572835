/*
 * Shows the local player's profile: name, ID, avatar icon, eight count statistics and two privacy
 * toggles. It also routes button clicks to other windows or to StatsManager change requests.
 * UpdateInfo, called from Open, is the single refresh. It detaches the toggle listeners while it
 * writes the stored settings, so a refresh does not send change requests back. Avatar changes keep
 * a local index that wraps over 0 to 8 and send every step to StatsManager.
 */
using System;
using UnityEngine;
using Alvario.Languages;

public class GUIProfileStats : GUIBase {

  // Properties

  private int newAvatarIndex { get; set; }

  // Members

  [SerializeField] private UILabel labelPlayerName;
  [SerializeField] private UISprite spritePlayerIcon;

  [SerializeField] private UILabel labelPlayerID;

  [SerializeField] private UILabel labelStatsStructure;
  [SerializeField] private UILabel labelStatsQuests;
  [SerializeField] private UILabel labelStatsTasks;
  [SerializeField] private UILabel labelStatsAchievements;
  [SerializeField] private UILabel labelStatsAnimals;
  [SerializeField] private UILabel labelStatsExtensions;
  [SerializeField] private UILabel labelStatsDecorations;
  [SerializeField] private UILabel labelStatsFriends;

  [SerializeField] private UIToggle toggleAllowFriendInvites;
  [SerializeField] private UIToggle toggleAllowMessages;

  [SerializeField] private GameObject buttonChangeAccount;
  [SerializeField] private GameObject buttonMigrateAccount;
  [SerializeField] private GameObject buttonPortalDeleteAccount;

  [SerializeField] private GameObject buttonExit;

  [SerializeField] private GameObject buttonGoogle;

  // Methods

  public override void Open() {

    base.Open();

    UpdateInfo();

  }

  public void UpdateInfo() {

    labelPlayerName.text = GameManager.Player.Name;
    labelPlayerID.text = GameManager.Player.ID.ToString();
    // The sprite name is "Kunde_" followed by the avatar number, so avatar 3 gives "Kunde_3".
    AtlasManager.SetIconAtlas("Kunde_" + GameManager.Player.Avatar, ref spritePlayerIcon);

    // "N0" formats a whole number with group separators and no decimals, using a culture taken
    // from the system language, for example 12345 becomes "12,345" in an English culture.
    labelStatsStructure.text = StatsManager.ProfileStats.StructureAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());
    labelStatsQuests.text = StatsManager.ProfileStats.QuestAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());
    labelStatsTasks.text = StatsManager.ProfileStats.TaskAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());
    labelStatsAchievements.text = StatsManager.ProfileStats.AchievementAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());
    labelStatsAnimals.text = StatsManager.ProfileStats.AnimalAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());
    labelStatsExtensions.text = StatsManager.ProfileStats.ExtensionAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());
    labelStatsDecorations.text = StatsManager.ProfileStats.DecorationAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());
    labelStatsFriends.text = StatsManager.ProfileStats.FriendAmount.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());

    // Listeners are removed first, because writing the toggle values below would otherwise fire
    // ToggleAllowFriendInvite and ToggleAllowMessages and send requests for values that were only
    // just loaded.
    EventDelegate.Remove(toggleAllowFriendInvites.onChange, ToggleAllowFriendInvite);
    EventDelegate.Remove(toggleAllowMessages.onChange, ToggleAllowMessages);
    // The toggles show "allow", which is the inverse of the stored block flags: BlockMessages true
    // shows the message toggle off.
    toggleAllowFriendInvites.value = !StatsManager.PlayerSettings.BlockFriendRequests;
    toggleAllowMessages.value = !StatsManager.PlayerSettings.BlockMessages;

    // Listeners are added again after the values are set, so only user changes from here on send
    // requests.
    toggleAllowFriendInvites.onChange.Add(new EventDelegate(this, "ToggleAllowFriendInvite"));
    toggleAllowMessages.onChange.Add(new EventDelegate(this, "ToggleAllowMessages"));

    // Button visibility is fixed here: of these four account and exit buttons, only the
    // change-account button is shown.
    buttonPortalDeleteAccount.SetActive(false);
    buttonMigrateAccount.SetActive(false);
    buttonChangeAccount.SetActive(true);
    buttonExit.SetActive(false);

    // Switching the object off and then on leaves it visible and, when its parents are active,
    // makes its components run OnDisable and OnEnable again.
    buttonGoogle.SetActive(false);
    buttonGoogle.SetActive(true);

  }

  /// <summary>
  /// Sends the inverse of the toggle: turning friend invites off requests BlockFriendRequests true.
  /// </summary>
  public void ToggleAllowFriendInvite() {

    StatsManager.ChangeBlockFriendRequestsRequest(!toggleAllowFriendInvites.value);

  }

  public void ToggleAllowMessages() {

    StatsManager.ChangeBlockMessagesRequest(!toggleAllowMessages.value);

  }

  public void OnClickChangeName() {

    GameManager.GetGUIElement<GUIChangeName>().Open();

  }

  /// <summary>
  /// Seeds the cycling index from the player's current avatar so that forward and back steps start
  /// from it.
  /// </summary>
  public void OnClickChangeAvatar() {

    newAvatarIndex = GameManager.Player.Avatar;

  }

  public void OnClickChangeAvatarForward() {

    // Wraps at 8, so 7 becomes 8 and 8 becomes 0. Each step is sent to StatsManager right away.
    newAvatarIndex = newAvatarIndex < 8 ? newAvatarIndex + 1 : 0;
    StatsManager.ChangeUserAvatarRequest(newAvatarIndex);

  }

  public void OnClickChangeAvatarBack() {

    // Wraps below 0, so 0 becomes 8 and 5 becomes 4.
    newAvatarIndex = newAvatarIndex > 0 ? newAvatarIndex - 1 : 8;
    StatsManager.ChangeUserAvatarRequest(newAvatarIndex);

  }

  public void OnClickAudioSettings() {

    GameManager.GetGUIElement(typeof(GUISettings)).Open();

  }

  public void OnClickInfo() {

    GameManager.GetGUIElement<GUIInfo>().Open();

  }

  public void OnClickChangePassword() {

    GameManager.GetGUIElement(typeof(GUIChangePassword)).Open();

  }

  public void OnClickChangeAccount() {

    GameManager.GetGUIElement(typeof(GUIChangeAccount)).Open();

  }

  public void OnClickPortalDeleteAccount() {

    GameManager.GetGUIElement<GUIPortalDeleteAccount>().Initialize();

  }

  public void OnClickButtonExit() {

    // Existing popups are closed first. The popup number is set to 1 only around creating the
    // confirm popup and then set back to 0.
    GameManager.ForceCloseAllPopups();
    PopupManager.ChangePopupNumber(1);
    // "Yes" targets QuitApplication on GameManager.instance, while "No" has no target and an empty
    // method name, so it just dismisses the popup.
    PopupManager.NewPopup(TranslationManager.GetTranslation("popup_closeApp"), new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), GameManager.instance, "QuitApplication"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, String.Empty));
    PopupManager.ChangePopupNumber(0);

  }

}
