using System;
using UnityEngine;

/// <summary>
/// The window allowing a leader or deputy to change another members' role.
/// </summary>
public class GUIGuildChangeMemberState : GUIBase {

    /// <summary>
    /// The member to change the role of.
    /// </summary>
    private GuildManager.GuildMember currentMember;

    /// <summary>
    /// Description label
    /// </summary>
    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// Label of the fire member button
    /// </summary>
    [SerializeField]
    private UILabel labelFireMember;

    /// <summary>
    /// The button that changes the role to Leader if clicked
    /// </summary>
    [SerializeField]
    private UIButton buttonLeader;

    /// <summary>
    /// The button that changes the role to Deputy if clicked
    /// </summary>
    [SerializeField]
    private UIButton buttonDeputy;

    /// <summary>
    /// The button that changes the role to Member if clicked
    /// </summary>
    [SerializeField]
    private UIButton buttonMember;

    /// <summary>
    /// The button that changes the role to Junior if clicked
    /// </summary>
    [SerializeField]
    private UIButton buttonJunior;

    /// <summary>
    /// The button that fires the member
    /// </summary>
    [SerializeField]
    private UIButton buttonFireMember;

    /// <summary>
    /// The role the member has right now
    /// </summary>
    private int initialRole;

    /// <summary>
    /// The role the member will have as soon as the button OK is hit
    /// </summary>
    private int newRole;

    /// <summary>
    /// The confirmation of firing a member
    /// </summary>
    public void ConfirmFireMember() {

        // The window is closed before any request is sent, whichever of the three outcomes
        // follows.
        Close();

        // Acting on yourself means leaving or deleting. This test must match the ones in
        // Initialize and OnClickFireMember, so the button text, the prompt and the action agree.
        if (currentMember.UserID == GameManager.Player.ID) {
            // Role 1 is leader. A leader who is the only member deletes the guild. A leader with
            // other members never gets here, because OnClickFireMember shows only a notice in that
            // case.
            if (currentMember.Role == 1 && GuildManager.MyGuild.Members.Count == 1)
            {
                GuildManager.DeleteGuild();
            }
            else
            {
                GuildManager.LeaveGuild();
            }
        }
        else
        {
            // Firing someone else is only reachable when SetRights showed the fire button: a
            // leader acting on any non-leader, or a deputy acting on a member or junior.
            GuildManager.FireMember(currentMember);
        }
        

    }

    /// <summary>
    /// Confirmation of role change for member
    /// </summary>
    public void ConfirmRoleChange() {

        // Close this window and send in the request.
        Close();
        // The buttons are recoloured to the requested role right away, without waiting for a
        // server answer.
        GuildManager.SetMemberRole(currentMember, newRole);
        SetButtons(newRole);
    }

    /// <summary>
    /// Initializes the member and selects the member's current role.
    /// </summary>
    /// <param name="member">The guild member to change the role of.</param>
    public void Initialize(GuildManager.GuildMember member) {

        // Both start equal, so ChangeRole ignores a click on the role the member already has.
        initialRole = newRole = member.Role;
        // This must be set before SetRights, which compares its UserID with the player's ID.
        currentMember = member;

        // Set the name of the member in the description label.
        labelDescription.text = TranslationManager.GetTranslation("windowGuild_ChangeStateDescription").Replace("%%VARIABLE%%", member.Name.ToUpper());

        // Set the text of the button that lets you fire a member
        // Is it you?
        if (GameManager.Player.ID == member.UserID)
        {
            // Same leader-and-last-member rule as in ConfirmFireMember, so the label matches what
            // the button will do.
            if (member.Role == 1 && GuildManager.MyGuild.Members.Count == 1)
            {
                labelFireMember.text = TranslationManager.GetTranslation("windowGuild_buttonDeleteGuild");
            }
            else
            {
                labelFireMember.text = TranslationManager.GetTranslation("windowGuild_buttonLeaveGuild");
            }
        }
        else
        {
            labelFireMember.text = TranslationManager.GetTranslation("windowGuild_fireMember");
        }


        // Set the buttons to act correctly.
        SetButtons(member.Role);
        // SetRights only enables and shows buttons and never touches sprites, so the colouring
        // from SetButtons stays.
        SetRights(member.Role);

        // Open the window.
        Open();
    }

    public void OnClickCloseWindow() {
        Close();
    }

