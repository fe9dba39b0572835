/*
 * Shows the ring menu for a pony building: paged recipe slots that take three drop areas, and one
 * production slot per pony slot that shows that pony's state. Initialize keeps or resets the
 * recipe page the same way as the regular ring menu and uses the static HighlightItemID to jump to
 * one item's recipe and highlight it once. FeedPony sends a feed request either for a given slot
 * or for the first pony waiting to be fed. OnClickPonyBoardLinker closes the menu and moves the
 * camera to the pony quest board.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIRingMenuPony : GUIBase
{
    [SerializeField] private List<GUIRingMenuRecipe> ringMenuRecipes;

    [SerializeField] private List<GUIRingMenuPonyProduction> ringMenuProductions;

    [SerializeField] private UIButton scrollDownButton;

    [SerializeField] private UIButton scrollUpButton;

    [SerializeField] private UISprite spriteDropArea1;
    [SerializeField] private UISprite spriteDropArea2;
    [SerializeField] private UISprite spriteDropArea3;

    [SerializeField] private UIGrid gridProductions;

    private int recipePage;
    private List<ProductionManager.Recipe> actualRecipes;

    /// <summary>
    /// Used by the next Initialize, which jumps to the page of the matching recipe and then clears
    /// it.
    /// </summary>
    public static int? HighlightItemID = null;

    private int MaxRecipePages
        {
        get { return Mathf.CeilToInt(actualRecipes.Count / (float)ringMenuRecipes.Count); }
        }

    public void Initialize(List<ProductionManager.Recipe> recipes)
        {
        int highlightRecipeID = -1;

        if (HighlightItemID.HasValue)
            {
            int id = recipes.FindIndex(obj => obj.Item.ItemID == HighlightItemID.Value);

            // With 6 slots, a recipe at index 8 lands on page 1 and slot 2.
            recipePage = Mathf.FloorToInt(id / (float)ringMenuRecipes.Count);

            highlightRecipeID = recipePage == 0 ? id : id % ringMenuRecipes.Count;

            HighlightItemID = null;
            }
        else if (actualRecipes != null)
            {
            // The page is kept only if the list has the same count and every old recipe ID is
            // still present; otherwise it resets to 0.
            recipePage = actualRecipes.Count == recipes.Count && actualRecipes.TrueForAll(obj => recipes.Exists(obj2 => obj.ID == obj2.ID)) ? recipePage : 0;
            }

        actualRecipes = recipes;

        ShowProductions();
        ShowRecipes(recipePage, highlightRecipeID);
        }

    /// <summary>
    /// A slotID of 0 picks a pony automatically; any other value is sent as given, without checking
    /// the pony's state.
    /// </summary>
    public void FeedPony(int buildingID, ProductionManager.Recipe recipe, int slotID = 0)
        {
        if (slotID == 0)
            {
            List<ProductionManager.Pony> ponies = ProductionManager.Ponys.FindAll(obj => obj.BuildingID == buildingID);

            // A building with no ponies sends nothing and shows no popup.
            if (ponies.Count > 0)
                {
                // Sorting by SlotID makes the automatic choice the lowest-numbered slot that
                // qualifies.
                ponies.Sort((x,y) => x.SlotID.CompareTo(y.SlotID));

                // A pony qualifies when its Energy is below zero and it is neither eating
                // (FeedEnd) nor travelling (TransitDuration); ShowProductions shows such a pony as
                // Tired.
                ProductionManager.Pony pony = ponies.Find(obj => obj.Energy < 0 && obj.FeedEnd <= 0 && obj.TransitDuration <= 0);

                if (pony != null)
                    {
                    NetworkRequests.FeedPony(buildingID, pony.SlotID, recipe.ID);
                    }
                else
                    {
                    PopupManager.NewPopup(TranslationManager.GetTranslation("pony_not_hungry"), TranslationManager.GetTranslation("Okay"));
                    }
                }
            }
        else
            {
            NetworkRequests.FeedPony(buildingID, slotID, recipe.ID);
            }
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

        scrollUpButton.isEnabled = recipePage < (MaxRecipePages - 1);
        scrollDownButton.isEnabled = recipePage > 0;

        // All three drop areas must be present before any recipe slot is filled.
        if (ringMenuRecipes == null || actualRecipes == null || spriteDropArea1 == null || spriteDropArea2 == null || spriteDropArea3 == null)
            {
            return;
            }

        for (int i = 0; i < ringMenuRecipes.Count; i++)
            {
            int id = (recipePage * ringMenuRecipes.Count) + i;

            if (ringMenuRecipes[i] == null)
                {
                return;
                }

            if (id < actualRecipes.Count)
                {
                ringMenuRecipes[i].Initialize(actualRecipes[id], spriteDropArea1, i == highlightRecipeID, spriteDropArea2, spriteDropArea3);
                }
            else
                {
                ringMenuRecipes[i].Initialize(null, null, false);
                }

            // After initialization every slot, whether filled or cleared, is moved back to its
            // local origin and has its amount label hidden.
            ringMenuRecipes[i].transform.localPosition = Vector2.zero;
            ringMenuRecipes[i].LabelAmount.gameObject.SetActive(false);

            }
        }

    private void ShowProductions()
        {
        int availableSlots = ProductionManager.GetAvailableSlots(GameManager.SelectedBuilding);

        bool containsUpgrade = false;

        for (int i = 0; i < ringMenuProductions.Count; i++)
            {
            // Pony SlotIDs start at 1, so slot i shows the pony with SlotID i + 1. Reading
            // Data.ID.Value requires the selected building to have an ID.
            ProductionManager.Pony pony = ProductionManager.Ponys.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value && (obj.SlotID - 1) == i);

            if (pony != null)
                {
                // The states are checked in order, so an eating pony shows Eating even when it is
                // on tour or low on energy, and Ready means none of the three tests matched.
                if (pony.RecipeID > 0 && pony.FeedEnd > 0)
                    {
                    ringMenuProductions[i].Initialize(pony, GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Eating, i);
                    }
                else if (pony.TransitDuration > 0)
                    {
                    ringMenuProductions[i].Initialize(pony, GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.OnTour, i);
                    }
                else if (pony.Energy < 0)
                    {
                    ringMenuProductions[i].Initialize(pony, GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Tired, i);
                    }
                else
                    {
                    ringMenuProductions[i].Initialize(pony, GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Ready, i);
                    }
                }
            else
                {
                // Among the slots without a pony, only the first gets the Upgrade state when an
                // upgrade exists, and the rest get None.
                if (UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value) != null && containsUpgrade == false)
                    {
                    ringMenuProductions[i].Initialize(null, GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Upgrade, i);
                    containsUpgrade = true;
                    }
                else
                    {
                    ringMenuProductions[i].Initialize(null, GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.None, i);
                    }
                }
            }

        gridProductions.repositionNow = true;
        gridProductions.Reposition();
        }

    public void OnClickPonyBoardLinker()
        {
        BuildingPonyQuestboard sensibleQuestBoard = BuildingPonyQuestboard.Instance;

        // Without a quest board instance, only a warning popup is shown and the menu stays open.
        if (sensibleQuestBoard != null)
            {
            // The ring menu is closed before the camera moves and the pony menu is set up.
            OnClickClose();
            CameraController.CenterOnPoint(new Vector2(sensibleQuestBoard.transform.position.x, sensibleQuestBoard.transform.position.z), 1f);
            PonyManager.InitializeMenu();
            }
        else
            {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_jumpToObstacleWarning"), TranslationManager.GetTranslation("Okay"));
            }

        }
    }
