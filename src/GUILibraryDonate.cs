/*
 * Drives the donation window for one library item: it shows the item, a row of bonus panels with
 * per-level progress, and a number input that limits how many units can be given. Initialize
 * stores the item in the static CurrentItem, fills every panel from the item's entry in
 * CurrentLibraryPage and its amounts in LibraryItemsConfig, and sets the input's range;
 * OnChangeValue refreshes a derived count whenever the input changes. OnClickInsert closes the
 * window, sends the donation with the chosen amount and redraws the book through
 * GUILibraryBook.Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUILibraryDonate : GUIBase {
	#region Attributes

	public static GUILibraryDonate Instance;

	[SerializeField]
	private UILabel labelHeader;
	[SerializeField]
	private UILabel labelItem;
	[SerializeField]
	private UILabel labelButtonDonate;
	[SerializeField]
	private UISprite spriteItem;
	[SerializeField]
	public List<Buffs> buffList;
	[SerializeField]
	private UINumberInput inputItemAmount;
	/// <summary>
	/// Upper limit for the input, worked out in Initialize from the bonus panels, the units held
	/// and the crop rule.
	/// </summary>
	private int maxInputItemAmount;
	[SerializeField]
	private UILabel labelConvertPointsCount;
	[SerializeField]
	private List<UISprite> spriteStarsDonation;

	/// <summary>
	/// Shared with OnClickInsert, which sends this item's ID.
	/// </summary>
	public static ProductionManager.Item CurrentItem;

	[Serializable]
	public class Buffs {
		[SerializeField]
		private string buffName;

		public string Name {
			get {
				return buffName;
			}
		}

		[SerializeField]
		public UISprite spriteBackground;
		[SerializeField]
		public UISprite spriteQuestionmark;
		[SerializeField]
		public UISprite spriteCheck;
		[SerializeField]
		public UILabel labelBonus;
		[SerializeField]
		public UILabel labelBonusAmount;

		[SerializeField]
		public List<UISprite> starSpriteList = new List<UISprite>();
	}

	#endregion Attributes

	/// <summary>
	/// Initializes the specified item.
	/// </summary>
	public void Initialize(ProductionManager.Item item) {
		Open();

		CurrentItem = item;

		// The item must be on the current page; the loop below reads its Level and ItemAmount.
		LibraryManager.LibraryItem libraryElement = LibraryManager.CurrentLibraryPage.LibraryBookItems
			.Find(obj => obj.ItemID == CurrentItem.ItemID);

		this.labelHeader.text = TranslationManager.GetTranslation("windowLibraryDonate_OverviewHeader");
		this.labelItem.text = TranslationManager.GetTranslation(CurrentItem.Name) + " (" + CurrentItem.Amount + "x)";
		AtlasManager.SetIconAtlas("Icon_" + CurrentItem.ItemID, ref spriteItem);
		this.labelButtonDonate.text = TranslationManager.GetTranslation("btn_library_donate");

		int index = 0;
		// index follows buffList order and selects the matching Amount entry, so the config needs
		// one amount per panel.
		foreach(Buffs buff in this.buffList) {
			// Gets the actual amount needed too...
			int amountNextLevel = LibraryManager.LibraryItemsConfig.Find(obj => obj.ItemID == libraryElement.ItemID).Amount[index];
			int amountCurrentLevel = libraryElement.ItemAmount;

			// ...by subtracting all the levels before...
			if(index > 0) {
				// Example with Amount 10, 30, 60 and 25 units given: panel 1 gets 30 - 10 = 20
				// needed and 25 - 10 = 15 held, shown as 15/20.
				amountNextLevel -= LibraryManager.LibraryItemsConfig.Find(obj => obj.ItemID == libraryElement.ItemID).Amount[index - 1];
				amountCurrentLevel -= LibraryManager.LibraryItemsConfig.Find(obj => obj.ItemID == libraryElement.ItemID).Amount[index - 1];
			}

			// Each panel revealed at the current level overwrites the limit with what is still
			// missing there, so the last such panel in list order decides it.
			if(libraryElement.Level >= buff.starSpriteList.Count - 1) {
				this.maxInputItemAmount = amountNextLevel - amountCurrentLevel;
			}

			// The held amount is capped at the panel's target, so a finished panel reads e.g.
			// 10/10; both numbers use the system language's number format.
			buff.labelBonusAmount.text = Mathf.Min(amountCurrentLevel, amountNextLevel).ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + amountNextLevel.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

			buff.labelBonus.text = TranslationManager.GetTranslation("windowLibrary_bonus0" + (index + 1) + "Description");
			// A panel with n stars is revealed from level n - 1, checked from level n and shows a
			// question mark below level n - 1. Example: a two-star panel is hidden at level 0,
			// open at level 1 and checked at level 2.
			buff.spriteBackground.enabled = libraryElement.Level >= buff.starSpriteList.Count - 1;
			buff.labelBonusAmount.enabled = libraryElement.Level >= buff.starSpriteList.Count - 1;
			buff.labelBonus.enabled = libraryElement.Level >= buff.starSpriteList.Count - 1;

			for(int i = 0; i < buff.starSpriteList.Count; i++) {
				buff.starSpriteList[i].enabled = libraryElement.Level >= buff.starSpriteList.Count - 1;
			}

			buff.spriteCheck.enabled = libraryElement.Level >= buff.starSpriteList.Count;
			buff.spriteQuestionmark.enabled = libraryElement.Level < buff.starSpriteList.Count - 1;

			index++;
		}

		for(int i = 0; i < this.spriteStarsDonation.Count; i++) {
			// Donation star i is shown once the level is at least i, so the first star shows even
			// at level 0.
			this.spriteStarsDonation[i].enabled = libraryElement.Level >= i;
		}

		// The limit never exceeds the units held.
		this.maxInputItemAmount = Mathf.Min(this.maxInputItemAmount, CurrentItem.Amount);

		this.inputItemAmount.ShowMaxValue = false;

		// For a crop with no running production of the same item, one unit is kept back: holding
		// one or none fixes the input at 0, otherwise the upper value drops to Amount - 1.
		if(CurrentItem.Category == "crop") {
			if(!ProductionManager.Productions.Exists(obj => obj.ItemID == CurrentItem.ItemID)) {
				if(CurrentItem.Amount <= 1) {
					this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 0, 0, 0);
				} else {
					this.maxInputItemAmount = Mathf.Min(this.maxInputItemAmount, CurrentItem.Amount - 1);
					this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 1, this.maxInputItemAmount, 1);
				}
			} else {
				// Otherwise the input starts at 1, or at 0 when the limit is 0.
				this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), Mathf.Min(1, this.maxInputItemAmount), this.maxInputItemAmount, Mathf.Min(1, this.maxInputItemAmount));
			}
		} else {
			this.inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), Mathf.Min(1, this.maxInputItemAmount), this.maxInputItemAmount, Mathf.Min(1, this.maxInputItemAmount));
		}

		// Called once so the derived label matches the starting value before any change.
		OnChangeValue();
	}

	/// <summary>
	/// Raises the change value event.
	/// </summary>
	private void OnChangeValue() {
		// Integer arithmetic: the value is doubled and divided by four before flooring, so 5 gives
		// 2 and 1 gives 0.
		this.labelConvertPointsCount.text = Mathf.FloorToInt((inputItemAmount.ActualValue * 2) / 4).ToString();
	}

	/// <summary>
	/// Initiates the insert.
	/// </summary>
	public void OnClickInsert() {
		Close();

		// The request carries the library building's ID, the item's ID and the input value.
		NetworkRequests.InsertLibraryItem(LibraryManager.LibraryBuilding.Data.ID.Value, CurrentItem.ItemID, inputItemAmount.ActualValue);

		// The book is redrawn at once from the data held locally; the overview request that
		// follows is sent only if the book object is active.
		GUILibraryBook.Instance.Initialize();
		GUILibraryBook.Instance.RefreshAllBookPages();
	}

	/// <summary>
	/// Closes and cleans this instance.
	/// </summary>
	public override void Close() {
		base.Close();
	}

	/// <summary>
	/// Assigns the instance to itself.
	/// </summary>
	private void Awake() {
		Instance = this;
	}
}
