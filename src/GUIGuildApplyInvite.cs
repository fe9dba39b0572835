/*
 * One popup for three guild actions: joining or applying to GuildManager's selected guild, or
 * inviting a given user. Each Initialize method records a mode and fills the description and
 * button label before opening. The button closes the popup and dispatches on that mode.
 */
using UnityEngine;

public class GUIGuildApplyInvite : GUIBase
{
    /// <summary>
    /// 0 means join, 1 apply and 2 invite, each set by the matching Initialize method.
    /// </summary>
    private int currentMode;

    /// <summary>
    /// Read only in mode 2; holds the ID from the last invite setup.
    /// </summary>
    private int currentUserID;

    [SerializeField]
    private UILabel labelButtonInviteApply;

    [SerializeField]
    private UILabel labelDescription;

    public void InitializeApplyForMembership()
    {
        this.currentMode = 1;
        // Replace is case-sensitive, so these translations need the lowercase %%variable%%
        // placeholder, unlike the %%VARIABLE%% in the friend popups.
        this.labelDescription.text = TranslationManager.GetTranslation("windowGuild_applyForGuild").Replace("%%variable%%", GuildManager.CurrentSelectedGuild.Name);
        this.labelButtonInviteApply.text = TranslationManager.GetTranslation("ApplyForGuild");
        Open();
    }

    public void InitializeInviteNewGuildMember(int userID, string userName)
    {
        this.currentMode = 2;
        this.currentUserID = userID;
        this.labelDescription.text = TranslationManager.GetTranslation("windowGuild_inviteMember").Replace("%%variable%%", userName);
        this.labelButtonInviteApply.text = TranslationManager.GetTranslation("InviteToGuild");
        Open();
    }

    public void InitializeJoinGuild()
    {
        this.currentMode = 0;
        this.labelDescription.text = TranslationManager.GetTranslation("windowGuild_joinTheGuild").Replace("%%variable%%", GuildManager.CurrentSelectedGuild.Name);
        this.labelButtonInviteApply.text = TranslationManager.GetTranslation("JoinGuild");
        Open();
    }

    public void OnClickInviteApply()
    {
        Close();
        switch (this.currentMode)
        {
            case 0:
                GuildManager.Instance.JoinGuild();
                break;
            case 1:
                GuildManager.Instance.ApplyForGuild();
                break;
            case 2:
                GuildManager.InvitoToGuild(this.currentUserID);
                break;
        }
    }
}
