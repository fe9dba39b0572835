/*
 * One language button in the drop-down: it shows a language's translated name and icon. On click
 * it passes its language to whichever window is active, checking GUICreateGuild first and then
 * GUIGuildSlogan.
 */
using UnityEngine;

public class GUICreateGuildLanguageElement : MonoBehaviour
{
	#region unity fields

	[SerializeField]
	private UILabel	labelLanguage;
	[SerializeField]
	private UISprite	spriteLanguage;

	#endregion

	#region public variables

	[SerializeField]
	public string	CurrentLanguage { get; set; }

	#endregion

	#region public methods

	public void InitializeCreateGuildLanguageButton(string language)
	{
		this.CurrentLanguage = language;
		this.labelLanguage.text = TranslationManager.GetTranslation(language);
		this.spriteLanguage.spriteName = GuildManager.LanguageIcons[language];
	}

	#endregion

	#region unity events

	public void OnClickElement()
	{
		if(GameManager.GetGUIElement<GUICreateGuild>().gameObject.activeSelf)
		{
			GameManager.GetGUIElement<GUICreateGuild>().SetLanguage(CurrentLanguage);
		}
		else if(GameManager.GetGUIElement<GUIGuildSlogan>().gameObject.activeSelf)
		{
			GameManager.GetGUIElement<GUIGuildSlogan>().SetLanguage(CurrentLanguage,true);
		}
	}

	private void Awake()
	{
		// If this runs before InitializeCreateGuildLanguageButton, that method's label assignment
		// replaces this text.
		this.labelLanguage.text = TranslationManager.GetTranslation(this.CurrentLanguage);
	}

	#endregion
}
