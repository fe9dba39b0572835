/*
 * Switches the profile menu to one tab. It records the tab in ActualTab, closes every tab of the
 * GUIProfileMenu, then starts the matching manager and shows its tab.
 */
using UnityEngine;

public class ProfileManager : MonoBehaviour
{
    public enum ProfileTab
    {
        Stats,
        Highscore,
        Achievement
    }

    public static ProfileTab ActualTab { get; private set; }

    /// <summary>
    /// Closing all tabs comes first so only the requested one stays open, and a value outside the
    /// three cases leaves them all closed. Only the Achievement case also calls
    /// OpenTabAchievements.
    /// </summary>
    public static void Initialize(ProfileTab tab)
    {
        ActualTab = tab;
        ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).CloseAllTabs();

        switch (ActualTab)
        {
            case ProfileTab.Stats:
                StatsManager.Initialize();
                ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToStats();
                break;
            case ProfileTab.Highscore:
                HighscoreManager.Initialize();
                ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToHighscore();
                break;
            case ProfileTab.Achievement:
                AchievementManager.Initialize();
                ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToAchievements();
                ((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).OpenTabAchievements();
                break;
        }
    }
}
