using UnityEngine;

/// <summary>
/// Confirmation for ending a friendship. The two toggles also block the former friend's requests
/// and messages.
/// </summary>
public class GUICancelFriendship : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;

    [SerializeField]
    private UIToggle toggleBlockRequests;

    [SerializeField]
    private UIToggle toggleBlockMessages;

    private RelationsManager.RelatedPlayer player;

    public void Initialize(RelationsManager.RelatedPlayer player)
    {
        this.player = player;

        Open();

        labelDescription.text = TranslationManager.GetTranslation("relations_cancelFriendship_desc").Replace("%%VARIABLE%%", player.Name);
        // Each popup starts with nothing blocked.
        toggleBlockRequests.value = false;
        toggleBlockMessages.value = false;
    }

    public void OnClickCancelFriendship()
    {
        RelationsManager.CancelFriendshipRequest(player.ID, toggleBlockRequests.value, toggleBlockMessages.value);
        Close();
    }
}
