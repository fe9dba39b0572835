using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Participation ui for a contest
/// </summary>
public class GUIGuildContestParticipation : GUIBase {

    /// <summary>
    /// This instance
    /// </summary>
    private static GUIGuildContestParticipation instance;

    /// <summary>
    /// The current bonus elements if you need to destroy them all again at one point
    /// </summary>
    private List<GUIGuildContesBonusElement> currentBonusElements;

    /// <summary>
    /// The contest you can participate in
    /// </summary>
    private GuildManager.Contest currentContest;

    /// <summary>
    /// UIGrid that holds the bonus elements
    /// </summary>
    [SerializeField]
    private UIGrid gridBonus;

    [SerializeField]
    private UILabel labelContestName;

    /// <summary>
    /// Is only active while loading or when there're no buffs
    /// </summary>
    [SerializeField]
    private UILabel labelLoading;

    [SerializeField]
    private GameObject prefabBonusElement;

    /// <summary>
    /// Scroller
    /// </summary>
    [SerializeField]
    private UIScrollView scrollViewBonus;

    [SerializeField]
    private UISprite spriteContestItem;

    /// <summary>
    /// Updates the buff options
    /// </summary>
    /// <param name="buffs"></param>
    public static void UpdateBuffOptions(List<GuildManager.ContestBuff> buffs) {
        // instance is set in Awake, so this needs the window to have woken at least once. Old
        // elements are removed first so repeated answers don't stack up.
        instance.ClearBuffs();

        // With no buffs, no element is added at all, not even the free slot.
        if (buffs.Count == 0) {
            instance.labelLoading.gameObject.SetActive(true);
            instance.labelLoading.text = TranslationManager.GetTranslation("guildContest_noBuffs");
            return;
        }

        instance.labelLoading.gameObject.SetActive(false);

        GUIGuildContesBonusElement element;

        foreach (var buff in buffs) {

            element = Instantiate(instance.prefabBonusElement).GetComponent<GUIGuildContesBonusElement>();
            element.gameObject.SetActive(true);
            // Setting parent keeps the world scale, so the local scale is reset to 1 to fit the
            // grid.
            element.transform.parent = instance.gridBonus.transform;
            element.transform.localScale = new Vector3(1, 1, 1);
            element.Initialize(buff, instance.currentContest);
            instance.currentBonusElements.Add(element);
        }

        // Add a 0 bonus slot
        element = Instantiate(instance.prefabBonusElement).GetComponent<GUIGuildContesBonusElement>();
        element.gameObject.SetActive(true);
        element.transform.parent = instance.gridBonus.transform;
        element.transform.localScale = new Vector3(1, 1, 1);
        element.Initialize(null, instance.currentContest);
        instance.currentBonusElements.Add(element);

        // Lays out the new elements, then scrolls back to the start.
        instance.gridBonus.Reposition();
        instance.scrollViewBonus.ResetPosition();
    }

    public void Initialize(GuildManager.Contest contest) {

        currentContest = contest;

        Open();
        AtlasManager.SetIconAtlas("Icon_" + contest.ItemID, ref spriteContestItem);
        labelContestName.text = TranslationManager.GetTranslation("guildContest_participateDesc").Replace("%%CONTEST%%", contest.Name);

        // Old options are removed while new ones load. UpdateBuffOptions replaces the loading text
        // when they arrive.
        ClearBuffs();

        labelLoading.gameObject.SetActive(true);
        labelLoading.text = TranslationManager.GetTranslation("guildContest_loadingBuff");
        NetworkRequests.GetGuildContestBuffOptions();
    }

    private void Awake() {
        instance = this;
        currentBonusElements = new List<GUIGuildContesBonusElement>();
    }

    /// <summary>
    /// Clears the buffs.
    /// </summary>
    private void ClearBuffs() {

        foreach (var bonus in currentBonusElements) {
            // DestroyImmediate is used instead of Destroy so the elements leave the grid at once,
            // and a Reposition in the same frame doesn't count them.
            DestroyImmediate(bonus.gameObject);
        }

        currentBonusElements.Clear();

    }
}
