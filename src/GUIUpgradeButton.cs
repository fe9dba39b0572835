/*
 * Upgrade button for the selected building. It is enabled only when UpgradeManager has an upgrade
 * for that building, and a click opens the upgrade menu.
 */
using UnityEngine;

public class GUIUpgradeButton : MonoBehaviour
{

    public UIButton Button;

    public void CheckAvailability()
    {
        // With nothing selected, the button keeps whatever state it had before.
        if (GameManager.SelectedBuilding != null)
        {
            bool isEnabled = UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value) != null;
            Button.isEnabled = isEnabled;
        }
    }

    public void OnClickUpgrade()
    {
        UpgradeManager.InitializeMenu();
    }
}
