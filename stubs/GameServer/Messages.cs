// Part of the stand-in for the game's server: the players' messages (inbox and outbox).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A message between two players. Each side deletes it from its own box; New stays set until
    /// the recipient has read it.
    /// </summary>
    public class Mail
    {
        public int ID;
        public int SenderID;
        public int RecipientID;
        public string Subject;
        public string Body;
        public long Timestamp;
        public bool New = true;
        public bool DeletedBySender;
        public bool DeletedByRecipient;
    }

    /// <summary>
    /// The data file's "messages": the page size of a box, the messages between its players
    /// (From, To) and the ones every new player finds from From.
    /// </summary>
    public class MessagesData
    {
        public int PageSize;
        public List<DataMail> Mail = new List<DataMail>();
        public List<DataMail> NewPlayer = new List<DataMail>();
    }

    public class DataMail
    {
        public string From;
        public string To;
        public string Subject;
        public string Body;
    }

    public partial class Server
    {
        private MessagesData messagesData;
        private readonly List<Mail> mails = new List<Mail>();

        #region Messages

        private void AddDataMessages()
        {
            messagesData = config.Data["messages"].ToObject<MessagesData>();
            foreach (DataMail mail in messagesData.Mail)
            {
                Post(FindByName(mail.From), FindByName(mail.To), mail.Subject, mail.Body);
            }
        }

        private void WelcomeMessages(Player player)
        {
            foreach (DataMail mail in messagesData.NewPlayer)
            {
                Post(FindByName(mail.From), player, mail.Subject, mail.Body);
            }
        }

        private void Post(Player sender, Player recipient, string subject, string body)
        {
            mails.Add(new Mail { ID = mails.Count + 1, SenderID = sender.ID, RecipientID = recipient.ID, Subject = subject, Body = body, Timestamp = now() });
        }

        private int UnreadMails(Player player)
        {
            return Inbox(player).Count(obj => obj.New);
        }

        /// <summary>Newest first.</summary>
        private IEnumerable<Mail> Inbox(Player player)
        {
            return mails.Where(obj => obj.RecipientID == player.ID && !obj.DeletedByRecipient).Reverse();
        }

        private IEnumerable<Mail> Outbox(Player player)
        {
            return mails.Where(obj => obj.SenderID == player.ID && !obj.DeletedBySender).Reverse();
        }

        /// <summary>
        /// One page of the inbox (pages count from 0), the messages in it and the page size.
        /// </summary>
        [Request("message__loadInbox")]
        private JObject LoadInbox(Player player, JObject data)
        {
            return InboxPage(player, (int)data["page"]);
        }

        private JObject InboxPage(Player player, int page)
        {
            JArray list = new JArray();
            foreach (Mail mail in Inbox(player).Skip(page * messagesData.PageSize).Take(messagesData.PageSize))
            {
                list.Add(new JObject
                {
                    ["id"] = mail.ID,
                    ["sender_id"] = mail.SenderID,
                    ["sender_name"] = PlayerByID(mail.SenderID).Name,
                    ["new"] = mail.New ? "1" : "0",
                    ["timestamp"] = mail.Timestamp,
                    ["subject"] = mail.Subject,
                    ["body"] = mail.Body
                });
            }
            return new JObject { ["inbox"] = list, ["messageAmount"] = Inbox(player).Count(), ["pageSize"] = messagesData.PageSize };
        }

        [Request("message__loadOutbox")]
        private JObject LoadOutbox(Player player, JObject data)
        {
            JArray list = new JArray();
            foreach (Mail mail in Outbox(player).Skip((int)data["page"] * messagesData.PageSize).Take(messagesData.PageSize))
            {
                list.Add(new JObject
                {
                    ["id"] = mail.ID,
                    ["user_id"] = mail.RecipientID,
                    ["user_name"] = PlayerByID(mail.RecipientID).Name,
                    ["new"] = mail.New ? "1" : "0",
                    ["timestamp"] = mail.Timestamp,
                    ["subject"] = mail.Subject
                });
            }
            return new JObject { ["outbox"] = list, ["messageAmount"] = Outbox(player).Count(), ["pageSize"] = messagesData.PageSize };
        }

        /// <summary>
        /// A message of the player's boxes; the recipient has read it from now on.
        /// </summary>
        [Request("message__loadMessage")]
        private JObject LoadMessage(Player player, JObject data)
        {
            Mail mail = Inbox(player).Concat(Outbox(player)).FirstOrDefault(obj => obj.ID == (int)data["messageID"]);
            if (mail == null)
            {
                return null;
            }
            if (mail.RecipientID == player.ID)
            {
                mail.New = false;
            }
            return new JObject
            {
                ["message"] = new JObject
                {
                    ["id"] = mail.ID,
                    ["sender_id"] = mail.SenderID,
                    ["sender"] = PlayerByID(mail.SenderID).Name,
                    ["recipient"] = PlayerByID(mail.RecipientID).Name,
                    ["subject"] = mail.Subject,
                    ["body"] = mail.Body,
                    ["timestamp"] = mail.Timestamp
                }
            };
        }

        /// <summary>
        /// Sends a message to the player of that name. A recipient who refuses the player's
        /// messages (or all messages) answers with the warning the game knows; an unknown name or an empty subject
        /// or text is refused.
        /// </summary>
        [Request("message__sendMessage")]
        private JObject SendMessage(Player player, JObject data)
        {
            return Send(player, new[] { (string)data["playerName"] }, (string)data["subject"], (string)data["message"]);
        }

        [Request("message__sendMultiMessage")]
        private JObject SendMultiMessage(Player player, JObject data)
        {
            return Send(player, data["playerNames"].ToObject<string[]>(), (string)data["subject"], (string)data["message"]);
        }

        private JObject Send(Player player, string[] names, string subject, string body)
        {
            List<Player> recipients = names.Select(FindByName).ToList();
            if (recipients.Contains(null) || string.IsNullOrEmpty(subject) || string.IsNullOrEmpty(body))
            {
                return null;
            }
            if (recipients.Exists(obj => obj.MessagesBlocked || obj.BlockedMessages.Contains(player.ID)))
            {
                return new JObject { ["warning"] = "you are blocked :P" };
            }
            recipients.ForEach(obj => Post(player, obj, subject, body));
            return new JObject();
        }

        /// <summary>
        /// Deletes a message from the player's box; the answer is the inbox's first page.
        /// </summary>
        [Request("message__deleteMessage")]
        private JObject DeleteMessage(Player player, JObject data)
        {
            Delete(player, (int)data["messageID"]);
            return InboxPage(player, 0);
        }

        [Request("message__deleteMultipleMessages")]
        private JObject DeleteMultipleMessages(Player player, JObject data)
        {
            foreach (int id in data["messageIDs"].ToObject<int[]>())
            {
                Delete(player, id);
            }
            return InboxPage(player, 0);
        }

        private void Delete(Player player, int messageID)
        {
            Mail mail = mails.Find(obj => obj.ID == messageID);
            if (mail != null && mail.RecipientID == player.ID)
            {
                mail.DeletedByRecipient = true;
            }
            if (mail != null && mail.SenderID == player.ID)
            {
                mail.DeletedBySender = true;
            }
        }

        #endregion
    }
}
