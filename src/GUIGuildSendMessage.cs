/*
 * Lets the player write and send a guild message. Typed characters are filtered as they arrive,
 * and each change updates a characters-remaining label. Sending posts the text, asks for the guild
 * messages again and closes the popup, which empties the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using Alvario.Languages;

public class GUIGuildSendMessage : GUIBase 
{
    [SerializeField]
    private UIInput inputMessage = null;

    [SerializeField]
    private UILabel labelCharsLeft = null;

    private void Awake()
    {
        // Returning '\0' from Validate makes the input drop that typed character.
        inputMessage.onValidate += Validate;
        inputMessage.onChange.Add(new EventDelegate(this, "OnChangeInput"));
    }

    public void OnClickSendMessage()
    {
        // An empty input sends nothing and the popup stays open.
        if(inputMessage.value.Length > 0)
        {
            NetworkRequests.SendGuildMessage(inputMessage.value);
            NetworkRequests.GetGuildMessages();
            Close();
        }
    }

    public override void Close()
    {
        if(inputMessage != null)
            inputMessage.value = string.Empty;
        base.Close();
    }

    public void OnChangeInput()
    {
        // For example, a limit of 100 with 40 characters typed shows the translated prefix
        // followed by 60.
        labelCharsLeft.text = TranslationManager.GetTranslation("message_charsRemaining") + (inputMessage.characterLimit - inputMessage.value.Length);
    }

    private char Validate(string text, int pos, char ch)
    {
        List<char> allowedChars = new List<char>() { ' ', '_', '-', '.', ':', ',', ';', '!', '"', '§', '$', '%', '&', '/',
        '(', ')', '=', '?', '´', '`', '*', '+', '~', '#', '\'', '\\', '}', ']', '[', '{', '|', '^', '°'};
        // Letters, digits and the listed symbols pass; any other character is replaced by '\0'.
        return char.IsLetterOrDigit(ch) || allowedChars.Contains(ch) ? ch : '\0';
    }
}
