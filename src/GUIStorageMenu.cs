/*
 * Shows the contents of the selected storage building as a grid of item slots with a fill bar.
 * Initialize checks that the selected building is a BuildingStorage and destroys any previous
 * slots. It then creates one slot per item, pads the grid with empty slots up to twelve, and
 * compares the summed item amounts with the given capacity. Created slots are tracked in
 * storageMenuItems so that both a new Initialize and Close can destroy them. A delayed SortGrid
 * call repositions the grid once layout has run.
 */
using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine;

public class GUIStorageMenu : GUIBase 
{
    #region UI VARIABLES

    public GUIStorageMenuItem StorageMenuItemPrefab;
    public UISimpleBar ProgressBarCapacity;
    public UIGrid ItemGrid;

    [SerializeField]
    private UIScrollView scrollviewItemElements;
    [SerializeField]
    private Color colorProgressBarValid;

    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UIButton buttonBuyTools;
    [SerializeField]
    private GUIUpgradeButton buttonUpgrade;

    #endregion

    #region NON UI VARIABLES

    /// <summary>
    /// Holds every slot instantiated by Initialize until DestroyElements removes it.
    /// </summary>
    private readonly List<GUIStorageMenuItem> storageMenuItems = new List<GUIStorageMenuItem>();

    #endregion

    #region METHODS

    public void Initialize(List<ProductionManager.Item> items, int capacity)
    {
        // With nothing selected, or a selection that is not storage, the window closes instead of
        // showing.
        if (GameManager.SelectedBuilding == null || GameManager.SelectedBuilding is BuildingStorage == false)
        {
            OnClickClose();
            return;
        }

        labelHeader.text = TranslationManager.GetTranslation(((BuildingStorage)GameManager.SelectedBuilding).IsSilo ? "storage_head_silo" : "storage_head");
        
        // Only non-silo storage offers the tool purchase button.
        buttonBuyTools.gameObject.SetActive(!((BuildingStorage)GameManager.SelectedBuilding).IsSilo);

        buttonUpgrade.CheckAvailability();

        DestroyElements();

        var capacityValue = 0;

        // Runs up to whichever is larger, items.Count or 12. Five items give five filled and seven
        // empty slots; fifteen items give fifteen slots and none empty.
        for (int i = 0; i < items.Count || i < 12; i++)
        {
            var itemContainer = ((GameObject)Instantiate(StorageMenuItemPrefab.gameObject)).GetComponent<GUIStorageMenuItem>();

            // Parenting to the grid with unit scale lets UIGrid arrange the new slot.
            itemContainer.transform.parent = ItemGrid.transform;
            itemContainer.transform.localScale = Vector3.one;

            if (i < items.Count)
            {
                itemContainer.Initialize(items[i], GUIStorageMenuItem.StorageMenuItemType.Storage);
                // Capacity use is the sum of item amounts, not the number of item kinds.
                capacityValue += items[i].Amount;
            }
            else
            {
                itemContainer.InitializeEmptyField();
            }

            storageMenuItems.Add(itemContainer);
        }

        ItemGrid.repositionNow = true;

        ProgressBarCapacity.MaxValue = capacity;
        ProgressBarCapacity.CurrentValue = capacityValue;

        // Invoke finds SortGrid by name after 0.1 s, so the string must match the method name.
        Invoke("SortGrid", 0.1f);

        // Below capacity the bar's color tween is switched off and a fixed color is set; at or
        // above capacity the tween is played forward.
        if (capacity > capacityValue)
        {
            ProgressBarCapacity.Bar.GetComponent<TweenColor>().enabled = false;
            ProgressBarCapacity.Bar.color = colorProgressBarValid;
        }
        else
        {
            ProgressBarCapacity.Bar.GetComponent<TweenColor>().PlayForward();
        }
    }

    public override void Close()
    {
        DestroyElements();

        base.Close();
    }

    private void DestroyElements()
    {
        // Destroys slots from the front until the list is empty.
        while (storageMenuItems.Count > 0)
        {
            Destroy(storageMenuItems[0].gameObject);
            storageMenuItems.RemoveAt(0);
        }
    }

    #endregion

    #region EVENT HANDLING

    public void OnClickBuyTools()
    {
        // Closes this window first and then opens the shop on its tools tab.
        OnClickClose();
        ShopManager.ActualShopTab = ShopManager.ShopTab.Tools;
        ShopManager.Initialize();
    }

    /// <summary>
    /// Repositions the grid and resets the scroll view only when the first slot's world x is above
    /// 0.
    /// </summary>
    public void SortGrid()
    {
        if (ItemGrid.transform.GetChild(0).position.x > 0)
        {
            ItemGrid.Reposition();
            scrollviewItemElements.ResetPosition();
        }
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow(false);
    }

    #endregion
}
