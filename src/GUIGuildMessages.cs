/*
 * Manages the guild messages screen: a paged list of guild logs and a list of posted messages with
 * select, pin and delete actions. One instance registers itself in Awake and is reached through
 * static methods, so SelectMessage, UpdateGuildLogs, UpdateMessages and RefreshGuildLogs need that
 * instance to exist. Each reload follows the same order: show a loading label, destroy the current
 * rows, then issue a NetworkRequests call. UpdateGuildLogs and UpdateMessages rebuild the rows
 * from the lists passed to them. The selection lives in GuildManager.CurrentSelectedMessage, and
 * the pin and delete buttons are enabled only while a row is selected and turn grey again on each
 * reload or action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIGuildMessages : MonoBehaviour
{
    private static GUIGuildMessages instance;

    [SerializeField]
    private UIButton buttonDeleteMessage;

    [SerializeField]
    private UIButton buttonNextLogPage;

    [SerializeField]
    private UIButton buttonPinMessage;

    [SerializeField]
    private UIButton buttonPreviousLogPage;

    [SerializeField]
    private UIButton buttonSendMessage;

    private List<GUIGuildLogElement> currentLogs;

    private List<GUIGuildMessageElement> currentMessages;

    /// <summary>
    /// 1-based page that is currently requested or shown; it changes before each GetGuildLogs call.
    /// </summary>
    private int currentLogPage = 1;

    [SerializeField]
    private UIGrid gridLogs;

    [SerializeField]
    private UIGrid gridMessages;

    /// <summary>
    /// Upper bound for typed page numbers; it is updated only when a non-empty log page arrives.
    /// </summary>
    private int maxLogPages = 1;

    [SerializeField]
    private UIInput labelLogPages;

    [SerializeField]
    private UILabel labelNoLogs;

    [SerializeField]
    private UILabel labelNoMessages;

    [SerializeField]
    private GameObject prefabLogEntry;

    [SerializeField]
    private GameObject prefabMessageEntry;

    [SerializeField]
    private UIScrollView scrollMessages;

    [SerializeField]
    private UIScrollView scrollViewLogs;

    /// <summary>
    /// Always restarts at page 1, as needed after the filters change.
    /// </summary>
    public static void RefreshGuildLogs()
    {
        instance.labelNoLogs.gameObject.SetActive(true);
        instance.labelNoLogs.text = TranslationManager.GetTranslation("guildMessages_loadingLogs");
        instance.ClearLogs();
        instance.currentLogPage = 1;
        NetworkRequests.GetGuildLogs(instance.currentLogPage);
    }

    public static void SelectMessage(GuildManager.MessageEntry message)
    {
        GuildManager.CurrentSelectedMessage = message;
        foreach (GUIGuildMessageElement currentMessage in instance.currentMessages)
        {
            // Rows are matched by ID rather than by reference, so the match still works when the
            // entry passed in is a different object with the same ID.
            if (currentMessage.CurrentEntry.ID == message.ID)
            {
                currentMessage.Select(true);
                // Pin and delete are enabled and turned green only when a row with that ID exists;
                // otherwise they keep their previous state.
                instance.buttonDeleteMessage.isEnabled = (instance.buttonPinMessage.isEnabled = true);
                instance.buttonDeleteMessage.GetComponent<UISprite>().spriteName = (instance.buttonPinMessage.GetComponent<UISprite>().spriteName = "btn_green_round_large");
            }
            else
            {
                currentMessage.Select(false);
            }
        }
    }

    public static void UpdateGuildLogs(List<GuildManager.LogEntry> logs, int maxPages)
    {
        // An empty page leaves maxLogPages unchanged and does not clear any rows; the loading
        // paths have already called ClearLogs before making the request.
        if (logs.Count == 0)
        {
            instance.labelNoLogs.text = TranslationManager.GetTranslation("guildMessages_noLogs");
            instance.labelLogPages.value = "0/0";
            instance.buttonNextLogPage.gameObject.SetActive(false);
            instance.buttonPreviousLogPage.gameObject.SetActive(false);
        }
        else
        {
            instance.maxLogPages = maxPages;
            instance.labelNoLogs.gameObject.SetActive(false);
            instance.ClearLogs();
            int index = 0;
            foreach (GuildManager.LogEntry log in logs)
            {
                // Each row is parented under the grid at unit scale and gets an index counting
                // from 0.
                GUIGuildLogElement logElement = Object.Instantiate(instance.prefabLogEntry).GetComponent<GUIGuildLogElement>();
                logElement.gameObject.transform.parent = instance.gridLogs.transform;
                logElement.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                logElement.Initialize(log, index++);
                instance.currentLogs.Add(logElement);
            }
            // For example, page 2 of 5 shows "2/5" with both arrows; page 5 of 5 hides the next
            // arrow, and page 1 hides the previous one.
            instance.labelLogPages.value = instance.currentLogPage + "/" + maxPages;
            instance.buttonNextLogPage.gameObject.SetActive(instance.currentLogPage < maxPages);
            instance.buttonPreviousLogPage.gameObject.SetActive(instance.currentLogPage > 1);
            instance.gridLogs.Reposition();
            instance.scrollViewLogs.ResetPosition();
        }
    }

    public static void UpdateMessages(List<GuildManager.MessageEntry> messages)
    {
        // New rows start unselected, so pin and delete are disabled first, even when the list is
        // empty.
        instance.buttonDeleteMessage.isEnabled = (instance.buttonPinMessage.isEnabled = false);
        instance.buttonDeleteMessage.GetComponent<UISprite>().spriteName = (instance.buttonPinMessage.GetComponent<UISprite>().spriteName = "btn_round_grey");
        if (messages.Count == 0)
        {
            instance.labelNoMessages.gameObject.SetActive(true);
            instance.labelNoMessages.text = TranslationManager.GetTranslation("guildMessages_noMessages");
            instance.ClearMessages();
        }
        else
        {
            instance.labelNoMessages.gameObject.SetActive(false);
            instance.ClearMessages();
            int index = 0;
            foreach (GuildManager.MessageEntry message in messages)
            {
                GUIGuildMessageElement messageElement = Object.Instantiate(instance.prefabMessageEntry).GetComponent<GUIGuildMessageElement>();
                messageElement.gameObject.transform.parent = instance.gridMessages.transform;
                messageElement.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                messageElement.Initialize(message, index++, selected: false);
                instance.currentMessages.Add(messageElement);
            }
            instance.gridMessages.Reposition();
            instance.scrollMessages.ResetPosition();
        }
    }

    /// <summary>
    /// Called when the deletion is confirmed.
    /// </summary>
    public void ConfirmDeleteMessage()
    {
        // The selection is read before it is cleared, and the message list is requested again
        // right after the delete request.
        NetworkRequests.DeleteGuildMessage(GuildManager.CurrentSelectedMessage.ID);
        NetworkRequests.GetGuildMessages();
        GuildManager.CurrentSelectedMessage = null;
        buttonDeleteMessage.isEnabled = (buttonPinMessage.isEnabled = false);
        buttonDeleteMessage.GetComponent<UISprite>().spriteName = (buttonPinMessage.GetComponent<UISprite>().spriteName = "btn_round_grey");
    }

    /// <summary>
    /// Initialize GUI.
    /// </summary>
    public void Initialize()
    {
        labelNoLogs.gameObject.SetActive(true);
        labelNoLogs.text = TranslationManager.GetTranslation("guildMessages_loadingLogs");
        labelNoMessages.gameObject.SetActive(true);
        labelNoMessages.text = TranslationManager.GetTranslation("guildMessages_loadingMessages");
        // Pin and delete appear only for role values 1 and 2, the same check used in
        // OnClickDeleteMessage and OnClickPinMessage.
        buttonDeleteMessage.gameObject.SetActive(GuildManager.Me.Role <= 2);
        buttonPinMessage.gameObject.SetActive(GuildManager.Me.Role <= 2);
        buttonDeleteMessage.isEnabled = (buttonPinMessage.isEnabled = false);
        buttonDeleteMessage.GetComponent<UISprite>().spriteName = (buttonPinMessage.GetComponent<UISprite>().spriteName = "btn_round_grey");
        buttonSendMessage.gameObject.SetActive(GuildManager.Me.Role <= 3 || GuildManager.MyGuild.InviteOnly);
        ClearLogs();
        ClearMessages();
        currentLogPage = 1;
        // Logs start at page 1, and messages are requested alongside them.
        NetworkRequests.GetGuildLogs(1);
        NetworkRequests.GetGuildMessages();
    }

    public void OnClickWriteMessage()
    {
        GameManager.GetGUIElement<GUIGuildSendMessage>().Open();
    }

    public void OnClickDeleteMessage()
    {
        if (GuildManager.CurrentSelectedMessage != null && GuildManager.Me.Role <= 2)
        {
            // The popup call is wrapped between ChangePopupNumber(1) and ChangePopupNumber(0). The
            // Yes button calls ConfirmDeleteMessage on this object by method name, so renaming
            // that method breaks the confirmation; No has no target.
            PopupManager.ChangePopupNumber(1);
            PopupManager.NewPopup("[b]" + TranslationManager.GetTranslation("guildMessages_confirmDelete") + "[/b]" + "\n\n[i]" + TranslationManager.GetTranslation("guildMessages_message").Replace("%%TIME%%", (AlvarioLanguageTool.systemLanguage == "German") ? TimeAddon.ConvertDateString(GuildManager.CurrentSelectedMessage.Time, "yyyy-MM-dd HH:mm:ss", "dd.MM.yyyy HH:mm:ss") : GuildManager.CurrentSelectedMessage.Time).Replace("%%NAME%%", GuildManager.CurrentSelectedMessage.UserName).Replace("%%MESSAGE%%", GuildManager.CurrentSelectedMessage.Message) + "[/i]", new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "ConfirmDeleteMessage"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
            PopupManager.ChangePopupNumber(0);
        }
    }

    public void OnClickFilter()
    {
        GameManager.GetGUIElement<GUIGuildMessageFilter>().Open();
    }

    public void OnClickNextLogPage()
    {
        instance.labelNoLogs.gameObject.SetActive(true);
        labelNoLogs.text = TranslationManager.GetTranslation("guildMessages_loadingLogs");
        ClearLogs();
        // The page is incremented before the request, so from page 2 page 3 is fetched; the page
        // label updates once UpdateGuildLogs runs.
        NetworkRequests.GetGuildLogs(currentLogPage += 1);
    }

    public void OnClickPinMessage()
    {
        if (GuildManager.CurrentSelectedMessage != null && GuildManager.Me.Role <= 2)
        {
            // Pins or unpins depending on the current state, then requests the messages again and
            // drops the selection.
            if (GuildManager.CurrentSelectedMessage.Pinned)
            {
                NetworkRequests.UnPinGuildMessage(GuildManager.CurrentSelectedMessage.ID);
                NetworkRequests.GetGuildMessages();
            }
            else
            {
                NetworkRequests.PinGuildMessage(GuildManager.CurrentSelectedMessage.ID);
                NetworkRequests.GetGuildMessages();
            }
            GuildManager.CurrentSelectedMessage = null;
            buttonDeleteMessage.isEnabled = (buttonPinMessage.isEnabled = false);
            buttonDeleteMessage.GetComponent<UISprite>().spriteName = (buttonPinMessage.GetComponent<UISprite>().spriteName = "btn_round_grey");
        }
    }

    public void OnClickPreviousLogPage()
    {
        instance.labelNoLogs.gameObject.SetActive(true);
        instance.labelNoLogs.text = TranslationManager.GetTranslation("guildMessages_loadingLogs");
        ClearLogs();
        // The page is decremented before the request, the same way OnClickNextLogPage increments
        // it.
        NetworkRequests.GetGuildLogs(currentLogPage -= 1);
    }

    public void OnClickRefresh()
    {
        instance.labelNoMessages.gameObject.SetActive(true);
        instance.labelNoMessages.text = TranslationManager.GetTranslation("guildMessages_loadingMessages");
        ClearMessages();
        NetworkRequests.GetGuildMessages();
        buttonDeleteMessage.isEnabled = (buttonPinMessage.isEnabled = false);
        buttonDeleteMessage.GetComponent<UISprite>().spriteName = (buttonPinMessage.GetComponent<UISprite>().spriteName = "btn_round_grey");
    }

    public void OnEnterPageNumber()
    {
        bool restorePageText = true;
        // The field normally shows "current/max", which does not parse, so the page changes only
        // when a bare number is typed in its place. With maxLogPages 5, "3" loads page 3, while
        // "7", "0" or empty text restore the previous "current/max" text.
        if (labelLogPages.value.Length > 0)
        {
            int result = 1;
            if (int.TryParse(labelLogPages.value, out result) && result >= 1 && result <= maxLogPages)
            {
                restorePageText = false;
                labelNoLogs.gameObject.SetActive(true);
                labelNoLogs.text = TranslationManager.GetTranslation("guildMessages_loadingLogs");
                ClearLogs();
                currentLogPage = result;
                NetworkRequests.GetGuildLogs(currentLogPage);
            }
        }
        if (restorePageText)
        {
            labelLogPages.value = currentLogPage + "/" + maxLogPages;
        }
    }

    private void Awake()
    {
        instance = this;
        currentLogs = new List<GUIGuildLogElement>();
        currentMessages = new List<GUIGuildMessageElement>();
        // All four filter flags are reset to on each time the screen awakes.
        GUIGuildMessageFilter.FilterA = true;
        GUIGuildMessageFilter.FilterB = true;
        GUIGuildMessageFilter.FilterC = true;
        GUIGuildMessageFilter.FilterD = true;
    }

    private void ClearLogs()
    {
        // Rows are destroyed and the list emptied, then the grid and scroll view are reset so no
        // stale layout remains.
        foreach (GUIGuildLogElement currentLog in instance.currentLogs)
        {
            Object.Destroy(currentLog.gameObject);
        }
        instance.currentLogs.Clear();
        gridLogs.Reposition();
        scrollViewLogs.ResetPosition();
    }

    private void ClearMessages()
    {
        foreach (GUIGuildMessageElement currentMessage in instance.currentMessages)
        {
            Object.Destroy(currentMessage.gameObject);
        }
        instance.currentMessages.Clear();
        gridMessages.Reposition();
        scrollMessages.ResetPosition();
    }
}
