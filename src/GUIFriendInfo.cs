/*
 * Shows the visit history with the currently chosen related player: name, avatar icon and one row
 * per day with two heart sprites. Initialize reads RelationsManager.ActualChosenRelatedPlayer, so
 * RelationsManager must have chosen a player first. The previous and next buttons hand control
 * back to RelationsManager to pick another friend, and the other buttons visit the farm, open
 * messaging or ask to cancel the friendship.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

public class GUIFriendInfo : GUIBase
{
    [SerializeField]
    private UILabel playerName;

    [SerializeField]
    private UISprite spritePlayerIcon;

    /// <summary>
    /// Rows in display order; the first two are labelled today and yesterday, the rest carry dates.
    /// </summary>
    [SerializeField]
    private List<DateInfo> dateInfos = new List<DateInfo>();

    public void Initialize(List<RelationsManager.VisitStatusPerDate> visits)
    {
        Open();
        this.playerName.text = RelationsManager.ActualChosenRelatedPlayer.Name;
        AtlasManager.SetIconAtlas("Kunde_" + RelationsManager.ActualChosenRelatedPlayer.Avatar, ref this.spritePlayerIcon);
        this.dateInfos[0].Initialize(visits[0].Visit, true);
        this.dateInfos[1].Initialize(visits[1].Visit, false);
        // Rows from index 2 take visits[i], so visits needs at least as many entries as dateInfos.
        for (int i = 2; i < this.dateInfos.Count; i++)
        {
            this.dateInfos[i].Initialize(visits[i]);
        }
    }

    public void OnClickToNextFriend()
    {
        RelationsManager.InitializeNextFriendInfoWindow();
    }

    public void OnClickToPreviousFriend()
    {
        RelationsManager.InitializePreviousFriendInfoWindow();
    }

    public void OnClickVisitFarm()
    {
        GameManager.VisitFriendFarmRequest(RelationsManager.ActualChosenRelatedPlayer.ID, null);
    }

    public void OnClickSendMessage()
    {
        Close();
        MessageManager.Initialize(RelationsManager.ActualChosenRelatedPlayer.Name);
    }

    public void OnClickCancelFriendship()
    {
        RelationsManager.ShowCancelFriendshipPopup(RelationsManager.ActualChosenRelatedPlayer);
    }

    [Serializable]
    private class DateInfo
    {
        [SerializeField]
        private UILabel labelDate;

        [SerializeField]
        private UISprite spriteYourVisit;

        [SerializeField]
        private UISprite spriteFriendsVisit;

        public void Initialize(RelationsManager.VisitStatusPerDate visitStatus)
        {
            // Under German the date is rewritten from yyyy-MM-dd to dd.MM.yyyy; otherwise the raw
            // string is shown.
            this.labelDate.text = AlvarioLanguageTool.systemLanguage == "German" ? TimeAddon.ConvertDateString(visitStatus.Date, "yyyy-MM-dd", "dd.MM.yyyy") : visitStatus.Date;
            this.SetSprites(visitStatus.Visit);
        }

        public void Initialize(RelationsManager.VisitStatus visitStatus, bool isToday)
        {
            this.labelDate.text = TranslationManager.GetTranslation(isToday ? "friendInfo_today" : "friendInfo_yesterday");
            this.SetSprites(visitStatus);
        }

        private void SetSprites(RelationsManager.VisitStatus visitStatus)
        {
            // CompletedVisit fills both hearts, PlayerVisitedFriend only yours,
            // FriendVisitedPlayer only the friend's; any other status leaves both at heart0.
            this.spriteYourVisit.spriteName = visitStatus == RelationsManager.VisitStatus.CompletedVisit || visitStatus == RelationsManager.VisitStatus.PlayerVisitedFriend ? "heart3" : "heart0";
            this.spriteFriendsVisit.spriteName = visitStatus == RelationsManager.VisitStatus.CompletedVisit || visitStatus == RelationsManager.VisitStatus.FriendVisitedPlayer ? "heart3" : "heart0";
        }
    }
}
