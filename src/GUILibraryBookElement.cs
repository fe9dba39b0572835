/*
 * Shows one item slot of the library book: the item icon, stars filled up to the item's level, a
 * check at level 3, and a donate button with a bar for progress toward the next level.
 * GUILibraryBook sets SlotID and calls Initialize for each item of the current page; OnClickDonate
 * uses SlotID to find the item again and opens the donation window for it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slot element in the library book.
/// </summary>
public class GUILibraryBookElement : MonoBehaviour {
	#region Attributes

	[SerializeField]
	private UISprite spriteIcon;
	[SerializeField]
	private List<UISprite> spriteStars;
	[SerializeField]
	private UISprite spriteCheck;
	[SerializeField]
	private UIButton buttonDonation;
	[SerializeField]
	private UISimpleBar progressBar;
	[SerializeField]
	private UISprite spriteProgressBar;

	public int SlotID;

	#endregion Attributes

	#region Methods

	/// <summary>
	/// Initializes the GUILibrarybook element.
	/// </summary>
	public void Initialize(LibraryManager.LibraryItem libraryBookElement) {
		AtlasManager.SetIconAtlas("Icon_" + libraryBookElement.ItemID, ref spriteIcon);

		for(int i = 0; i < spriteStars.Count; i++) {
			// Stars below the item's level are filled; at level 2 the first two stars are filled.
			if(i < libraryBookElement.Level) {
				spriteStars[i].spriteName = "Star_Fill";
			} else {
				spriteStars[i].spriteName = "Star_Socket";
			}
		}

		spriteCheck.enabled = libraryBookElement.Level == 3;

		// At level 3 there is nothing left to donate, so button and bar are hidden.
		buttonDonation.gameObject.SetActive(libraryBookElement.Level < 3);
		progressBar.gameObject.SetActive(libraryBookElement.Level < 3);

		// Amount needs at least three entries; the next-level index stops at 2 and the
		// current-level index stops at 0.
		int amountNextLevel = LibraryManager.LibraryItemsConfig.Find(obj => obj.ItemID == libraryBookElement.ItemID).Amount[Mathf.Min(2, libraryBookElement.Level)];
		int amountActualLevel = LibraryManager.LibraryItemsConfig.Find(obj => obj.ItemID == libraryBookElement.ItemID).Amount[Mathf.Max(0, libraryBookElement.Level - 1)];
		// Progress counts only what lies above the current level's amount. Example with Amount 10,
		// 30, 60: at level 0 both indices are 0, so the bar shows ItemAmount out of 10; at level 1
		// with 25 items it shows 25 - 10 = 15 out of 30 - 10 = 20.
		int amountNewNecessary = amountActualLevel == amountNextLevel ? libraryBookElement.ItemAmount : libraryBookElement.ItemAmount - amountActualLevel;

		progressBar.MaxValue = amountNextLevel == amountActualLevel ? amountNextLevel : amountNextLevel - amountActualLevel;
		progressBar.CurrentValue = amountNewNecessary;

		// The fill sprite is hidden while no progress counts toward the next level.
		spriteProgressBar.gameObject.SetActive(amountNewNecessary != 0);
	}

	/// <summary>
	/// Opens the donation window for this slot's item.
	/// </summary>
	public void OnClickDonate() {
		ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == LibraryManager.CurrentLibraryPage.LibraryBookItems[SlotID].ItemID);
		GameManager.GetGUIElement<GUILibraryDonate>().Initialize(item);
	}

	#endregion Methods
}
