/*
 * Shows one row of the message list with sender, subject, timestamp and an unread marker. It
 * exposes its checkbox state and message data to GUIMessageMenu, sends a tap on the row to
 * MessageManager, and reports selection changes to the menu so it can update the delete button.
 */
using System;
using UnityEngine;

public class GUIMessageMenuElement : MonoBehaviour {
	public UIToggle ToggleSelect;
	public UILabel LabelPlayer;
	public UILabel LabelSubject;
	public UILabel LabelTimestamp;
	public UISprite SpriteBackground;
	public UISprite SpriteUnreadMessage;
	public Color NormalColor;
	public Color OddColor;

	private MessageManager.Message data;

	public bool IsSelected {
		get { return ToggleSelect.value; }
	}

	public MessageManager.Message Data {
		get { return data; }
	}

	public void Initialize(MessageManager.Message message, bool isOdd) {
		data = message;
		LabelPlayer.text = message.PlayerName;
		// These subjects have the form key|value. The key is translated and its %%VARIABLE%%
		// placeholder is replaced with the value, for example a guild name.
		if (message.Subject.Contains("new_guild_invitation_header")) {
			string[] splitSubjectString = message.Subject.Split('|');
			string translation = TranslationManager.GetTranslation(splitSubjectString[0]);
			LabelSubject.text = translation.Replace("%%VARIABLE%%", splitSubjectString[1]);
		}
		else {
			// When the sender ID is 0 the subject is treated as a translation key, while other
			// senders' subjects are shown as written.
			LabelSubject.text = message.PlayerID != 0 ? message.Subject : TranslationManager.GetTranslation(message.Subject);
		}
		
		UpdateUnreadMessage();
		// German gets the fixed dd.MM.yyyy HH:mm:ss pattern. Other languages use DateTime.ToString
		// with the current culture.
		LabelTimestamp.text = AlvarioLanguageTool.systemLanguage == "German" ? TimeAddon.ConvertUnixToDateString(message.Timestamp, "dd.MM.yyyy HH:mm:ss") : TimeAddon.ConvertUnixToDateTime(message.Timestamp).ToString();
		SpriteBackground.color = isOdd ? OddColor : NormalColor;
	}

	public void OnClick() {
		MessageManager.ShowMessageRequest(data.ID);
	}

	public void UpdateUnreadMessage() {
		// The marker shows only for new messages in the inbox.
		SpriteUnreadMessage.gameObject.SetActive(Data.IsInbox && Data.IsNew);
	}

	public void OnClickSelect() {
		((GUIMessageMenu) GameManager.GetGUIElement(typeof(GUIMessageMenu))).OnClickSelectItem();
	}
}
