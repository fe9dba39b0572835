/*
 * Drives one recipe icon in a ring menu. Initialize fills it from a production recipe, or through
 * the tavern overload from a customer's recipe. The press, click and drag handlers then start
 * production, tavern production or pony feeding, depending on where the icon ends up. A tap counts
 * like a drop into the main area only if it ends within 0.25 seconds and the pointer stays within
 * 10 pixels. The static actualDraggingRecipe list and ActualChosenRecipe are shared by every
 * instance, so ForceRelease and CleanupDraggingRecipes can end or destroy drags from anywhere,
 * while Update keeps tavern countdowns current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.Languages;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class GUIRingMenuRecipe : UIDragDropItem
{

	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UISprite plusIcon;

	[SerializeField]
	private UISprite spriteLock;

	[SerializeField]
	private List<UISprite> starIcons;

	[SerializeField]
	protected UILabel labelAmount;

	private float onClickTime;

	private Vector3 onClickMousePosition = Vector3.zero;

	[SerializeField]
	private List<IngredientElement> ingredientElements = new List<IngredientElement>();

	[SerializeField]
	private UILabel labelLevel;

	[SerializeField]
	private UISprite spriteDaytime;

	[SerializeField]
	private UIImageButton button;

	[SerializeField]
	private Color colorNotEnoughItems;

	[SerializeField]
	private UITweener tweenHighlight;

	[SerializeField]
	private UISprite spriteBackground;

	[SerializeField]
	private UISprite spriteAmountBackground;

	[SerializeField]
	private UIButton buttonDismiss;

	[SerializeField]
	private UILabel labelAddSlot;
	
	[HideInInspector] 
	public ProductionManager.Recipe Data;

	[HideInInspector]
	public TavernManager.TavernCustomer CustomerData;

	[HideInInspector]
	public ProductionManager.Pony PonyData;

	[HideInInspector]
	public GameObject DropArea;

	[HideInInspector]
	public GameObject PonyDropArea1;

	[HideInInspector]
	public GameObject PonyDropArea2;

	[HideInInspector]
	public EventDelegate ReleasedInAreaAction;

	private bool isEnabled = true;

	public UILabel LabelAmount
	{
		get { return labelAmount; }
	}

	public int RecipeID
	{
		get { return Data != null ? Data.ID : -1; }
	}

	/// <summary>
	/// True when each ingredient's ItemID has a stock entry with Amount above zero; the amount a
	/// recipe needs is not compared. An empty ingredient list gives true. Data must be set before
	/// reading this.
	/// </summary>
	private bool enoughItems
	{
		get
		{
			return Data.Ingredients.TrueForAll(delegate(ProductionManager.Item obj)
			{
				return ProductionManager.Items.Find(delegate(ProductionManager.Item obj2)
				{
					return obj2.ItemID == obj.ItemID && obj2.Amount > 0;
				}) != null;
			});
		}
	}

	/// <summary>
	/// Example: recipe Level 5 with player Level 4 gives false, which locks the icon; with player
	/// Level 5 it gives true.
	/// </summary>
	private bool enoughLevel
	{
		get { return Data.Level <= GameManager.Player.Level; }
	}

	/// <summary>
	/// Set by ShowIngredients and cleared by HideIngredients, so it holds the recipe whose
	/// ingredients are on screen.
	/// </summary>
	public static ProductionManager.Recipe ActualChosenRecipe { get; private set; }

	/// <summary>
	/// Static, so it is shared by every icon in the menu: presses add to it, drag starts reset it
	/// to the dragged icon, and releases remove from it.
	/// </summary>
	private static List<GUIRingMenuRecipe> actualDraggingRecipe = new List<GUIRingMenuRecipe>();

	/// <summary>
	/// Tavern setup: a customer shows its recipe with a leave-time countdown, an upgrade slot shows
	/// the price of a new slot, and anything else hides the icon.
	/// </summary>
	public void Initialize(TavernManager.TavernCustomer customer, bool isUpgradeSlot, UISprite dropArea)
	{
		if (customer != null)
		{
			actualDraggingRecipe.Clear();
			
			// The recipe overload resets CustomerData to null and disables the component, so both
			// are set again at the end of this method.
			Initialize(ProductionManager.Recipes.Find(obj => obj.ID == customer.RecipeID && obj.BuildingID == TavernManager.TavernTypeID), dropArea, false);
			
			// Starting value only; Update rewrites this label every frame with the spawn or leave
			// time.
			labelAmount.text = TimeAddon.ConvertSecondsToTimeString((int)customer.LeaveTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);

			bool isProductionInProgress = TavernManager.Productions.Exists(obj => obj.CustomerID == customer.CustomerID);
			
			if (buttonDismiss != null)
			{
				// show dismiss button when customer is not spawning and no production is in progress
				buttonDismiss.gameObject.SetActive(customer.SpawnTime <= 0f && !isProductionInProgress);
			}
			
			// Default tavern layout, which the spawning branch below replaces with a larger icon
			// and a smaller, centred 50 by 50 collider.
			icon.transform.localPosition = new Vector3(0, 10f);
			icon.transform.localScale = new Vector3(1f, 1f, 1f);
			
			GetComponent<BoxCollider>().center = new Vector3(0f, -10f);
			GetComponent<BoxCollider>().size = new Vector3(110, 110);
			
			cloneOnDrag = true;
			
			plusIcon.gameObject.SetActive(false);

			if (customer.SpawnTime > 0f)
			{
				AtlasManager.SetIconAtlas("icon_tavern_customer", ref icon);
				icon.transform.localPosition = new Vector3(0f, -1f,0f);
				icon.transform.localScale = new Vector3(2.4f, 2.4f, 2.4f);
				
				GetComponent<BoxCollider>().enabled = true;
				GetComponent<BoxCollider>().center = new Vector3(0f, 0f);
				GetComponent<BoxCollider>().size = new Vector3(50, 50);
				
				cloneOnDrag = false;
				
				plusIcon.gameObject.SetActive(true);
			}
			else if (isProductionInProgress)
			{
				// While the customer's production runs, the building icon replaces the recipe icon
				// and the collider is turned off, so the slot takes no input.
				AtlasManager.SetIconAtlas("Icon_b_" + TavernManager.TavernTypeID, ref icon);
				
				GetComponent<Collider>().enabled = false;
			}
			
			// Served or still-spawning customers stay white even when items or level are lacking;
			// only a waiting customer whose recipe can't be made is tinted.
			if ((enoughItems && enoughLevel) || customer.Served || customer.SpawnTime > 0f)
			{
				icon.color = GetComponent<UIButton>().defaultColor = Color.white;
			}
			else
			{
				icon.color = GetComponent<UIButton>().defaultColor = colorNotEnoughItems;
			}
			
		}
		else if (isUpgradeSlot)
		{
			// Initialize(null, ...) deactivates the whole object, so it and the background are
			// switched back on to show the price label.
			Initialize(null, null, false);
			gameObject.SetActive(true);
			spriteBackground.gameObject.SetActive(true);
			
			labelAddSlot.gameObject.SetActive(true);
			labelAddSlot.text = TavernManager.TavernCustomerUpgradePrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
		else
		{
			Initialize(null, null, false);
		}
		
		// Must come after the recipe Initialize call, which clears CustomerData.
		CustomerData = customer;

		// Forced on even for locked recipes, so the tavern countdown in Update keeps running.
		enabled = true;
		
	}

	/// <summary>
	/// With only dropArea1, it becomes DropArea. With dropArea2, the three areas become
	/// PonyDropArea1, PonyDropArea2 and DropArea. A null recipe or item empties the slot and hides
	/// it.
	/// </summary>
	public void Initialize(ProductionManager.Recipe recipe, UISprite dropArea1, bool highlight, UISprite dropArea2 = null, UISprite dropArea3 = null)
	{
		try
		{
			if (this != null)
			{
				enabled = false;
			}
		}
		catch {}
		
		if (actualDraggingRecipe != null)
		{
			actualDraggingRecipe.Clear();
		}
		
		// HideIngredients turns the dismiss button on, so it is turned off again right after.
		HideIngredients();

		if (buttonDismiss != null) {
			buttonDismiss.gameObject.SetActive(false);
		}
		
		if (labelAddSlot != null) {
			labelAddSlot.gameObject.SetActive(false);
		}
		
		CustomerData = null;

		// Every serialized reference must be set. If the recipe is valid but one is missing,
		// neither branch runs and the previous Data and display remain.
		if (recipe != null && recipe.Item != null && 
		    spriteBackground != null && gameObject != null && dropArea1 != null && spriteLock != null &&
		    starIcons != null && labelAmount != null && labelLevel != null && spriteDaytime != null)
		{
			spriteBackground.gameObject.SetActive(true);
			gameObject.SetActive(true);

			Data = recipe;
			
			if (GetComponent<Collider>() != null)
			{
				// Locked recipes get no collider, so they can't be pressed or dragged.
				GetComponent<BoxCollider>().enabled = enoughLevel;	
			}

			// Item Icon
			AtlasManager.SetIconAtlas("Icon_" + recipe.Item.ItemID, ref icon);

			// Order matters: SetEventBackgroundSprites runs second, so its sprite names replace
			// those set here for the button and both backgrounds.
			SetDayTimeSprites(Data.Item.IsNightProduct, Data.Item.IsDayProduct);
			SetEventBackgroundSprites(recipe);

			if (dropArea2 == null)
			{
				DropArea = dropArea1.gameObject;
			}
			else
			{
				PonyDropArea1 = dropArea1.gameObject;
				PonyDropArea2 = dropArea2.gameObject;
				DropArea = dropArea3.gameObject;
			}

			// Level and stock share one tint, while the lock sprite and amount label depend on
			// level alone.
			icon.color = (enoughLevel && enoughItems ? Color.white : colorNotEnoughItems);
			spriteLock.gameObject.SetActive(!enoughLevel);
			labelAmount.gameObject.SetActive(enoughLevel);

			// load item Levels
			for (int i = 0; i < starIcons.Count; i++)
			{
				starIcons[i].gameObject.SetActive(false);
			}

			// Stars appear only when a building named "library" exists. starIcons needs at least
			// as many entries as ItemLevels has lists.
			if (BuildingManager.Buildings.Find(obj => obj.Data.Name == "library") != null && LibraryManager.ItemLevels != null)
			{
				LibraryManager.LibraryItem libraryItem = new LibraryManager.LibraryItem();
				for (int i = 0; i < LibraryManager.ItemLevels.Count; i++)
				{
					libraryItem = LibraryManager.ItemLevels[i].Find(obj => obj.ItemID == recipe.Item.ItemID);
					if (libraryItem != null)
					{
						// Star i shows when the item's entry in list i has Level >= i. Example:
						// Level 1 shows stars 0 and 1, and hides star 2 if list 2 holds the item
						// at Level 1.
						starIcons[i].gameObject.SetActive(libraryItem.Level >= i);
					}
				}
			}

			GetComponent<BoxCollider>().center = new Vector3(0f, -10f);
			GetComponent<BoxCollider>().size = new Vector3(110, 110);

			// Unlocked recipes show the stock count, formatted "N0" in the system language's
			// culture, so 1234 becomes "1,234" for English. Locked ones show the translation of
			// "level" followed by the recipe level.
			if (enoughLevel)
			{
				ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == recipe.Item.ItemID);
				if (item != null)
				{
					labelAmount.text = item.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
				}
			}
			else
			{
				labelLevel.text = TranslationManager.GetTranslation("level") + " " + recipe.Level;
			}
			try
			{
				if (this != null)
				{
					// Leaves Update switched off while the recipe is locked.
					enabled = enoughLevel;
				}
			}
			catch {}
		}
		else if ((recipe == null || recipe.Item == null))
		{
			// Clearing Data makes RecipeID return -1 and stops the tavern branch in Update.
			Data = null;
			
			if (spriteBackground != null && spriteBackground.gameObject != null)
			{
				spriteBackground.gameObject.SetActive(false);
			}
			
			if (gameObject != null)
			{
				gameObject.SetActive(false);
			}
			
			if (spriteLock != null && spriteLock.gameObject != null)
			{
				spriteLock.gameObject.SetActive(false);
			}
			
			if (labelAmount != null && labelAmount.gameObject != null)
			{
				labelAmount.gameObject.SetActive(false);
			}
			
			if (spriteDaytime != null && spriteDaytime.gameObject != null)
			{
				spriteDaytime.gameObject.SetActive(false);
			}
		}

		// Tween Highlight
		if (tweenHighlight != null)
		{
			// Scale is reset before playing because a tween stopped midway would leave the icon
			// scaled.
			tweenHighlight.transform.localScale = Vector3.one;
			
			tweenHighlight.enabled = highlight;
			if (highlight)
				tweenHighlight.PlayForward();
		}
	}

	/// <summary>
	/// Gated by SetActive and by a still-spawning customer. A press shows the ingredients, opens a
	/// 0.25 second click window and records the pointer position that Update uses to cancel the
	/// click.
	/// </summary>
	public void OnPress(bool isDown)
	{
		if (!isEnabled || (CustomerData != null && CustomerData.SpawnTime > 0f))
			return;
		
		tweenHighlight.transform.localScale = Vector3.one;
		tweenHighlight.enabled = false;

		if (isDown)
		{
			ShowIngredients();
			// Example: a press at 3.00 s gives 3.25, so a click at 3.20 s acts and one at 3.30 s
			// does not.
			onClickTime = Time.time + 0.25f;
			onClickMousePosition = Input.mousePosition;
			actualDraggingRecipe.Add(this);
		}
		else
		{
			HideIngredients();
		}
	}

	public void OnClick()
	{
		if (!isEnabled)
			return;
		
		// Acts only when the click arrives inside the press window that Update did not cancel, for
		// an unlocked recipe with an action set.
		if (onClickTime > 0 && onClickTime > Time.time && enoughLevel && ReleasedInAreaAction != null && Data != null)
		{
			ReleasedInAreaAction.Execute();
			
			// Same dispatch as a drop on DropArea: tavern production, pony feeding with slot 0 for
			// recipes whose BuildingID is 262, or otherwise the ring menu's ProduceItem.
			if (Data.BuildingID == TavernManager.TavernTypeID)
			{
				// Start Production (Tavern)
				TavernManager.StartTavernProduction(CustomerData, Data);
			} else if (Data.BuildingID == 262)
			{
				// FeedPony
				GameManager.GetGUIElement<GUIRingMenuPony>().FeedPony(GameManager.SelectedBuilding.Data.ID.Value, Data, 0);	
			}
			else
			{
				// Start Production
				((GUIRingMenu)GameManager.GetGUIElement(typeof(GUIRingMenu))).ProduceItem(Data);
			}

			
		}
		

		if (actualDraggingRecipe != null)
		{
			actualDraggingRecipe.Clear();
		}

		onClickTime = 0;

		// A customer more than 1 second from spawning opens the skip-time window instead.
		if (CustomerData != null && CustomerData.SpawnTime > 1f)
		{
			TavernManager.OpenCustomerSkipTimeWindow(CustomerData);
		}
	}

	protected override void OnDragStart()
	{
		if (!isEnabled)
			return;
		
		base.OnDragStart();
	}

	public void OnClickDismiss()
	{
		GameManager.GetGUIElement<GUITavernCustomerDismiss>().Initialize(CustomerData);
	}

	public void OnClickAddSlot()
	{
		GameManager.GetGUIElement<GUITavernCustomerAddSlot>().Open();
	}
	
	/// <summary>
	/// Each OnDragDropRelease call removes the released icon from the list, which lets the loop
	/// advance. A null first entry ends the loop.
	/// </summary>
	public static void ForceRelease()
	{
		if (actualDraggingRecipe != null)
		{
			while ((actualDraggingRecipe.Count > 0) && actualDraggingRecipe[0] != null)
			{
				actualDraggingRecipe[0].OnDragDropRelease(actualDraggingRecipe[0].gameObject);
			}
		}
	}

	/// <summary>
	/// Destroys the tracked icons first, then any remaining icon named "RecipeIcon(Clone)", the
	/// name Unity gives copies made with Instantiate, such as those created when cloneOnDrag is
	/// set.
	/// </summary>
	public static void CleanupDraggingRecipes()
	{
		foreach (GUIRingMenuRecipe recipe in actualDraggingRecipe)
		{
			if (recipe != null && recipe.gameObject != null)
			{
				DestroyImmediate(recipe.gameObject);
			}
		}
		
		actualDraggingRecipe.Clear();
		
		foreach (GUIRingMenuRecipe recipe in FindObjectsOfType<GUIRingMenuRecipe>())
		{
			if (recipe != null && recipe.gameObject != null && recipe.name.Equals("RecipeIcon(Clone)"))
				DestroyImmediate(recipe.gameObject);
		}
	}

	protected override void OnDragDropStart()
	{
		if (!isEnabled || (CustomerData != null && CustomerData.SpawnTime > 0f))
			return;
		
		// Stays disabled until OnDragDropRelease enables it again.
		button.isEnabled = false;

		// Add Item to dragging list
		actualDraggingRecipe.Clear();
		// The list is reset so the dragged icon is the only entry, replacing whatever the
		// preceding press added.
		actualDraggingRecipe.Add(this);

		// Show Ingredient Icons
		ShowIngredients();

		base.OnDragDropStart();
	}

	/// <summary>
	/// The selected building stays highlighted only while the pointer is over DropArea, and the
	/// highlight is reset as soon as it leaves.
	/// </summary>
	protected override void OnDragDropMove(Vector3 delta)
	{
		if (CustomerData != null && CustomerData.SpawnTime > 0f)
			return;
		
		// Highlight currently selected building for production
		if (UICamera.hoveredObject == DropArea)
		{
			HighlightBuilding();
		}
		else
		{
			ResetHighlightAtBuilding();
		}

		base.OnDragDropMove(delta);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		if (CustomerData != null && CustomerData.SpawnTime > 0f)
			return;
		
		// The pony layout closes both pony areas. The plain layout closes only DropArea.
		if (PonyDropArea1 != null && PonyDropArea2 != null && DropArea != null)
		{
			// Close PonyAnimationField if it is open
			PonyDropArea1.GetComponent<TweenScale>().PlayReverse();
			PonyDropArea2.GetComponent<TweenScale>().PlayReverse();
		} 
		else if (DropArea != null) 
		{
			// Close ItemDropArea if it is open
			DropArea.GetComponent<TweenScale>().PlayReverse();
		}

		button.isEnabled = true;
		actualDraggingRecipe.Remove(this);

		HideIngredients();

		// ReleasedInAreaAction must be set before a drop into any area. A drop elsewhere only
		// closes the areas and resets the highlight.
		if (surface == DropArea)
		{
			// Dropped Item in DropArea
			if (enoughLevel)
			{
				// Start Production
				ReleasedInAreaAction.Execute();
				
				if (Data.BuildingID == TavernManager.TavernTypeID)
				{
					// Start Production (Tavern)
					TavernManager.StartTavernProduction(CustomerData, Data);
				} else if (Data.BuildingID == 262)
				{
					// FeedPony
					GameManager.GetGUIElement<GUIRingMenuPony>().FeedPony(GameManager.SelectedBuilding.Data.ID.Value, Data, 0);
				}
				else
				{
					// Start Production
					((GUIRingMenu)GameManager.GetGUIElement(typeof(GUIRingMenu))).ProduceItem(Data);
				}
			}
			
		}
		else if(surface == PonyDropArea1) 
		{
			// Drag Item to PonyDropArea1
			if (enoughLevel)
			{
				// FeedPony
				ReleasedInAreaAction.Execute();
				
				// The pony areas feed slots 1 and 2, and only recipes whose BuildingID is 262 act;
				// for others just the action runs.
				if (Data.BuildingID == 262)
				{
					((GUIRingMenuPony)GameManager.GetGUIElement(typeof(GUIRingMenuPony))).FeedPony(GameManager.SelectedBuilding.Data.ID.Value, Data, 1);
				}
			}
		}
		else if(surface == PonyDropArea2)
		{
			// Drag Item to PonyDropArea2
			if (enoughLevel)
			{
				// FeedPony
				ReleasedInAreaAction.Execute();
				
				if (Data.BuildingID == 262)
				{
					((GUIRingMenuPony)GameManager.GetGUIElement(typeof(GUIRingMenuPony))).FeedPony(GameManager.SelectedBuilding.Data.ID.Value, Data, 2);
				}
			}
		}

		// Runs for every drop, so a highlight set during OnDragDropMove does not outlive the drag.
		ResetHighlightAtBuilding();
		base.OnDragDropRelease(surface);
	}

	/// <summary>
	/// Requires Data. Example: with three elements and two ingredients, elements 0 and 1 show their
	/// icons and element 2 is hidden.
	/// </summary>
	private void ShowIngredients()
	{
		if (buttonDismiss != null) {
			buttonDismiss.gameObject.SetActive(false);
		}
		
		ActualChosenRecipe = Data;

		for (int i = 0; i < ingredientElements.Count; i++)
		{
			if (i < Data.Ingredients.Count)
			{
				ingredientElements[i].Show();
				ingredientElements[i].ChangeIcon(Data.Ingredients[i].ItemID);

				ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ItemID == Data.Ingredients[i].ItemID);

				// The background switches to its enabled variant when any stock of that ingredient
				// exists.
				ingredientElements[i].ChangeBackground(item != null && item.Amount > 0);
			}
			else
			{
				ingredientElements[i].Hide();
			}
		}
	}

	/// <summary>
	/// Reverses ShowIngredients and brings the dismiss button back.
	/// </summary>
	private void HideIngredients()
	{
		if (buttonDismiss != null) {
			buttonDismiss.gameObject.SetActive(true);
		}
		
		ActualChosenRecipe = null;
		
		ingredientElements.ForEach(obj => obj.Hide());
	}

	/// <summary>
	/// The first matching building type wins, so field and stable checks come before the generic
	/// production check.
	/// </summary>
	private void HighlightBuilding()
	{
		if (GameManager.SelectedBuilding is BuildingField)
		{
			((BuildingField) GameManager.SelectedBuilding).HighlightFieldForProduction();
		}
		else if (GameManager.SelectedBuilding is BuildingStable)
		{
			((BuildingStable)GameManager.SelectedBuilding).HighlightAnimalForProduction();
		}
		else if (BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding))
		{
			((BuildingProduction) GameManager.SelectedBuilding).HighlightBuildingForProduction();
		}
	}

	private void ResetHighlightAtBuilding()
	{
		if (GameManager.SelectedBuilding is BuildingField)
		{
			((BuildingField) GameManager.SelectedBuilding).ResetHighlightForProduction();
		}
		else if (GameManager.SelectedBuilding is BuildingStable)
		{
			((BuildingStable)GameManager.SelectedBuilding).ResetHighlightForProduction();
		}
		else if (BuildingManager.IsProductionBuilding(GameManager.SelectedBuilding))
		{
			((BuildingProduction) GameManager.SelectedBuilding).ResetHighlightForProduction();
		}
	}

	private void SetDayTimeSprites(bool isNightProduct, bool isDayProduct)
	{
		// True when the current time of day doesn't match the product: with night active, a
		// day-only product gives true != false and true == true, so true. A product marked for
		// both day and night always gives false.
		bool isNightTimeProduct = NightTimeManager.IsNightActive != isNightProduct
		                          && !(!NightTimeManager.IsNightActive == isDayProduct);
		
		spriteDaytime.spriteName = isNightProduct ? "Moon" : "Sun";
		spriteDaytime.gameObject.SetActive(isNightTimeProduct);
		
		button.normalSprite = isNightTimeProduct ? "btn_purple_round" : "btn_green_round_large";
		button.hoverSprite = isNightTimeProduct ? "btn_purple_round_mo" : "btn_green_round_large_mo";
		button.pressedSprite = isNightTimeProduct ? "btn_purple_round_mo" : "btn_green_round_large_mo";
		button.disabledSprite = isNightTimeProduct ? "btn_purple_round" : "btn_green_round_large";
		
		spriteBackground.spriteName = isNightTimeProduct ? "btn_purple_round" : "btn_green_round_large";
		spriteAmountBackground.spriteName = isNightTimeProduct ? "anzahl_purple" : "anzahl";
	}
	
	/// <summary>
	/// An EventID other than 0 switches the button and both backgrounds to the cyan sprites.
	/// </summary>
	private void SetEventBackgroundSprites(ProductionManager.Recipe recipe)
	{
		bool isEventActive = !(recipe.Item.EventID == 0);
		
		button.normalSprite = isEventActive ? "Button_Cyan" : "btn_green_round_large";
		button.hoverSprite = isEventActive ? "Button_Cyan_Hover" : "btn_green_round_large_mo";
		button.pressedSprite = isEventActive ? "Button_Cyan_Hover" : "btn_green_round_large_mo";
		
		spriteBackground.spriteName = isEventActive ? "Button_Cyan" : "btn_green_round_large";
		button.disabledSprite = isEventActive ? "Button_Cyan" : "btn_green_round_large";
		spriteAmountBackground.spriteName = isEventActive ? "Anzahl_Cyan" : "anzahl";
	}
	
	/// <summary>
	/// Only gates presses, clicks and drag starts; moves and releases of a drag already in progress
	/// still run.
	/// </summary>
	public void SetActive(bool active)
	{
		this.isEnabled = active;
		
	}

	private void Update()
	{
		// cancel onClick if mouse is moved too far away
		if (onClickTime > 0f && Vector2.Distance(onClickMousePosition, Input.mousePosition) > 10)
		{
			// Moving more than 10 pixels from the press position closes the click window, so a
			// drag doesn't also fire OnClick.
			onClickTime = 0f;
		}

		// Tavern labels count down spawn time first, then leave time.
		if (Data != null && Data.BuildingID == TavernManager.TavernTypeID && CustomerData != null)
		{
			// Served customers show "---"; otherwise the spawn time is shown while above zero,
			// then the leave time.
			if (CustomerData.Served)
			{
				labelAmount.text = "---";
			}
			else
			{
				labelAmount.text = TimeAddon.ConvertSecondsToTimeString(CustomerData.SpawnTime > 0f ? (int)CustomerData.SpawnTime : (int)CustomerData.LeaveTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
			}	
		}
	}

	/// <summary>
	/// One ingredient slot under the recipe icon, hidden and shown through its background object.
	/// </summary>
	[Serializable]
	private class IngredientElement
	{
		[SerializeField]
		private UISprite background;

		[SerializeField]
		private UISprite icon;

		public void ChangeIcon(int itemID)
		{
			AtlasManager.SetIconAtlas("Icon_" + itemID, ref icon);
		}

		public void ChangeBackground(bool hasItem)
		{
			// Derives the sprite from the object's own name. Example: a background named "Slot"
			// becomes "Slot_Enabled" or "Slot_Disabled".
			background.spriteName = background.name + (hasItem ? "_Enabled" : "_Disabled");
		}

		public void Show()
		{
			background.gameObject.SetActive(true);
		}

		public void Hide()
		{
			background.gameObject.SetActive(false);
		}
	}
	
	public void OnDestroy()
	{
		Debug.Log("GuiRingMenuRecipe: OnDestroy");
	}
}
