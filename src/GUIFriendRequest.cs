/*
 * On each open, the chosen player's name replaces %%VARIABLE%% in the description; the send button
 * files the request through RelationsManager and then closes.
 */
using System;
using UnityEngine;

public class GUIFriendRequest : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;

    public override void Open()
    {
        base.Open();
        this.labelDescription.text = TranslationManager.GetTranslation("relations_sendFriendRequest_desc").Replace("%%VARIABLE%%", RelationsManager.ActualChosenPlayerName);
    }

    public void OnClickSend()
    {
        RelationsManager.AddFriendRequest();
        Close();
    }
}
