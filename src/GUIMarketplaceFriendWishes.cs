/*
 * Window listing a friend's wishes, filled either from a friend record or, during a farm visit,
 * from the wish slots of the currently loaded marketplace. Initialize stores the friend, opens the
 * window and calls UpdateWindow. Later UpdateWindow calls apply only when they pass null or the
 * stored friend. Each path that changes slot visibility, except an unknown visited friend, ends by
 * queueing a deferred table and scroll-view reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIMarketplaceFriendWishes : GUIBase
{
	[SerializeField]
	private UILabel labelHeadline;
	[SerializeField]
	private UILabel labelName;
	[SerializeField]
	private UILabel labelLevel;
	[SerializeField]
	private UILabel labelNoWishes;
	[SerializeField]
	private UISprite spriteAvatar;
	[SerializeField]
	private UIScrollView scrollviewWishes;
	[SerializeField]
	private UITable tableWishes;
	[SerializeField]
	private List<GUIMarketplaceSlotElement> wishSlots;

	private MarketplaceManager.FriendWishes currentFriend;

	public MarketplaceManager.FriendWishes Friend
	{
		get
		{
			return this.currentFriend;
		}
	}

	/// <summary>
	/// currentFriend must be set before UpdateWindow, or the ID check there compares against the
	/// previous friend and may return early.
	/// </summary>
	public void Initialize(MarketplaceManager.FriendWishes friend)
	{
		this.currentFriend = friend;
		this.Open();
		this.UpdateWindow(friend);
	}
	public void UpdateWindow (MarketplaceManager.FriendWishes friend = null)
	{
		// An update for a friend other than the one shown is dropped; null means refresh from the
		// visit context instead.
		if (friend != null && friend.ID != currentFriend.ID)
		{
			return;
		}

		currentFriend = friend;
		// The no-wishes text starts visible and each filled slot hides it, so it stays only when
		// no slot qualifies.
		this.labelNoWishes.gameObject.SetActive(true);
		if (this.currentFriend == null && GameManager.ActualVisitedFriendID.HasValue)
		{
			RelationsManager.RelatedPlayer player = RelationsManager.PlayersFriend.Find(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
			if (player == null)
			{
				// Without a matching friend the method returns before repositioning.
				return;
			}

			AtlasManager.SetIconAtlas("Kunde_" + player.Avatar, ref this.spriteAvatar);
			this.labelName.text = player.Name;
			this.labelLevel.text = player.Level.ToString();
			this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_friendWishes_header") + " " + player.Name;
			this.labelNoWishes.text = TranslationManager.GetTranslation("marketplace_friendHasNoWishes").Replace("%%VARIABLE%%", player.Name);

			for (int i = 0; i < this.wishSlots.Count; i++)
			{
				// Only wish slots that exist, hold an item and are not yet delivered are shown;
				// three wish slots with the second delivered show elements 0 and 2.
				if (MarketplaceManager.ActualMarketplace.MarketplaceWishSlots.Count >= i + 1 && MarketplaceManager.ActualMarketplace.MarketplaceWishSlots[i].Item != null && !MarketplaceManager.ActualMarketplace.MarketplaceWishSlots[i].Item.IsDelivered)
				{
					this.wishSlots[i].gameObject.SetActive(true);
					this.wishSlots[i].InitializeFriendSlotDuringFriendVisit(MarketplaceManager.ActualMarketplace.MarketplaceWishSlots[i]);
					this.labelNoWishes.gameObject.SetActive(false);
				}
				else
				{
					this.wishSlots[i].gameObject.SetActive(false);
				}
			}
		}
		else if (this.currentFriend != null)
		{
			AtlasManager.SetIconAtlas("Kunde_" + currentFriend.Avatar, ref this.spriteAvatar);
			this.labelName.text = currentFriend.Name;
			this.labelLevel.text = currentFriend.Level.ToString();
			this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_friendWishes_header") + " " + currentFriend.Name;
			this.labelNoWishes.text = TranslationManager.GetTranslation("marketplace_friendHasNoWishes").Replace("%%VARIABLE%%", currentFriend.Name);

			for (int i = 0; i < this.wishSlots.Count; i++)
			{
				if (currentFriend.Items.Count >= i + 1 && currentFriend.Items[i] != null)
				{
					this.wishSlots[i].gameObject.SetActive(true);
					this.wishSlots[i].InitializeFriendSlot(currentFriend.Items[i], currentFriend);
					this.labelNoWishes.gameObject.SetActive(false);
				}
				else
				{
					this.wishSlots[i].gameObject.SetActive(false);
				}
			}
		}

		this.Reposition();
	}

	public void ClearSlot(GUIMarketplaceSlotElement slot)
	{
		// Same rule as UpdateWindow: the text is hidden again if any other slot is still active.
		this.labelNoWishes.gameObject.SetActive(true);
		slot.gameObject.SetActive(false);
		foreach (GUIMarketplaceSlotElement wishSlot in this.wishSlots)
		{
			if (wishSlot.gameObject.activeSelf)
			{
				this.labelNoWishes.gameObject.SetActive(false);
			}
		}
		// Unity cannot start a coroutine on an inactive object, so repositioning is skipped while
		// the window is hidden.
		if (this.gameObject.activeSelf)
		{
			this.Reposition();
		}
	}

	public void Reposition()
	{
		StartCoroutine(RepositionNow());
	}

	private IEnumerator RepositionNow()
	{
		// Two end-of-frame waits let this frame's visibility changes take effect before the table
		// lays out its children; the scroll view is reset after the table so it matches the new
		// layout.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		tableWishes.Reposition();
		scrollviewWishes.ResetPosition();
	}
}
