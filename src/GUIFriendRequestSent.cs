/*
 * Confirmation that puts RelationsManager's chosen player name into the sent-request text whenever
 * it opens.
 */
using UnityEngine;

public class GUIFriendRequestSent : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;

    public override void Open()
    {
        base.Open();
        this.labelDescription.text = TranslationManager.GetTranslation("relations_sentFriendRequest_desc").Replace("%%VARIABLE%%", RelationsManager.ActualChosenPlayerName);
    }
}
