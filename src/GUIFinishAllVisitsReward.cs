/*
 * Shows the rewards for finishing all visits in a scrollable grid: Initialize creates one display
 * for money, one for experience and one for each reward item, and Close destroys them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvario;
using Alvario.Languages;

public class GUIFinishAllVisitsReward : GUIBase
{
    [SerializeField]
    private GUIItemCount itemDisplayPrefab;
    [SerializeField]
    private UIGrid table;
    [SerializeField]
    private UIScrollView scrollView;

    /// <summary>
    /// Displays created by Initialize. They are destroyed only in Close, so a second Initialize
    /// without a Close adds to the existing ones.
    /// </summary>
    private List<GUIItemCount> itemDisplays = new List<GUIItemCount>();

   /// <summary> initialize layout </summary>
    public void Initialize(int moneyReward, int experienceReward, List<ProductionManager.Item> itemRewards)
    {
        Open();

        // Money or experience of zero or less gets no display.
        if (moneyReward > 0)
        {
            GUIItemCount itemDisplayMoney = Instantiate(itemDisplayPrefab.gameObject).GetComponent<GUIItemCount>();
            itemDisplayMoney.Initialize("upcoin", moneyReward + " " + TranslationManager.GetTranslation("money"));
            itemDisplayMoney.transform.parent = table.transform;
            itemDisplayMoney.transform.localScale = Vector3.one;
            itemDisplays.Add(itemDisplayMoney);
        }

        if (experienceReward > 0)
        {
            GUIItemCount itemDisplayExperience = Instantiate(itemDisplayPrefab.gameObject).GetComponent<GUIItemCount>();
            itemDisplayExperience.Initialize("Level", experienceReward + " " + TranslationManager.GetTranslation("experience"));
            itemDisplayExperience.transform.parent = table.transform;
            itemDisplayExperience.transform.localScale = Vector3.one;
            itemDisplays.Add(itemDisplayExperience);
        }

        if (itemRewards != null)
        {
            foreach (ProductionManager.Item itemReward in itemRewards)
            {
                GUIItemCount itemDisplayItem = Instantiate(itemDisplayPrefab.gameObject).GetComponent<GUIItemCount>();
                // Each item display reads as the amount followed by the translated item name.
                itemDisplayItem.Initialize("Icon_" + itemReward.ItemID, itemReward.Amount + " " + TranslationManager.GetTranslation(ProductionManager.GetItemName(itemReward.ItemID)));
                itemDisplayItem.transform.parent = table.transform;
                itemDisplayItem.transform.localScale = Vector3.one;
                itemDisplays.Add(itemDisplayItem);
            }
        }

        // The grid lays out the new children, and the coroutine resets the scroll view one frame
        // later.
        table.repositionNow = true;
        StartCoroutine(ResetScrollviewCoroutine());
    }

    public override void Close()
    {
        if (itemDisplays != null && itemDisplays.Count > 0)
        {
            itemDisplays.ForEach(obj => Destroy(obj.gameObject));
            itemDisplays.Clear();
        }

        base.Close();
    }

    /// <summary>
    /// Reset the scrollview after a delay
    /// </summary>
    private IEnumerator ResetScrollviewCoroutine()
    {
        // Waits one frame so that the reset follows the grid reposition requested in Initialize.
        yield return null;
        scrollView.ResetPosition();
    }
}
