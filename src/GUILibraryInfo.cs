using UnityEngine;

/// <summary>
/// Shows an info window for the library.
/// </summary>
public class GUILibraryInfo : GUIBase {
	#region Attributes

	[SerializeField]
	private UILabel labelDescription;

	#endregion Attributes

	#region Methods

	/// <summary>
	/// Used by both the book and the main page info buttons; the text is set before the window
	/// opens.
	/// </summary>
	public void ShowWindow(string translation) {
		this.labelDescription.text = TranslationManager.GetTranslation(translation);

		Open();
	}

	/// <summary>
	/// Raises the click close event.
	/// </summary>
	public void OnClickClose() {
		Close();
	}

	/// <summary>
	/// Closes and cleans this instance.
	/// </summary>
	public override void Close() {
		base.Close();
	}

	#endregion Methods
}
