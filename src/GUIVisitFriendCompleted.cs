/*
 * Opens a popup that tells the player a friend visit is done and inserts the friend's name.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIVisitFriendCompleted : GUIBase
{
	[SerializeField]
	private UILabel labelDescription;


	public void Initialize(string playerName)
	{
		Open();

		labelDescription.text = TranslationManager.GetTranslation("popup_visitFriendCompleted_desc")
			.Replace("%%VARIABLE%%", playerName);
	}
}
