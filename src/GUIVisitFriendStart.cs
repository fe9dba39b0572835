/*
 * Opens the popup shown before a friend visit, with the friend's name and the remaining pin count
 * grouped for the system language.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIVisitFriendStart : GUIBase
{
	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UILabel labelAmount;



	public void Initialize(string playerName)
	{
		Open();

		labelDescription.text = TranslationManager.GetTranslation("popup_visitFriendStart_desc")
			.Replace("%%VARIABLE%%", playerName);

		labelAmount.text = VisitFriendManager.PinsRemaining.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
	}
}
