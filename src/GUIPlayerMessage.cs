using UnityEngine;

/// <summary>
/// Shows one loaded message with sender or recipient, subject, text and date.
/// </summary>
public class GUIPlayerMessage : GUIBase
{
	[SerializeField]
	private UILabel labelPlayer;

	[SerializeField]
	private UILabel labelSubject;

	[SerializeField]
	private UILabel labelText;

	[SerializeField]
	private UILabel labelTimestamp;

	[SerializeField]
	private UIButton buttonAnswer;

	private MessageManager.Message data;

	public void Initialize(MessageManager.Message message)
	{
		Open();

		data = message;

		labelPlayer.text = message.PlayerName;

		// Subjects follow the message list: guild invitations carry a key and a value split by
		// '|', and PlayerID 0 marks a system message whose subject and text are translation keys.
		if (message.Subject.Contains("new_guild_invitation_header"))
		{
			string[] splitSubjectString = message.Subject.Split('|');
			labelSubject.text = TranslationManager.GetTranslation(splitSubjectString[0]).Replace("%%VARIABLE%%", splitSubjectString[1]);
		}
		else
		{
			labelSubject.text = message.PlayerID != 0 ? message.Subject : TranslationManager.GetTranslation(message.Subject);
		}

		labelText.text = message.PlayerID != 0 ? message.Text : TranslationManager.GetTranslation(message.Text);

		// German gets a fixed day-first format, as in the message list.
		labelTimestamp.text = AlvarioLanguageTool.systemLanguage == "German" ? TimeAddon.ConvertUnixToDateString(message.Timestamp, "dd.MM.yyyy HH:mm:ss") : TimeAddon.ConvertUnixToDateTime(message.Timestamp).ToString();

		// Only a received message from a player can be answered.
		buttonAnswer.gameObject.SetActive(message.IsInbox && message.PlayerID != 0);
	}

	/// <summary>
	/// Opens the write tab addressed to the sender.
	/// </summary>
	public void OnClickAnswer()
	{
		Close();
		MessageManager.Initialize(MessageManager.Tab.MessageWrite, 0, data.PlayerName);
	}

	public void OnClickDelete()
	{
		Close();
		MessageManager.DeleteMessageRequest(data.ID);
	}
}
