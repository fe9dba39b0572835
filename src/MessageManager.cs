/*
 * Drives the in-game mail screens. Initialize picks a tab and either opens the compose view
 * directly or asks NetworkRequests for an inbox or outbox page. That reply arrives in
 * InitializeCallback and is shown in GUIMessageMenu. The static properties are the state shared
 * between each request and its callback, so a callback reads the ActualTab and ActualPlayer set by
 * the request before it. Send, delete and show follow the same request-then-callback pairing.
 * InitializeCallback and ShowMessageCallback recount UnreadMessages, and storing that count
 * refreshes the action bar and the menu's unread display.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class MessageManager : MonoBehaviour
{
	public class Message
	{
		public int ID;
		public int PlayerID;
		public string PlayerName;
		public bool IsInbox;
		public bool IsNew;
		public int Timestamp;
		public string Subject;
		public string Text;
	}

	public enum Tab
	{
		MessageWrite,
		MessageInbox,
		MessageOutbox
	}

	public static List<Message> Messages { get; private set; }
	public static Tab ActualTab { get; private set; }
	public static string ActualPlayer { get; private set; }
	public static int ActualPage { get; private set; }
	public static int UnreadMessages { get; private set; }

	/// <summary>
	/// Tab and page are stored before branching because InitializeCallback later reads ActualTab to
	/// pick which list to show. For the write tab the recipient, possibly null, becomes
	/// ActualPlayer.
	/// </summary>
	public static void Initialize(Tab tab, int page = 0, string recipient = null)
	{
		ActualTab = tab;
		ActualPage = page;

		if (ActualTab == Tab.MessageWrite)
		{
			Initialize(recipient);
		}
		else if (ActualTab == Tab.MessageInbox)
		{
			NetworkRequests.LoadInbox(page);
		}
		else
		{
			NetworkRequests.LoadOutbox(page);
		}
	}

	/// <summary>
	/// Reloads another page while staying on the current tab.
	/// </summary>
	public static void Initialize(int page)
	{
		Initialize(ActualTab, page);
	}

	/// <summary>
	/// Switches to the message menu state first when it is not active, so the compose view opens
	/// inside it.
	/// </summary>
	public static void Initialize(string player)
	{
		ActualPlayer = player;

		if (GameManager.ActualGameState != GameManager.GameState.Message)
		{
			GameManager.OpenMessageMenu();
		}

		((GUIMessageMenu)GameManager.GetGUIElement(typeof(GUIMessageMenu))).ShowWriteMessageMenu();
	}

	public static void InitializeCallback(List<Message> messages, int messageAmount, int messagesPerPage)
	{
		Messages = messages;

		// Rounds up so a partial last page counts: 23 messages at 10 per page gives ceil(2.3) = 3
		// pages.
		int pageAmount = Mathf.CeilToInt((float)messageAmount / messagesPerPage);

		if (GameManager.ActualGameState != GameManager.GameState.Message)
		{
			GameManager.OpenMessageMenu();
		}

		// The reply may hold both directions, so each tab shows only the entries whose IsInbox
		// matches it.
		if (ActualTab == Tab.MessageInbox)
		{
			((GUIMessageMenu)GameManager.GetGUIElement(typeof(GUIMessageMenu))).ShowMessageInbox(Messages.FindAll(obj => obj.IsInbox), pageAmount);
		}
		else if (ActualTab == Tab.MessageOutbox)
		{
			((GUIMessageMenu)GameManager.GetGUIElement(typeof(GUIMessageMenu))).ShowMessageOutbox(Messages.FindAll(obj => !obj.IsInbox), pageAmount);
		}

		SetUnreadMessages();
	}

	public static void SetUnreadMessages(int unreadMessages)
	{
		UnreadMessages = unreadMessages;
		((GUIActionBar)GameManager.GetGUIElement(typeof(GUIActionBar))).UpdateUserStatus();
		((GUIMessageMenu)GameManager.GetGUIElement(typeof(GUIMessageMenu))).UpdateOpenMessages();
	}

	public static void SetUnreadMessages()
	{
		// With no loaded messages nothing is recounted, so UnreadMessages keeps its previous
		// value.
		if (Messages != null && Messages.Count > 0)
		{
			int unreadMessages = 0;

			foreach (Message message in Messages)
			{
				if (message.IsInbox && message.IsNew)
				{
					unreadMessages++;
				}
			}

			SetUnreadMessages(unreadMessages);
		}
	}

	/// <summary>
	/// ActualPlayer may hold several names separated by ';', which go out as one multi-recipient
	/// request. Subject and text each need at least two characters.
	/// </summary>
	public static void SendMessageRequest(string subject, string message)
	{
		if (string.IsNullOrEmpty(ActualPlayer))
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("messages_error_playerMissing"), TranslationManager.GetTranslation("Okay"));
		}
		else if (subject.Length <= 1)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("messages_error_subjectMissing"), TranslationManager.GetTranslation("Okay"));
		}
		else if (message.Length <= 1)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("messages_error_textMissing"), TranslationManager.GetTranslation("Okay"));
		}
		else
		{
			if (ActualPlayer.Contains(";"))
			{
				NetworkRequests.SendMultiMessage(ActualPlayer.Split(';'), subject, message);
			}
			else
			{
				NetworkRequests.SendMessage(ActualPlayer, subject, message);
			}

			((GUIMessageMenu)GameManager.GetGUIElement(typeof(GUIMessageMenu))).ClearTextfields();
		}
	}

	public static void DeleteMessageRequest(int messageID)
	{
		DeleteMessageRequest(new List<int>() { messageID });
	}

	public static void DeleteMessageRequest(List<int> messageIDs)
	{
		// An empty list sends no request.
		if (messageIDs.Count > 1)
		{
			NetworkRequests.DeleteMultipleMessages(messageIDs);
		}
		else if (messageIDs.Count == 1)
		{
			NetworkRequests.DeleteMessage(messageIDs[0]);
		}
	}

	public static void ShowMessageRequest(int messageID)
	{
		// Marks the cached copy read at once, so the recount in ShowMessageCallback no longer
		// includes it.
		Messages.Find(obj => obj.ID.Equals(messageID)).IsNew = false;

		NetworkRequests.LoadMessage(messageID);
	}

	public static void SendMessageCallback(bool success)
	{
		if (success)
		{
			if (ActualPlayer.Contains(";"))
			{
				string recipients = string.Empty;

				foreach (string player in ActualPlayer.Split(';'))
				{
					// Joins names with the translated word for "and", so "A;B" becomes "A and B".
					recipients += ((recipients.Equals(string.Empty) ? string.Empty : " " + TranslationManager.GetTranslation("and") + " ") + player);
				}

				PopupManager.NewPopup(TranslationManager.GetTranslation("messages_messageSent").Replace("%%VARIABLE%%", recipients), TranslationManager.GetTranslation("Okay"));
			}
			else
			{
				PopupManager.NewPopup(TranslationManager.GetTranslation("messages_messageSent").Replace("%%VARIABLE%%", ActualPlayer), TranslationManager.GetTranslation("Okay"));
			}

			// Reloads the outbox at page 0 so the sent message is listed.
			Initialize(Tab.MessageOutbox);
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("messages_error_blocked"), TranslationManager.GetTranslation("Okay"));
		}
	}

	public static void ShowMessageCallback(Message message)
	{
		((GUIPlayerMessage)GameManager.GetGUIElement(typeof(GUIPlayerMessage))).Initialize(message);
		SetUnreadMessages();
	}

	public static void DeleteMessageCallback()
	{
		// Only resets the tab and does not reload any list.
		ActualTab = Tab.MessageInbox;
	}

	public static void SearchPlayerRequest()
	{
		SearchManager.Initialize(SearchManager.SearchMode.Message);
	}

	public static void SearchPlayerCallback(RelationsManager.RelatedPlayer player)
	{
		Initialize(player.Name);
	}
}
