/*
 * Draws one page of the library book: its item slots, a page selector and a row of reward columns
 * whose state follows the current page's data in LibraryManager. Awake stores the static Instance,
 * and Initialize and RefreshBookPage return without drawing until it is set. RefreshBookPage reads
 * LibraryManager.CurrentLibraryPage for items and reward flags, and LibraryPagesConfig at index
 * CurrentPage - 1 for reward amounts and types, so both must describe the same page. Picking up a
 * reward and donating send network requests and then ask for a fresh library overview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the library bookshelf.
/// </summary>
public class GUILibraryBook : MonoBehaviour {
	#region Attributes

	/// <summary>
	/// Set in Awake; the null checks in Initialize, RefreshBookPage and RefreshAllBookPages depend
	/// on it, and GUILibraryDonate reaches the book through it.
	/// </summary>
	public static GUILibraryBook Instance;

	/// <summary>
	/// One-based page number: it indexes LibraryPagesConfig as CurrentPage - 1, builds the header
	/// key and is matched against PageID in OnChangePage.
	/// </summary>
	public int CurrentPage = 1;

	/// <summary>
	/// Number of loaded pages, recomputed on every redraw and passed to the page input.
	/// </summary>
	private int maxPages;

	[SerializeField]
	private UILabel labelHead;
	[SerializeField]
	private UINumberInput inputPage;
	[SerializeField]
	private List<GUILibraryBookElement> libraryBookSlotElements;

	[SerializeField]
	public List<Rewards> rewardList = new List<Rewards>();

	[Serializable]
	public class Rewards {
		[SerializeField]
		private string rewardName;

		public string Name {
			get {
				return rewardName;
			}
		}

		[SerializeField]
		public UISprite spriteGift;
		[SerializeField]
		public UISprite spriteArrow;
		[SerializeField]
		public UISprite spriteIcon;
		[SerializeField]
		public UISprite spriteBackground;
		[SerializeField]
		public UISprite spriteFull;
		[SerializeField]
		public UILabel labelFull;
		[SerializeField]
		public UISprite spriteGlow;
		[SerializeField]
		public UIButton buttonPickUp;
		[SerializeField]
		public UILabel labelButton;
		[SerializeField]
		public UISprite spriteBanderole;
		[SerializeField]
		public List<GameObject> spriteNPC;
	}

	#endregion Attributes

	#region Methods

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	public void Initialize() {
		if(Instance == null) {
			return;
		}

		RefreshBookPage();
	}

	/// <summary>
	/// Assigns the instance to itself.
	/// </summary>
	private void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Refreshes the book page.
	/// </summary>
	public void RefreshBookPage() {
		if(Instance == null) {
			return;
		}

		this.maxPages = LibraryManager.AllLibraryPages.Count;

		// The input is rebuilt on every refresh so it follows the current page count; OnChangePage
		// is the named callback it triggers.
		this.inputPage.Initialize(new EventDelegate(this, "OnChangePage"), this.CurrentPage, this.maxPages, 1);
		// Example: on page 2 the key is windowLibrary_overviewHeaderPage2.
		this.labelHead.text = TranslationManager.GetTranslation("windowLibrary_overviewHeaderPage" + CurrentPage);

		// Set all elements and refresh their information.
		for(int i = 0; i < LibraryManager.CurrentLibraryPage.LibraryBookItems.Count; i++) {
			// SlotID is the index OnClickDonate later uses to find the item again in
			// CurrentLibraryPage.
			this.libraryBookSlotElements[i].SlotID = i;
			this.libraryBookSlotElements[i].Initialize(LibraryManager.CurrentLibraryPage.LibraryBookItems[i]);
		}

		// Columns must be processed in ascending order: the gift check below reads the state just
		// set for column i - 1 in this same pass.
		for(int i = 0; i < rewardList.Count; i++) {
			for(int j = 0; j < rewardList[i].spriteNPC.Count; j++) {
				// NPC figures start hidden; only the npc reward type turns one back on further
				// down.
				rewardList[i].spriteNPC[j].SetActive(false);
			}

			// The amount comes from the page config, so the config needs at least rewardList.Count
			// rewards for the current page.
			rewardList[i].labelFull.text = LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardAmount.ToString();
			rewardList[i].spriteIcon.enabled = true;

			// If the column before still shows a pick-up button or is itself covered by a gift,
			// this column is covered by a gift too, so only the first open reward shows its
			// progress. Example: with rewards 0 and 1 open, column 0 gets the button and column 1
			// and every later column show a gift.
			if(i > 0 && rewardList[i - 1].buttonPickUp.gameObject.activeSelf || i > 0 && rewardList[i - 1].spriteGift.gameObject.activeSelf) {
				rewardList[i].spriteGift.gameObject.SetActive(true);
				rewardList[i].spriteBackground.enabled = false;
				rewardList[i].spriteIcon.enabled = false;
				rewardList[i].spriteFull.enabled = false;
				rewardList[i].labelFull.enabled = false;
				rewardList[i].spriteGlow.enabled = false;
				rewardList[i].buttonPickUp.gameObject.SetActive(false);
				rewardList[i].buttonPickUp.isEnabled = false;
				rewardList[i].spriteBanderole.gameObject.SetActive(false);
			} else {
				// A zero entry marks a reward that is still open; OnClickPickUp uses the same test
				// to choose which reward to request.
				if(LibraryManager.CurrentLibraryPage.Rewards[i] == 0) {
					List<LibraryManager.LibraryItem> packedItems = new List<LibraryManager.LibraryItem>();

					// Counts the page items that have reached at least level i + 1: column 0 needs
					// level 1, column 1 needs level 2, and so on.
					packedItems = LibraryManager.CurrentLibraryPage.LibraryBookItems.FindAll(obj => obj.Level >= i + 1);

					rewardList[i].spriteGift.gameObject.SetActive(false);
					rewardList[i].spriteBackground.enabled = true;
					rewardList[i].spriteIcon.enabled = true;
					rewardList[i].spriteFull.enabled = true;
					rewardList[i].labelFull.enabled = true;
					rewardList[i].spriteGlow.enabled = true;
					rewardList[i].buttonPickUp.gameObject.SetActive(true);
					// The button is shown disabled first and only enabled below when every item
					// qualifies.
					rewardList[i].buttonPickUp.isEnabled = false;
					// Example: 4 of 6 items at the needed level shows 4/6.
					rewardList[i].labelButton.text = packedItems.Count + "/" + LibraryManager.CurrentLibraryPage.LibraryBookItems.Count;
					rewardList[i].spriteBanderole.gameObject.SetActive(false);

					// When all items qualify, the count text is replaced with the pick-up label
					// and the button becomes clickable.
					if(packedItems.Count == LibraryManager.CurrentLibraryPage.LibraryBookItems.Count) {
						rewardList[i].buttonPickUp.isEnabled = true;
						rewardList[i].labelButton.text = TranslationManager.GetTranslation("btn_library_pickUp");
					}
				} else {
					// A non-zero entry shows the banderole with the icon and amount, and no button
					// or glow.
					rewardList[i].spriteBanderole.gameObject.SetActive(true);
					rewardList[i].spriteBackground.enabled = true;
					rewardList[i].buttonPickUp.gameObject.SetActive(false);
					rewardList[i].buttonPickUp.isEnabled = false;
					rewardList[i].spriteIcon.enabled = true;
					rewardList[i].spriteFull.enabled = true;
					rewardList[i].labelFull.enabled = true;
					rewardList[i].spriteGlow.enabled = false;
					rewardList[i].spriteGift.gameObject.SetActive(false);
				}
			}

			// Every column but the last shows an arrow to the next one.
			rewardList[i].spriteArrow.enabled = i < rewardList.Count - 1;

			// The arrow sits at -64 when the column has neither button nor gift, and lower at -105
			// when one of them is visible.
			if(!rewardList[i].buttonPickUp.gameObject.activeSelf && !rewardList[i].spriteGift.gameObject.activeSelf) {
				rewardList[i].spriteArrow.transform.localPosition = new Vector3(0f, -64f, 0f);
			} else {
				rewardList[i].spriteArrow.transform.localPosition = new Vector3(0f, -105f, 0f);
			}

			// Picks the icon by reward type; a type not listed here leaves the icon sprite as it
			// was.
			switch(LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardType) {
			case "money":
				AtlasManager.SetIconAtlas("upcoin", ref this.rewardList[i].spriteIcon);
				break;

			case "coins":
				AtlasManager.SetIconAtlas("Diamant", ref this.rewardList[i].spriteIcon);
				break;

			case "structure":
				// structure rewards are looked up among building, decoration and field shop
				// entries; the icon name is built from the matching entry's BuildingID.
				ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardConfigID && (obj.Category == ShopManager.ShopTab.Buildings || obj.Category == ShopManager.ShopTab.Decoration || obj.Category == ShopManager.ShopTab.Fields));

				AtlasManager.SetIconAtlas("Icon_b_" + shopEntry.BuildingID, ref this.rewardList[i].spriteIcon);
				break;

			case "tools":
				// tools rewards match only the Tools shop tab and use the Icon_t_ prefix.
				shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardConfigID && obj.Category == ShopManager.ShopTab.Tools);

				AtlasManager.SetIconAtlas("Icon_t_" + shopEntry.BuildingID, ref this.rewardList[i].spriteIcon);
				break;

			case "item":
				// item rewards take their icon name from the production item with the same ID.
				ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardConfigID);

				AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref this.rewardList[i].spriteIcon);
				break;

			case "npc":
				// npc rewards hide the icon and show one of the spriteNPC objects instead, and
				// only while the column is not covered by a gift.
				rewardList[i].spriteIcon.enabled = false;

				// Config IDs 1 to 5 map to spriteNPC indices 0 to 4; any other ID shows no figure.
				// Example: ID 3 activates spriteNPC[2].
				if(LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardConfigID - 1 == 0) {
					rewardList[i].spriteNPC[0].SetActive(!rewardList[i].spriteGift.gameObject.activeSelf);
				} else if(LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardConfigID - 1 > 0 && LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardConfigID - 1 <= 4) {
					rewardList[i].spriteNPC[LibraryManager.LibraryPagesConfig[CurrentPage - 1].Rewards[i].RewardConfigID - 1].SetActive(!rewardList[i].spriteGift.gameObject.activeSelf);
				}
				break;

			case "skin":
				// skin rewards use the skin reference from GUISkins, not the reward's config ID.
				AtlasManager.SetIconAtlas("Icon_a_" + GUISkins.Instance.SkinReferenceID, ref this.rewardList[i].spriteIcon);
				break;
			}
		}
	}

	/// <summary>
	/// Refreshes the book pages after donation.
	/// </summary>
	public void RefreshAllBookPages() {
		// No request is sent while the book object is inactive.
		if(Instance == null || !Instance.gameObject.activeSelf) {
			return;
		}

		NetworkRequests.GetLibraryOverview(LibraryManager.LibraryBuilding.Data.ID.Value);
	}

	/// <summary>
	/// Raises the change page event.
	/// </summary>
	public void OnChangePage() {
		if(this.gameObject.activeInHierarchy) {
			// The page number is taken from the input and used to find the page with the same
			// PageID; if none matches, CurrentLibraryPage keeps the old page while CurrentPage
			// holds the new number.
			CurrentPage = inputPage.ActualValue;

			LibraryManager.LibraryPage currentLibraryPage = LibraryManager.AllLibraryPages.Find(obj => obj.PageID == CurrentPage);
			if(currentLibraryPage != null) {
				LibraryManager.CurrentLibraryPage = currentLibraryPage;
			}

			Instance.Initialize();
		}
	}

	/// <summary>
	/// Requests the first open reward of the current page, tried in the order A, B, C, or shows a
	/// popup when none is open; Rewards needs at least three entries. The overview request follows
	/// in every case.
	/// </summary>
	public void OnClickPickUp() {
		if(LibraryManager.CurrentLibraryPage.Rewards[0] == 0) {
			NetworkRequests.GetLibraryReward(LibraryManager.LibraryBuilding.Data.ID.Value, CurrentPage, "rewardA");
		} else if(LibraryManager.CurrentLibraryPage.Rewards[1] == 0) {
			NetworkRequests.GetLibraryReward(LibraryManager.LibraryBuilding.Data.ID.Value, CurrentPage, "rewardB");
		} else if(LibraryManager.CurrentLibraryPage.Rewards[2] == 0) {
			NetworkRequests.GetLibraryReward(LibraryManager.LibraryBuilding.Data.ID.Value, CurrentPage, "rewardC");
		} else {
			PopupManager.NewPopup(TranslationManager.GetTranslation("windowLibraryNoReward"), TranslationManager.GetTranslation("Okay"));
		}

		NetworkRequests.GetLibraryOverview(LibraryManager.LibraryBuilding.Data.ID.Value);
	}

	/// <summary>
	/// Opens the shared info window with the book's description key.
	/// </summary>
	public void OnClickInfo() {
		GameManager.GetGUIElement<GUILibraryInfo>().ShowWindow("popup_libraryBookInfo_description");
	}

	#endregion Methods
}
