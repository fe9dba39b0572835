/*
 * One slot in an item grid, shown either as an item icon with its amount or as an empty
 * placeholder. The initializers store the item together with either a guild storage slot or a
 * StorageMenuItemType. OnClickTrash uses that stored state to choose what opens: a guild donation
 * dialog, a matching collect event, an item-convert window or a marketplace insert window.
 */
using Alvario.Languages;
using UnityEngine;

public class GUIStorageMenuItem : MonoBehaviour
{
    #region UI VARIABLES

    public UIWidget DisplayEmpty;
    public UISprite Icon;
    public UILabel Text;

    #endregion

    #region NON UI VARIABLES

    private ProductionManager.Item data;
    private StorageMenuItemType storageMenuItemType;
    /// <summary>
    /// Set only by InitializeGuildStorageItem, and takes precedence over the menu type in
    /// OnClickTrash.
    /// </summary>
    private GuildManager.StorageSlot currentGuildStorageSlot;

    public enum StorageMenuItemType
    {
        Storage,
        Marketplace
    }

    #endregion

    #region METHODS

    /// <summary>
    /// Leaves storageMenuItemType unchanged; the non-null guild slot decides the click behavior
    /// instead.
    /// </summary>
    public void InitializeGuildStorageItem(ProductionManager.Item item, GuildManager.StorageSlot storageSlot)
    {
        this.data = item;
        this.currentGuildStorageSlot = storageSlot;

        DisplayEmpty.gameObject.SetActive(false);
        Icon.gameObject.SetActive(true);
        Text.gameObject.SetActive(true);

        AtlasManager.SetIconAtlas("Icon_" + data.ItemID, ref Icon);
        // The amount is formatted with "N0" in the system-language culture, e.g. 1500 becomes
        // "1,500" in an English culture.
        Text.text = data.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    public void Initialize(ProductionManager.Item item, StorageMenuItemType storageMenuItemType)
    {
        this.data = item;
        this.storageMenuItemType = storageMenuItemType;

        DisplayEmpty.gameObject.SetActive(false);        
        Icon.gameObject.SetActive(true);
        Text.gameObject.SetActive(true);

        AtlasManager.SetIconAtlas("Icon_" + data.ItemID, ref Icon);
        Text.text = data.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    #endregion

    #region EVENT HANDLING

    public void OnClickTrash()
    {
        if (currentGuildStorageSlot != null)
        {
            GameManager.GetGUIElement<GUIGuildStorageProductInsert>().Initialize(data, currentGuildStorageSlot, GUIGuildStorageProductInsert.Mode.Donate);
            return;
        }

        // Storage slots prefer an open collect event for the item and otherwise fall back to the
        // convert window.
        if (storageMenuItemType == StorageMenuItemType.Storage)
        {
            // Try to open collect event instead of convert overlay
            if (EventManager.Events != null && EventManager.Events.Count > 0)
            {
                // Takes the first CollectEvent whose ItemID matches this item. An event of type
                // "guildcontest" is passed over and the convert window opens instead.
                var eventData = EventManager.Events.Find(delegate(EventManager.Event obj) { return obj is EventManager.CollectEvent && ((EventManager.CollectEvent)obj).ItemID == data.ItemID; });
                if (eventData != null && eventData.Type != "guildcontest")
                {
                    EventManager.OpenEventPage(eventData);
                    return;
                }
            }

            ((GUIItemConvert)GameManager.GetGUIElement(typeof(GUIItemConvert))).Initialize(data);
        }
        else if (storageMenuItemType == StorageMenuItemType.Marketplace)
        {
            ((GUIMarketplaceProductInsert)GameManager.GetGUIElement(typeof(GUIMarketplaceProductInsert))).Initialize(data);
        }
    }

    /// <summary>
    /// Hides the icon and text only; any previously stored item data remains.
    /// </summary>
    public void InitializeEmptyField()
    {        
        Icon.gameObject.SetActive(false);
        Text.gameObject.SetActive(false);
        DisplayEmpty.gameObject.SetActive(true);
    }

    #endregion
}
