/*
 * Button behaviour that takes the player to a game object or screen chosen by a JumpType and an
 * optional id. An Initialize overload stores the target, and OnClick branches on the type: it
 * centers the camera on a building or extension, opens the shop on a tab or building entry, opens
 * the friend list, or finds a free building for an item. When no building can make the item, it
 * shows a yes/no popup whose yes button calls JumpToShop by name, using the entry left in
 * shopEntry. CloseWindows closes the given popup and every open window and popup before most
 * jumps.
 */
using System;
using UnityEngine;

public class GUIJumpToBuilding : MonoBehaviour
{
    // properties
    public GUIBase PopupToClose { get; set; }

    // fields
    private int? id = null;
    private Building building = null;
    private JumpType jumpType;
    /// <summary>
    /// Carries the shop entry from OnClick across the popup to JumpToShop; it is cleared after each
    /// use.
    /// </summary>
    private ShopManager.ShopEntry shopEntry = null;

    /// <summary>
    /// Sets only the type and the id; building and shopEntry keep their earlier values.
    /// </summary>
    public void Initialize(JumpType jumpType, int? id = null)
    {
        this.jumpType = jumpType;
        this.id = id;
    }

    public void Initialize(ProductionManager.Item item)
    {
        Initialize(JumpType.Item, item.ItemID);
    }

    /// <summary>
    /// The building is stored first because the overload called next leaves it alone and sets id to
    /// null.
    /// </summary>
    public void Initialize(Building building)
    {
        this.building = building; 
        Initialize(JumpType.Building);
    }

    /// <summary>
    /// Clears only the id; the type and the stored building stay as they are.
    /// </summary>
    public void Reset()
    {
        id = null;
    }

    public void OnClick()
    {
        switch (jumpType)
        {
            case JumpType.Building:
                // A null building leads to a warning popup instead of a camera move.
                if (building != null)
                {
                    CloseWindows();
                    // The map point is the building's world x and z position.
                    CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z), 1f, 5f);
                }
                else
                {
                    PopupManager.NewPopup(TranslationManager.GetTranslation("popup_jumpToObstacleWarning"), TranslationManager.GetTranslation("Okay"));
                }
                break;

            case JumpType.ShopCategory:
                // A null id throws on .Value and ends up in the catch, which logs an error instead
                // of letting the exception escape.
                try
                {
                    ShopManager.Initialize((ShopManager.ShopTab)id.Value);
                }
                catch (Exception)
                {
                    Debug.LogError("GUIJumpToBuilding: could not jump to ShopTab: " + id.ToString());
                }
                break;

