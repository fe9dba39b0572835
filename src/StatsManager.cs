/*
 * Requests and stores profile statistics and the player's blocking settings, and keeps the profile
 * menu's stats tab in step with them. Each change is a request/callback pair. The request method
 * sends to the server only when the new value differs from the current one. The callback writes
 * the returned value into GameManager.Player or PlayerSettings and reopens the stats tab when the
 * profile screen is showing. UpdateSettings must have set PlayerSettings before either block
 * request or callback runs, because all four read or write it.
 */
using System;
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    #region Stats

    public static Stats ProfileStats { get; private set; }

    public class Stats
    {
        public int StructureAmount;
        public int QuestAmount;
        public int TaskAmount;
        public int AchievementAmount;
        public int AnimalAmount;
        public int ExtensionAmount;
        public int DecorationAmount;
        public int FriendAmount;
    }

    public static void Initialize()
    {
        NetworkRequests.GetUserStats();
    }

    /// <summary>
    /// Switches to the profile screen if needed. ProfileStats is assigned before the stats tab is
    /// opened.
    /// </summary>
    public static void InitializeCallback(Stats stats)
    {
        if (GameManager.ActualGameState != GameManager.GameState.Profile)
            GameManager.OpenProfileMenu();
        ProfileStats = stats;
        ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabStats();
    }
    #endregion

    #region User Settings

    public static Settings PlayerSettings { get; private set; }

    public class Settings
    {
        public bool BlockFriendRequests;
        public bool BlockMessages;
    }

    /// <summary>
    /// A null, empty or unchanged name sends nothing and only returns to the stats tab.
    /// </summary>
    public static void ChangeUserNameRequest(string newName)
    {
        if (!String.IsNullOrEmpty(newName) && newName != GameManager.Player.Name)
            NetworkRequests.ChangeUserName(newName);
        else
            ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabStats();
    }

    /// <summary>
    /// Each known warning shows its translated popup and blocks the save. For example, "too short"
    /// shows profile_tooShortName and keeps the old name. Any other warning, including null (a
    /// switch on null matches no case), counts as success.
    /// </summary>
    public static void ChangeUserNameCallback(string newName, string warning)
    {
        bool save = true;
        switch (warning)
        {
            case "not unique":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_redundantName"), TranslationManager.GetTranslation("Okay"));
                save = false;
                break;
            case "system":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_forbiddenName"), TranslationManager.GetTranslation("Okay"));
                save = false;
                break;
            case "too short":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_tooShortName"), TranslationManager.GetTranslation("Okay"));
                save = false;
                break;
            case "special chars":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_forbiddenChars"), TranslationManager.GetTranslation("Okay"));
                save = false;
                break;
            case "number":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_noNumber"), TranslationManager.GetTranslation("Okay"));
                save = false;
                break;
        }
        if (save)
        {
            GameManager.Player.Name = newName;
            if (GameManager.ActualGameState == GameManager.GameState.Profile)
                ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabStats();
            // The new name is also pushed to the device account, after the local player name is
            // updated.
            GameManager.SetDeviceAccountName(newName);
        }
    }

    /// <summary>
    /// Selecting the current avatar index sends nothing.
    /// </summary>
    public static void ChangeUserAvatarRequest(int index)
    {
        if (index != GameManager.Player.Avatar)
            NetworkRequests.ChangeUserAvatar(index);
    }

    public static void ChangeUserAvatarCallback(int index)
    {
        GameManager.Player.Avatar = index;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
            ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabStats();
    }

    public static void ChangeBlockFriendRequestsRequest(bool block)
    {
        if (block != PlayerSettings.BlockFriendRequests)
            NetworkRequests.BlockFriendList(block);
    }

    public static void ChangeBlockMessagesRequest(bool block)
    {
        if (block != PlayerSettings.BlockMessages)
            NetworkRequests.BlockMessages(block);
    }

    public static void ChangeBlockFriendRequestsCallback(bool block)
    {
        PlayerSettings.BlockFriendRequests = block;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
            ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabStats();
    }

    public static void ChangeBlockMessagesCallback(bool block)
    {
        PlayerSettings.BlockMessages = block;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
            ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabStats();
    }

    /// <summary>
    /// Replaces the whole settings object. The tab is only refreshed while the profile screen is
    /// showing.
    /// </summary>
    public static void UpdateSettings(Settings settings)
    {
        PlayerSettings = settings;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
            ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabStats();
    }

    #endregion
}
