/*
 * Fills a scrolling highscore table from the static HighscoreManager state and sends the user's
 * sort, page, search and jump requests back to HighscoreManager.Initialize or SearchPlayer. Open
 * reads the current sorting, searched name, page and rows, rebuilds one GUIHighscoreElement per
 * row under the table, and then starts a coroutine that focuses the searched player's row. The
 * highscoreElements list owns the spawned rows, and both Open and Close destroy them, so reopening
 * never stacks old rows under new ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Highscore tab panel; every value it shows is read from HighscoreManager when Open runs.
/// </summary>
public class GUIProfileHighscore : GUIBase {

  [SerializeField] private GUIHighscoreElement highscoreElementPrefab;

  [SerializeField] private UITable table;
  [SerializeField] private UIScrollView scrollView;
  [SerializeField] private UIScrollBar scrollBar;

  [SerializeField] private UILabel labelPlayerName;
  [SerializeField] private UIToggle togglePoints;
  [SerializeField] private UIToggle toggleTasks;
  [SerializeField] private UIToggle toggleCustomers;
  [SerializeField] private UINumberInput inputPage;

  /// <summary>
  /// Rows created by the last Open, kept so DestroyElements can remove them before a rebuild or on
  /// Close.
  /// </summary>
  private List<GUIHighscoreElement> highscoreElements = new List<GUIHighscoreElement>();

  public override void Open() {

    base.Open();

    // If the panel is still inactive after base.Open, setup is skipped, because Unity cannot start
    // the coroutine at the end on an inactive object.
    if (gameObject.activeInHierarchy) {

      // Setting these values can fire the toggle handlers, but each handler first checks that the
      // sorting differs, so matching the current sort triggers no reload.
      togglePoints.value = HighscoreManager.Sorting == HighscoreManager.HighscoreSorting.Score;
      toggleTasks.value = HighscoreManager.Sorting == HighscoreManager.HighscoreSorting.Tasks;
      toggleCustomers.value = HighscoreManager.Sorting == HighscoreManager.HighscoreSorting.Quests;

      labelPlayerName.text = string.IsNullOrEmpty(HighscoreManager.PlayerNameSearched) ? "..." : HighscoreManager.PlayerNameSearched;

      // HighscoreManager pages are zero-based and the input is one-based: CurrentPage 0 shows as
      // 1, and OnChangePage subtracts the 1 again.
      inputPage.Initialize(new EventDelegate(this, "OnChangePage"), HighscoreManager.CurrentPage + 1, HighscoreManager.MaxPages);

      DestroyElements();

      // Alternates per row, so rows get false, true, false and so on, for striped backgrounds.
      bool odd = false;

      foreach (var data in HighscoreManager.Highscore) {

        var el = Instantiate(highscoreElementPrefab.gameObject).GetComponent<GUIHighscoreElement>();
        el.transform.parent = table.transform;
        el.transform.localScale = Vector3.one;
        el.Initialize(data, odd);

        odd = !odd;

        highscoreElements.Add(el);

      }

      // Asks the UITable to lay out the newly parented rows.
      table.repositionNow = true;

      StartCoroutine(CenterOnSearchString());

    }

  }

  /// <summary>
  /// Runs when the points toggle changes. It reloads from page 0 only when the toggle turned on and
  /// the sorting is not already Score, so a toggle turning off does nothing.
  /// </summary>
  public void TogglePoints() {

    if (togglePoints.value && HighscoreManager.Sorting != HighscoreManager.HighscoreSorting.Score) {

      HighscoreManager.Initialize(HighscoreManager.HighscoreSorting.Score, 0);

    }

  }

  public void ToggleCustomers() {

    if (toggleCustomers.value && HighscoreManager.Sorting != HighscoreManager.HighscoreSorting.Quests) {

      HighscoreManager.Initialize(HighscoreManager.HighscoreSorting.Quests, 0);

    }

  }

  public void ToggleTasks() {

    if (toggleTasks.value && HighscoreManager.Sorting != HighscoreManager.HighscoreSorting.Tasks) {

      HighscoreManager.Initialize(HighscoreManager.HighscoreSorting.Tasks, 0);

    }

  }

  /// <summary>
  /// Turns the one-based input value back into a zero-based page, so entering 3 requests page 2.
  /// </summary>
  public void OnChangePage() {

    HighscoreManager.Initialize(inputPage.ActualValue - 1);

  }

  public void OnClickSearch() {

    HighscoreManager.SearchPlayer();

  }

  public void OnClickJump() {

    HighscoreManager.Initialize(GameManager.Player.Name);

  }

  /// <summary>
  /// Rows are destroyed before base.Close runs.
  /// </summary>
  public override void Close() {

    DestroyElements();

    base.Close();

  }

  private void DestroyElements() {

    // Destroy is deferred to the end of the frame, but the list is cleared at once so new rows can
    // be added straight away.
    highscoreElements.ForEach(obj => {
      Destroy(obj.gameObject);
    });

    highscoreElements.Clear();

  }

  private IEnumerator CenterOnSearchString() {

    // Waits two frames after Open so the table reposition requested there can happen before a row
    // is looked up.
    yield return null;
    yield return null;

    var element = highscoreElements.Find(obj => {
      return obj.PlayerName == HighscoreManager.PlayerNameSearched;
    });

    // Falls back to resetting the scroll view when no name was searched, for example an empty
    // name, or when no row's PlayerName matches it.
    if (!string.IsNullOrEmpty(HighscoreManager.PlayerNameSearched) && element != null) {

      var cenOn = element.gameObject.AddComponent<UICenterOnChild>();
      cenOn.enabled = false;

    } else {

      scrollView.ResetPosition();

    }

  }

}