    /// <summary>
    /// Changes the role after asking for confirmation
    /// </summary>
    private void ChangeRole() {

        // Clicking the role the member already has asks nothing and sends nothing.
        if (initialRole == newRole) {
            return;
        }

        string role = string.Empty;
        // Role numbers are 1 leader, 2 deputy, 3 member and 4 junior. Any other value leaves the
        // role text empty in the prompt.
        switch (newRole) {

            case (1):
                role = TranslationManager.GetTranslation("windowGuild_memberRoleLeader");
                break;

            case (2):
                role = TranslationManager.GetTranslation("windowGuild_memberRoleDeputy");
                break;

            case (3):
                role = TranslationManager.GetTranslation("windowGuild_memberRoleMember");
                break;

            case (4):
                role = TranslationManager.GetTranslation("windowGuild_memberRoleJunior");
                break;
        }

        // Popups created here use popup number 1. It is set back to 0 right after, so later popups
        // keep the default.
        PopupManager.ChangePopupNumber(1);
        // ConfirmRoleChange is called by name, so renaming it means changing this string too.
        PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_confirmChangeState").Replace("%%VARIABLE1%%", currentMember.Name).Replace("%%VARIABLE2%%", role),
                              new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_yes"), this, "ConfirmRoleChange"),
                              new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein"), this, string.Empty));
        PopupManager.ChangePopupNumber(0);


    }

    public void OnClickDeputy() {
        newRole = 2;
        ChangeRole();
    }

    /// <summary>
    /// Asks for confirmation before firing the member, leaving or deleting the guild
    /// </summary>
    public void OnClickFireMember() {
        PopupManager.ChangePopupNumber(1);

        if (currentMember.UserID == GameManager.Player.ID)
        {
            // Is it you and the last left


            if (currentMember.Role == 1 && GuildManager.MyGuild.Members.Count == 1)
            {
                // ConfirmFireMember is called by name from each Yes button in this method, so
                // renaming it means changing these strings.
                PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_confirmDeleteGuild"),
                              new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_yes"), this, "ConfirmFireMember"),
                              new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein"), null, string.Empty));
            }
            else if (currentMember.Role == 1 && GuildManager.MyGuild.Members.Count > 1)
            {
                // The number is reset before this notice, so it uses popup number 0. A leader with
                // other members gets no Yes option and must hand over leadership before leaving.
                PopupManager.ChangePopupNumber(0);
                PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_forwardLeadership"), TranslationManager.GetTranslation("Okay"));
            }
            else
            {
                PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_confirmLeavingGuild"),
                              new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_yes"), this, "ConfirmFireMember"),
                              new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein"), null, string.Empty));

            }




        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("windowGuild_confirmFireMemberGuild").Replace("%%VARIABLE%%", currentMember.Name),
                                  new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_yes"), this, "ConfirmFireMember"),
                                  new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein"), null, string.Empty));
        }


        PopupManager.ChangePopupNumber(0);
    }

    public void OnClickJunior() {
        newRole = 4;
        ChangeRole();
    }

    public void OnClickLeader() {
        newRole = 1;
        ChangeRole();
    }

    public void OnClickMember() {
        newRole = 3;
        ChangeRole();
    }

    /// <summary>
    /// Colours the button for the currently selected role in green.
    /// </summary>
    /// <param name="memberRole">The currently selected role.</param>
    private void SetButtons(int memberRole) {



        // All four buttons go back to grey first, so only the one chosen below stays green. The
        // sprite, normal sprite and disabled sprite are all set, so the marking also shows on
        // buttons SetRights disabled.
        buttonLeader.GetComponent<UISprite>().spriteName = buttonLeader.GetComponent<UIImageButton>().normalSprite = buttonLeader.GetComponent<UIImageButton>().disabledSprite = "btn_disabled_medium";
        buttonDeputy.GetComponent<UISprite>().spriteName = buttonDeputy.GetComponent<UIImageButton>().normalSprite = buttonDeputy.GetComponent<UIImageButton>().disabledSprite = "btn_disabled_medium";
        buttonMember.GetComponent<UISprite>().spriteName = buttonMember.GetComponent<UIImageButton>().normalSprite = buttonMember.GetComponent<UIImageButton>().disabledSprite = "btn_disabled_medium";
        buttonJunior.GetComponent<UISprite>().spriteName = buttonJunior.GetComponent<UIImageButton>().normalSprite = buttonJunior.GetComponent<UIImageButton>().disabledSprite = "btn_disabled_medium";

        switch (memberRole) {
            case (1):
                buttonLeader.GetComponent<UISprite>().spriteName = buttonLeader.GetComponent<UIImageButton>().normalSprite = buttonLeader.GetComponent<UIImageButton>().disabledSprite = "btn_green_medium";
                break;

            case (2):
                buttonDeputy.GetComponent<UISprite>().spriteName = buttonDeputy.GetComponent<UIImageButton>().normalSprite = buttonDeputy.GetComponent<UIImageButton>().disabledSprite = "btn_green_medium";
                break;

            case (3):
                buttonMember.GetComponent<UISprite>().spriteName = buttonMember.GetComponent<UIImageButton>().normalSprite = buttonMember.GetComponent<UIImageButton>().disabledSprite = "btn_green_medium";
                break;

            case (4):
                buttonJunior.GetComponent<UISprite>().spriteName = buttonJunior.GetComponent<UIImageButton>().normalSprite = buttonJunior.GetComponent<UIImageButton>().disabledSprite = "btn_green_medium";
                break;
        }
    }

