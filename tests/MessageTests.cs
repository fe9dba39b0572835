/*
 * These tests cover mail. A new player reads Anna's welcome and answers it, then the account is
 * switched to Anna to check that the answer arrived. The other tests cover the send checks for an
 * unknown recipient, a missing recipient and missing text. They also cover deleting messages with
 * and without a selection, and a recipient who has blocked messages from the sender.
 */
using Xunit;

/// <summary>Mail: a new player finds Anna's welcome (data file), reads it and answers; the answer reaches Anna.</summary>
public class MessageTests
{
    /// <summary>
    /// These steps change the account to Anna through the profile window, so the captures after
    /// them are from her side.
    /// </summary>
    private static readonly string[] AsAnnaAgain =
    {
        "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Anna",
        "type GUIChangeAccount.inputPassword sunflower", "click GUIChangeAccount.OnClickChangeAccount"
    };

    [Fact]
    public void AReadMessageIsAnsweredAndTheAnswerReachesTheSender()
    {
        // This run starts on a new player, whose name, Farmer1, later appears as the sender in
        // Anna's inbox.
        string screen = Player.Play(GiftTests.Concat(new[]
        {
            "click GUIActionBar.OnClickMessages", "show", "click GUIMessageMenuElement.OnClick", "show",
            "click GUIPlayerMessage.OnClickAnswer", "type GUIMessageMenu.MessageInputFieldSubject Re: Welcome",
            "type GUIMessageMenu.MessageInputFieldText Thank you, I will come by.", "click GUIMessageMenu.OnClickSendMessage", "show",
            "click GUIMessageMenu.OnClickClose"
        }, GiftTests.Concat(AsAnnaAgain, "show", "click GUIActionBar.OnClickMessages", "show")));

        string[] shows = FriendTests.Shows(screen);
        // The unread count is 1 before opening the message.
        Assert.Contains("labelUnreadMessages: 1", StartTests.Window(shows[0], "GUIActionBar"));
        Assert.Contains("LabelPlayer: Anna\n  LabelSubject: Welcome", StartTests.Window(shows[0], "GUIMessageMenu"));
        Assert.Contains("labelText: Hello neighbour! Visit my farm when you like.", StartTests.Window(shows[1], "GUIPlayerMessage"));
        // Once the only message has been read, the unread label disappears rather than showing 0.
        Assert.DoesNotContain("labelUnreadMessages", StartTests.Window(shows[1], "GUIActionBar"));
        Assert.Contains("[Popup] Your message to Anna is sent.", shows[2]);
        Assert.Contains("LabelPlayer: Anna\n  LabelSubject: Re: Welcome", StartTests.Window(shows[2], "GUIMessageMenu"));
        // Anna has Ben's message (data file) and the answer unread.
        Assert.Contains("labelUnreadMessages: 2", StartTests.Window(shows[3], "GUIActionBar"));
        // The answer comes from the new player, and Ben's earlier message is still listed.
        Assert.Contains("LabelPlayer: Farmer1\n  LabelSubject: Re: Welcome", StartTests.Window(shows[4], "GUIMessageMenu"));
        Assert.Contains("LabelPlayer: Ben\n  LabelSubject: Eggs", StartTests.Window(shows[4], "GUIMessageMenu"));
    }

