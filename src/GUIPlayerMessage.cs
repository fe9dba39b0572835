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

	[SerializeField]
	private UIButton buttonAcceptInvitation;

	[SerializeField]
	private UIButton buttonAcceptApplication;

	private MessageManager.Message data;

	public void Initialize(MessageManager.Message message)
	{
		Open();

		data = message;

		labelPlayer.text = message.PlayerName;

		// Subjects follow the message list: guild invitations and applications carry a key and a
		// value (the guild) split by '|', and PlayerID 0 marks a system message whose subject and
		// text are translation keys.
		if (message.Subject.Contains("new_guild_invitation_header") || message.Subject.Contains("new_guild_application_header"))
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
		// A received invitation can be accepted, and a leader accepts an applicant from his mail.
		buttonAcceptInvitation.gameObject.SetActive(message.IsInbox && message.Subject.Contains("new_guild_invitation_header"));
		buttonAcceptApplication.gameObject.SetActive(message.IsInbox && message.Subject.Contains("new_guild_application_header"));
	}

	/// <summary>
	/// Joins the inviting guild. The server knows the invitation by its message.
	/// </summary>
	public void OnClickAcceptInvitation()
	{
		Close();
		GuildManager.CurrentInvitationID = data.ID;
		GuildManager.Instance.ConfirmInvitation(data.ID);
	}

	/// <summary>
	/// Takes the applicant into the guild. The server knows the application by its message.
	/// </summary>
	public void OnClickAcceptApplication()
	{
		Close();
		GuildManager.CurrentApplicationID = data.ID;
		GuildManager.Instance.ConfirmApplication();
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
