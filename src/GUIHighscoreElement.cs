/*
 * Fills one row of the highscore table from a HighscoreData entry and handles its friend request
 * button. Initialize stores the player name, which OnClickFriendRequest passes on later, so
 * Initialize must run before a click.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIHighscoreElement : MonoBehaviour
{
    [SerializeField] private UILabel labelRank;
    [SerializeField] private UILabel labelName;
    [SerializeField] private UILabel labelPoints;
    [SerializeField] private UILabel labelTasks;
    [SerializeField] private UILabel labelQuests;
    [SerializeField] private UISprite spriteBackground;
    [SerializeField] private Color colorNormal;
    [SerializeField] private Color colorOdd;
    [SerializeField] private Color colorOwnPlayer;
    [SerializeField] private UIButton buttonFriendRequest;

    public string PlayerName { get; private set; }

    public void Initialize(HighscoreManager.HighscoreData data, bool isOdd)
    {
        PlayerName = data.Name;

        // set labels
        labelRank.text = data.Rank.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelName.text = PlayerName;
        labelPoints.text = data.Level + " (" + data.Points.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + ")";
        labelTasks.text = data.Tasks.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelQuests.text = data.Quests.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // set colors
        spriteBackground.color = isOdd ? colorOdd : colorNormal;

        // hide the friend request button for blocked players and for the own player name
        buttonFriendRequest.gameObject.SetActive(!data.BlockedForPlayer && data.Name != GameManager.Player.Name);

        // set color for searched player
        if (data.Name == HighscoreManager.PlayerNameSearched)
        {
            labelRank.color = colorOwnPlayer;
            labelName.color = colorOwnPlayer;
            labelPoints.color = colorOwnPlayer;
            labelQuests.color = colorOwnPlayer;
            labelTasks.color = colorOwnPlayer;
        }
    }

    public void OnClickFriendRequest()
    {
        RelationsManager.AddFriendRequestPopup(PlayerName);
    }

    public void OnClickSendMessage()
    {

    }
}
