/*
 * Shows the production ring menu for the selected building: a paged set of recipe slots and a row
 * of production slots. Initialize stores both lists, fills the production slots from running
 * productions, free slots and a possible upgrade, and then fills the recipe slots for the current
 * page. Setting the static HighlightItemID before Initialize jumps to the page that holds that
 * item's recipe and highlights it once. PageUp and PageDown move one page and refill the recipe
 * slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIRingMenu : GUIBase
{
    [SerializeField] private List<GUIRingMenuRecipe> ringMenuRecipes;

    [SerializeField] private List<GUIRingMenuProduction> ringMenuProductions;

    [SerializeField] private GUIRingMenuServant ringMenuServant;

    [SerializeField] private UIButton scrollDownButton;

    [SerializeField] private UIButton scrollUpButton;

    [SerializeField] private UISprite spriteDropArea;

    [SerializeField] private UIGrid gridProductions;

    private int recipePage;
    private List<ProductionManager.Recipe> actualRecipes;
    private List<ProductionManager.Production> actualProductions;

    /// <summary>
    /// Read and cleared by the next Initialize, so the highlight applies to one opening only.
    /// </summary>
    public static int? HighlightItemID = null;

    private int MaxRecipePages
        {
        // Rounded up: 13 recipes in 6 slots give 3 pages, and an empty list gives 0.
        get { return Mathf.CeilToInt(actualRecipes.Count / (float)ringMenuRecipes.Count); }
        }

    public void Initialize(List<ProductionManager.Recipe> recipes, List<ProductionManager.Production> productions)
        {
        int highlightRecipeID = -1;

        if (HighlightItemID.HasValue)
            {
            int id = recipes.FindIndex(obj => obj.Item.ItemID == HighlightItemID.Value);

            // Turns the recipe's list index into a page and a slot on that page: with 6 slots,
            // index 14 gives page 2 and slot 2.
            recipePage = Mathf.FloorToInt(id / (float)ringMenuRecipes.Count);

            highlightRecipeID = recipePage == 0 ? id : id % ringMenuRecipes.Count;

            HighlightItemID = null;
            }
        else if (actualRecipes != null)
            {
            // Keeps the page only when the new list has the same count and contains every old
            // recipe ID; any other change returns to page 0.
            recipePage = actualRecipes.Count == recipes.Count && actualRecipes.TrueForAll(obj => recipes.Exists(obj2 => obj.ID == obj2.ID)) ? recipePage : 0;
            }

        actualRecipes = recipes;
        actualProductions = productions;

        ShowProductions();
        ShowRecipes(recipePage, highlightRecipeID);
        }

    public void ProduceItem(ProductionManager.Recipe recipe)
        {
        ProductionManager.ProduceItemRequest(recipe);
        }

    public void OnClickClose()
        {
        GUIRingMenuRecipe.ForceRelease();

        GUIRingMenuRecipe.CleanupDraggingRecipes();
        GameManager.CloseOpenWindow(false);
        }

    public void PageUp()
        {
        ShowRecipes(recipePage + 1);
        }

    public void PageDown()
        {
        ShowRecipes(recipePage - 1);
        }

    private void ShowRecipes(int page, int highlightRecipeID = -1)
        {
        recipePage = page;

        // The buttons are updated from the page before the null checks, so they follow the page
        // even when no slots are filled.
        scrollUpButton.isEnabled = recipePage < (MaxRecipePages - 1);
        scrollDownButton.isEnabled = recipePage > 0;

        if (ringMenuRecipes == null || actualRecipes == null || spriteDropArea == null)
            {
            return;
            }

        for (int i = 0; i < ringMenuRecipes.Count; i++)
            {
            // The page offset plus the slot position gives the recipe index, and slots past the
            // end of the list are cleared with nulls.
            int id = (recipePage * ringMenuRecipes.Count) + i;

            if (ringMenuRecipes[i] == null)
                {
                return;
                }

            if (id < actualRecipes.Count)
                {
                ringMenuRecipes[i].Initialize(actualRecipes[id], spriteDropArea, i == highlightRecipeID);
                }
            else
                {
                ringMenuRecipes[i].Initialize(null, null, false);
                }
            }
        }

    private void ShowProductions()
        {
        int availableSlots = ProductionManager.GetAvailableSlots(GameManager.SelectedBuilding);

        bool containsUpgrade = false;
        bool containsNext = false;

        // Slots are assigned in order. Running productions come first. Free slots up to
        // availableSlots follow, with only the first marked Next and the rest Empty. For a
        // building with an ID, one Upgrade slot is added if an upgrade exists, and None fills the
        // rest. With 5 slots, 2 productions, 4 available slots and an upgrade, the row reads
        // production, production, Next, Empty, Upgrade. Slots past availableSlots on a building
        // without an ID are left unchanged.
        for (int i = 0; i < ringMenuProductions.Count; i++)
            {

            if (i < actualProductions.Count)
                {
                ringMenuProductions[i].Initialize(actualProductions[i], i);
                }
            else if (availableSlots > i)
                {
                if (containsNext)
                    {
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Empty, i);
                    }
                else
                    {
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Next, i);
                    containsNext = true;
                    }
                }
            else if (GameManager.SelectedBuilding.Data.ID.HasValue)
                {
                if (UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value) != null && containsUpgrade == false)
                    {
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Upgrade, i);
                    containsUpgrade = true;
                    }
                else
                    {
                    ringMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.None, i);
                    }
                }
            }

        ringMenuServant.Initialize();

        // The grid is repositioned after the slots change state.
        gridProductions.repositionNow = true;
        gridProductions.Reposition();
        }
    }
