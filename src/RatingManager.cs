/*
 * Opens the rating window or the diamonds info window for players at level 10 or above, and
 * nothing below that.
 */
using UnityEngine;

public class RatingManager : MonoBehaviour
{
    public static bool ShowRatingWindow
    {
        get { return PlayerPrefs.GetInt("ShowRatingWindow", 1) == 1; }
        set { PlayerPrefs.SetInt("ShowRatingWindow", value ? 1 : 0); }
    }

    public static void Initialize()
    {
        if (GameManager.Player.Level >= 10)
        {
            // PlayerPrefs defaults the flag to 1 (on). With the flag on, level 12 opens the rating
            // window and level 13 opens diamonds info.
            if (ShowRatingWindow && GameManager.Player.Level % 2 == 0)
            {
                GameManager.GetGUIElement(typeof(GUIRating)).Open();
            }
            else
            {
                GameManager.GetGUIElement(typeof(GUIBuyDiamondsInfo)).Open();
            }
        }
    }
}
