using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maintains the Tavern ringmenu
/// </summary>
public class GUIRingMenuTavern : GUIBase
{
    #region Inspector

    /// <summary>
    /// Grid for productions
    /// </summary>
    [SerializeField]
    private UIGrid gridProductions;

    /// <summary>
    /// All productions controlled by this ringmenu
    /// </summary> 
    [SerializeField]
    private List<GUIRingMenuProduction> ringMenuProductions;

    /// <summary>
    /// All recipes controlled by this ringmenu
    /// </summary> 
    [SerializeField]
    private List<GUIRingMenuRecipe> ringMenuRecipes;

    /// <summary>
    /// Servant controlled by this ringmenu
    /// </summary>
    [SerializeField]
    private GUIRingMenuServant ringMenuServant;

    /// <summary>
    /// Button to page down
    /// </summary>
    [SerializeField]
    private UIButton scrollDownButton;

    /// <summary>
    /// Button to page up
    /// </summary>
    [SerializeField]
    private UIButton scrollUpButton;

    /// <summary>
    /// area to drop recipes
    /// </summary>
    [SerializeField]
    private UISprite spriteDropArea;

    /// <summary>
    /// Progress display for the tip generation
    /// </summary>
    [SerializeField]
    private UISprite spriteTipBar;

    #endregion Inspector

    #region Variables

    /// <summary>
    /// Index of the currently displayed recipe page [0,depends on amount of visitors]
    /// </summary>
    private int recipePage = 0;

    #endregion Variables

    #region Properties

    /// <summary>
    /// Returns the maximum available pages
    /// </summary>
    private int MaxRecipePages
    {
        get
        {
            // Counts the customers plus one extra "add" slot unless the customer limit is reached,
            // then divides by the slots per page and rounds up. Example: 7 customers, limit not
            // reached, 4 slots gives (7 + 1) / 4 = 2 pages; 8 customers at the limit gives 8 / 4 =
            // 2 pages.
            return Mathf.CeilToInt((TavernManager.Customers.Count + (TavernManager.MaxCustomerReached ? 0 : 1)) / (float)ringMenuRecipes.Count);
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Initializes all recipes
    /// </summary>
    public void InitializeReceipts()
    {
        // break if no customers are available
        if (TavernManager.Customers == null || TavernManager.Customers.Count <= 0) return;

        // initialize all recipes
        for (int i = 0; i < ringMenuRecipes.Count; i++)
        {
            // calculate the index of the visitor
            int index = recipePage * ringMenuRecipes.Count + i;

            // are there customers available?
            if (TavernManager.Customers.Count > index)
            {
                // Slot i on page p shows customer p * slotCount + i. Example: page 1 with 4 slots
                // puts customer 6 into slot 2.
                TavernManager.TavernCustomer data = TavernManager.Customers[index];
                ringMenuRecipes[i].Initialize(data, false, spriteDropArea);
            }

            // draw an "add recipe" mark
            else if (index == TavernManager.Customers.Count)
            {
                // Only the slot directly after the last customer gets the add mark. It carries no
                // drop area.
                ringMenuRecipes[i].Initialize(null, true, null);
            }

            else
            {
                // Every slot past the add mark is reset, so no customer from an earlier page stays
                // visible after paging.
                ringMenuRecipes[i].Initialize(null, false, null);
            }
        }

        // show or hide the up/down buttons
        scrollDownButton.gameObject.SetActive(recipePage > 0);
        // The up button shows only while a later page exists. With 2 pages it is visible on page 0
        // and hidden on page 1.
        scrollUpButton.gameObject.SetActive(recipePage < (MaxRecipePages - 1));
    }

    /// <summary>
    /// Initializes all productions
    /// </summary>
    public void InitializeProductions()
    {
        // break if no productions are available
        if (TavernManager.Productions == null) return;

        // set availableSlots
        int availableSlots = ProductionManager.GetAvailableSlots(GameManager.SelectedBuilding);

        // init flags
        bool upgradeAdded = false;
        // These flags make sure at most one slot shows "Next" and at most one shows "Upgrade",
        // however many slots remain.
        bool nextAdded = false;

        // init ringmenu productions
        for (int i = 0; i < ringMenuProductions.Count; i++)
        {
            // init production
            if (i < TavernManager.Productions.Count) ringMenuProductions[i].Initialize(TavernManager.Productions[i]);

            // init "next production items"
            else if (availableSlots > i)
            {
                // show remaining items as "empty" for bonus upgrades
                if (nextAdded)
                {
                    // Free slots after the first one are shown as plain empty slots.
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Empty);
                }

                // show "next" on first one
                else
                {
                    // The first free slot after the running productions is marked as the next one
                    // to use.
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Next);
                    nextAdded = true;
                }
            }

            // add the unlockable item
            else
            {
                // The upgrade is looked up again for each locked slot, but only the first locked
                // slot displays it.
                UpgradeManager.Upgrade upgrade = UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value);
                if (upgrade != null && !upgradeAdded)
                {
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Upgrade);
                    upgradeAdded = true;
                }

                // add the remaining empty slots
                else
                {
                    // Locked slots after the upgrade slot, or all of them when there is no
                    // upgrade, show nothing.
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.None);
                }
            }
        }

        // update tip bar    
        spriteTipBar.width = Mathf.RoundToInt(TavernManager.TavernCustomerTipPercent * 325);

        // update servant
        ringMenuServant.Initialize();

        // update grid
        gridProductions.repositionNow = true;
    }

    /// <summary>
    /// Closes the window
    /// </summary>
    public void OnClickClose()
    {
        // The recipe release is forced while the ring menu is still open, before the window is
        // closed.
        GUIRingMenuRecipe.ForceRelease();
        GameManager.CloseOpenWindow();
    }

    /// <summary>
    /// Opens the tavern menu
    /// </summary>
    public override void Open()
    {
        // request the overview if no customers or productions are available
        if (TavernManager.Customers == null || TavernManager.Productions == null)
        {
            // Returns without calling base.Open, so the menu opens only on a later Open call, once
            // both lists are set.
            NetworkRequests.GetTavernOverview(TavernManager.TavernBuilding.Data.ID.Value);
            return;
        }

        // initialize
        InitializeProductions();
        // If the customer list is empty, InitializeReceipts returns early and leaves the recipe
        // slots and page buttons as they were.
        InitializeReceipts();

        // open gui
        base.Open();
    }

    /// <summary>
    /// Switch to the previous recipe page
    /// </summary>
    public void PageDown()
    {
        // switch the page
        if (recipePage > 0) recipePage--;

        // re-initialize
        InitializeReceipts();
    }

    /// <summary>
    /// Switch to the next recipe page
    /// </summary>
    public void PageUp()
    {
        // switch the page
        if (recipePage < MaxRecipePages) recipePage++;

        // re-initialize
        InitializeReceipts();
    }

    #endregion Methods
}
