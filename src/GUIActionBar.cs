using UnityEngine;
using Alvario.Languages;

/// <summary>
/// The HUD over the farm: the player's money, diamonds, level and experience, name and avatar,
/// the badges for unread messages, open friend invites and new shop items, and the buttons into
/// the shop, profile, relations, messages, payment, coin conversion and the friend hearts' rewards.
/// </summary>
public class GUIActionBar : GUIBase
{
    #region Inspector

    [SerializeField]
    private UILabel labelMoney;

    [SerializeField]
    private UILabel labelCoins;

    [SerializeField]
    private UILabel labelLevel;

    [SerializeField]
    private UILabel labelExperience;

    [SerializeField]
    private UISimpleBar barExperience;

    [SerializeField]
    private UILabel labelName;

    [SerializeField]
    private UILabel labelPlayerID;

    [SerializeField]
    private UISprite spriteAvatar;

    [SerializeField]
    private UILabel labelUnreadMessages;

    [SerializeField]
    private UILabel labelOpenFriendInvites;

    [SerializeField]
    private UILabel labelNewShopItems;

    [SerializeField]
    private UIButton buttonCrossPromotion;

    [SerializeField]
    private UIButton buttonFriendRewards;

    #endregion Inspector

    #region Methods

    /// <summary>
    /// Called when the remote settings arrive: the cross promotion button shows only while they
    /// switch it on.
    /// </summary>
    public void Initialize()
    {
        buttonCrossPromotion.gameObject.SetActive(RemoteSettingsManager.Instance.CrossPromo);

        UpdateUserStatus();
    }

    /// <summary>
    /// Refreshes everything from GameManager.Player and the managers' counters. Before the login
    /// has brought the player there is nothing to show.
    /// </summary>
    public void UpdateUserStatus()
    {
        if (GameManager.Player == null)
        {
            return;
        }

        labelMoney.text = GameManager.Player.Money.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelCoins.text = GameManager.Player.Coins.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelLevel.text = GameManager.Player.Level.ToString();
        labelName.text = GameManager.Player.Name;
        labelPlayerID.text = GameManager.Player.ID.ToString();
        AtlasManager.SetIconAtlas("Kunde_" + GameManager.Player.Avatar, ref spriteAvatar);

        // The bar covers the current level only: with level 5 starting at 1,000, level 6 at 2,000
        // and 1,500 points, it is half full and the label reads "1,500/2,000".
        labelExperience.text = GameManager.Player.Experience.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + GameManager.Player.ExperienceNextLevel.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        barExperience.MaxValue = GameManager.Player.ExperienceNextLevel - GameManager.Player.ExperienceCurrentLevel;
        barExperience.CurrentValue = GameManager.Player.Experience - GameManager.Player.ExperienceCurrentLevel;

        // Each badge is hidden while its count is 0.
        labelUnreadMessages.text = MessageManager.UnreadMessages.ToString();
        labelUnreadMessages.gameObject.SetActive(MessageManager.UnreadMessages > 0);
        labelOpenFriendInvites.text = RelationsManager.OpenFriendInvites.ToString();
        labelOpenFriendInvites.gameObject.SetActive(RelationsManager.OpenFriendInvites > 0);
        labelNewShopItems.text = ShopManager.NewShopEntries.Count.ToString();
        labelNewShopItems.gameObject.SetActive(ShopManager.NewShopEntries.Count > 0);
    }

    /// <summary>
    /// Opens the shop on the tab it showed last.
    /// </summary>
    public void OnClickShop()
    {
        ShopManager.Initialize();
    }

    public void OnClickProfile()
    {
        ProfileManager.Initialize(ProfileManager.ProfileTab.Stats);
    }

    public void OnClickRelations()
    {
        RelationsManager.Initialize();
    }

    public void OnClickMessages()
    {
        MessageManager.Initialize(MessageManager.Tab.MessageInbox);
    }

    /// <summary>
    /// The plus beside the diamonds.
    /// </summary>
    public void OnClickPayment()
    {
        GameManager.OpenPaymentWindow();
    }

    /// <summary>
    /// The plus beside the money: diamonds are converted into money.
    /// </summary>
    public void OnClickCoinConvert()
    {
        CoinConvertManager.InitializeRequest();
    }

    /// <summary>
    /// The friend hearts' rewards are there to take once the hearts reach their first level.
    /// </summary>
    public void UpdateFriendRewards()
    {
        buttonFriendRewards.gameObject.SetActive(FriendRewardManager.HasEnoughHearts);
    }

    public void OnClickFriendRewards()
    {
        FriendRewardManager.Initialize();
    }

    public void OnClickCrossPromotion()
    {
        CrossPromotionManager.Show();
    }

    #endregion Methods
}
