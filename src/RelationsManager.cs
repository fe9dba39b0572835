/*
 * Keeps the player's relations (sent invites, received invites, blocked players, friends) in
 * static lists and drives the friend screens from them. Most actions come as pairs: a request
 * method stores the chosen player in ActualChosenRelatedPlayer or ActualChosenPlayerName and calls
 * NetworkRequests, and a callback method takes a warning string, where null or empty means
 * success. On success most callbacks call Initialize again so the lists are fetched anew. On a
 * warning they show the translated popup_<warning> text with the stored name filled in. The
 * instance set in Awake supplies only the sound for buying a slot.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class RelationsManager : MonoBehaviour
{
    /// <summary>
    /// Read through the static instance, so AddFriendSlotConfirmation needs Awake to have run
    /// first.
    /// </summary>
    [SerializeField]
    private AudioClip soundAddSlot;
    private static RelationsManager instance;
    
    /// <summary>
    /// FinishAllVisitsRequest treats NoVisit and FriendVisitedPlayer as visits still open.
    /// </summary>
    public enum VisitStatus
    {
        NoVisit = 0,
        PlayerVisitedFriend = 1,
        FriendVisitedPlayer = 2,
        CompletedVisit = 3,
        NewFriend = 4
    }

    public class RelatedPlayer
    {
        public int ID;
        public string Name;
        public int Avatar;
        public int Level;
        public int Points;
        public bool Blocked;
        public VisitStatus Visit;
    }
    
    /// <summary>
    /// One entry of a friend's visit log; Date is a string and is compared ordinally when the log
    /// is sorted.
    /// </summary>
    public struct VisitStatusPerDate
    {
        public string Date;
        public VisitStatus Visit;
    }

    public static List<RelatedPlayer> PlayersOwnInvite { get; private set; }
    public static List<RelatedPlayer> PlayersInvite { get; private set; }
    public static List<RelatedPlayer> PlayersBlock { get; private set; }
    public static List<RelatedPlayer> PlayersFriend { get; private set; }
    public static int Slots { get; private set; }
    public static int SlotPrice { get; private set; }
    public static int OpenFriendInvites { get; private set; }
    public static RelatedPlayer ActualChosenRelatedPlayer { get; private set; }
    public static string ActualChosenPlayerName { get; private set; }
    /// <summary>
    /// Unlike the other properties this has a public setter; in this class it is only read, by
    /// FinishAllVisitsRequest, as the coin price.
    /// </summary>
    public static int FinishAllVisitsCost { get; set; }

    /// <summary>
    /// Only sends the network request; nothing here changes the stored lists, which are replaced in
    /// InitializeCallback.
    /// </summary>
    public static void Initialize()
    { 
        NetworkRequests.GetRelationList();
    }
    

    /// <summary>
    /// With silent true the lists and price are stored without opening or rebuilding the relations
    /// window. Slots is not set here, only through SetSlots.
    /// </summary>
    public static void InitializeCallback(List<RelatedPlayer> playersOwnInvite, List<RelatedPlayer> playersInvite, List<RelatedPlayer> playersBlock, List<RelatedPlayer> playersFriend, int slotPrice, bool silent)
    {
        // The menu is opened before the lists are replaced, and GUIRelations.Initialize runs only
        // afterwards, so the window is built from the new lists.
        if (!silent)
        {
            GameManager.OpenRelationsMenu();
        }

        PlayersOwnInvite = playersOwnInvite;
        PlayersInvite = playersInvite;
        PlayersBlock = playersBlock;
        PlayersFriend = playersFriend;
        SlotPrice = slotPrice;
        // Recounts OpenFriendInvites from the new PlayersInvite and updates the action bar in both
        // silent and normal mode.
        SetOpenFriendInvites();

        if (!silent)
        {
            ((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).Initialize();
        }
    }

    /// <summary>
    /// slotPrice defaults to 0, so a call with only slots also resets SlotPrice to 0. The window is
    /// rebuilt only while the game is in the Relations state.
    /// </summary>
    public static void SetSlots(int slots, int slotPrice = 0)
    {
        SlotPrice = slotPrice;
        Slots = slots;

        if (GameManager.ActualGameState == GameManager.GameState.Relations)
        {
            ((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).Initialize();
        }
    }

    public static void SetOpenFriendInvites(int openFriendInvites)
    {
        OpenFriendInvites = openFriendInvites;

        ((GUIActionBar)GameManager.GetGUIElement(typeof(GUIActionBar))).UpdateUserStatus();
    }

    /// <summary>
    /// Does nothing before the invite list is loaded; otherwise three pending invites give a count
    /// of 3.
    /// </summary>
    public static void SetOpenFriendInvites()
    {
        if (PlayersInvite != null)
            SetOpenFriendInvites(PlayersInvite.Count);
    }

    /// <summary>
    /// Stores the name for AddFriendRequest and for the callback popups, then opens the
    /// confirmation window.
    /// </summary>
    public static void AddFriendRequestPopup(string playerName)
    {
        ActualChosenPlayerName = playerName;
        GameManager.GetGUIElement(typeof(GUIFriendRequest)).Open();
    }

    public static void AddFriendRequest()
    {
        NetworkRequests.RequestFriend(ActualChosenPlayerName);
    }

    /// <summary>
    /// A non-empty warning X becomes the translation key popup_X, with %%VARIABLE%% replaced by the
    /// stored name.
    /// </summary>
    public static void AddFriendCallback(string warning)
    {
        if (string.IsNullOrEmpty(warning))
        {
            GameManager.GetGUIElement(typeof(GUIFriendRequestSent)).Open();
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning).Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
        }
    }

    /// <summary>
    /// Sends the block at once with no confirmation window; AddIgnoreCallback uses the stored name
    /// in its popup.
    /// </summary>
    public static void AddIgnoreRequest(string playerName)
    {
        ActualChosenPlayerName = playerName;
        NetworkRequests.BlockPlayer(playerName, true, true);
    }

    public static void AddIgnoreCallback(string warning)
    {
        if (string.IsNullOrEmpty(warning))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_playerIgnoreAdded").Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning).Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
        }
    }

    

    /// <summary>
    /// PlayersInvite must be loaded. An ID not among the received invites sends nothing and leaves
    /// ActualChosenRelatedPlayer null.
    /// </summary>
    public static void AcceptFriendRequest(int playerID)
    {
        ActualChosenRelatedPlayer = PlayersInvite.Find(obj => obj.ID == playerID);

        if (ActualChosenRelatedPlayer != null)
        {
            NetworkRequests.AcceptFriendRequest(playerID);
        }
    }

    /// <summary>
    /// On success sets the relations window's OpenTab to 1, then reloads the lists through
    /// Initialize.
    /// </summary>
    public static void AcceptFriendCallback(string warning)
    {
        if (string.IsNullOrEmpty(warning))
        {
            GameManager.GetGUIElement(typeof(GUIFriendRequestAccepted)).Open();
            ((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).OpenTab = 1;
            Initialize();
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning).Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
        }
    }

    /// <summary>
    /// Same lookup as AcceptFriendRequest; the found player is the one DeclineFriendCallback names
    /// in its popup.
    /// </summary>
    public static void DeclineFriendRequest(int playerID)
    {
        ActualChosenRelatedPlayer = PlayersInvite.Find(obj => obj.ID == playerID);

        if (ActualChosenRelatedPlayer != null)
        {
            NetworkRequests.DeclineFriendRequest(playerID);
        }
    }

    public static void DeclineFriendCallback(string warning)
    {
        if (string.IsNullOrEmpty(warning))
        {
            // Reads ActualChosenRelatedPlayer.Name, so it relies on DeclineFriendRequest having
            // found the player.
            PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_friendRequestDeclined").Replace("%%VARIABLE%%", ActualChosenRelatedPlayer.Name), TranslationManager.GetTranslation("Okay"));
            ((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).OpenTab = 1;
            Initialize();
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning).Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
        }
    }


    /// <summary>
    /// The player is stored here because CancelFriendshipRequest takes only an ID, while
    /// CancelFriendshipCallback reads the name from this field.
    /// </summary>
    public static void ShowCancelFriendshipPopup(RelatedPlayer player)
    {
        ActualChosenRelatedPlayer = player;
        ((GUICancelFriendship)GameManager.GetGUIElement(typeof(GUICancelFriendship))).Initialize(player);
    }

    public static void CancelFriendshipRequest(int playerID, bool blockRequests, bool blockMessages)
    {
        NetworkRequests.CancelFriendship(playerID, blockRequests, blockMessages);
    }
    public static void CancelFriendshipCallback(string warning)
    {
        if (string.IsNullOrEmpty(warning))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_friendshipCanceled").Replace("%%VARIABLE%%", ActualChosenRelatedPlayer.Name), TranslationManager.GetTranslation("Okay"));
            Initialize();
            GameManager.GetGUIElement(typeof(GUIFriendInfo)).Close();

            // If a friend's farm ID is still set, the game goes back to the own farm once the
            // friendship has ended.
            if (GameManager.ActualVisitedFriendID != null)
            {
                GameManager.GoBackToOwnFarm();
            }
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning).Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
        }
    }

    public static void CancelFriendRequestRequest(int playerID)
    {
        NetworkRequests.CancelFriendRequest(playerID, false, false);
    }
    /// <summary>
    /// The warning is ignored; the lists are reloaded whether the cancel worked or not.
    /// </summary>
    public static void CancelFriendRequestCallback(string warning)
    {
        Initialize();
    }

    



    /// <summary>
    /// Looks the player up in PlayersBlock, not in the friend lists; an unknown ID sends nothing.
    /// </summary>
    public static void UnblockPlayerRequest(int playerID)
    {
        ActualChosenRelatedPlayer = PlayersBlock.Find(obj => obj.ID == playerID);

        if (ActualChosenRelatedPlayer != null)
        {
            NetworkRequests.UnblockPlayer(playerID, true, true);
        }
    }

    public static void UnblockPlayerCallback(string warning)
    {
        if (string.IsNullOrEmpty(warning))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_playerIgnoreRemoved").Replace("%%VARIABLE%%", ActualChosenRelatedPlayer.Name), TranslationManager.GetTranslation("Okay"));
            Initialize();
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning).Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
        }
    }

    public static void AddFriendSlotRequest()
    {
        GameManager.GetGUIElement(typeof(GUIAddFriendSlot)).Open();
    }

    /// <summary>
    /// Equal values, e.g. 100 coins against a price of 100, are enough to send the request and play
    /// the sound.
    /// </summary>
    public static void AddFriendSlotConfirmation()
    {
        if (GameManager.Player.Coins >= SlotPrice)
        {
            NetworkRequests.AddFriendSlot();
            AudioManager.PlaySound(instance.soundAddSlot, 1.0f);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    /// <summary>
    /// Closes the bottom bar before switching to the search menu in the given mode.
    /// </summary>
    public static void ClickSearchPlayer(SearchManager.SearchMode searchMode)
    {
        ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).OnClickClose();
        SearchManager.Initialize(searchMode);
    }

    /// <summary>
    /// Moves to the friend after the one being visited, wrapping from last to first: with three
    /// friends and the current one at index 2, index 0 comes next. ActualVisitedFriendID must have
    /// a value, since .Value throws otherwise. A current ID missing from the list gives -1 and so
    /// the first friend.
    /// </summary>
    public static void VisitNextFarm()
    {
        int index = PlayersFriend.FindIndex(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
        index = (index + 1 < PlayersFriend.Count) ? index + 1 : 0;

        GameManager.VisitFriendFarmRequest(PlayersFriend[index].ID);
    }

    /// <summary>
    /// Wraps the other way: index 0 goes to Count - 1, and a missing current ID (index -1) also
    /// lands on the last friend.
    /// </summary>
    public static void VisitPreviousFarm()
    {
        int index = PlayersFriend.FindIndex(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
        index = (index > 0) ? index - 1 : PlayersFriend.Count - 1;

        GameManager.VisitFriendFarmRequest(PlayersFriend[index].ID);
    }

    public static void FinishAllVisitsRequest()
    {
        // PlayerVisitedFriend, CompletedVisit and NewFriend do not count as open. With none open,
        // the two popups tell apart a list of finished friends from an empty one.
        if (PlayersFriend.Exists(obj => obj.Visit == VisitStatus.NoVisit || obj.Visit == VisitStatus.FriendVisitedPlayer))
        {
            if (GameManager.Player.Coins >= FinishAllVisitsCost)
            {
                NetworkRequests.InstantFinishAllVisits();
            }
            else
            {
                GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
            }
        }
        else if (PlayersFriend.Count > 0)
        {
                PopupManager.NewPopup(TranslationManager.GetTranslation("relations_playersAlreadyVisited"), TranslationManager.GetTranslation("Okay"));
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("relations_noFriends"), TranslationManager.GetTranslation("Okay"));
        }
    }

    /// <summary>
    /// The reward window gets the passed values minus the player's current Money and Experience,
    /// e.g. 1500 passed against 1200 gives 300.
    /// </summary>
    public static void FinishAllVisitsCallback(int money, int experience, List<ProductionManager.Item> items)
    {
        Initialize();

        if (GameManager.ActualVisitedFriendID != null)
        {
            GameManager.GoBackToOwnFarm();
        }

        ((GUIFinishAllVisitsReward)GameManager.GetGUIElement(typeof(GUIFinishAllVisitsReward))).Initialize(money - GameManager.Player.Money, experience - GameManager.Player.Experience, items);
    }


    /// <summary>
    /// Stores the player first so the next and previous methods can find the current position, then
    /// requests that friend's visit log.
    /// </summary>
    public static void InitializeFriendInfoWindowRequest(RelatedPlayer player)
    {
        ActualChosenRelatedPlayer = player;
        NetworkRequests.GetFriendVisitLog(player.ID);
    }
    	
    /// <summary>
    /// Moves one friend forward with wrap-around and skips a single entry whose ID is 0. For IDs
    /// [5, 0, 8] with 5 current, index 1 has ID 0, so 8 is opened.
    /// </summary>
    public static void InitializeNextFriendInfoWindow()
    {
        int index = PlayersFriend.FindIndex(obj => obj.ID == ActualChosenRelatedPlayer.ID);
        index = (index + 1 < PlayersFriend.Count) ? index + 1 : 0;

        if (PlayersFriend[index].ID == 0)
        {
            index = (index + 1 < PlayersFriend.Count) ? index + 1 : 0;
        }
        
        InitializeFriendInfoWindowRequest(PlayersFriend[index]);
    }

    /// <summary>
    /// Mirror of the next method: with IDs [5, 0, 8] and 8 current, index 1 is skipped and 5 is
    /// opened.
    /// </summary>
    public static void InitializePreviousFriendInfoWindow()
    {
        int index = PlayersFriend.FindIndex(obj => obj.ID == ActualChosenRelatedPlayer.ID);
        index = (index > 0) ? index - 1 : PlayersFriend.Count - 1;

        if (PlayersFriend[index].ID == 0)
        {
            index = (index > 0) ? index - 1 : PlayersFriend.Count - 1;
        }
        
        InitializeFriendInfoWindowRequest(PlayersFriend[index]);
    }

    public static void InitializeFriendInfoWindowCallback(List<VisitStatusPerDate> visits)
    {
        // Negating the ordinal comparison sorts the log in descending order of the Date strings,
        // greatest string first.
        visits.Sort((x, y) => -String.Compare(x.Date, y.Date, StringComparison.Ordinal));

        ((GUIFriendInfo)GameManager.GetGUIElement(typeof(GUIFriendInfo))).Initialize(visits);
    }

    /// <summary>
    /// Sets the static instance that AddFriendSlotConfirmation reads the slot sound from.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }
}
