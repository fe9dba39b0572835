/*
 * Shows one friend's avatar, name, level and visit heart in the marketplace friend list; clicking
 * it opens the friend-wishes window with the stored friend data.
 */
using UnityEngine;

public class GUIMarketplaceFriendSlot : MonoBehaviour
{
	[SerializeField]
	private UILabel labelName;
	[SerializeField]
	private UILabel labelLevel;
	[SerializeField]
	private UISprite spriteHeart;
	[SerializeField]
	private UISprite spriteCharacter;

	private MarketplaceManager.FriendWishes friendData;

	public void Initialize (MarketplaceManager.FriendWishes friend)
	{
		this.friendData = friend;
		AtlasManager.SetIconAtlas("Kunde_" + friend.Avatar, ref this.spriteCharacter);
		labelName.text = friend.Name;
		labelLevel.text = friend.Level.ToString();
		// The sprite name is "heart" followed directly by the visit status value.
		spriteHeart.spriteName = "heart" + friend.VisitStatus;
	}
	public void OnClickFriend ()
	{
		GameManager.GetGUIElement<GUIMarketplaceFriendWishes>().Initialize(this.friendData);
	}
}
