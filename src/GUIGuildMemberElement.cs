/*
 * Drives one tile in a guild member list that shows one of three layouts: a member card, a prompt
 * to search for members, or an offer to unlock a slot. Whichever Initialize variant runs last
 * stores its layout in elementType and activates exactly one of the three containers.
 * OnClickElement later reads elementType to choose the action. Card data comes from the
 * GuildMember passed in, while unlock prices are read from GuildManager.MyGuild at initialization
 * time. SelectElement is separate and only changes the button state and the frame sprite.
 */
using Alvario.Languages;
using UnityEngine;
using UnityEngine.UI;

public class GUIGuildMemberElement : MonoBehaviour
{
    [SerializeField]
    private GameObject containerMember;

    [SerializeField]
    private GameObject containerSearchForMember;

    [SerializeField]
    private GameObject containerUnlockSlot;

    /// <summary>
    /// Set only by Initialize(member); the search and unlock variants leave it unchanged.
    /// </summary>
    private GuildManager.GuildMember currentMemberInfo;

    /// <summary>
    /// 0 is the member card, 1 the member search and 2 the slot unlock; OnClickElement reads it to
    /// pick the click action.
    /// </summary>
    private int elementType;

    [SerializeField]
    private UILabel labelHeadline;

    [SerializeField]
    private UILabel labelLevel;

    [SerializeField]
    private UILabel labelRole;

    [SerializeField]
    private UILabel labelValue;

    [SerializeField]
    private UISprite spriteAvatar;

    [SerializeField]
    private UISprite spriteMoney;

    [SerializeField]
    private UISprite spritePremium;

    [SerializeField]
    private UISprite spriteRank;

    /// <summary>
    /// Kept so the popup opened on click uses the same currency that the tile showed.
    /// </summary>
    private bool isPremiumSlot;

    /// <summary>
    /// Gets the member.
    /// </summary>
    /// <value>
    /// The member (type of element is Member).
    /// </value>
    public GuildManager.GuildMember Member
    {
        get
        {
            return currentMemberInfo;
        }
    }

    /// <summary>
    /// Initializes the element as member.
    /// </summary>
    /// <param name="member">The member.</param>
    public void Initialize(GuildManager.GuildMember member)
    {
        elementType = 0;
        currentMemberInfo = member;
        labelHeadline.text = member.Name;
        spriteAvatar.spriteName = "Kunde_" + member.AvatarID;
        labelLevel.text = member.Level.ToString();
        // Role values outside 1 to 4 match no case, so the role label and rank sprite keep
        // whatever they showed before.
        switch (member.Role)
        {
            case 1:
                labelRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleLeader");
                spriteRank.spriteName = "Rang_Icon";
                break;
            case 2:
                labelRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleDeputy");
                spriteRank.spriteName = "Rang_Icon";
                break;
            case 3:
                labelRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleMember");
                spriteRank.spriteName = "Rang_Icon_2";
                break;
            case 4:
                labelRole.text = TranslationManager.GetTranslation("windowGuild_memberRoleJunior");
                spriteRank.spriteName = "Rang_Icon_3";
                break;
        }

        containerMember.SetActive(true);
        containerSearchForMember.SetActive(false);
        containerUnlockSlot.SetActive(false);
    }

    /// <summary>
    /// Initializes as member search.
    /// </summary>
    public void InitializeMemberSearch()
    {
        elementType = 1;
        labelHeadline.text = TranslationManager.GetTranslation("windowGuild_memberSearchHeadline");
        containerMember.SetActive(false);
        containerSearchForMember.SetActive(true);
        containerUnlockSlot.SetActive(false);
    }

    /// <summary>
    /// Initializes as slot unlock
    /// </summary>
    public void InitializeSlotUnlock(bool isPremium)
    {
        elementType = 2;
        labelHeadline.text = TranslationManager.GetTranslation("windowGuild_memberSlotUnlockHeadline");
        isPremiumSlot = isPremium;
        // Premium slots show NextSlotHCPrice with the premium sprite, and other slots show
        // NextSlotVCPrice with the money sprite, so only one currency icon is visible.
        if (isPremium)
        {
            if (GuildManager.MyGuild.NextSlotHCPrice > 999999)
            {
                labelValue.overflowMethod = UILabel.Overflow.ShrinkContent;
                labelValue.maxLineCount = 1;
                labelValue.width = 200;
            }
            // "N0" adds group separators and no decimals, using the culture picked from the system
            // language; under a comma-grouping culture 1234567 becomes "1,234,567".
            labelValue.text = GuildManager.MyGuild.NextSlotHCPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            spritePremium.gameObject.SetActive(true);
            spriteMoney.gameObject.SetActive(false);
        }
        else
        {
            if (GuildManager.MyGuild.NextSlotVCPrice > 999999)
            {
                labelValue.overflowMethod = UILabel.Overflow.ShrinkContent;
                labelValue.maxLineCount = 1;
                labelValue.width = 200;
            }
            labelValue.text = GuildManager.MyGuild.NextSlotVCPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            spritePremium.gameObject.SetActive(false);
            spriteMoney.gameObject.SetActive(true);
        }

        containerMember.SetActive(false);
        containerSearchForMember.SetActive(false);
        containerUnlockSlot.SetActive(true);
    }

    public void OnClickElement()
    {
        // Dispatches on the layout stored by the most recent Initialize call.
        switch (elementType)
        {
            case 0:
                GUIGuildMain.ShowMemberInfo(currentMemberInfo);
                break;
            case 1:
                // Open popups are force-closed before the member search starts.
                GameManager.ForceCloseAllPopups();
                SearchManager.Initialize(SearchManager.SearchMode.GuildMember);
                break;
            case 2:
                GameManager.GetGUIElement<GUIAddGuildMemberSlot>().Open(isPremiumSlot);
                break;
        }
    }

    public void SelectElement(bool selected)
    {
        if (selected)
        {
            // Disabling the button keeps a selected tile from being clicked again. UIButton and
            // UIImageButton must both sit on this GameObject, since GetComponent returns null
            // otherwise and these lines would throw.
            base.GetComponent<UIButton>().isEnabled = false;
            base.GetComponent<UIImageButton>().target.spriteName = "Window_Frame_light_green_ouline";
        }
        else
        {
            base.GetComponent<UIButton>().isEnabled = true;
            base.GetComponent<UIImageButton>().target.spriteName = "Window_Frame_light_10pxoben_10pxunten_10pxlinks_10pxrechts";
        }
    }
}
