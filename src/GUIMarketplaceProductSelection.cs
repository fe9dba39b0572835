/*
 * Item-picker grid shown before listing something, either for a guild storage slot or for the
 * current empty marketplace slot. Each initializer filters ProductionManager.Items and
 * instantiates one menu item per entry under the grid, recording each in storageMenuItems. It then
 * opens the window and starts a coroutine that lays out the grid and resets the scroll view. Close
 * destroys those entries and clears the list; the initializers remove nothing, so Close must run
 * before the next initialization.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIMarketplaceProductSelection : GUIBase
{
	[SerializeField]
	private UILabel labelHeadline;
	[SerializeField]
	private UILabel labelDescription;
	[SerializeField]
	private GUIStorageMenuItem storageMenuItemPrefab;
	[SerializeField]
	private UIGrid itemGrid;
	[SerializeField]
	private UIScrollView itemScrollView;

	private List<GUIStorageMenuItem> storageMenuItems = new List<GUIStorageMenuItem>();

	public void InitializeFromGuildStorage (GuildManager.StorageSlot storageSlot)
	{
		if (storageSlot != null)
		{
			this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_insert_guild_header");
			this.labelDescription.text = TranslationManager.GetTranslation("marketplace_insert_guild_selectionDesc");

			// Items must be in stock, in the silo and not flagged by IsLastAgricultureItem(id, 1);
			// event items also need an event with time remaining, while items whose event ID is
			// not above zero skip that check.
			List<ProductionManager.Item> data = ProductionManager.Items.FindAll(obj =>
			obj.Amount > 0 && obj.IsSilo && !ProductionManager.IsLastAgricultureItem(obj.ItemID, 1) && EventManager.Events.Exists(obj2 => obj2.ID == obj.EventID && obj2.TimeRemaining > 0)
			||
			obj.Amount > 0 && obj.EventID <= 0 && obj.IsSilo && !ProductionManager.IsLastAgricultureItem(obj.ItemID, 1));

			for (int slotIndex = 0; slotIndex < data.Count; slotIndex++)
			{
				GUIStorageMenuItem item = Instantiate(this.storageMenuItemPrefab.gameObject).GetComponent<GUIStorageMenuItem>();
				item.transform.parent = this.itemGrid.transform;
				item.transform.localScale = Vector3.one;
				if (slotIndex < data.Count)
				{
					item.InitializeGuildStorageItem(data[slotIndex], storageSlot);
				}
				else
				{
					item.InitializeEmptyField();
				}
				this.storageMenuItems.Add(item);
			}

			this.Open();
			this.StartCoroutine(this.ResetScrollViewPositionCoroutine());
		}
	}
	public void InitializeFromMarketplace ()
	{
		// Only an empty current slot gets a selection; otherwise nothing opens.
		if (MarketplaceManager.ActualMarketplaceSlot != null && MarketplaceManager.ActualMarketplaceSlot.Item == null)
		{
			// sets translation
			if (MarketplaceManager.ActualMarketplaceSlot.IsWishSlot)
			{
				this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_insert_wish_header");
				this.labelDescription.text = TranslationManager.GetTranslation("marketplace_insert_wish_selectionDesc");
			}
			else
			{
				this.labelHeadline.text = TranslationManager.GetTranslation("marketplace_insert_header");
				this.labelDescription.text = TranslationManager.GetTranslation("marketplace_insert_selectionDesc");
			}


			// sets items
			List<ProductionManager.Item> data = new List<ProductionManager.Item>();
			if (MarketplaceManager.ActualMarketplaceSlot.IsWishSlot)
			{
				// Wishes need no stock: any silo item with a price, no event, not a dish or pet
				// food, and a recipe unlocked at the player's level may be requested.
				data = ProductionManager.Items.FindAll(item =>
					item.IsSilo &&
					item.ItemPrice > 0 &&
					item.EventID <= 0 && //there shouldn't be items that also are events
					!item.Category.Equals("dish") &&
					!item.Category.Equals("petfood") &&
					ProductionManager.Recipes.Exists(recipe => recipe.Item.ItemID == item.ItemID && recipe.Level <= GameManager.Player.Level)
				);
			}
			else
			{
				data = ProductionManager.Items.FindAll(obj => obj.Amount > 0 && obj.IsSilo && obj.EventID <= 0 && !ProductionManager.IsLastAgricultureItem(obj.ItemID, 1));
			}

			int minSlotCount = 12;
			// The grid always has at least 12 fields, padded with empty ones: 5 items give 5
			// filled and 7 empty, 15 items give 15 filled and none empty.
			for (int slotIndex = 0; slotIndex < data.Count || slotIndex < minSlotCount; slotIndex++)
			{
				GUIStorageMenuItem item = Instantiate(this.storageMenuItemPrefab.gameObject).GetComponent<GUIStorageMenuItem>();
				item.transform.parent = this.itemGrid.transform;
				item.transform.localScale = Vector3.one;
				if (slotIndex < data.Count)
				{
					item.Initialize(data[slotIndex], GUIStorageMenuItem.StorageMenuItemType.Marketplace);
				}
				else
				{
					item.InitializeEmptyField();
				}
				this.storageMenuItems.Add(item);
			}

			this.Open();
			this.StartCoroutine(this.ResetScrollViewPositionCoroutine());
		}
	}

	public override void Close()
	{
		if (this.storageMenuItems != null)
		{
			// Destroying the instances and clearing the list keeps a later initialization from
			// stacking new entries on top of old ones.
			this.storageMenuItems.ForEach(obj =>
			{
				Destroy(obj.gameObject);
			});
			this.storageMenuItems.Clear();
		}
		base.Close();
	}

	private IEnumerator ResetScrollViewPositionCoroutine()
	{
		// One frame passes before the grid's reposition flag is set, and two more before the
		// scroll view is reset, giving the grid frames to rearrange first.
		yield return null;
		this.itemGrid.repositionNow = true;
		yield return null;
		yield return null;
		this.itemScrollView.ResetPosition();
	}
}
