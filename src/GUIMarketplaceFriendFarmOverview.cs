/*
 * Shows a friend's marketplace while their farm is visited: the friend's avatar, name, level and
 * message, and one element per slot. Open looks up the visited friend, opens only if both that
 * friend and a loaded marketplace exist, switches the player data bar to currency and requests the
 * friend's wishes; Close switches the bar back to nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIMarketplaceFriendFarmOverview : GUIBase {
	#region Attributes

	[SerializeField]
	private List<UISprite> marketTabs;

	[SerializeField]
	private List<GUIMarketplaceFriendFarmSlotElement> slotElements;

	[SerializeField]
	private UISprite spriteCharacter;

	[SerializeField]
	private UILabel labelName;

	[SerializeField]
	private UILabel labelLevel;

	[SerializeField]
	private UILabel labelDescription;

	#endregion Attributes

	#region Methods

	public override void Open() {
		// GameManager.ActualVisitedFriendID must have a value here; reading Value of an empty
		// nullable throws InvalidOperationException.
		RelationsManager.RelatedPlayer relatedPlayer = RelationsManager.PlayersFriend.Find(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);

		if(MarketplaceManager.ActualMarketplace != null && relatedPlayer != null) {
			base.Open();

			(GameManager.GetGUIElement(typeof(GUIPlayerData)) as GUIPlayerData).SetDisplayMode(GUIPlayerData.DisplayMode.Currency);

			AtlasManager.SetIconAtlas("Kunde_" + relatedPlayer.Avatar, ref this.spriteCharacter);
			this.labelName.text = relatedPlayer.Name;
			this.labelLevel.text = relatedPlayer.Level.ToString();
			this.labelDescription.text = MarketplaceManager.ActualMarketplace.Message;

			// Elements past the number of marketplace slots are initialized with null.
			for(int i = 0; i < this.slotElements.Count; i++) {
				if(i < MarketplaceManager.ActualMarketplace.MarketplaceSlots.Count) {
					this.slotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceSlots[i]);
				} else {
					this.slotElements[i].Initialize(null);
				}
			}

			// Sent after the slots are filled, once per successful Open.
			NetworkRequests.MarketplaceGetFriendWishes();
		}
	}

	public void OnClickOpenFriendsWishes() {
		GameManager.GetGUIElement<GUIMarketplaceFriendWishes>().Initialize(null);
	}

	/// <summary>
	/// Closes and cleans this instance.
	/// </summary>
	public override void Close() {
		(GameManager.GetGUIElement(typeof(GUIPlayerData)) as GUIPlayerData).SetDisplayMode(GUIPlayerData.DisplayMode.Nothing);

		base.Close();
	}

	#endregion Methods
}
