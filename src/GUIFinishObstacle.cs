/*
 * Popup offering to finish an obstacle at once: Initialize opens it, stores the cost and fills in
 * the formatted amount and the ruin or normal description. The accelerate button then finishes the
 * obstacle through ObstacleManager, or opens the not-enough-currency window.
 */
using Alvario.Languages;
using UnityEngine;

public class GUIFinishObstacle : GUIBase
{
    [SerializeField]
    private UILabel labelDiamondAmount;

    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// Set by Initialize and compared with the player's Coins in OnClickAccelerate.
    /// </summary>
    private int cost { get; set; }

    public void Initialize(int costDiamonds, bool isRuin)
    {
        Open();

        this.cost = costDiamonds;

        this.labelDiamondAmount.text = costDiamonds.ToString("N0",
            LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        this.labelDescription.text = TranslationManager.GetTranslation(isRuin ? "popup_finishObstacle_descRuin" : "popup_finishObstacle_desc");
    }

    public void OnClickAccelerate()
    {
        if (GameManager.Player.Coins >= this.cost)
        {
            ObstacleManager.InstantFinishObstacle();
            Close();
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }
}
