/*
 * The player enters a guild name, picks a language from a drop-down, sets invite-only, and founds
 * the guild for money or premium currency through GuildManager.CreateGuild. The drop-down is built
 * once on the first Open and sorted by translated name. The chosen language is kept in
 * currentLanguage and set by SetLanguage, which the language buttons call back into. Awake
 * installs a character filter on the name input and preselects German.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUICreateGuild : GUIBase
{
	#region unity fields

	[SerializeField]
	private UIGrid	gridLanguages;
	[SerializeField]
	private UIInput	inputGuildName;
	[SerializeField]
	private UILabel	labelLanguage;
	[SerializeField]
	private UILabel	labelPriceMoney;
	[SerializeField]
	private UILabel	labelPricePremium;
	[SerializeField]
	private GameObject	prefabLanguage;
	[SerializeField]
	private UIScrollView	scrollviewLanguages;
	[SerializeField]
	private UISprite	spriteDropDownMenu;
	[SerializeField]
	private UISprite	spriteLanguage;
	[SerializeField]
	private UISprite	spriteLanguageButtonArrow;
	[SerializeField]
	private UIToggle	toggleInviteOnly;

	#endregion

	#region private variables

	/// <summary>
	/// Language key passed to CreateGuild and used to index GuildManager.LanguageIcons.
	/// </summary>
	private string									currentLanguage;
	/// <summary>
	/// Tracks whether the drop-down is open. Close, OnClickSelectLanguage and SetLanguage each set
	/// it together with the menu's active state and the arrow sprite.
	/// </summary>
	private bool									languageDropDownOpened;
	private List<GUICreateGuildLanguageElement>		listLanguageButton;

	#endregion

	#region public methods

	public override void Close()
	{
		base.Close();

		spriteDropDownMenu.gameObject.SetActive(false);
		this.languageDropDownOpened = false;
		this.spriteLanguageButtonArrow.spriteName = "Arrow_Down";
	}

	public void OnClickFoundForMoney()
	{
		// Length counts spaces, so a four-character name like 'a b ' passes. Anything shorter only
		// shows the error popup.
		if(this.inputGuildName.value.Length < 4)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_errorName"),TranslationManager.GetTranslation("Okay"));
		}
		else
		{
			// The two founding handlers differ only in the last argument, money or coins. The
			// invite-only toggle is passed as 1 or 0.
			GuildManager.CreateGuild(this.inputGuildName.value,string.Empty,this.currentLanguage,1,this.toggleInviteOnly.value ? 1 : 0,"money");
		}
	}

	public void OnClickFoundForPremium()
	{
		if(this.inputGuildName.value.Length < 4)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("createGuild_errorName"),TranslationManager.GetTranslation("Okay"));
		}
		else
		{
			GuildManager.CreateGuild(this.inputGuildName.value,string.Empty,this.currentLanguage,1,this.toggleInviteOnly.value ? 1 : 0,"coins");
		}
	}

	public void OnClickSelectLanguage()
	{
		if(this.languageDropDownOpened)
		{
			this.spriteDropDownMenu.gameObject.SetActive(false);
			this.languageDropDownOpened = false;
			this.spriteLanguageButtonArrow.spriteName = "Arrow_Down";
		}
		else
		{
			this.spriteDropDownMenu.gameObject.SetActive(true);
			this.languageDropDownOpened = true;
			this.spriteLanguageButtonArrow.spriteName = "Arrow_Up";
			this.gridLanguages.Reposition();
			this.scrollviewLanguages.ResetPosition();
		}
	}

	public override void Open()
	{
		base.Open();

		this.labelPriceMoney.text = GuildManager.CreationCostMoney.ToString("N0",Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		this.labelPricePremium.text = GuildManager.CreationCostPremium.ToString("N0",Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

		// Buttons are created only on the first Open and reused afterwards, so a language added to
		// LanguageIcons later does not appear.
		if(this.listLanguageButton == null)
		{
			this.listLanguageButton = new List<GUICreateGuildLanguageElement>();
			Dictionary<string,string> listTranslation = new Dictionary<string,string>();

			foreach(KeyValuePair<string,string> kvp in GuildManager.LanguageIcons)
			{
				listTranslation.Add(kvp.Key,TranslationManager.GetTranslation(kvp.Key));
			}

			// Sorting by translated text, not by key, orders the list as the player reads it.
			IOrderedEnumerable<KeyValuePair<string,string>> listOrderByValue = listTranslation.OrderBy(obj => obj.Value);

			foreach(KeyValuePair<string,string> kvp in listOrderByValue)
			{
				GUICreateGuildLanguageElement element = ((GameObject)Instantiate(this.prefabLanguage)).GetComponent<GUICreateGuildLanguageElement>();
				element.gameObject.transform.parent = this.gridLanguages.transform;
				// Setting transform.parent keeps world scale, so local scale is reset to 1 to
				// match the grid.
				element.gameObject.transform.localScale = new Vector3(1,1,1);
				element.InitializeCreateGuildLanguageButton(kvp.Key);
				this.listLanguageButton.Add(element);
			}
		}
	}

	public void SetLanguage(string language)
	{
		this.currentLanguage = language;
		this.labelLanguage.text = TranslationManager.GetTranslation(language);
		this.spriteLanguage.spriteName = GuildManager.LanguageIcons[language];
		this.spriteDropDownMenu.gameObject.SetActive(false);
		this.languageDropDownOpened = false;
		this.spriteLanguageButtonArrow.spriteName = "Arrow_Down";
	}

	#endregion

	#region private methods

	private void Awake()
	{
		// Removing the handler before adding it guarantees a single subscription.
		this.inputGuildName.onValidate -= this.ValidateGuildName;
		this.inputGuildName.onValidate += this.ValidateGuildName;
		this.SetLanguage("German");
	}

	/// <summary>
	/// Keeps letters, digits, underscore, space and hyphen. Any other character returns '\0', which
	/// UIInput treats as rejected, so typing Guild#1 yields Guild1.
	/// </summary>
	private char ValidateGuildName(string text,int pos,char ch)
	{
		return char.IsLetterOrDigit(ch) || ch == '_' || ch == ' ' || ch == '-' ? ch : '\0';
	}

	#endregion
}
