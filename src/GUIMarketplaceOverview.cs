/*
 * Marketplace window with two tabs: the player's own market slots, and the wish market with its
 * friend list. Open refreshes both slot lists from MarketplaceManager.ActualMarketplace, clears
 * the friend list and requests friend wishes over the network. UpdateFriends rebuilds that list
 * from a wish list and schedules its layout. The marketplace message is typed into an input
 * filtered by Validate and is saved on close only when it differs from the stored one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIMarketplaceOverview : GUIBase
{
	[SerializeField]
	private UILabel labelHeadline;
	[SerializeField]
	private UILabel labelNoFriends;
	[SerializeField]
	private List<UISprite> marketTabs;
	[SerializeField]
	private List<GameObject> container;
	[SerializeField]
	private GameObject spriteWishMarketFulfilled;
	[SerializeField]
	private UIInput inputMessage;
	[SerializeField]
	private UIScrollView scrollviewFriends;
	[SerializeField]
	private UITable tableFriends;
	[SerializeField]
	private GameObject prefabFriendSlot;
	[SerializeField]
	private List<GUIMarketplaceSlotElement> marketplaceSlotElements;
	[SerializeField]
	private List<GUIMarketplaceSlotElement> friendWishSlotElements;

	private void Awake()
	{
		this.inputMessage.onValidate += this.Validate;
	}
	/// <summary>
	/// Letters, digits, punctuation, whitespace and symbols pass; anything else, such as control
	/// characters, becomes '\0', which the NGUI input drops.
	/// </summary>
	private char Validate(string text, int pos, char ch)
	{
		if (char.IsLetterOrDigit(ch) || char.IsPunctuation(ch) || char.IsWhiteSpace(ch) || char.IsSymbol(ch))
		{
			return ch;
		}
		return '\0';
	}

	public override void Open()
	{
		// Only a first opening resets to the market tab and loads the message; when already open,
		// just the slot and friend data below are refreshed.
		if (!this.gameObject.activeSelf)
		{
			base.Open();
			this.OnClickTabMarket();
			if (string.IsNullOrEmpty(MarketplaceManager.ActualMarketplace.Message))
			{
				this.inputMessage.value = string.Empty;
				// With no message the label shows a translated placeholder; OnClickClose treats
				// that exact text as an empty message.
				this.inputMessage.label.text = TranslationManager.GetTranslation("marketplace_overview_noMessage");
			}
			else
			{
				this.inputMessage.value = MarketplaceManager.ActualMarketplace.Message;
			}
		}

		// Element i shows slot i while slots exist, the next slot's price when i equals the slot
		// count, and an empty field after that; three slots and six elements give slots 0–2, a
		// price at 3 and empty fields at 4–5.
		for (int i = 0; i < this.marketplaceSlotElements.Count; i++)
		{
			if (MarketplaceManager.ActualMarketplace.MarketplaceSlots != null && i < MarketplaceManager.ActualMarketplace.MarketplaceSlots.Count)
			{
				this.marketplaceSlotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceSlots[i]);
			}
			else if (i == MarketplaceManager.ActualMarketplace.MarketplaceSlots.Count)
			{
				this.marketplaceSlotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceSlotPrice);
			}
			else
			{
				this.marketplaceSlotElements[i].InitializeEmptySlot();
			}
		}

		// Hidden first, then shown when any wish slot holds a delivered item.
		this.spriteWishMarketFulfilled.SetActive(false);

		for (int i = 0; i < this.friendWishSlotElements.Count; i++)
		{
			if (MarketplaceManager.ActualMarketplace.MarketplaceWishSlots != null && i < MarketplaceManager.ActualMarketplace.MarketplaceWishSlots.Count)
			{
				this.friendWishSlotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceWishSlots[i]);
				if (MarketplaceManager.ActualMarketplace.MarketplaceWishSlots[i].Item != null && MarketplaceManager.ActualMarketplace.MarketplaceWishSlots[i].Item.IsDelivered)
				{
					this.spriteWishMarketFulfilled.SetActive(true);
				}
			}
			else if (i == MarketplaceManager.ActualMarketplace.MarketplaceWishSlots.Count)
			{
				this.friendWishSlotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceWishSlotPrice);
			}
			else
			{
				this.friendWishSlotElements[i].InitializeEmptySlot();
			}
		}

		// Old friend entries are removed and the no-friends text shows until UpdateFriends adds
		// entries.
		foreach (Transform child in this.tableFriends.transform)
		{
			Destroy(child.gameObject);
		}
		this.labelNoFriends.gameObject.SetActive(true);

		if (MarketplaceManager.WishFulfilledMarketplaces != null)
		{
			// A marketplace listed as wish-fulfilled opens directly on the wish tab.
			if (MarketplaceManager.WishFulfilledMarketplaces.Exists(obj => obj == MarketplaceManager.ActualMarketplace.BuildingID))
			{
				this.OnClickTabWishMarket();
			}
		}

		NetworkRequests.MarketplaceGetFriendWishes();
	}
	public void UpdateFriends (List<MarketplaceManager.FriendWishes> friendWishes)
	{
		foreach (Transform child in this.tableFriends.transform)
		{
			Destroy(child.gameObject);
		}

		// Each wish becomes a prefab instance at 0.7 scale under the table; an empty list leaves
		// the no-friends text as Open set it. Destroy is deferred to the end of the frame, so old
		// children still exist until then.
		foreach (MarketplaceManager.FriendWishes item in friendWishes)
		{
			this.labelNoFriends.gameObject.SetActive(false);
			GameObject friendSlot = Instantiate(this.prefabFriendSlot);
			friendSlot.transform.parent = this.tableFriends.transform;
			friendSlot.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			friendSlot.transform.localPosition = Vector3.zero;
			friendSlot.GetComponent<GUIMarketplaceFriendSlot>().Initialize(item);
		}

		// Layout runs one second later through Invoke by method name, so RepositionFriendList must
		// keep its name.
		Invoke("RepositionFriendList", 1f);
	}
	public void RepositionFriendList ()
	{
		this.tableFriends.Reposition();
		this.scrollviewFriends.ResetPosition();
	}

	public void OnClickTabMarket ()
	{
		// Index 0 is the market tab and its container, index 1 the wish market; the active tab's
		// first child is drawn at full scale, the inactive one at 0.9.
		marketTabs[0].spriteName = "window_tab_activ";
		marketTabs[0].transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);

		marketTabs[1].spriteName = "window_tab_inactiv";
		marketTabs[1].transform.GetChild(0).localScale = new Vector3(0.9f, 0.9f, 0.9f);

		container[0].SetActive(true);
		container[1].SetActive(false);
		this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_overview_header");
	}
	public void OnClickTabWishMarket ()
	{
		marketTabs[1].spriteName = "window_tab_activ";
		marketTabs[1].transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);

		marketTabs[0].spriteName = "window_tab_inactiv";
		marketTabs[0].transform.GetChild(0).localScale = new Vector3(0.9f, 0.9f, 0.9f);

		container[1].SetActive(true);
		container[0].SetActive(false);
		this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_wish_overview_header");

		this.Invoke("RepositionFriendList", 0.01f);
	}

	public void OnClickClose ()
	{
		// The placeholder text counts as no message, so closing without typing sends nothing.
		string actualMessage = this.inputMessage.value == TranslationManager.GetTranslation("marketplace_overview_noMessage") ? string.Empty : this.inputMessage.value;
		if (MarketplaceManager.ActualMarketplace != null && actualMessage != MarketplaceManager.ActualMarketplace.Message)
		{
			MarketplaceManager.SetMarketplaceMessage(this.inputMessage.value);
		}
		this.Close();
	}
}
