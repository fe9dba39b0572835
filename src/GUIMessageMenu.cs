/*
 * Runs the message window, which switches between a compose view and a paged inbox or outbox list.
 * Tab, page and send clicks are forwarded to MessageManager, and the Show methods set up the view
 * for a given message list and page count. List rows are cloned from a template into
 * messageMenuElements, which the unread refresh, the delete button state and the delete request
 * all read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIMessageMenu : GUIBase {
    public UIWidget DisplayMessage;
    public UIWidget DisplayList;
    public UISprite TabSendMessage;
    public UISprite TabMessageInbox;
    public UISprite TabMessageOutbox;
    public UILabel LabelUnreadMessages;
    public UILabel MessageLabelPlayerName;
    public UIInput MessageInputFieldSubject;
    public UIInput MessageInputFieldText;
    public UIButton MessageButtonSend;
    public UILabel MessageLabelCharsRemaining;
    public UIScrollView MessageScrollView;
    public UIGrid ScrollViewGrid;
    public UIScrollView ScrollView;
    public UIButton ScrollViewButtonDeleteMessages;
    public UINumberInput ScrollViewPageInput;
    public GUIMessageMenuElement MessageMenuElement;

    /// <summary>
    /// Rows currently in the grid. InstantiateItems destroys and rebuilds them for each list it
    /// shows.
    /// </summary>
    private readonly List<GUIMessageMenuElement> messageMenuElements = new List<GUIMessageMenuElement>();

    /// <summary>
    /// Edits to the body refresh the remaining-characters counter, and both inputs filter typed
    /// characters through Validate.
    /// </summary>
    private void Awake() {
        MessageInputFieldText.onChange.Add(new EventDelegate(this, "OnChangeInput"));
        MessageInputFieldSubject.onValidate += Validate;
        MessageInputFieldText.onValidate += Validate;
    }

    /// <summary>
    /// Keeps letters, digits, punctuation, whitespace and symbols. Any other character, such as a
    /// control character, gets '\0', which makes the NGUI input reject it.
    /// </summary>
    private char Validate(string text, int pos, char ch) {
        if (char.IsLetterOrDigit(ch) || char.IsPunctuation(ch) || char.IsWhiteSpace(ch) || char.IsSymbol(ch))
            return ch;
        return '\0';
    }

    public void UpdateOpenMessages() {
        // The unread badge is hidden at zero and the count is shown otherwise, and then every row
        // refreshes its own unread marker.
        LabelUnreadMessages.text = MessageManager.UnreadMessages.ToString();
        LabelUnreadMessages.gameObject.SetActive(MessageManager.UnreadMessages > 0);

        messageMenuElements.ForEach(obj => { obj.UpdateUnreadMessage(); });
    }

    public void OnClickWriteMessage() {
        MessageManager.Initialize(MessageManager.Tab.MessageWrite);
    }

    public void ShowWriteMessageMenu() {
        DisplayMessage.gameObject.SetActive(true);
        DisplayList.gameObject.SetActive(false);
        TabMessageInbox.gameObject.SetActive(false);
        TabMessageOutbox.gameObject.SetActive(false);
        TabSendMessage.gameObject.SetActive(true);

        // Falls back to a translated placeholder when no recipient has been chosen.
        MessageLabelPlayerName.text = !string.IsNullOrEmpty(MessageManager.ActualPlayer)
            ? MessageManager.ActualPlayer
            : TranslationManager.GetTranslation("messages_playerName");

        // Updates the counter for whatever text the field already holds.
        OnChangeInput();
    }

    public void ClearTextfields() {
        MessageInputFieldSubject.value = string.Empty;
        MessageInputFieldText.value = string.Empty;
    }

    public void OnClickMessageInbox() {
        MessageManager.Initialize(MessageManager.Tab.MessageInbox);
    }

    public void ShowMessageInbox(List<MessageManager.Message> messages, int maxPage) {
        // The page input is 1-based while ActualPage is 0-based, so page index 0 is shown as 1.
        ScrollViewPageInput.Initialize(new EventDelegate(this, "OnChangePage"), MessageManager.ActualPage + 1, maxPage);
        DisplayMessage.gameObject.SetActive(false);
        DisplayList.gameObject.SetActive(true);
        TabMessageInbox.gameObject.SetActive(true);
        TabMessageOutbox.gameObject.SetActive(false);
        TabSendMessage.gameObject.SetActive(false);
        InstantiateItems(messages);
    }

    public void OnClickMessageOutbox() {
        MessageManager.Initialize(MessageManager.Tab.MessageOutbox);
    }

    public void ShowMessageOutbox(List<MessageManager.Message> messages, int maxPage) {
        ScrollViewPageInput.Initialize(new EventDelegate(this, "OnChangePage"), MessageManager.ActualPage + 1, maxPage);
        DisplayMessage.gameObject.SetActive(false);
        DisplayList.gameObject.SetActive(true);
        TabMessageInbox.gameObject.SetActive(false);
        TabMessageOutbox.gameObject.SetActive(true);
        TabSendMessage.gameObject.SetActive(false);
        InstantiateItems(messages);
    }

    public void OnChangePage() {
        // Converts back to 0-based, so an entry of 3 loads page index 2. Values of 0 or below are
        // ignored.
        if (ScrollViewPageInput.ActualValue > 0)
            MessageManager.Initialize(ScrollViewPageInput.ActualValue - 1);
    }

    public void OnClickPlayerName() {
        MessageManager.SearchPlayerRequest();
    }

    public void OnChangeInput() {
        // Remaining characters are the limit minus the current length, so a limit of 500 with 120
        // typed shows 380.
        MessageLabelCharsRemaining.text = (MessageInputFieldText.characterLimit - MessageInputFieldText.value.Length).ToString();
        // For very short texts the scroll view snaps back to its start.
        if (MessageInputFieldText.value.Length < 8)
            MessageScrollView.ResetPosition();
    }

    public void OnClickSendMessage() {
        MessageManager.SendMessageRequest(MessageInputFieldSubject.value, MessageInputFieldText.value);
    }

    public void OnClickClose() {
        GameManager.CloseOpenWindow(false);
    }

    public void OnClickSelectItem() {
        // Called by each row when its selection changes. The delete button is enabled while at
        // least one row is selected.
        ScrollViewButtonDeleteMessages.isEnabled = messageMenuElements.Exists(obj => obj.IsSelected);
    }

    public void OnClickDeleteMessages() {
        List<int> messageIDs = new List<int>();
        // Collects the message IDs of the selected rows and sends them in one delete request.
        foreach (GUIMessageMenuElement menuElement in messageMenuElements) {
            if (menuElement.IsSelected)
                messageIDs.Add(menuElement.Data.ID);
        }
        MessageManager.DeleteMessageRequest(messageIDs);
    }

    private void InstantiateItems(List<MessageManager.Message> messages) {
        // Rebuilds only while this object is active itself, since Unity cannot start the coroutine
        // below on an inactive object. Otherwise the previous rows stay in place.
        if (gameObject.activeSelf) {
            messageMenuElements.ForEach(obj => { Destroy(obj.gameObject); });
            messageMenuElements.Clear();
            // The new rows start unselected, so delete is disabled until a row is selected.
            ScrollViewButtonDeleteMessages.isEnabled = false;
            // Alternates background colours, starting with the odd colour on the first row.
            bool isOdd = true;

            foreach (MessageManager.Message message in messages) {
                GameObject messageMenuElement = Instantiate(MessageMenuElement.gameObject);
                // After reparenting under the grid the local scale is reset to one, because
                // assigning transform.parent keeps the world scale.
                messageMenuElement.transform.parent = ScrollViewGrid.transform;
                messageMenuElement.transform.localScale = Vector3.one;

                GUIMessageMenuElement element = messageMenuElement.GetComponent<GUIMessageMenuElement>();
                element.Initialize(message, isOdd);
                messageMenuElements.Add(element);
                isOdd = !isOdd;
            }

            StartCoroutine(UpdateScrollView());
        }
    }

    //Coroutine waits a frame each so that the grid and the scroll view have time to update
    private IEnumerator UpdateScrollView() {
        yield return null;
        ScrollViewGrid.repositionNow = true;
        yield return null;
        ScrollView.ResetPosition();
    }
}
