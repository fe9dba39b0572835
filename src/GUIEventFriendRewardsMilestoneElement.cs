using UnityEngine;
using Alvario.Languages;

/// <summary>
/// This class provides the functionality for a milestone element of the friend reward event.
/// </summary>
public class GUIEventFriendRewardsMilestoneElement : MonoBehaviour
{
    #region UnityEditor Variables

    /// <summary>
    /// The object to display if the player reached the milestone.
    /// </summary>
    [SerializeField] private GameObject milestoneReachedObject;

    /// <summary>
    /// The object to display if the player has not reached the milestone yet.
    /// </summary>
    [SerializeField] private GameObject milestoneNotReachedObject;

    /// <summary>
    /// The label to display the amount of points that is needed to reach the milestone.
    /// </summary>
    [SerializeField] private UILabel labelAmount;

    #endregion

    /// <summary>
    /// Shows the points needed and switches between the two state objects, so exactly one of them
    /// is active. Reaching the amount exactly counts as reached; for example, 500 points at a
    /// milestone of 500 shows it as reached.
    /// </summary>
    public void Initialize(int milestoneAmount, int playerAmount)
    {
        labelAmount.text = milestoneAmount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(UnityEngine.Application.systemLanguage));

        bool milestoneReached = playerAmount >= milestoneAmount;
        milestoneReachedObject.SetActive(milestoneReached);
        milestoneNotReachedObject.SetActive(!milestoneReached);
    }
}
