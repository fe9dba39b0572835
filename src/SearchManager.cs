/*
 * Runs the player search screen for several callers. Initialize stores a SearchMode and opens the
 * menu, and that mode decides which search request is sent, what a click on a result does and
 * where closing returns to. The clicked player is kept in the instance field selectedPlayer, so
 * the instance methods that act on it need the object set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchManager : MonoBehaviour
{
    

    public enum SearchMode
    {
        Friends,
        Ignores,
        Message,
        Highscore,
        GuildMember
    }

    private static SearchManager instance;

    private RelationsManager.RelatedPlayer selectedPlayer;

    public static SearchMode ActualSearchMode { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public static void Initialize(SearchMode searchMode)
    {
        ActualSearchMode = searchMode;
        GameManager.OpenSearchMenu();
    }

    public static void GetRandomSearchSuggestionRequest()
    {
        NetworkRequests.GetRandomSearchSuggestion();
    }

    /// <summary>
    /// Guild member searches use their own request with a fixed 0 as second argument; every other
    /// mode uses the plain player search.
    /// </summary>
    public static void SearchPlayersRequest(string playerName)
    {
        if (ActualSearchMode == SearchMode.GuildMember)
        {
            NetworkRequests.SearchNewGuildMembers(playerName, 0);
        }
        else
        {
            NetworkRequests.SearchPlayers(playerName);
        }
    }

    public static void SearchPlayersCallback(List<RelationsManager.RelatedPlayer> players)
    {
        ((GUISearchMenu)GameManager.GetGUIElement(typeof(GUISearchMenu))).ShowPlayers(players);
    }

    /// <summary>
    /// Popup number 1 is set while the mode's action runs and reset to 0 at the end.
    /// </summary>
    public static void ClickPlayer(RelationsManager.RelatedPlayer player)
    {
        instance.selectedPlayer = player;
        PopupManager.ChangePopupNumber(1);

        switch (ActualSearchMode)
        {
            case SearchMode.Friends:
                instance.ClickAddToFriends();
                break;
            case SearchMode.Ignores:
                // The Yes button names ClickAddToIgnores as a string on the instance, so renaming
                // that method breaks the button.
                PopupManager.NewPopup(
                    TranslationManager.GetTranslation("popup_ignore_desc").Replace("%%VARIABLE%%", player.Name),
                    new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), instance, "ClickAddToIgnores"),
                    new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein")));
                break;
            case SearchMode.Message:
                instance.ClickWriteMessage();
                break;
            case SearchMode.Highscore:
                instance.ClickSearchInHighscore();
                break;
            case SearchMode.GuildMember:
                // GuildManager.MyGuild must be loaded. A player already in the guild gets a
                // notice, with the popup number reset to 0 first, instead of an invite window.
                if (GuildManager.MyGuild.Members.Find(obj => obj.UserID == player.ID) != null)
                {
                    PopupManager.ChangePopupNumber(0);
                    PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_alreadyAMember").Replace("%%VARIABLE%%", player.Name), TranslationManager.GetTranslation("Okay"));
                }
                else
                {
                    GameManager.GetGUIElement<GUIGuildApplyInvite>().InitializeInviteNewGuildMember(player.ID, player.Name);
                }
                
                break;
        }

        PopupManager.ChangePopupNumber(0);
    }

    /// <summary>
    /// Returns to the screen the search came from: message writing, the profile highscore tab or
    /// the guild window. Friends and Ignores just close the window.
    /// </summary>
    public static void ClickClose()
    {
        switch (ActualSearchMode)
        {
            case SearchMode.Message:
                MessageManager.Initialize(MessageManager.Tab.MessageWrite);
                break;
            case SearchMode.Highscore:
                GameManager.OpenProfileMenu();
                ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToHighscore();
                HighscoreManager.Initialize();
                break;
            case SearchMode.GuildMember:
                GameManager.CloseOpenWindow(false);
                GuildManager.InitializeGuildWindow();
                break;
            default:
                GameManager.CloseOpenWindow(false);
                break;
        }
    }

    /// <summary>
    /// Closes the search window before opening the friend request popup for the stored name.
    /// </summary>
    public void ClickAddToFriends()
    {
        GameManager.CloseOpenWindow(false);
        RelationsManager.AddFriendRequestPopup(selectedPlayer.Name);
    }

    public void ClickAddToIgnores()
    {
        GameManager.CloseOpenWindow(false);
        RelationsManager.AddIgnoreRequest(selectedPlayer.Name);
    }

    public void ClickWriteMessage()
    {
        GameManager.CloseOpenWindow(false);
        MessageManager.SearchPlayerCallback(selectedPlayer);
    }

    /// <summary>
    /// Unlike the Highscore branch of ClickClose, this passes the selected name to
    /// HighscoreManager.Initialize and does not close the search window first.
    /// </summary>
    public void ClickSearchInHighscore()
    {
        GameManager.OpenProfileMenu();
        ((GUIProfileMenu) GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToHighscore();
        HighscoreManager.Initialize(selectedPlayer.Name);
    }
}
