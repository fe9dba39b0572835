/*
 * Popup whose only behaviour is closing itself when its close button is clicked.
 */
using UnityEngine;

public class GUIPonyInfo : GUIBase
{
    public void OnClickClose()
    {
        Close();
    }
}
