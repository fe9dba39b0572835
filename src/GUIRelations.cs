/*
 * Builds the friends, ignore, inbox and outbox lists inside the shared GUIBottom panel from
 * RelationsManager's player lists. Initialize fills two labels and picks a tab from OpenTab, which
 * it then resets. Each Show method clears the old rows, lights that tab's overlay, asks GUIBottom
 * for a scroll mode and header, and spawns GUIRelationsElement rows into GUIBottom's table, with
 * warnings for an empty inbox or outbox. The relationsElements list tracks every spawned row so
 * the next tab or Close can destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIRelations : GUIBase {

  // Properties

  public int OpenTab { get; set; }

  // Members

  [SerializeField] private UILabel labelOpenFriendInvites;
  [SerializeField] private UILabel labelFinishAllVisitsCost;

  public GUIRelationsElement RelationsElementPrefab;
  /// <summary>
  /// Tab highlight overlays by index: 0 friends, 1 ignores, 2 inbox, 3 outbox. The Show methods
  /// need at least four entries.
  /// </summary>
  public List<UISprite> TabActiveOverlays;

  private List<GUIRelationsElement> relationsElements = new List<GUIRelationsElement>();

  // Methods

  public void Initialize() {

    labelOpenFriendInvites.text = RelationsManager.OpenFriendInvites.ToString();
    // The open-invites badge is hidden when the count is 0.
    labelOpenFriendInvites.gameObject.SetActive(RelationsManager.OpenFriendInvites > 0);

    labelFinishAllVisitsCost.text = RelationsManager.FinishAllVisitsCost.ToString();

    switch (OpenTab) {

    case 1:

      ShowPlayersInvite();

      break;
    case 2:

      ShowPlayersOwnInvite();

      break;

    case 3:

      ShowIgnores();

      break;

    default:

      ShowFriends();

      break;

    }

    // Reset so that an Initialize without a new OpenTab shows the friends tab.
    OpenTab = 0;

  }

  public void ShowFriends() {

    ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).ChangeScrollView(1);

    // Old rows are destroyed before new ones are spawned, so tabs never mix.
    DestroyElements();

    DeactivateAllTabOverlays();
    TabActiveOverlays[0].gameObject.SetActive(true);

    // Freund Elemente
    InstantiateElements(GUIRelationsElement.RelationsElementMode.Friend, RelationsManager.PlayersFriend);

    // Add Freund Elemente
    for (int i = 0; i < RelationsManager.Slots - RelationsManager.PlayersFriend.Count; i++) {

      // Add Freund Elemente
      InstantiateElements(GUIRelationsElement.RelationsElementMode.AddFriend);

    }

    // A single buy-slot row always closes the friends list.
    InstantiateElements(GUIRelationsElement.RelationsElementMode.AddSlot);

    ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).ChangeHeader(TranslationManager.GetTranslation("relations_head"));

  }

  public void ShowIgnores() {

    var bottom = (GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom));
    bottom.ChangeScrollView(0);

    DestroyElements();

    DeactivateAllTabOverlays();
    TabActiveOverlays[1].gameObject.SetActive(true);

    // Ignore Elemente
    InstantiateElements(GUIRelationsElement.RelationsElementMode.Ignore, RelationsManager.PlayersBlock);

    // Add Ignore Element
    InstantiateElements(GUIRelationsElement.RelationsElementMode.AddIgnore);

    bottom.ChangeHeader(TranslationManager.GetTranslation("relations_headIgnores"));

  }

  public void ShowPlayersInvite() {

    var bottom = (GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom));
    bottom.ChangeScrollView(0);

    DestroyElements();

    DeactivateAllTabOverlays();
    TabActiveOverlays[2].gameObject.SetActive(true);

    // Invite Elemente
    InstantiateElements(GUIRelationsElement.RelationsElementMode.Invite, RelationsManager.PlayersInvite);

    bottom.ChangeHeader(TranslationManager.GetTranslation("relations_headInbox"));

    // An empty inbox still shows the header but adds a warning text through GUIBottom.
    if (RelationsManager.PlayersInvite.Count <= 0) {

      bottom.ChangeWarning(TranslationManager.GetTranslation("relations_noInbox"));

    }

  }

  public void ShowPlayersOwnInvite() {

    var bottom = (GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom));
    bottom.ChangeScrollView(0);

    DestroyElements();

    DeactivateAllTabOverlays();
    TabActiveOverlays[3].gameObject.SetActive(true);

    // Own Invite Elemente
    InstantiateElements(GUIRelationsElement.RelationsElementMode.OwnInvite, RelationsManager.PlayersOwnInvite);

    bottom.ChangeHeader(TranslationManager.GetTranslation("relations_headOutbox"));

    if (RelationsManager.PlayersOwnInvite.Count <= 0) {

      bottom.ChangeWarning(TranslationManager.GetTranslation("relations_noOutbox"));

    }

  }

  /// <summary>
  /// Rows are destroyed before base.Close runs.
  /// </summary>
  public override void Close() {

    DestroyElements();
    base.Close();

  }

  public void OnClickFinishAllVisits() {

    GameManager.GetGUIElement(typeof(GUIFinishAllVisits)).Open();

  }

  /// <summary>
  /// Spawns one row per player in the given mode. A null or empty list adds nothing, and at most 75
  /// rows are made per call; the remaining players are skipped.
  /// </summary>
  private void InstantiateElements(GUIRelationsElement.RelationsElementMode mode,
                                   List<RelationsManager.RelatedPlayer> players) {

    if (players != null && players.Count > 0) {

      int i = 0;
      foreach (var player in players) {
        if (i >= 75) {
          break;
        }

        InstantiateElements(mode, player);

        i++;
      }

    }

  }

  /// <summary>
  /// Spawns one row. The player argument is left null for placeholder modes such as AddFriend,
  /// AddIgnore and AddSlot.
  /// </summary>
  private void InstantiateElements(GUIRelationsElement.RelationsElementMode mode, 
                                   RelationsManager.RelatedPlayer player = null) {

    var element = Instantiate(RelationsElementPrefab.gameObject).GetComponent<GUIRelationsElement>();

    ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).AddElementsToTable(element.gameObject);

    // The row is handed to GUIBottom's table before Initialize sets up its widgets.
    element.Initialize(mode, player);

    // Tracked here so that DestroyElements can remove it later.
    relationsElements.Add(element);

  }

  /// <summary>
  /// Alle alten Relations Elemente zerstören
  /// </summary>
  private void DestroyElements() {

    relationsElements.ForEach(relationsElement => {
      Destroy(relationsElement.gameObject);
    });

    relationsElements.Clear();
    // Also asks ShopManager to destroy all its shop elements, so opening any relations tab clears
    // those too.
    ShopManager.DestroyAllShopElements();

  }

  private void DeactivateAllTabOverlays() {

    foreach (var overlay in TabActiveOverlays) {

      overlay.gameObject.SetActive(false);

    }

  }

}
