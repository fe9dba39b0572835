/*
 * Popup for speeding up a truck. Initialize opens it and stores and displays the cost. The
 * accelerate click checks the cost against Player.Coins, sends the request or opens the
 * not-enough-currency window, and then always closes.
 */
using UnityEngine;

public class GUITruckAccelerate : GUIBase
{

    private int cost { get; set; }
    [SerializeField]
    private UILabel labelDiamondAmount;

    public void Initialize(int costDiamonds)
    {
        Open();
        cost = costDiamonds;
        labelDiamondAmount.text = cost.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void OnClickAccelerate()
    {
        if (GameManager.Player.Coins >= cost)
        {
            TradingManager.AccelerateTruckRequest();
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }

        Close();
    }

    /// <summary>
    /// Unity calls this with false when the app resumes, and the popup then closes. The cost stored
    /// before the pause is therefore not acted on.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            Close();
        }
    }
}
