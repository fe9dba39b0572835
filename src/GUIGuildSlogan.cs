/*
 * Edits the player's own guild: slogan, minimum level, invite-only access and language. Open fills
 * the inputs from GuildManager.MyGuild, builds the language drop-down once, sorted by translated
 * name, and shows the stored language without sending it. Choosing a language closes the drop-down
 * and, by default, sends the choice. Save sends the slogan and level only when they are valid,
 * always sends the access flag, then closes and rebuilds the guild window. The slogan and level
 * inputs share one characters-left label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Alvario.Languages;
using Newtonsoft.Json;
using System.Linq;

public class GUIGuildSlogan : GUIBase 
{
    private string currentLanguage;

    [SerializeField]
    private UIGrid gridLanguages = null;

    [SerializeField]
    private UIInput inputGuildSlogan = null;

    [SerializeField]
    private UILabel labelCharsLeft = null;

    [SerializeField]
    private UIInput inputLevel = null;

    [SerializeField]
    private UILabel labelLanguage = null;

    private bool languageDropDownOpened;

    /// <summary>
    /// Created on the first Open and reused afterwards, so the language buttons are built only once
    /// per popup instance.
    /// </summary>
    private List<GUICreateGuildLanguageElement> listLanguageButton;

    [SerializeField]
    private GameObject prefabLanguage = null;

    [SerializeField]
    private UIScrollView scrollviewLanguages = null;

    [SerializeField]
    private UISprite spriteDropDownMenu = null;

    [SerializeField]
    private UISprite spriteLanguage = null;

    [SerializeField]
    private UISprite spriteLanguageButtonArrow = null;

    [SerializeField]
    private UIToggle toggleInviteOnly = null;

    public override void Close()
    {
        base.Close();
        // Collapses the drop-down so the next Open starts with it closed and the arrow pointing
        // down.
        spriteDropDownMenu.gameObject.SetActive(false);
        languageDropDownOpened = false;
        spriteLanguageButtonArrow.spriteName = "Arrow_Down";
    }

    public void OnClickClosePopup()
    {
        Close();
        GuildManager.InitializeGuildWindow();
    }

    public void OnClickSave()
    {
        // An empty slogan is not sent, so the stored slogan is left as it was.
        if(inputGuildSlogan.value.Length > 0)
            GuildManager.SaveGuildSlogan(inputGuildSlogan.value);

        int minLevel;
        // Text that int.TryParse can't read, and values of zero or below, are skipped; for example
        // "0" or "" sends no level.
        if(int.TryParse(inputLevel.value, out minLevel) && minLevel > 0)
        {
            GuildManager.SaveGuildLevel(minLevel);
        }

        // The access flag is sent on every save, whether or not it changed.
        NetworkRequests.SetGuildAccess(toggleInviteOnly.value);
        OnClickClosePopup();
    }

    public void OnClickSelectLanguage()
    {
        if(languageDropDownOpened)
        {
            spriteDropDownMenu.gameObject.SetActive(false);
            languageDropDownOpened = false;
            spriteLanguageButtonArrow.spriteName = "Arrow_Down";
        }
        else
        {
            spriteDropDownMenu.gameObject.SetActive(true);
            languageDropDownOpened = true;
            spriteLanguageButtonArrow.spriteName = "Arrow_Up";
            // The grid is laid out and the scroll view reset each time the drop-down opens, so the
            // list starts at its top.
            gridLanguages.Reposition();
            scrollviewLanguages.ResetPosition();
        }
    }

    public override void Open()
    {
        base.Open();
        toggleInviteOnly.value = GuildManager.MyGuild.InviteOnly;
        inputGuildSlogan.defaultText = TranslationManager.GetTranslation("guildSlogan_default");
        // The stored description keeps line breaks as the two characters backslash and n; they
        // become real newlines for editing.
        inputGuildSlogan.value = GuildManager.MyGuild.Description.Replace("\\n", "\n");
        inputGuildSlogan.onChange.Add(new EventDelegate(this, "OnChangeInputSlogan"));
        inputLevel.value = GuildManager.MyGuild.MinLevel.ToString();
        inputLevel.onChange.Add(new EventDelegate(this, "OnChangeInputLevel"));
        // Both handlers write the same label, so after opening it shows the level counter, which
        // is set second.
        OnChangeInputSlogan();
        OnChangeInputLevel();

        // LanguageIcons is read only on the first Open, so keys added to it later get no button.
        if(listLanguageButton == null)
        {
            listLanguageButton = new List<GUICreateGuildLanguageElement>();
            Dictionary<string, string> languages = new Dictionary<string, string>();
            foreach(KeyValuePair<string, string> kvp in GuildManager.LanguageIcons)
            {
                // Each key serves as both the language identifier and its translation key.
                languages.Add(kvp.Key, TranslationManager.GetTranslation(kvp.Key));
            }
            // Sorting by the translated name makes the button order follow the current UI
            // language.
            var languageDictionary = languages.OrderBy(obj => obj.Value);
            foreach(KeyValuePair<string, string> kvp in languageDictionary)
            {
                GUICreateGuildLanguageElement temp = Instantiate(prefabLanguage).GetComponent<GUICreateGuildLanguageElement>();
                temp.gameObject.transform.parent = gridLanguages.transform;
                temp.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                temp.InitializeCreateGuildLanguageButton(kvp.Key);
                listLanguageButton.Add(temp);
            }
        }

        // SetLanguage indexes LanguageIcons directly, so an unknown stored language is replaced by
        // "English" here.
        if(GuildManager.LanguageIcons.ContainsKey(GuildManager.MyGuild.Language))
        {
            // Passing false shows the stored language without sending it back to the server.
            SetLanguage(GuildManager.MyGuild.Language, false);
        }
        else
        {
            SetLanguage("English", false);
        }
    }

    /// <summary>
    /// Updates the label and icon, closes the drop-down and, unless sendRequest is false, sends the
    /// language to the server.
    /// </summary>
    public void SetLanguage(string language, bool sendRequest = true)
    {
        currentLanguage = language;
        labelLanguage.text = TranslationManager.GetTranslation(language);
        spriteLanguage.spriteName = GuildManager.LanguageIcons[language];
        spriteDropDownMenu.gameObject.SetActive(false);
        languageDropDownOpened = false;
        spriteLanguageButtonArrow.spriteName = "Arrow_Down";
        if(sendRequest)
        {
            NetworkRequests.SetGuildLanguage(language);
        }
    }

    private void Awake()
    {
        // The validators are attached once in Awake, while the onChange handlers are added in
        // Open.
        inputGuildSlogan.onValidate += ValidateSlogan;
        inputLevel.onValidate += ValidateLevel;
    }

    private void OnChangeInputSlogan()
    {
        // For example, a limit of 200 with 150 characters shows "50".
        labelCharsLeft.text = (inputGuildSlogan.characterLimit - inputGuildSlogan.value.Length) + "";
    }

    private void OnChangeInputLevel()
    {
        labelCharsLeft.text = (inputLevel.characterLimit - inputLevel.value.Length) + "";
    }

    private char ValidateSlogan(string text, int pos, char ch)
    {
        // Unlike the message filter, this list also allows '\r' and '\n', so a slogan can span
        // several lines.
        List<char> allowedChars = new List<char>() { ' ', '<', '>', '|', ',', ';', '.', ':', '-', '_', '#', '\'', '+', '*',
        '~', '´', '`', '?', '\\', '=', '}', ')', ']', '(', '[', '/', '{', '&', '%', '$', '§', '"', '!', '^', '°', 'µ', '@', '€', '\r', '\n'};
        return char.IsLetterOrDigit(ch) || allowedChars.Contains(ch) ? ch : '\0';
    }

    private char ValidateLevel(string text, int pos, char ch)
    {
        // Letters pass here too; OnClickSave ignores any value that int.TryParse can't read.
        return char.IsLetterOrDigit(ch) ? ch : '\0';
    }
}
