/*
 * One row of the relations list, configured by mode. Player modes (Friend, Ignore, Invite,
 * OwnInvite) show the stored player's name and avatar, and each mode turns on only the buttons
 * that apply to it. Placeholder modes (AddFriend, AddIgnore, AddSlot) show a translated prompt or
 * the slot price instead. Each click handler forwards the stored player, or its ID, to
 * RelationsManager, MessageManager or GameManager.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIRelationsElement : MonoBehaviour {

  public UILabel LabelName;
  public UILabel LabelLevel;
  public UILabel LabelAddSlotPrice;
  public UISprite SpriteIcon;
  public UISprite SpriteIgnore;
  public UISprite SpriteRequest;
  public UISprite SpriteQuestionMark;
  public UIButton ButtonShowPlayerInfo;
  public UIButton ButtonCancelRequest;
  public UIButton ButtonCancelIgnore;
  public UIButton ButtonSearchFriend;
  public UIButton ButtonSearchIgnore;
  public UIButton ButtonAddSlot;
  public UIButton ButtonVisitFriend;
  public UIWidget DisplayRequest;
  public UIWidget DisplayPlayer;
  public UISprite SpriteHeart;

  /// <summary>
  /// Player shown by this row; it is null for placeholder rows.
  /// </summary>
  private RelationsManager.RelatedPlayer data;
  
  public void Initialize(RelationsElementMode mode, RelationsManager.RelatedPlayer player = null) {

    // The avatar icon is set only when a player was passed, so placeholder rows keep the prefab's
    // icon.
    data = player;

    if (data != null) {

      AtlasManager.SetIconAtlas("Kunde_" + data.Avatar, ref SpriteIcon);

    }

    switch (mode) {

    // Player modes read player.Name and need a non-null player.
    case RelationsElementMode.Friend:

      DisplayPlayer.gameObject.SetActive(true);

      // The info button is hidden for a player whose ID is 0.
      ButtonShowPlayerInfo.gameObject.SetActive(data.ID != 0);
      ButtonCancelRequest.gameObject.SetActive(false);
      ButtonCancelIgnore.gameObject.SetActive(false);
      ButtonSearchFriend.gameObject.SetActive(false);
      ButtonSearchIgnore.gameObject.SetActive(false);
      ButtonAddSlot.gameObject.SetActive(false);

      DisplayRequest.gameObject.SetActive(false);
      SpriteIgnore.gameObject.SetActive(false);
      SpriteRequest.gameObject.SetActive(false);
      SpriteQuestionMark.gameObject.SetActive(false);

      LabelName.text = player.Name;
      LabelLevel.gameObject.SetActive(true);
      LabelLevel.text = player.Level.ToString();

      SpriteHeart.gameObject.SetActive(true);
      // The heart sprite name is "heart" followed by the Visit value as an integer: a Visit of 2
      // selects "heart2".
      SpriteHeart.spriteName = "heart" + (int)data.Visit;
      // Only friend rows leave the visit button enabled; every other mode disables it.
      ButtonVisitFriend.isEnabled = true;

      break;

    // Placeholder branches set only some widgets and leave the rest in the prefab's state. This
    // works because GUIRelations spawns a fresh instance for every row.
    case RelationsElementMode.AddFriend:

      DisplayPlayer.gameObject.SetActive(false);
      ButtonSearchFriend.gameObject.SetActive(true);
      ButtonSearchIgnore.gameObject.SetActive(false);
      ButtonAddSlot.gameObject.SetActive(false);

      SpriteQuestionMark.gameObject.SetActive(true);

      LabelName.text = TranslationManager.GetTranslation("relations_addNewFriend");

      ButtonVisitFriend.isEnabled = false;

      break;

    case RelationsElementMode.AddIgnore:

      DisplayPlayer.gameObject.SetActive(false);
      ButtonSearchFriend.gameObject.SetActive(false);
      ButtonSearchIgnore.gameObject.SetActive(true);
      ButtonAddSlot.gameObject.SetActive(false);

      SpriteQuestionMark.gameObject.SetActive(true);

      LabelName.text = TranslationManager.GetTranslation("relations_addNewIgnore");

      ButtonVisitFriend.isEnabled = false;

      break;

    // Ignore rows show the ignore marker and the cancel-ignore button, and hide the level and
    // heart.
    case RelationsElementMode.Ignore:

      DisplayPlayer.gameObject.SetActive(true);

      ButtonShowPlayerInfo.gameObject.SetActive(false);
      ButtonCancelRequest.gameObject.SetActive(false);
      ButtonCancelIgnore.gameObject.SetActive(true);
      ButtonSearchFriend.gameObject.SetActive(false);
      ButtonSearchIgnore.gameObject.SetActive(false);
      ButtonAddSlot.gameObject.SetActive(false);

      DisplayRequest.gameObject.SetActive(false);
      SpriteIgnore.gameObject.SetActive(true);
      SpriteRequest.gameObject.SetActive(false);
      SpriteQuestionMark.gameObject.SetActive(false);

      LabelName.text = player.Name;
      LabelLevel.gameObject.SetActive(false);

      SpriteHeart.gameObject.SetActive(false);
      ButtonVisitFriend.isEnabled = false;

      break;

    // Invite rows show the DisplayRequest widget and the level.
    case RelationsElementMode.Invite:

      DisplayPlayer.gameObject.SetActive(true);

      ButtonShowPlayerInfo.gameObject.SetActive(false);
      ButtonCancelRequest.gameObject.SetActive(false);
      ButtonCancelIgnore.gameObject.SetActive(false);
      ButtonSearchFriend.gameObject.SetActive(false);
      ButtonSearchIgnore.gameObject.SetActive(false);
      ButtonAddSlot.gameObject.SetActive(false);

      DisplayRequest.gameObject.SetActive(true);
      SpriteIgnore.gameObject.SetActive(false);
      SpriteRequest.gameObject.SetActive(false);
      SpriteQuestionMark.gameObject.SetActive(false);

      LabelName.text = player.Name;
      LabelLevel.gameObject.SetActive(true);
      LabelLevel.text = player.Level.ToString();

      SpriteHeart.gameObject.SetActive(false);
      ButtonVisitFriend.isEnabled = false;

      break;

    // Own-invite rows show the request marker and the cancel-request button, and hide the level.
    case RelationsElementMode.OwnInvite:

      DisplayPlayer.gameObject.SetActive(true);

      ButtonShowPlayerInfo.gameObject.SetActive(false);
      ButtonCancelRequest.gameObject.SetActive(true);
      ButtonCancelIgnore.gameObject.SetActive(false);
      ButtonSearchFriend.gameObject.SetActive(false);
      ButtonSearchIgnore.gameObject.SetActive(false);
      ButtonAddSlot.gameObject.SetActive(false);

      DisplayRequest.gameObject.SetActive(false);
      SpriteIgnore.gameObject.SetActive(false);
      SpriteRequest.gameObject.SetActive(true);
      SpriteQuestionMark.gameObject.SetActive(false);

      LabelName.text = player.Name;
      LabelLevel.gameObject.SetActive(false);

      SpriteHeart.gameObject.SetActive(false);
      ButtonVisitFriend.isEnabled = false;

      break;

    case RelationsElementMode.AddSlot:

      DisplayPlayer.gameObject.SetActive(false);
      ButtonSearchFriend.gameObject.SetActive(false);
      ButtonSearchIgnore.gameObject.SetActive(false);
      ButtonAddSlot.gameObject.SetActive(true);

      SpriteQuestionMark.gameObject.SetActive(false);

      LabelName.text = TranslationManager.GetTranslation("relations_addSlot");
      // The slot price uses the same "N0" grouping as other counts, so 2500 shows as "2,500" in an
      // English culture.
      LabelAddSlotPrice.text = RelationsManager.SlotPrice.ToString("N0", Application.systemLanguage.GetDefaultCultureInfo());

      ButtonVisitFriend.isEnabled = false;

      break;

    }
    
  }

  public void OnClickSearchFriend() {

    RelationsManager.ClickSearchPlayer(SearchManager.SearchMode.Friends);

  }

  public void OnClickSearchIgnore() {

    RelationsManager.ClickSearchPlayer(SearchManager.SearchMode.Ignores);

  }

  /// <summary>
  /// The handlers from here on read data, which Initialize set from the player passed in.
  /// </summary>
  public void OnClickMessage() {

    MessageManager.Initialize(data.Name);

  }

  public void OnClickShowInfo() {

    RelationsManager.InitializeFriendInfoWindowRequest(data);

  }

  public void OnClickAcceptFriendship() {

    // Accept, decline, unblock, cancel-request and visit pass only the player's ID, while info and
    // cancel-friendship pass the whole player.
    RelationsManager.AcceptFriendRequest(data.ID);

  }

  public void OnClickDeclineFriendship() {

    RelationsManager.DeclineFriendRequest(data.ID);

  }

  public void OnClickCancelIgnore() {

    RelationsManager.UnblockPlayerRequest(data.ID);

  }

  public void OnClickCancelFriendshipRequest() {

    RelationsManager.ShowCancelFriendshipPopup(data);

  }

  public void OnClickCancelFriendRequest() {

    RelationsManager.CancelFriendRequestRequest(data.ID);

  }

  public void OnClickAddSlot() {

    RelationsManager.AddFriendSlotRequest();

  }

  public void OnClickVisitFriend() {

    GameManager.VisitFriendFarmRequest(data.ID);

  }

  /// <summary>
  /// Explicit values from 0 to 6 fix each mode's number.
  /// </summary>
  public enum RelationsElementMode {
    Friend = 0,
    Ignore = 1,
    AddFriend = 2,
    AddIgnore = 3,
    Invite = 4,
    OwnInvite = 5,
    AddSlot = 6
  }

}
