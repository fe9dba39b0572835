/*
 * Fills one highscore row with rank, name and points, using N0 formatting for the device language.
 * All three labels get the own-player colour when the name equals the searched player name.
 */
using UnityEngine;

using Alvario.Languages;

public class GUIPonyHighscoreElement : MonoBehaviour
{
    [SerializeField] private UILabel labelRank;
    [SerializeField] private UILabel labelName;
    [SerializeField] private UILabel labelPoints;

    [SerializeField] private Color colorNormal;
    [SerializeField] private Color colorOdd;
    [SerializeField] private Color colorOwnPlayer;

    public void Initialize(NewspaperManager.PonyPlayerRank data)
    {
        labelRank.text = data.Rank.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelName.text = data.Name;
        labelPoints.text = data.Points.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // Exact string comparison; rows with other names keep their current label colours.
        if(data.Name == HighscoreManager.PlayerNameSearched)
        {
            labelRank.color = colorOwnPlayer;
            labelName.color = colorOwnPlayer;
            labelPoints.color = colorOwnPlayer;
        }
    }
}
