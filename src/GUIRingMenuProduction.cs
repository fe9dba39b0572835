/*
 * A ring-menu slot widget that shows one of three kinds of timed job (a building production, a
 * tree decoration or a tavern production), or an empty, next-recipe, upgrade or hidden slot. A
 * typed Initialize overload first stores its data object and then calls the state-based
 * Initialize, which resets every widget and decides from the stored data whether a job exists.
 * While a job state is active, Update refreshes the timer, progress bar and buttons once per
 * second through UpdateInfo; GetDuration and GetStarted pick the data source by state. In the Next
 * state, Update polls the globally chosen recipe every frame and previews its time, experience and
 * yield with all active bonuses applied. Click handlers forward to the manager that matches the
 * current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIRingMenuProduction : MonoBehaviour
{
	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UIWidget timeDisplay;

	[SerializeField]
	private UILabel timeText;

	[SerializeField]
	private UIProgressBar progressBar;

	[SerializeField]
	private UIButton buttonProgressBar;

	[SerializeField]
	private UIButton buttonInstantFinish;

	[SerializeField]
	private ParticleSystem particleFinish;

	[SerializeField]
	private UISprite spritePlus;

	[SerializeField]
	private GameObject containerNextProduction;

	[SerializeField]
	private UILabel labelNextProductionTime;

	[SerializeField]
	private UILabel labelNextProductionExp;

	[SerializeField]
	private UILabel labelNextProductionItem;

	[SerializeField]
	private UISprite spriteNextProductionItem;

	[SerializeField]
	private UIButton buttonAbortProduction;

	[SerializeField]
	private UIButton buttonSellAnimal;

	[SerializeField]
	private UIButton buttonSetSkin;

	[SerializeField]
	private UISprite spriteEmptySlotGraphic;

	[SerializeField]
	private UITweener tweenServantAccelerated;

	/// <summary>
	/// Only one of these three data fields is meant to drive the slot; the current state decides
	/// which one GetDuration, GetStarted and the click handlers read.
	/// </summary>
	private ProductionManager.Production dataProduction;

	private DecorationManager.TreeDecoration dataTree;

	private TavernManager.TavernProduction dataTavernProduction;

	private GUIRingMenuProduction.GUIRingMenuProductionState state;

	/// <summary>
	/// Countdown in seconds to the next UpdateInfo refresh; it is reset to 1 so the display updates
	/// about once per second.
	/// </summary>
	private float timer;

	private int slotID;

	/// <summary>
	/// When false, the slot stays visible but its action buttons are disabled; an Upgrade slot is
	/// hidden entirely instead.
	/// </summary>
	private bool isEnabled = true;

	/// <summary>
	/// These three values are captured by SetSkinButton and passed on unchanged when the skin menu
	/// is opened.
	/// </summary>
	private SkinManager.SkinType skinType;

	private int skinReferenceID;

	private int skinBuildingID;

	/// <summary>
	/// The finish particle starts hidden; it is only shown once a job has no time left.
	/// </summary>
	private void Awake()
	{
		this.particleFinish.gameObject.SetActive(false);
	}

	/// <summary>
	/// This resets every widget to hidden before turning on the ones the state needs, so calling it
	/// again never leaves widgets from an earlier state showing.
	/// </summary>
	public void Initialize(GUIRingMenuProduction.GUIRingMenuProductionState state, int slotID = 0)
	{
		this.state = state;
		this.slotID = slotID;
		base.gameObject.SetActive(true);
		this.progressBar.gameObject.SetActive(false);
		this.timeDisplay.gameObject.SetActive(false);
		this.spritePlus.gameObject.SetActive(false);
		this.icon.gameObject.SetActive(false);
		this.particleFinish.gameObject.SetActive(false);
		this.containerNextProduction.SetActive(false);
		this.buttonAbortProduction.gameObject.SetActive(false);
		this.buttonSellAnimal.gameObject.SetActive(false);
		this.spriteEmptySlotGraphic.gameObject.SetActive(false);
		if (this.buttonSetSkin != null)
		{
			this.buttonSetSkin.gameObject.SetActive(false);
		}
		// Resets the scale because CheckForChosenRecipe enlarges the slot to 1.4 while it previews
		// a recipe.
		base.transform.localScale = Vector3.one;
		// With the timer at 1, the first periodic refresh comes about a second later; the typed
		// overloads call UpdateInfo at once so the display does not wait.
		this.timer = 1f;
		if (state != GUIRingMenuProduction.GUIRingMenuProductionState.Product && state != GUIRingMenuProduction.GUIRingMenuProductionState.Decoration && state != GUIRingMenuProduction.GUIRingMenuProductionState.Tavern)
		{
			switch (state)
			{
			// Empty and Next are set up the same way; they differ only in Update, which polls the
			// chosen recipe in Next.
			case GUIRingMenuProduction.GUIRingMenuProductionState.Empty:
				this.dataProduction = null;
				this.dataTree = null;
				// Selling is offered only when the selected building is a stable.
				this.buttonSellAnimal.gameObject.SetActive(GameManager.SelectedBuilding is BuildingStable);
				this.SetGraphicForEmptySlot();
				this.SetSkinButton();
				break;
			case GUIRingMenuProduction.GUIRingMenuProductionState.Next:
				this.dataProduction = null;
				this.dataTree = null;
				this.buttonSellAnimal.gameObject.SetActive(GameManager.SelectedBuilding is BuildingStable);
				this.SetGraphicForEmptySlot();
				this.SetSkinButton();
				break;
			case GUIRingMenuProduction.GUIRingMenuProductionState.Upgrade:
				this.dataProduction = null;
				this.dataTree = null;
				if (this.isEnabled)
				{
					this.spritePlus.gameObject.SetActive(true);
				}
				else
				{
					base.gameObject.SetActive(false);
				}
				break;
			case GUIRingMenuProduction.GUIRingMenuProductionState.None:
				this.dataProduction = null;
				this.dataTree = null;
				base.gameObject.SetActive(false);
				break;
			}
		}
		else
		{
			// The job test checks all three data fields regardless of state: a production counts
			// when its ID is 0 or more, a tree counts whenever it is set, and a tavern production
			// counts only when its ProductionID is above 0.
			bool hasJob;
			if ((this.dataProduction != null && this.dataProduction.ID >= 0) || (this.dataTree != null || (this.dataTavernProduction != null && this.dataTavernProduction.ProductionID > 0)))
			{
				hasJob = true;
			}
			else
			{
				hasJob = false;
			}
			this.progressBar.gameObject.SetActive(true);
			this.timeDisplay.gameObject.SetActive(hasJob);
			this.icon.gameObject.SetActive(true);
			this.particleFinish.gameObject.SetActive(true);
			this.buttonInstantFinish.gameObject.SetActive(hasJob);
			this.buttonProgressBar.isEnabled = (this.isEnabled && hasJob);
			this.buttonInstantFinish.isEnabled = (this.isEnabled && hasJob);
			this.buttonAbortProduction.isEnabled = (this.isEnabled && hasJob);
		}
	}

	/// <summary>
	/// The data must be stored before the state-based call, because that call reads it to decide
	/// whether a job exists.
	/// </summary>
	public void Initialize(ProductionManager.Production production, int slotID = 0)
	{
		this.dataProduction = production;
		this.Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Product, slotID);
		// The icon sprite name is "Icon_" followed by the item ID, for example "Icon_12" for item
		// 12.
		AtlasManager.SetIconAtlas("Icon_" + production.ItemID, ref this.icon);
		this.UpdateInfo();
		// Only productions get the acceleration effect check; trees and tavern productions skip
		// it.
		this.CheckForServantAccelerationEffect();
	}

	public void Initialize(DecorationManager.TreeDecoration tree, int slotID = 0)
	{
		this.dataTree = tree;
		this.Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Decoration, slotID);
		AtlasManager.SetIconAtlas("Icon_" + tree.ItemID, ref this.icon);
		this.UpdateInfo();
	}

	public void Initialize(TavernManager.TavernProduction tavernProduction, int slotID = 0)
	{
		this.dataTavernProduction = tavernProduction;
		this.Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Tavern, slotID);
		AtlasManager.SetIconAtlas("Icon_" + tavernProduction.ItemID, ref this.icon);
		this.UpdateInfo();
	}

	/// <summary>
	/// This dispatches on the state; every state other than Decoration and Tavern goes to the
	/// production collect request.
	/// </summary>
	public void OnClickCollect()
	{
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Decoration)
		{
			DecorationManager.CollectDecorationItemRequest(this.dataTree);
		}
		else if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Tavern)
		{
			TavernManager.CashTavernCustomerRequest(this.dataTavernProduction);
		}
		else
		{
			ProductionManager.CollectItemRequest(this.dataProduction, null);
		}
	}

	public void OnClickFinishInstant()
	{
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Decoration)
		{
			DecorationManager.GetInstantFinishProductionCostRequest(this.dataTree);
		}
		else if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Tavern)
		{
			TavernManager.GetInstantFinishTavernProductionCostRequest(this.dataTavernProduction);
		}
		else
		{
			ProductionManager.GetInstantFinishProductionCostRequest(this.dataProduction);
		}
	}

	/// <summary>
	/// The cancel dialog always receives the production data, because the abort button is only
	/// shown in the Product state.
	/// </summary>
	public void OnClickAbort()
	{
		((GUICancelProduction)GameManager.GetGUIElement(typeof(GUICancelProduction))).Initialize(this.dataProduction);
	}

	/// <summary>
	/// This repeats the stable check used when the button was shown, so the request is made only
	/// while a stable is selected.
	/// </summary>
	public void OnClickSellAnimal()
	{
		if (GameManager.SelectedBuilding != null && GameManager.SelectedBuilding is BuildingStable)
		{
			ProductionManager.InitializeSellAnimalMenuRequest();
		}
	}

	public void OnClickUpgrade()
	{
		UpgradeManager.InitializeMenu();
	}

	public void OnClickSetSkin()
	{
		GameManager.GetGUIElement<GUISkins>().Initialize(this.skinBuildingID, this.skinReferenceID, this.slotID, this, this.skinType);
	}

	/// <summary>
	/// Re-runs initialization so the enabled flag reaches every button. A tree takes priority over
	/// a production; otherwise the state-only overload runs with whatever data is stored. Every
	/// path passes 0, so slotID is reset to 0.
	/// </summary>
	public void SetActive(bool active)
	{
		this.isEnabled = active;
		if (this.dataTree != null)
		{
			this.Initialize(this.dataTree, 0);
			return;
		}
		if (this.dataProduction != null)
		{
			this.Initialize(this.dataProduction, 0);
			return;
		}
		this.Initialize(this.state, 0);
	}

	private void Update()
	{
		// Job states refresh on the one-second timer and return early, so the recipe preview is
		// never polled while a job is shown.
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Product || this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Decoration || this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Tavern)
		{
			this.timer -= Time.deltaTime;
			if (this.timer < 0f)
			{
				this.timer = 1f;
				this.UpdateInfo();
			}
			return;
		}
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Next)
		{
			this.CheckForChosenRecipe();
		}
	}

	/// <summary>
	/// Each widget is changed only when its current value differs from the target, so a refresh
	/// with no change does not touch the widgets.
	/// </summary>
	private void UpdateInfo()
	{
		if (this.dataTree != null || (this.dataProduction != null && this.dataProduction.ID >= 0) || this.dataTavernProduction != null)
		{
			double duration = this.GetDuration();
			// timeLeft means time is still left. overTenSecondsLeft means more than 10 s are left, which
			// is needed for instant finish and, in Product state, abort.
			bool timeLeft = duration > 0.0;
			bool overTenSecondsLeft = duration > 10.0;
			if (this.timeDisplay.gameObject.activeSelf != timeLeft)
			{
				this.timeDisplay.gameObject.SetActive(timeLeft);
			}
			if (this.buttonInstantFinish.isEnabled != overTenSecondsLeft)
			{
				this.buttonInstantFinish.isEnabled = overTenSecondsLeft;
			}
			if (timeLeft)
			{
				this.timeText.text = TimeAddon.ConvertSecondsToTimeString((int)duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
			}
			// The finish particle is shown exactly when no time is left.
			if (this.particleFinish.gameObject.activeSelf == timeLeft)
			{
				this.particleFinish.gameObject.SetActive(!timeLeft);
			}
			// Progress is the share of time already passed: with 30 seconds remaining and 90
			// reported by GetStarted, the value is 1 - 30/120 = 0.75.
			this.progressBar.value = (float)(1.0 - duration / (duration + this.GetStarted()));
			// The progress bar button is clickable only when no time is left, and clicking it
			// collects through OnClickCollect.
			if (this.buttonProgressBar.isEnabled == timeLeft)
			{
				this.buttonProgressBar.isEnabled = !timeLeft;
			}
			this.buttonAbortProduction.gameObject.SetActive(this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Product && overTenSecondsLeft);
			// A disabled slot still updates its timer and progress but has all three buttons
			// forced off after the normal rules run.
			if (!this.isEnabled)
			{
				this.buttonInstantFinish.isEnabled = false;
				this.buttonProgressBar.isEnabled = false;
				this.buttonAbortProduction.isEnabled = false;
				return;
			}
		}
		else
		{
			// When no job exists, the buttons are cleared and the bar is emptied.
			this.timeDisplay.gameObject.SetActive(false);
			this.buttonInstantFinish.gameObject.SetActive(false);
			this.buttonProgressBar.isEnabled = false;
			this.buttonInstantFinish.isEnabled = false;
			this.buttonAbortProduction.isEnabled = false;
			this.progressBar.value = 0f;
		}
	}

	/// <summary>
	/// Decoration and Tavern read their own data; every other state falls through to the
	/// production, which must then be set.
	/// </summary>
	private double GetDuration()
	{
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Decoration)
		{
			return this.dataTree.Duration;
		}
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Tavern)
		{
			return this.dataTavernProduction.Duration;
		}
		return this.dataProduction.Duration;
	}

	private double GetStarted()
	{
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Decoration)
		{
			return this.dataTree.Started;
		}
		if (this.state == GUIRingMenuProduction.GUIRingMenuProductionState.Tavern)
		{
			return this.dataTavernProduction.Started;
		}
		// The production's Started is nullable, and reading Value needs it to have a value,
		// otherwise an InvalidOperationException is thrown.
		return this.dataProduction.Started.Value;
	}

	/// <summary>
	/// Bonuses are applied in turn to the truncated integer duration, each one multiplying the
	/// previous result. For example, with a 1000 s recipe, the library gives 900, a 10 percent
	/// guild buff gives 810, and a servant gives 648. Any bonus that applies turns the text green
	/// through the NGUI color tags [00ff00]...[-].
	/// </summary>
	private void CheckForChosenRecipe()
	{
		if (GUIRingMenuRecipe.ActualChosenRecipe != null)
		{
			if (this.spriteEmptySlotGraphic.gameObject.activeInHierarchy)
			{
				// The empty-slot graphic is dimmed to alpha 20/255 while the preview is shown, and
				// restored to 100/255 when the preview closes.
				this.spriteEmptySlotGraphic.alpha = 20f / 255f;
			}
			if (!this.containerNextProduction.activeSelf)
			{
				this.containerNextProduction.SetActive(true);
				// The container test makes the enlargement happen once per preview instead of
				// every frame.
				base.transform.localScale = Vector3.one * 1.4f;
			}
			string durationText = TimeAddon.ConvertSecondsToTimeString(GUIRingMenuRecipe.ActualChosenRecipe.Duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
			string expText = GUIRingMenuRecipe.ActualChosenRecipe.Item.HarvestExp.ToString();
			string amountText = GUIRingMenuRecipe.ActualChosenRecipe.Item.Amount.ToString();
			int harvestExp = GUIRingMenuRecipe.ActualChosenRecipe.Item.HarvestExp;
			int duration = GUIRingMenuRecipe.ActualChosenRecipe.Duration;
			if (BuildingManager.Buildings != null && BuildingManager.Buildings.Count > 0)
			{
				// A library building whose level-3 item list contains this item cuts the duration
				// to 90 percent.
				if (BuildingManager.Buildings.Exists((Building obj) => obj.Data.Name == "library") && LibraryManager.ItemsLevel3 != null && LibraryManager.ItemsLevel3.Count > 0)
				{
					if (LibraryManager.ItemsLevel3.Exists((LibraryManager.LibraryItem obj) => obj.ItemID == GUIRingMenuRecipe.ActualChosenRecipe.Item.ItemID))
					{
						duration = (int)((double)duration * 0.9);
						durationText = "[00ff00]" + TimeAddon.ConvertSecondsToTimeString(duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false) + "[-]";
					}
				}
			}
			// GuildBuffAmountInPercent is a percentage: a value of 15 multiplies the duration by
			// 0.85.
			if (GuildManager.MyGuild != null && GuildManager.MyGuild.GuildBuffType == "productiontime" && GuildManager.MyGuild.GuildBuffEnd > 0.0)
			{
				duration = (int)((double)duration * (1.0 - (double)GuildManager.MyGuild.GuildBuffAmountInPercent * 0.01));
				durationText = "[00ff00]" + TimeAddon.ConvertSecondsToTimeString(duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false) + "[-]";
			}
			if (ServantManager.Servants != null && ServantManager.Servants.Count > 0)
			{
				// A servant assigned to the selected building cuts the duration to 80 percent;
				// this lambda reads GameManager.SelectedBuilding, so a building must be selected.
				if (ServantManager.Servants.Exists((ServantManager.Servant obj) => GameManager.SelectedBuilding.Data.ID.HasValue && obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value))
				{
					duration = (int)((double)duration * 0.8);
					durationText = "[00ff00]" + TimeAddon.ConvertSecondsToTimeString(duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false) + "[-]";
				}
			}
			CampaignManager.ItemModifier itemModifierForItem = CampaignManager.GetItemModifierForItem(GUIRingMenuRecipe.ActualChosenRecipe.Item.ItemID);
			if (itemModifierForItem != null)
			{
				// Campaign modifiers are shown only when they help: time below 1, and experience
				// or amount above 1.
				if (itemModifierForItem.ModifierTime < 1f)
				{
					duration = Mathf.RoundToInt((float)duration * itemModifierForItem.ModifierTime);
					durationText = "[00ff00]" + TimeAddon.ConvertSecondsToTimeString(duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false) + "[-]";
				}
				if (itemModifierForItem.ModifierExperience > 1f)
				{
					harvestExp = Mathf.RoundToInt((float)harvestExp * itemModifierForItem.ModifierExperience);
					expText = "[00ff00]" + harvestExp + "[-]";
				}
				if (itemModifierForItem.ModifierAmount > 1f)
				{
					amountText = "[00ff00]" + Mathf.RoundToInt((float)GUIRingMenuRecipe.ActualChosenRecipe.Item.Amount * itemModifierForItem.ModifierAmount) + "[-]";
				}
			}
			if (GameManager.ActualGameState == GameManager.GameState.Tavern)
			{
				// In the tavern, the yield shown is the customer's payment rather than the item
				// amount, matched by recipe ID.
				TavernManager.TavernCustomer tavernCustomer = TavernManager.Customers.Find((TavernManager.TavernCustomer obj) => obj.RecipeID == GUIRingMenuRecipe.ActualChosenRecipe.ID);
				if (tavernCustomer != null)
				{
					// The tip is rounded down: a payment of 100 with a tip percent of 0.1 shows
					// 110 in green, and a tip of 0 shows the plain payment.
					int tip = Mathf.FloorToInt(tavernCustomer.Money * TavernManager.TavernCustomerTipPercent);
					if (tip <= 0)
					{
						amountText = tavernCustomer.Money.ToString();
					}
					else
					{
						amountText = "[00ff00]" + (tavernCustomer.Money + tip) + "[-]";
					}
					// If no customer matches, the item sprite keeps whatever icon it had before.
					AtlasManager.SetIconAtlas("upcoin", ref this.spriteNextProductionItem);
				}
			}
			else
			{
				AtlasManager.SetIconAtlas("Icon_" + GUIRingMenuRecipe.ActualChosenRecipe.Item.ItemID, ref this.spriteNextProductionItem);
			}
			this.labelNextProductionTime.text = durationText;
			this.labelNextProductionExp.text = expText;
			this.labelNextProductionItem.text = amountText;
			return;
		}
		// With no chosen recipe, the preview is closed only if it is open, which undoes the alpha
		// and scale changes exactly once.
		if (this.containerNextProduction.activeSelf)
		{
			if (this.spriteEmptySlotGraphic.gameObject.activeInHierarchy)
			{
				this.spriteEmptySlotGraphic.alpha = 100f / 255f;
			}
			base.transform.localScale = Vector3.one;
			this.containerNextProduction.SetActive(false);
		}
	}

	/// <summary>
	/// If no building is selected, nothing is shown, so the graphic stays hidden as Initialize left
	/// it.
	/// </summary>
	public void SetGraphicForEmptySlot()
	{
		if (GameManager.SelectedBuilding != null)
		{
			if (GameManager.SelectedBuilding is BuildingStable)
			{
				// The animal is the one whose BuildingID matches the selected stable, and the
				// lookup needs the building's ID to have a value.
				ProductionManager.Animal animal = ProductionManager.Animals.Find((ProductionManager.Animal obj) => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
				if (animal != null)
				{
					this.spriteEmptySlotGraphic.gameObject.SetActive(true);
					this.spriteEmptySlotGraphic.alpha = 100f / 255f;
					// The base animal icon "Icon_a_" plus the animal ID is set first, then
					// replaced by a skin icon when one exists.
					AtlasManager.SetIconAtlas("Icon_a_" + animal.ID, ref this.spriteEmptySlotGraphic);
					// Skins holds one skin ID per slot; Count - 1 >= slotID means this slot's
					// index is in range.
					if (animal.Skins != null && animal.Skins.Count - 1 >= this.slotID)
					{
						if (SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == animal.Skins[this.slotID]) != null)
						{
							SkinManager.SkinConfigElement skinConfig = SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == animal.Skins[this.slotID]);
							AtlasManager.SetIconAtlas("Icon_a_" + animal.ID + "_" + skinConfig.Name, ref this.spriteEmptySlotGraphic);
						}
					}
				}
			}
			else
			{
				this.spriteEmptySlotGraphic.gameObject.SetActive(true);
				this.spriteEmptySlotGraphic.alpha = 100f / 255f;
				// A building that is not a stable shows "Icon_b_" followed by its data type.
				AtlasManager.SetIconAtlas("Icon_b_" + GameManager.SelectedBuilding.Data.Type, ref this.spriteEmptySlotGraphic);
			}
		}
	}

	private void SetSkinButton()
	{
		// The skin button is optional and may be unassigned, so every use of it is guarded.
		if (this.buttonSetSkin == null)
		{
			return;
		}
		this.buttonSetSkin.gameObject.SetActive(false);
		if (GameManager.SelectedBuilding != null && GameManager.SelectedBuilding is BuildingStable)
		{
			ProductionManager.Animal animal = ProductionManager.Animals.Find((ProductionManager.Animal obj) => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
			// The button appears only when at least one skin configuration exists for this animal.
			if (animal != null && SkinManager.GetSkinConfigForAnimal(animal.ID) != null && SkinManager.GetSkinConfigForAnimal(animal.ID).Count > 0)
			{
				this.skinType = SkinManager.SkinType.Animal;
				this.skinReferenceID = animal.ID;
				this.skinBuildingID = GameManager.SelectedBuilding.Data.ID.Value;
				this.buttonSetSkin.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Plays the acceleration effect only for a production whose Started is exactly known and at
	/// most 0, with an ID above 0.
	/// </summary>
	private void CheckForServantAccelerationEffect()
	{
		if (this.dataProduction != null && this.dataProduction.Started.HasValue)
		{
			double? started = this.dataProduction.Started;
			if (started.GetValueOrDefault() <= 0.0 && started.HasValue && this.dataProduction.ID > 0)
			{
				int itemID = this.dataProduction.ItemID;
				ProductionManager.Recipe recipe = ProductionManager.Recipes.Find((ProductionManager.Recipe obj) => obj.Item.ItemID == itemID);
				CampaignManager.ItemModifier itemModifierForItem = CampaignManager.GetItemModifierForItem(itemID);
				// The recipe must be found, and then any one bonus is enough: a servant at the
				// production's building with a shorter actual duration, the library level-3 item,
				// the guild time buff, or a campaign time modifier below 1.
				if (recipe != null && (((double)recipe.Duration > this.dataProduction.Duration && ServantManager.Servants.Exists((ServantManager.Servant obj) => obj.BuildingID == this.dataProduction.BuildingID)) || (BuildingManager.Buildings.Exists((Building obj) => obj.Data.Name == "library") && LibraryManager.ItemsLevel3.Exists((LibraryManager.LibraryItem obj) => obj.ItemID == this.dataProduction.ItemID)) || (GuildManager.MyGuild != null && GuildManager.MyGuild.GuildBuffType == "productiontime" && GuildManager.MyGuild.GuildBuffEnd > 0.0) || (itemModifierForItem != null && itemModifierForItem.ModifierTime < 1f)))
				{
					// The timer text counts down from the recipe's base duration to the
					// production's actual duration over 0.75 seconds, while the tween highlights
					// the change.
					this.timeText.GetComponent<UIChangeTimerOverTime>().Initialize((float)recipe.Duration, (int)this.dataProduction.Duration, 0.75f, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
					this.tweenServantAccelerated.ResetToBeginning();
					this.tweenServantAccelerated.PlayForward();
				}
			}
		}
	}

	/// <summary>
	/// Product, Decoration and Tavern carry a timed job and get refreshed by Update; the other four
	/// describe slots without one.
	/// </summary>
	public enum GUIRingMenuProductionState
	{
		Product,
		Decoration,
		Tavern,
		Empty,
		Next,
		Upgrade,
		None
	}
}