    [Fact]
    public void AMessageNeedsAKnownRecipientAndATextAndADeletedOneIsGone()
    {
        // The first send has no recipient, because the search found nobody. The second goes to
        // Clara after a search and selection. Both fail, so the outbox is then empty, and the
        // received message is finally deleted from the inbox.
        string screen = Player.Play(
            "click GUIActionBar.OnClickMessages", "click GUIMessageMenu.OnClickWriteMessage", "click GUIMessageMenu.OnClickPlayerName",
            "type GUISearchMenu.InputField zzz", "click GUISearchMenu.SearchPlayer", "show", "click GUISearchMenu.OnClickClose",
            "type GUIMessageMenu.MessageInputFieldSubject Hello", "type GUIMessageMenu.MessageInputFieldText Are you there?",
            "click GUIMessageMenu.OnClickSendMessage", "show", "click PopupManager.ClosePopup",
            "click GUIMessageMenu.OnClickPlayerName", "type GUISearchMenu.InputField clara", "click GUISearchMenu.SearchPlayer",
            "click GUISearchMenuItem.OnClick", "type GUIMessageMenu.MessageInputFieldSubject Hello", "type GUIMessageMenu.MessageInputFieldText x",
            "click GUIMessageMenu.OnClickSendMessage", "show", "click PopupManager.ClosePopup",
            "click GUIMessageMenu.OnClickMessageOutbox", "show",
            "click GUIMessageMenu.OnClickMessageInbox", "click GUIMessageMenuElement.OnClick", "click GUIPlayerMessage.OnClickDelete", "show");

        string[] shows = FriendTests.Shows(screen);
        Assert.Contains("LabelError: No player of that name.", StartTests.Window(shows[0], "GUISearchMenu"));
        Assert.Contains("[Popup] Choose whom to write to.", shows[1]);
        Assert.Contains("MessageLabelPlayerName: Clara", StartTests.Window(shows[2], "GUIMessageMenu"));
        Assert.Contains("[Popup] The text is missing.", shows[2]);
        Assert.DoesNotContain("LabelPlayer:", StartTests.Window(shows[3], "GUIMessageMenu"));
        Assert.DoesNotContain("LabelPlayer:", StartTests.Window(shows[4], "GUIMessageMenu"));
    }

    [Fact]
    public void DeleteWaitsForASelectedRowAndTakesTheSelectedMessages()
    {
        // Clicking delete with no row selected removes nothing. Toggling one row first and then
        // deleting removes it.
        string screen = Player.Play(true, "type GUIDeveloperStart.inputSSID anna-device", "click GUIDeveloperStart.OnStart", "click GUIActionBar.OnClickMessages",
            "click GUIMessageMenu.OnClickDeleteMessages", "show", "click GUIMessageMenuElement.ToggleSelect", "click GUIMessageMenu.OnClickDeleteMessages", "show");

        string[] shows = FriendTests.Shows(screen);
        Assert.Contains("LabelPlayer: Ben\n  LabelSubject: Eggs", StartTests.Window(shows[0], "GUIMessageMenu"));
        Assert.DoesNotContain("LabelPlayer:", StartTests.Window(shows[1], "GUIMessageMenu"));
    }

    [Fact]
    public void APlayerWhoBlocksTheSendersMessagesGetsNone()
    {
        // Anna cancels her friendship with Ben and ticks the option that blocks his messages. She
        // then switches to Ben, who finds her by search and tries to write.
        string screen = Player.Play(true, GiftTests.Concat(FriendTests.AsAnna,
            "click GUIActionBar.OnClickRelations", "click GUIRelationsElement.OnClickCancelFriendshipRequest",
            "click GUICancelFriendship.toggleBlockMessages", "click GUICancelFriendship.OnClickCancelFriendship",
            "click GUIActionBar.OnClickProfile", "click GUIProfileStats.OnClickChangeAccount", "type GUIChangeAccount.inputName Ben",
            "type GUIChangeAccount.inputPassword tractor", "click GUIChangeAccount.OnClickChangeAccount",
            "click GUIActionBar.OnClickMessages", "click GUIMessageMenu.OnClickWriteMessage", "click GUIMessageMenu.OnClickPlayerName",
            "type GUISearchMenu.InputField anna", "click GUISearchMenu.SearchPlayer", "click GUISearchMenuItem.OnClick",
            "type GUIMessageMenu.MessageInputFieldSubject Still friends?", "type GUIMessageMenu.MessageInputFieldText Any eggs today?",
            "click GUIMessageMenu.OnClickSendMessage", "show", "click PopupManager.ClosePopup", "click GUIMessageMenu.OnClickMessageOutbox", "show"));

        string[] shows = FriendTests.Shows(screen);
        Assert.Contains("[Popup] This player takes no messages from you.", shows[0]);
        // Ben's outbox holds his message of the data file only.
        Assert.Contains("LabelPlayer: Anna\n  LabelSubject: Eggs", StartTests.Window(shows[1], "GUIMessageMenu"));
        Assert.DoesNotContain("Still friends?", StartTests.Window(shows[1], "GUIMessageMenu"));
    }
}
