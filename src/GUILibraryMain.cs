/*
 * Shows the library's main page: three bonus descriptions, each with a bar for how many library
 * items have reached level 1, 2 or 3. Awake stores the static Instance, and Initialize and
 * RefreshMainPage draw nothing until it is set. RefreshMainPage reads every count from
 * LibraryManager and ends by having it display the stars.
 */
using UnityEngine;

/// <summary>
/// Controls the main library page.
/// </summary>
public class GUILibraryMain : MonoBehaviour {
	#region Attributes

	public static GUILibraryMain Instance;

	[SerializeField]
	private UILabel labelBonus01;
	[SerializeField]
	private UILabel labelBonus02;
	[SerializeField]
	private UILabel labelBonus03;

	[SerializeField]
	private UISimpleBar progressBar01;
	[SerializeField]
	private UISprite spriteProgressBar01;
	[SerializeField]
	private UISimpleBar progressBar02;
	[SerializeField]
	private UISprite spriteProgressBar02;
	[SerializeField]
	private UISimpleBar progressBar03;
	[SerializeField]
	private UISprite spriteProgressBar03;

	#endregion Attributes

	#region Methods

	/// <summary>
	/// Initializes the specified GUILibrary.
	/// </summary>
	public void Initialize() {
		if(Instance == null) {
			return;
		}

		this.RefreshMainPage();
	}

	/// <summary>
	/// Assigns the instance to itself.
	/// </summary>
	private void Awake() {
		Instance = this;
	}

	public void RefreshMainPage() {
		if(Instance == null) {
			return;
		}

		Instance.labelBonus01.text = TranslationManager.GetTranslation("windowLibrary_bonus01Description");
		Instance.labelBonus02.text = TranslationManager.GetTranslation("windowLibrary_bonus02Description");
		Instance.labelBonus03.text = TranslationManager.GetTranslation("windowLibrary_bonus03Description");

		// All three bars share the total item count as their maximum. Example: with 12 items and 5
		// at level 1, the first bar shows 5 of 12.
		Instance.progressBar01.MaxValue = LibraryManager.LibraryItems.Count;
		Instance.progressBar02.MaxValue = LibraryManager.LibraryItems.Count;
		Instance.progressBar03.MaxValue = LibraryManager.LibraryItems.Count;

		Instance.progressBar01.CurrentValue = LibraryManager.ItemsLevel1.Count;
		Instance.progressBar02.CurrentValue = LibraryManager.ItemsLevel2.Count;
		Instance.progressBar03.CurrentValue = LibraryManager.ItemsLevel3.Count;

		// Fill sprites are hidden on empty bars.
		this.spriteProgressBar01.gameObject.SetActive(LibraryManager.ItemsLevel1.Count != 0);
		this.spriteProgressBar02.gameObject.SetActive(LibraryManager.ItemsLevel2.Count != 0);
		this.spriteProgressBar03.gameObject.SetActive(LibraryManager.ItemsLevel3.Count != 0);

		// The star display is handed to LibraryManager on every refresh, after the bars are set.
		LibraryManager.DisplayStars();
	}

	/// <summary>
	/// Opens the shared info window with the main page's description key.
	/// </summary>
	public void OnClickInfo() {
		GameManager.GetGUIElement<GUILibraryInfo>().ShowWindow("popup_libraryMainInfo_description");
	}

	#endregion Methods
}
