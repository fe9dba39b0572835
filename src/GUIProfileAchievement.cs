/*
 * Paged list of player achievements in the profile window, filterable to all, next or finished.
 * Every change of page or filter destroys the current element objects and restarts
 * InitializeAchievements. That coroutine picks the list for the current filter, sets the page
 * input's range, waits one frame and instantiates up to elementsPerPage elements for the current
 * page into the table. It then schedules ClearTable 0.2 seconds later to trim surplus table
 * children, and Close destroys the elements as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Alvario.Languages;

public class GUIProfileAchievement : GUIBase
{
    private enum AchievementToggleState
	{
        All,
        Next,
        Finished
	}

    [SerializeField] private GUIProfileAchievementElement achievementElementPrefab;
    [SerializeField] private UITable table;
    /// <summary>
    /// Page size; must be positive, since it divides the achievement count and bounds the creation
    /// loop.
    /// </summary>
    [SerializeField] private int elementsPerPage;

    [SerializeField] private UIToggle toggleDisplayNextAchievements;
    [SerializeField] private UIToggle toggleDisplayFinishedAchievements;
    [SerializeField] private UILabel labelWarning;

    [SerializeField] private UINumberInput inputPage;

    private AchievementToggleState achievementToggleState;
    private List<GUIProfileAchievementElement> achievementElements = new List<GUIProfileAchievementElement>();
    /// <summary>
    /// One-based page number.
    /// </summary>
    private int actualPage = 1;
    private int maxPages;

    public override void Open()
    {
        base.Open();
        // Unity cannot start a coroutine on an inactive object, so nothing is built while the
        // window is hidden.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(InitializeAchievements());
        }
    }

    public override void Close()
    {
        achievementElements.ForEach(obj => Destroy(obj.gameObject));
        achievementElements.Clear();
        base.Close();
    }

    public void OnChangePage()
    {
        if (gameObject.activeInHierarchy)
        {
            // Reads the page from the number input, which calls this method through the delegate
            // set up in InitializeAchievements.
            actualPage = inputPage.ActualValue;
            achievementElements.ForEach(obj => Destroy(obj.gameObject));
            achievementElements.Clear();
            StartCoroutine(InitializeAchievements());
        }
    }

    /// <summary>
    /// Sets the page directly without reading the input, then rebuilds; InitializeAchievements
    /// passes the new value back to the page input.
    /// </summary>
    public void JumpToPage(int page)
    {
        actualPage = page;
        achievementElements.ForEach(obj => Destroy(obj.gameObject));
        achievementElements.Clear();
        StartCoroutine(InitializeAchievements());
    }

    public void OnClickToggleDisplay()
    {
        // The two toggles act as mutually exclusive filters: switching one on clears the other.
        if (UIToggle.current.value)// just toggled
        {
            if (UIToggle.current == toggleDisplayFinishedAchievements)
            {
                toggleDisplayNextAchievements.value = false;
                ToggleDisplay(AchievementToggleState.Finished);
            }
            else if (UIToggle.current == toggleDisplayNextAchievements)
            {
                toggleDisplayFinishedAchievements.value = false;
                ToggleDisplay(AchievementToggleState.Next);
            }
        }
        else
        {
            // When a toggle is switched off and neither is still on, the view falls back to All;
            // the state check skips a rebuild when All is already shown.
            if (achievementToggleState != AchievementToggleState.All && !toggleDisplayFinishedAchievements.value && !toggleDisplayNextAchievements.value)
            {
                ToggleDisplay(AchievementToggleState.All);
            }
        }
    }

    private void ToggleDisplay(AchievementToggleState state)
    {
        if (gameObject.activeInHierarchy)
        {
            achievementToggleState = state;
            // A filter change always starts again at page 1.
            actualPage = 1;

            achievementElements.ForEach(obj => Destroy(obj.gameObject));
            achievementElements.Clear();
            StartCoroutine(InitializeAchievements());
        }
    }

    private IEnumerator InitializeAchievements()
    {
        List<AchievementManager.Achievement> achievements;
        switch (achievementToggleState)
        {
            case AchievementToggleState.All:
                achievements = AchievementManager.Achievements;
                break;
            case AchievementToggleState.Next:
                achievements = AchievementManager.GetOnlyNextAchievements();
                break;
            case AchievementToggleState.Finished:
                achievements = AchievementManager.GetOnlyFinishedAchievements();
                break;
            default:
                achievements = AchievementManager.Achievements;
                break;
        }

        labelWarning.gameObject.SetActive(achievements == null || achievements.Count == 0);

        // For example, 23 achievements at 10 per page give 3 pages, and an empty list gives 0.
        maxPages = Mathf.CeilToInt((float)achievements.Count / elementsPerPage);
        inputPage.Initialize(new EventDelegate(this, "OnChangePage"), actualPage, maxPages, 1);

        // Unity's Destroy takes effect at the end of the frame, so the new elements are added a
        // frame after the old ones were marked for removal.
        yield return null;

        // Page 3 at 10 per page covers indices 20 to 29; only indices below the count are created,
        // so the last page may be short.
        for (int i = (actualPage - 1) * elementsPerPage; i < actualPage * elementsPerPage; i++)
        {
            if (i < achievements.Count)
            {
                GUIProfileAchievementElement element = Instantiate(achievementElementPrefab) as GUIProfileAchievementElement;
                element.transform.parent = table.transform;
                element.transform.localScale = Vector3.one;
                element.Initialize(achievements[i]);
                achievementElements.Add(element);
            }
        }

        table.repositionNow = true;
        // Runs ClearTable after 0.2 seconds.
        Invoke("ClearTable", 0.2f);
    }

    public void ClearTable()
    {
        if (table.transform.childCount > elementsPerPage)
        {
            // Removes children from the end until elementsPerPage remain; for example, 13 children
            // at 10 per page destroys indices 12, 11 and 10.
            for (int i = table.transform.childCount; i > elementsPerPage; i--)
            {
                Destroy(table.transform.GetChild(i - 1).gameObject);//Remove the doubles
            }
        }
    }
}