            case JumpType.ShopBuilding:
                // A null id searches for building id 0.
                shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == (id != null ? id : 0));
                if (shopEntry != null)
                {
                    ShopManager.Initialize(shopEntry);
                    // Cleared so a later JumpToShop can't pick up this entry.
                    shopEntry = null;
                }
                break;

            case JumpType.Item:
                if (id != null)
                {
                    // Item path: it first looks for a free building that makes the item.
                    building = ProductionManager.GetFreeBuildingFromItem(id.Value);
                    if (building != null)
                    {
                        if (id != null)
                        {
                            // The ring menu is told which item to highlight, but the highlight is
                            // cleared again when the building is a tree.
                            GUIRingMenu.HighlightItemID = id.Value;
                        }
                        if(building is BuildingTree)
                        {
                            GUIRingMenu.HighlightItemID = null;
                        }
                        CloseWindows();
                        building.Action();
                    }
                    else
                    {
                        // With no free building, it looks up the recipe for the item to find which
                        // building type makes it.
                        ProductionManager.Recipe recipe = ProductionManager.Recipes.Find(obj => obj.Item.ItemID == (id != null ? id.Value : 0));
                        if (recipe != null)
                        {
                            if (recipe.IsAnimalProduction)
                            {
                                ProductionManager.Animal animal = ProductionManager.Animals.Find(obj => obj.ID == 0);
                                if (animal != null)
                                {
                                    building = BuildingManager.Buildings.Find(obj => obj.Data.ID == animal.BuildingID);
                                    GameManager.GetGUIElement(typeof(GUIEmptyStable)).Open();
                                    CloseWindows();
                                    building.Action();
                                    CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z), 1f, 5f);
                                }
                                else
                                {
                                    // Nothing happens right away here: the player is asked, and
                                    // JumpToShop runs only on Yes.
                                    shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == recipe.BuildingID);
                                    if (shopEntry != null)
                                    {
                                        // The translation's two placeholders receive the item name
                                        // and the shop entry name.
                                        string popup = TranslationManager.GetTranslation("popup_jumpToShop").Replace("%%VARIABLE1%%", TranslationManager.GetTranslation(recipe.Item.Name));
                                        popup = popup.Replace("%%VARIABLE2%%", TranslationManager.GetTranslation(shopEntry.Name));
                                        // The popup number is raised to 1 only while this popup is
                                        // created and is set back to 0 afterwards.
                                        PopupManager.ChangePopupNumber(1);
                                        PopupManager.NewPopup(popup, new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "JumpToShop"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, ""));
                                        PopupManager.ChangePopupNumber(0);
                                    }
                                }
                            }
                            else
                            {
                                // Recipes that aren't animal productions go straight to the same
                                // shop offer.
                                shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == recipe.BuildingID);
                                if (shopEntry != null)
                                {
                                    string popup = TranslationManager.GetTranslation("popup_jumpToShop").Replace("%%VARIABLE1%%", TranslationManager.GetTranslation(recipe.Item.Name));
                                    popup = popup.Replace("%%VARIABLE2%%", TranslationManager.GetTranslation(shopEntry.Name));
                                    PopupManager.ChangePopupNumber(1);
                                    PopupManager.NewPopup(popup, new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "JumpToShop"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, ""));
                                    PopupManager.ChangePopupNumber(0);
                                }
                            }
                        }
                    }
                }
                break;

            case JumpType.FriendList:
                RelationsManager.Initialize();
                break;
                
            case JumpType.Extension:
                if (id != null)
                {
                    // Windows are closed even when no extension with that id exists.
                    CloseWindows();
                    Extension extension = ExtensionManager.Extensions.Find(obj => obj.Data.ID == id);
                    if (extension != null)
                    {
                        CameraController.CenterOnPoint(new Vector2(extension.transform.position.x, extension.transform.position.z), 1f, 5f);
                    }
                }
                break;
        }
    }

    private void CloseWindows()
    {
        if (PopupToClose != null)
        {
            PopupToClose.Close();
        }
        // After the optional popup, the open window and all popups are closed by force.
        GameManager.CloseOpenWindow(true);
        GameManager.ForceCloseAllPopups();
    }

    private void JumpToShop()
    {
        CloseWindows();
        // Entries that can be bought in the shop open the shop. Otherwise, the code finds the
        // obstacle type whose NewID is the entry's building id, then the building whose type
        // equals that obstacle's ID, and centers on it.
        if (shopEntry.PurchaseableInShop)
        {
            ShopManager.Initialize(shopEntry);
        }
        else
        {
            int ruinID = ObstacleManager.ObstacleTypes.Find(obj => obj.NewID == shopEntry.BuildingID).ID;
            building = BuildingManager.Buildings.Find(obj => obj.Data.Type == ruinID);
            if (building != null)
            {
                CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z), 1f, 5f);
            }
        }
        // Cleared after use, as in the ShopBuilding branch.
        shopEntry = null;
    }

    /// <summary>
    /// Stored by Initialize and read by OnClick; Item, ShopBuilding, ShopCategory and Extension
    /// also read id.
    /// </summary>
    public enum JumpType
    {
        Item,
        Building,
        ShopBuilding,
        ShopCategory,
        FriendList,
        Extension
    }

}