    /// <summary>
    /// Determines which buttons are active for the current player based on the role of the member and the current player
    /// </summary>
    /// <param name="memberRole">Member role.</param>
    private void SetRights(int memberRole) {

        // Everything starts enabled with the fire button hidden, and each case below only narrows
        // this down.
        buttonLeader.isEnabled = true;
        buttonDeputy.isEnabled = true;
        buttonMember.isEnabled = true;
        buttonJunior.isEnabled = true;
        buttonFireMember.gameObject.SetActive(false);

        // memberRole is the role of the member shown. GuildManager.Me.Role is the role of the
        // player looking at it.
        switch (memberRole) {

            // Selected role is leader
            case (1):       

                // No one can change a leader's status
                buttonLeader.isEnabled = false;
                buttonDeputy.isEnabled = false;
                buttonMember.isEnabled = false;
                buttonJunior.isEnabled = false;
                break;

            // Selected role is deputy
            case (2):

                switch (GuildManager.Me.Role) {

                    // Leader can change the role and fire the member
                    case (1):
                        buttonLeader.isEnabled = true;
                        buttonMember.isEnabled = true;
                        buttonJunior.isEnabled = true;
                        // The fire button is only shown to a leader or deputy acting on a lower
                        // role, or by the self case at the end.
                        buttonFireMember.gameObject.SetActive(true);
                        break;

                    // No other deputy can mess with the same level role
                    case (2):
                        buttonLeader.isEnabled = false;
                        buttonDeputy.isEnabled = false;
                        buttonMember.isEnabled = false;
                        buttonJunior.isEnabled = false;
                        break;


                    // Other roles have no right to change someone else's role
                    case (3):
                    case (4):
                        buttonLeader.isEnabled = false;
                        buttonMember.isEnabled = false;
                        buttonJunior.isEnabled = false;
                        break;
                }
                break;

            // Selected role is member
            case (3):

                switch (GuildManager.Me.Role) {

                    // Leader can change the role and fire the member
                    case (1):
                        buttonLeader.isEnabled = true;
                        buttonDeputy.isEnabled = true;
                        buttonJunior.isEnabled = true;
                        buttonFireMember.gameObject.SetActive(true);
                        break;

                    // Deputy can demote to junior and fire the member
                    case (2):
                        buttonLeader.isEnabled = false;
                        buttonDeputy.isEnabled = false;
                        buttonJunior.isEnabled = true;
                        buttonFireMember.gameObject.SetActive(true);
                        break;


                    // Other roles have no right to change someone else's role
                    case (3):
                    case (4):
                        buttonLeader.isEnabled = false;
                        buttonDeputy.isEnabled = false;
                        buttonMember.isEnabled = false;
                        buttonJunior.isEnabled = false;
                        break;
                }

                break;

            // Selected role is junior
            case (4):

                switch (GuildManager.Me.Role) {

                    // Leader can change the role and fire the member
                    case (1):
                        buttonLeader.isEnabled = true;
                        buttonMember.isEnabled = true;
                        buttonDeputy.isEnabled = true;
                        buttonFireMember.gameObject.SetActive(true);
                        break;

                    // Deputy can promote to member and fire the member
                    case (2):
                        buttonLeader.isEnabled = false;
                        buttonMember.isEnabled = true;
                        buttonDeputy.isEnabled = false;
                        buttonFireMember.gameObject.SetActive(true);
                        break;


                    // Other roles have no right to change someone else's role
                    case (3):
                    case (4):
                        buttonLeader.isEnabled = false;
                        buttonDeputy.isEnabled = false;
                        buttonMember.isEnabled = false;
                        buttonJunior.isEnabled = false;
                        break;
                }
                break;
        }

        // This is checked last so it overrides every case above. On yourself all role buttons are
        // off, and the fire button becomes leave or delete.
        if (currentMember.UserID == GameManager.Player.ID)
        {
            // No changes for your own role
            buttonLeader.isEnabled = false;
            buttonDeputy.isEnabled = false;
            buttonMember.isEnabled = false;
            buttonJunior.isEnabled = false;
            buttonFireMember.gameObject.SetActive(true);
        }


    }




}
