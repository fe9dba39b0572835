/*
 * Profile window shell with three tabs: stats, achievements and highscore. Each click handler
 * passes a tab value to ProfileManager.Initialize instead of switching tabs directly. The
 * ChangeTabTo methods light exactly one of the three tab overlays. The OpenTab methods set the
 * translated header and open one tab panel while closing the other two. CloseAllTabs clears the
 * header and closes every tab.
 */
using UnityEngine;

public class GUIProfileMenu : GUIBase {

  [SerializeField] private GameObject tabOverlayStats;
  [SerializeField] private GameObject tabOverlayAchievements;
  [SerializeField] private GameObject tabOverlayHighscore;

  [SerializeField] private GUIBase tabStats;
  [SerializeField] private GUIBase tabAchievements;
  [SerializeField] private GUIBase tabHighscore;

  [SerializeField] private UILabel labelHeader;
    
	/// <summary>
	/// Tabs are closed before the window is closed through GameManager.
	/// </summary>
	public void OnClickClose() {
    CloseAllTabs();
		GameManager.CloseOpenWindow(false);
	}

  public void OnClickHighscore() {

    ProfileManager.Initialize(ProfileManager.ProfileTab.Highscore);

  }

  public void OnClickAchievements() {

    ProfileManager.Initialize(ProfileManager.ProfileTab.Achievement);

  }

  public void OnClickStats() {

    ProfileManager.Initialize(ProfileManager.ProfileTab.Stats);

  }

  /// <summary>
  /// Each ChangeTabTo method leaves exactly one overlay active and the other two inactive.
  /// </summary>
  public void ChangeTabToHighscore() {

    tabOverlayStats.SetActive(false);
    tabOverlayAchievements.SetActive(false);
    tabOverlayHighscore.SetActive(true);

  }

  public void ChangeTabToAchievements() {

    tabOverlayStats.SetActive(false);
    tabOverlayAchievements.SetActive(true);
    tabOverlayHighscore.SetActive(false);

  }

  public void ChangeTabToStats() {

    tabOverlayStats.SetActive(true);
    tabOverlayAchievements.SetActive(false);
    tabOverlayHighscore.SetActive(false);

  }

  /// <summary>
  /// Each OpenTab method sets the header from a translation key, opens its own panel and closes the
  /// other two.
  /// </summary>
  public void OpenTabStats() {

    labelHeader.text = TranslationManager.GetTranslation("profile_statsHead");

    tabAchievements.Close();
    tabHighscore.Close();
    tabStats.Open();

  }

  public void OpenTabAchievements() {

    labelHeader.text = TranslationManager.GetTranslation("profile_achievementsHead");

    tabAchievements.Open();
    tabHighscore.Close();
    tabStats.Close();

  }

  public void OpenTabHighscore() {

    labelHeader.text = TranslationManager.GetTranslation("profile_highscoreHead");

    tabAchievements.Close();
    tabHighscore.Open();
    tabStats.Close();

  }

  /// <summary>
  /// Leaves the header empty and all three tab panels closed.
  /// </summary>
  public void CloseAllTabs() {

    labelHeader.text = string.Empty;

    tabAchievements.Close();
    tabHighscore.Close();
    tabStats.Close();

  }

}
