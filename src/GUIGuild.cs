/*
 * Guild window that shows one of seven content containers at a time, each backed by its own
 * sub-view. Initialize sends non-members to the create-guild view and members to the requested
 * tab. Each tab handler updates currentState and the header, activates only its container,
 * initializes its sub-view and styles the tab strip through SwitchToTab. Open stores the camera
 * position, Close clears the selected building, and the static Instance set in Awake lets other
 * code push guild lists into the create and ranks views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIGuild : GUIBase
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awoken instance.
    /// </summary>
    public static GUIGuild Instance { get; set; }

    [SerializeField]
    private GameObject containerContests;

    [SerializeField]
    private GameObject containerCreateGuild;

    [SerializeField]
    private GameObject containerMain;

    [SerializeField]
    private GameObject containerMessages;

    [SerializeField]
    private GameObject containerRanks;

    [SerializeField]
    private GameObject containerRewards;

    [SerializeField]
    private GameObject containerStoreRoom;

    [SerializeField]
    private GUIGuildContests contests;

    [SerializeField]
    private GUIGuildCreateGuild createGuild;

    [SerializeField]
    private UILabel labelHeader;

    [SerializeField]
    private GUIGuildMain main;

    [SerializeField]
    private GUIGuildMessages messages;

    [SerializeField]
    private GUIGuildRanks ranks;

    [SerializeField]
    private GUIGuildKudosRewards rewards;

    [SerializeField]
    private GUIGuildStorageRoom storageRoom;

    /// <summary>
    /// Tab sprites whose GameObject names must match the strings passed to SwitchToTab; paired by
    /// index with tabIcon.
    /// </summary>
    [SerializeField]
    private List<UISprite> tabContainer;

    /// <summary>
    /// Must line up index for index with tabContainer and be at least as long.
    /// </summary>
    [SerializeField]
    private List<UISprite> tabIcon;

    /// <summary>
    /// The shown view; the tab guards let a non-member reach a tab only when this already names it,
    /// or from CreateGuild in the ranks case.
    /// </summary>
    private GuildState currentState = GuildState.Main;

    public enum GuildState
    {
        CreateGuild,
        Main,
        Contests,
        Ranks,
        Messages,
        StoreRoom,
        Rewards
    }

    public override void Close()
    {
        // Clears the selected building before the base close runs.
        GameManager.SelectedBuilding = null;
        base.Close();
    }

    /// <summary>
    /// Open runs first, so the camera position is stored even when a non-member is sent to the
    /// create-guild view, which returns before the game state becomes Guild.
    /// </summary>
    public void Initialize(GuildState state = GuildState.Main)
    {
        Open();
        // Non-members always get the create-guild view, whatever state was requested.
        if (GuildManager.PlayerIsGuildMember == false)
        {
            OnClickCreateGuild();
            return;
        }

        GameManager.ActualGameState = GameManager.GameState.Guild;
        // Set before dispatch, so each handler's guard finds currentState equal to its own state.
        this.currentState = state;
        switch (state)
        {
            case GuildState.Contests:
                OnClickTabContest();
                break;
            case GuildState.Main:
                OnClickTabMain();
                break;
            case GuildState.Messages:
                OnClickTabMessages();
                break;
            case GuildState.Ranks:
                OnClickTabRanks();
                break;
            case GuildState.Rewards:
                OnClickTabRewards();
                break;
            case GuildState.StoreRoom:
                OnClickTabStoreRoom();
                break;
        }
    }

    public void OnClickClose()
    {
        // Replaces the position stored by Open with the fixed vector (-1000, -1000, -1000) before
        // asking GameManager to close the window.
        GuildManager.StoredCameraPosition = new Vector3(-1000, -1000, -1000);
        GameManager.CloseOpenWindow(false);
    }

    public void OnClickCreateGuild()
    {
        this.currentState = GuildState.CreateGuild;
        this.labelHeader.text = TranslationManager.GetTranslation("windowGuild_createGuildHeader");
        // Hides the tab strip; the next SwitchToTab call shows it again.
        EnableAllTabs(false);

        this.containerContests.SetActive(false);
        this.containerCreateGuild.SetActive(true);
        this.containerMain.SetActive(false);
        this.containerMessages.SetActive(false);
        this.containerRanks.SetActive(false);
        this.containerRewards.SetActive(false);
        this.containerStoreRoom.SetActive(false);

        this.createGuild.Initialize();
    }

    public void OnClickTabContest()
    {
        // A non-member switching in from another view gets the invalid-state popup and nothing
        // changes; members always pass.
        if (this.currentState != GuildState.Contests && GuildManager.PlayerIsGuildMember == false)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_invalidState"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        this.currentState = GuildState.Contests;
        this.labelHeader.text = TranslationManager.GetTranslation("windowGuild_contest");

        this.containerContests.SetActive(true);
        this.containerCreateGuild.SetActive(false);
        this.containerMain.SetActive(false);
        this.containerMessages.SetActive(false);
        this.containerRanks.SetActive(false);
        this.containerRewards.SetActive(false);
        this.containerStoreRoom.SetActive(false);

        this.contests.Initialize();
        // TabContest must equal the name of a sprite in tabContainer for that tab to be styled
        // active.
        SwitchToTab("TabContest");
    }

    public void OnClickTabMain()
    {
        if (this.currentState != GuildState.Main && GuildManager.PlayerIsGuildMember == false)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_invalidState"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        this.currentState = GuildState.Main;
        // Main shows the guild's own name rather than a translated header, so MyGuild must be set
        // for members.
        this.labelHeader.text = GuildManager.MyGuild.Name;

        this.containerContests.SetActive(false);
        this.containerCreateGuild.SetActive(false);
        this.containerMain.SetActive(true);
        this.containerMessages.SetActive(false);
        this.containerRanks.SetActive(false);
        this.containerRewards.SetActive(false);
        this.containerStoreRoom.SetActive(false);

        this.main.Initialize();
        SwitchToTab("TabMain");
    }

    public void OnClickTabMessages()
    {
        if (this.currentState != GuildState.Messages && GuildManager.PlayerIsGuildMember == false)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_invalidState"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        this.currentState = GuildState.Messages;
        this.labelHeader.text = TranslationManager.GetTranslation("windowGuild_messages");

        this.containerContests.SetActive(false);
        this.containerCreateGuild.SetActive(false);
        this.containerMain.SetActive(false);
        this.containerMessages.SetActive(true);
        this.containerRanks.SetActive(false);
        this.containerRewards.SetActive(false);
        this.containerStoreRoom.SetActive(false);

        this.messages.Initialize();
        SwitchToTab("TabMessages");
    }

    public void OnClickTabRanks()
    {
        // Ranks is the one tab also reachable from the create-guild view, so a non-member there
        // can still switch to it.
        if (this.currentState != GuildState.CreateGuild && this.currentState != GuildState.Ranks && GuildManager.PlayerIsGuildMember == false)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_invalidState"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        this.currentState = GuildState.Ranks;
        this.labelHeader.text = TranslationManager.GetTranslation("windowGuild_ranks");

        this.containerContests.SetActive(false);
        this.containerCreateGuild.SetActive(false);
        this.containerMain.SetActive(false);
        this.containerMessages.SetActive(false);
        this.containerRanks.SetActive(true);
        this.containerRewards.SetActive(false);
        this.containerStoreRoom.SetActive(false);

        this.ranks.Initialize();
        SwitchToTab("TabRanks");
    }

    public void OnClickTabRewards()
    {
        if (this.currentState != GuildState.Rewards && GuildManager.PlayerIsGuildMember == false)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_invalidState"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        this.currentState = GuildState.Rewards;
        this.labelHeader.text = TranslationManager.GetTranslation("windowGuild_rewards");

        this.containerContests.SetActive(false);
        this.containerCreateGuild.SetActive(false);
        this.containerMain.SetActive(false);
        this.containerMessages.SetActive(false);
        this.containerRanks.SetActive(false);
        this.containerRewards.SetActive(true);
        this.containerStoreRoom.SetActive(false);

        this.rewards.Initialize();
        SwitchToTab("TabRewards");
    }

    public void OnClickTabStoreRoom()
    {
        if (this.currentState != GuildState.StoreRoom && GuildManager.PlayerIsGuildMember == false)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_invalidState"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        this.currentState = GuildState.StoreRoom;
        this.labelHeader.text = TranslationManager.GetTranslation("windowGuild_storeRoom");

        this.containerContests.SetActive(false);
        this.containerCreateGuild.SetActive(false);
        this.containerMain.SetActive(false);
        this.containerMessages.SetActive(false);
        this.containerRanks.SetActive(false);
        this.containerRewards.SetActive(false);
        this.containerStoreRoom.SetActive(true);

        this.storageRoom.Initialize();
        SwitchToTab("TabStoreRoom");
    }

    public override void Open()
    {
        base.Open();
        // The camera is stored with CameraController and its position is copied into GuildManager
        // on every open.
        CameraController.StorePosition();
        GuildManager.StoredCameraPosition = CameraController.CameraTransform.position;
    }

    public void UpdateGuildsLists(List<GuildManager.Guild> guilds, int guildsPerPage, int maxGuilds)
    {
        // The same page of guilds and paging limits feed both the create-guild list and the ranks
        // list.
        this.createGuild.UpdateGuildsList(guilds, guildsPerPage, maxGuilds);
        this.ranks.UpdateGuildsList(guilds, guildsPerPage, maxGuilds);
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows or hides every tab sprite at once. It is called with false by the create-guild view
    /// and with true at the start of SwitchToTab.
    /// </summary>
    private void EnableAllTabs(bool enabled)
    {
        foreach (var tab in this.tabContainer)
        {
            tab.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Returns true only when a tab changes to active; callers here ignore the result.
    /// </summary>
    private bool SwitchToTab(string tabName)
    {
        var found = false;
        EnableAllTabs(true);
        for (int i = 0; i < this.tabContainer.Count; i++)
        {
            UISprite tab = this.tabContainer[i];
            UISprite tabIcon = this.tabIcon[i];
            // Depth 1 marks the active tab. A matching tab not yet at depth 1 is scaled to 1,
            // raised to y 288 and set to depth 1, with its icon at depth 2 and drawn white.
            if (tab.depth != 1 && tab.name.Equals(tabName))
            {
                tab.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                tab.gameObject.transform.localPosition = new Vector3(tab.gameObject.transform.localPosition.x, 288f, tab.gameObject.transform.localPosition.z);
                tab.spriteName = "window_tab_activ";
                tab.depth = 1;

                tabIcon.depth = 2;
                tabIcon.color = Color.white;
                found = true;
            }
            else if (tab.name.Equals(tabName) == false)
            {
                // Every other tab shrinks to 0.95, drops to y 285, takes the inactive sprite and
                // moves behind to depth -2, with its icon at -1 tinted #BDBDBD. A matching tab
                // already at depth 1 enters neither branch, keeps its active look and leaves found
                // false.
                tab.gameObject.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                tab.gameObject.transform.localPosition = new Vector3(tab.gameObject.transform.localPosition.x, 285f, tab.gameObject.transform.localPosition.z);
                tab.spriteName = "window_tab_inactiv";
                tab.depth = -2;

                tabIcon.depth = -1;
                tabIcon.color = ColorConverter.HexToColor("#BDBDBD");
            }
        }

        return found;
    }
}
