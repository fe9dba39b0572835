/*
 * Tracks a countdown per decorated building and routes its collect, refill and instant-finish
 * flows through server requests and the matching callbacks. Three AddDecoration overloads create
 * or update entries in the shared static Decorations list, keyed by building ID, for plain,
 * refillable and tree decorations. The callbacks feed server values back through those same
 * overloads. Update lowers every Duration each frame, and once a timer passes -1 it switches the
 * building to its Production state. Decorations is only created by OnLoadLevel, which Awake
 * subscribes to the level-load event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DecorationManager : MonoBehaviour
{
	public class Decoration
	{
		public int BuildingID;

		/// <summary>
		/// Seconds until the decoration can be worked. The AddDecoration overloads clamp negative
		/// input to 0, while CheckForDecorationDuration keeps counting it down to -1.
		/// </summary>
		public double Duration;
	}

	public class TreeDecoration : Decoration
	{
		/// <summary>
		/// CheckForDecorationDuration raises this by the frame time, and the harvest callback
		/// resets it to 0.
		/// </summary>
		public double Started;

		/// <summary>
		/// The harvest callback lowers this by one, and an instant-finish price is only requested
		/// while it is above zero.
		/// </summary>
		public int CyclesRemaining;

		/// <summary>
		/// Chosen once from the building's type, when the tree entry is first created.
		/// </summary>
		public int ItemID;
	}

	public class RefillableDecoration : Decoration
	{
		/// <summary>
		/// Each collect callback raises this by one. A work request is only sent while it is below
		/// CyclesMax; otherwise the info window opens.
		/// </summary>
		public int Cycles;

		public int CyclesMax;
	}

	public class DecorationType
	{
		public int ID;

		public int Exp;

		public int Amount;

		public List<DropChance> DropChances;

		/// <summary>
		/// Compared against the player's Money before a refill request is sent.
		/// </summary>
		public int RefillMoneyCost;
	}

	public class DropChance
	{
		public int ItemID;

		public int Chance;
	}

	[SerializeField]
	private AudioClip collectDecorationSound;

	[SerializeField]
	private AudioClip instantFinishSound;

	/// <summary>
	/// Set in Awake so the static methods can reach the serialized sound clips.
	/// </summary>
	private static DecorationManager instance;

	public static List<Decoration> Decorations { get; private set; }

	public static List<DecorationType> DecorationTypes { get; private set; }

	private void Awake()
	{
		instance = this;
		GameManager.OnLoadLevel += OnLoadLevel;
	}

	public static void InitializeDecorationTypes(List<DecorationType> decorationTypes)
	{
		DecorationTypes = decorationTypes;
	}

	/// <summary>
	/// Creates a plain entry if the building has none, then overwrites Duration. The lookup matches
	/// any entry with that BuildingID, so an existing tree or refillable entry is updated in place
	/// rather than replaced.
	/// </summary>
	public static void AddDecoration(int buildingID, double duration)
	{
		Decoration decoration = Decorations.Find((Decoration obj) => obj.BuildingID == buildingID);
		if (decoration == null)
		{
			decoration = new Decoration
			{
				BuildingID = buildingID
			};
			Decorations.Add(decoration);
		}
		decoration.Duration = ((duration > 0.0) ? duration : 0.0);
	}

	/// <summary>
	/// Cycles and Duration are written on every call, but CyclesMax only when the entry is created,
	/// so later calls keep the stored maximum.
	/// </summary>
	public static void AddDecoration(int buildingID, double duration, int cycles, int cyclesMax)
	{
		RefillableDecoration refillableDecoration = (RefillableDecoration)Decorations.Find((Decoration obj) => obj.BuildingID == buildingID);
		if (refillableDecoration == null)
		{
			refillableDecoration = new RefillableDecoration
			{
				BuildingID = buildingID,
				CyclesMax = cyclesMax
			};
			Decorations.Add(refillableDecoration);
		}
		refillableDecoration.Cycles = cycles;
		refillableDecoration.Duration = ((duration > 0.0) ? duration : 0.0);
	}

	/// <summary>
	/// Chosen over the refillable overload when the third argument is a double, as with the harvest
	/// callback's 0.0. Started and CyclesRemaining are overwritten on every call.
	/// </summary>
	public static void AddDecoration(int buildingID, double duration, double started, int cyclesRemaining)
	{
		TreeDecoration treeDecoration = (TreeDecoration)Decorations.Find((Decoration obj) => obj.BuildingID == buildingID);
		if (treeDecoration == null)
		{
			treeDecoration = new TreeDecoration
			{
				BuildingID = buildingID
			};
			// Finds the building by ID and maps its type to the item the tree yields. A type not
			// listed here leaves ItemID at 0.
			switch (BuildingManager.Buildings.Find((Building obj) => obj.Data.ID.HasValue && obj.Data.ID == buildingID).Data.Type)
			{
			case 38:
				treeDecoration.ItemID = 8;
				break;
			case 39:
				treeDecoration.ItemID = 13;
				break;
			case 40:
				treeDecoration.ItemID = 23;
				break;
			case 122:
				treeDecoration.ItemID = 155;
				break;
			case 137:
				treeDecoration.ItemID = 168;
				break;
			case 220:
				treeDecoration.ItemID = 255;
				break;
			case 221:
				treeDecoration.ItemID = 256;
				break;
			case 222:
				treeDecoration.ItemID = 257;
				break;
			case 223:
				treeDecoration.ItemID = 258;
				break;
			case 301:
				treeDecoration.ItemID = 312;
				break;
			case 307:
				treeDecoration.ItemID = 330;
				break;
			case 310:
				treeDecoration.ItemID = 332;
				break;
			}
			Decorations.Add(treeDecoration);
		}
		treeDecoration.Started = started;
		treeDecoration.CyclesRemaining = cyclesRemaining;
		treeDecoration.Duration = ((duration > 0.0) ? duration : 0.0);
	}

	public static void CollectDecorationItemRequest(int buildingID)
	{
		// Find returns null when the building has no entry, and the overload below then logs an
		// error.
		CollectDecorationItemRequest(Decorations.Find((Decoration obj) => obj.BuildingID == buildingID));
	}

	public static void CollectDecorationItemRequest(Decoration decoration)
	{
		if (decoration != null)
		{
			// Acts only once the timer is zero or below; while it is still running the call does
			// nothing.
			if (!(decoration.Duration > 0.0))
			{
				if (decoration is TreeDecoration)
				{
					NetworkRequests.HarvestBush(decoration.BuildingID);
				}
				else if (decoration is RefillableDecoration)
				{
					RefillableDecoration refillableDecoration = (RefillableDecoration)decoration;
					// For example, Cycles 2 with CyclesMax 5 sends a work request, while 5 of 5
					// opens the info window instead.
					if (refillableDecoration.Cycles < refillableDecoration.CyclesMax)
					{
						NetworkRequests.WorkRefillableDecoration(decoration.BuildingID);
					}
					else
					{
						OpenDecorationInfo(decoration);
					}
				}
				else
				{
					NetworkRequests.WorkDecoration(decoration.BuildingID);
				}
			}
		}
		else
		{
			Debug.LogError("Decoration is null");
		}
	}

	/// <summary>
	/// Handles the server reply to a collect request. newTime becomes the next Duration, and the
	/// entry is rewritten through the matching AddDecoration overload before any items are
	/// credited.
	/// </summary>
	public static void CollectDecorationItemCallback(int buildingID, double newTime, List<ProductionManager.Item> items = null)
	{
		Decoration decoration = Decorations.Find((Decoration obj) => obj.BuildingID == buildingID);
		if (decoration != null)
		{
			if (decoration is TreeDecoration)
			{
				// Passes 0.0 as the start time and one fewer cycle, so 3 remaining becomes 2.
				AddDecoration(buildingID, newTime, 0.0, ((TreeDecoration)decoration).CyclesRemaining - 1);
				if (GameManager.ActualGameState == GameManager.GameState.Tree)
				{
					GUIElement gUIElement = GameManager.GetGUIElement(typeof(GUITreeMenu));
					((GUITreeMenu)gUIElement).Open();
				}
			}
			else if (decoration is RefillableDecoration)
			{
				// Counts the use, so Cycles 2 becomes 3 while the stored CyclesMax is kept.
				AddDecoration(buildingID, newTime, ((RefillableDecoration)decoration).Cycles + 1, ((RefillableDecoration)decoration).CyclesMax);
			}
			else
			{
				AddDecoration(buildingID, newTime);
			}
			Building building = BuildingManager.Buildings.Find((Building obj) => obj.Data.ID.HasValue && obj.Data.ID == buildingID);
			if (building != null)
			{
				// The sound and the item credit happen only when the server returned at least one
				// item. The building's state changes either way.
				if (items != null && items.Count > 0)
				{
					AudioManager.PlaySound(instance.collectDecorationSound, 1f);
					items.ForEach(delegate(ProductionManager.Item obj)
					{
						ProductionManager.AddItemAmount(obj.ItemID, obj.Amount, building);
					});
				}
				building.ChangeState(Building.BuildingActionState.Production);
			}
			else
			{
				Debug.LogError("Building is null");
			}
		}
		else
		{
			Debug.LogError("Decoration is null");
		}
	}

	/// <summary>
	/// Finds the decoration's building, then the type data matching that building's type, to read
	/// RefillMoneyCost. A player short of Money is sent to the coin conversion flow instead of the
	/// server.
	/// </summary>
	public static void RefillDecorationRequest(Decoration decoration)
	{
		if (decoration != null)
		{
			Building building = BuildingManager.Buildings.Find((Building obj) => obj.Data.ID.HasValue && obj.Data.ID == decoration.BuildingID);
			if (building != null && building.Data != null)
			{
				DecorationType decorationType = DecorationTypes.Find((DecorationType obj) => obj.ID == building.Data.Type);
				if (decorationType != null)
				{
					if (decorationType.RefillMoneyCost <= GameManager.Player.Money)
					{
						NetworkRequests.RefillDecoration(decoration.BuildingID);
					}
					else
					{
						CoinConvertManager.InitializeRequest();
					}
				}
				else
				{
					Debug.LogError("DecorationType is null");
				}
			}
			else
			{
				Debug.LogError("Building is null");
			}
		}
		else
		{
			Debug.LogError("Decoration is null");
		}
	}

	/// <summary>
	/// Stores the refilled cycles and duration from the server, then reopens the info window so it
	/// shows the new values.
	/// </summary>
	public static void RefillDecorationCallback(int buildingID, double duration, int cycles, int cyclesMax)
	{
		AddDecoration(buildingID, duration, cycles, cyclesMax);
		OpenDecorationInfo(buildingID);
		Building building = BuildingManager.Buildings.Find((Building obj) => obj.Data.ID.GetValueOrDefault() == buildingID && obj.Data.ID.HasValue);
		if (building != null)
		{
			building.ChangeState(Building.BuildingActionState.Production);
		}
		else
		{
			Debug.LogError("Building is null");
		}
	}

	public static void OpenDecorationInfo(int buildingID)
	{
		OpenDecorationInfo(Decorations.Find((Decoration obj) => obj.BuildingID == buildingID));
	}

	/// <summary>
	/// A tree decoration opens the tree menu. Any other kind opens the decoration window with the
	/// entry, its type data and its building.
	/// </summary>
	public static void OpenDecorationInfo(Decoration decoration)
	{
		if (decoration != null)
		{
			if (decoration is TreeDecoration)
			{
				GameManager.OpenTreeMenu();
				return;
			}
			Building building = BuildingManager.Buildings.Find((Building obj) => obj.Data.ID.GetValueOrDefault() == decoration.BuildingID && obj.Data.ID.HasValue);
			if (building != null)
			{
				DecorationType dataDecoration = DecorationTypes.Find((DecorationType obj) => obj.ID == building.Data.Type);
				((GUIDecoration)GameManager.GetGUIElement(typeof(GUIDecoration))).Initialize(decoration, dataDecoration, building);
			}
			else
			{
				Debug.LogError("Building is null");
			}
		}
		else
		{
			Debug.LogError("Decoration is null");
		}
	}

	/// <summary>
	/// Asks for the premium price only while the tree is still growing and has cycles left.
	/// </summary>
	public static void GetInstantFinishProductionCostRequest(TreeDecoration treeDecoration)
	{
		if (treeDecoration != null && treeDecoration.Duration > 0.0 && treeDecoration.CyclesRemaining > 0)
		{
			NetworkRequests.GetInstantFinishCostForTree(treeDecoration.BuildingID);
		}
	}

	/// <summary>
	/// productionID is matched against BuildingID. When the AllowInstantFinishAll setting is on,
	/// the purchase is attempted at once; otherwise the confirmation window opens with the price.
	/// </summary>
	public static void GetInstantFinishProductionCostCallback(int premium, int productionID)
	{
		TreeDecoration treeDecoration = (TreeDecoration)Decorations.Find((Decoration obj) => obj.BuildingID == productionID);
		if (treeDecoration != null)
		{
			if (GameManager.Settings.AllowInstantFinishAll)
			{
				InstantFinishProductionRequest(premium, treeDecoration);
				return;
			}
			GUIElement gUIElement = GameManager.GetGUIElement(typeof(GUIFinishImmediately));
			((GUIFinishImmediately)gUIElement).Initialize(premium, treeDecoration);
		}
		else
		{
			Debug.LogError("Decoration is null");
		}
	}

	public static void InstantFinishProductionRequest(int diamondCost, TreeDecoration treeDecoration)
	{
		// The premium price is checked against Coins, not Money.
		if (diamondCost <= GameManager.Player.Coins)
		{
			// Skips the request when 3 seconds or fewer remain. The callback sets Duration to
			// exactly 3.0, so a tree that was just finished is not sent again.
			if (treeDecoration.Duration > 3.0)
			{
				NetworkRequests.InstantFinishTree(treeDecoration.BuildingID);
			}
		}
		else
		{
			GUIElement gUIElement = GameManager.GetGUIElement(typeof(GUINotEnoughCurrency));
			((GUINotEnoughCurrency)gUIElement).Open();
		}
	}

	public static void InstantFinishProductionCallback(int buildingID)
	{
		// Leaves 3 seconds on the timer rather than 0. From 3.0 the countdown passes -1 after
		// about 4 seconds, and CheckForDecorationDuration then sets the Production state.
		AddDecoration(buildingID, 3.0);
		AudioManager.PlaySound(instance.instantFinishSound, 1f);
	}

	private void Update()
	{
		foreach (Decoration decoration in Decorations)
		{
			CheckForDecorationDuration(decoration);
		}
	}

	/// <summary>
	/// Starts each level with an empty list, dropping the previous level's decorations.
	/// </summary>
	private static void OnLoadLevel()
	{
		Decorations = new List<Decoration>();
	}

	/// <summary>
	/// Lowers Duration by the frame time while it is above -1, so it stops once it passes -1. For
	/// example, Duration 0.5 reaches 0 after half a second, which already allows collecting. It
	/// passes -1 about a second later, when the building is set to Production once, and the timer
	/// then stays still until a callback writes a new Duration.
	/// </summary>
	private static void CheckForDecorationDuration(Decoration decoration)
	{
		if (decoration.Duration > -1.0)
		{
			decoration.Duration -= Time.deltaTime;
			if (decoration is TreeDecoration)
			{
				((TreeDecoration)decoration).Started += Time.deltaTime;
			}
			if (!(decoration.Duration > -1.0))
			{
				Building building = BuildingManager.Buildings.Find((Building obj) => obj.Data.ID.GetValueOrDefault() == decoration.BuildingID && obj.Data.ID.HasValue);
				if (building != null)
				{
					building.ChangeState(Building.BuildingActionState.Production);
				}
			}
		}
	}
}
