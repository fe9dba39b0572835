using Alvario.Languages;
using UnityEngine;

/// <summary>
/// Found player in the search menu list
/// </summary>
public class GUISearchMenuItem : MonoBehaviour
{
    #region Members

    /// <summary>
    /// Name label
    /// </summary>
    public UILabel LabelName;

    /// <summary>
    /// Background sprite
    /// </summary>
    public UISprite SpriteBackground;

    /// <summary>
    /// Blocked/IsIgnored Sprite
    /// </summary>
    public UISprite SpriteBlocked;

    /// <summary>
    /// FriendInvite Sprite
    /// </summary>
    public UISprite SpriteFriendInvite;

    /// <summary>
    /// Label with level and points
    /// </summary>
    public UILabel LabelLevel;

    /// <summary>
    /// Normal color
    /// </summary>
    public Color NormalColor;

    /// <summary>
    /// Odd color
    /// </summary>
    public Color OddColor;

    /// <summary>
    /// Player data
    /// </summary>
    private RelationsManager.RelatedPlayer data;

    #endregion Members

    #region Methods

    /// <summary>
    /// Initializes the player search item
    /// </summary>
    /// <param name="player">Model with all player information</param>
    /// <param name="isOdd">Should it be odd</param>
    public void Initialize(RelationsManager.RelatedPlayer player, bool isOdd)
    {
        data = player;
        LabelName.text = data.Name;
        SpriteBackground.color = isOdd ? OddColor : NormalColor;
        // The blocked and invite icons appear only in Players mode. There exactly one of them
        // shows, depending on Blocked.
        SpriteBlocked.gameObject.SetActive(SearchManager.ActualSearchMode == SearchManager.SearchMode.Friends && data.Blocked);
        SpriteFriendInvite.gameObject.SetActive(SearchManager.ActualSearchMode == SearchManager.SearchMode.Friends && !data.Blocked);

        // The level label is hidden when either level or points is zero or below.
        if (data.Level <= 0 || data.Points <= 0)
        {
            LabelLevel.gameObject.SetActive(false);
        }
        else
        {
            LabelLevel.gameObject.SetActive(true);
            // Example: level 12 with 45000 points reads "12 (45,000)" in an English culture. The
            // separator follows the system language.
            LabelLevel.text = data.Level + " (" + data.Points.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + ")";
        }
    }

    /// <summary>
    /// Click of a MenuItem -> <see cref="SearchManager.ClickPlayer(RelationsManager.RelatedPlayer)"/>
    /// </summary>
    public void OnClick()
    {
        // In Players mode clicks on blocked players are ignored. In every other mode all clicks
        // are passed on.
        if (SearchManager.ActualSearchMode != SearchManager.SearchMode.Friends || !data.Blocked)
        {
            SearchManager.ClickPlayer(data);
        }
    }

    #endregion Methods
}
