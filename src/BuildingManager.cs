/*
 * Keeps the static list of placed buildings and passes build-mode actions on
 * GameManager.SelectedBuilding to its BuildingMoveable. InitializeBuildings rebuilds that list
 * from a list of BuildingData, reusing existing objects of the same Type before loading prefabs
 * from Resources. Shop purchases raycast from the camera to the floor, search a 50 by 50 grid for
 * the free cell nearest the hit point, then place and select the new building. It also answers
 * occupancy queries for animals and characters. Every static member that reads the instance needs
 * Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuildingManager : MonoBehaviour
{
	[Serializable]
	public class BuildingData
	{
		/// <summary>
		/// Null means no ID is assigned. Lookups by ID in Delete and ChangeBuilding also test ID !=
		/// null, so a building without an ID never matches an entry whose ID is 0.
		/// </summary>
		public int? ID = null;
		public string Name = "";
		public Vector2 Coords = new Vector2(0f, 0f);
		/// <summary>
		/// Rotation values 1 and 3 swap the footprint axes in SizeWithRotation; any other value
		/// keeps Size unchanged.
		/// </summary>
		public int Rotation = 0;
		public int Level = 1;
		public int Type;
		public Vector2 Size;
		public bool isOutside = false;

		public Vector2 SizeWithRotation
		{
			get
			{
				// Example: Size (2,3) gives (3,2) at Rotation 1 or 3, and (2,3) at Rotation 0 or
				// 2.
				if (this.Rotation == 1 || this.Rotation == 3)
				{
					return new Vector2(this.Size.y, this.Size.x);
				}
				return this.Size;
			}
		}
	}

	private static BuildingManager instance = null;
	/// <summary>
	/// Four arrow objects created on demand and shared by every building.
	/// </summary>
	private static List<GameObject> buildingArrows = null;
	private static Transform buildingParent = null;

	public List<Color> BuildingColors;
	public AudioClip NewBuildingSound;

	[SerializeField] private AudioClip destructionSound = null;
	[SerializeField] private AudioClip sellBuildingSound = null;
	[SerializeField] private GameObject buildingGroundTilePrefab = null;
	[SerializeField] private GameObject buildingArrowPrefab = null;
	[SerializeField] private GameObject particleBuildingMove = null;
	[SerializeField] private GameObject particleBuildingBuy = null;
	[SerializeField] private GameObject animationBuildingDestroy = null;

	// Accessors
	public static List<Building> Buildings { get; private set; }
	public static List<Color> Colors { get { return instance.BuildingColors; } }
	public static Vector2 AreaSize { get { return new Vector2(50f, 50f); } }

	public static GameObject BuildingGroundTilePrefab { get { return instance.buildingGroundTilePrefab; } }
	public static List<GameObject> BuildingArrows
	{ 
		get
		{
			// The list is rebuilt when it is missing, holds fewer than four arrows, or its first
			// arrow has been destroyed. Unity's == null is true for a destroyed object.
			if (buildingArrows == null || buildingArrows.Count < 4 || buildingArrows[0] == null)
			{
				buildingArrows = new List<GameObject>();

				while (buildingArrows.Count < 4)
				{
					GameObject arrow = (GameObject)UnityEngine.Object.Instantiate(instance.buildingArrowPrefab, Vector3.zero, Quaternion.identity);

					if (arrow != null)
					{
						buildingArrows.Add(arrow);
					}
				}
			}

			return buildingArrows;
		}
	}

	// Static interface
	public static void Select()
	{
		((BuildingMoveable)GameManager.SelectedBuilding).Select();
	}

	/// <summary>
	/// Select, Translate and Rotate expect a selected building that can be cast to
	/// BuildingMoveable. Unlike Cancel and Place, they do no null check.
	/// </summary>
	public static void Translate(Vector2 pos)
	{
		((BuildingMoveable)GameManager.SelectedBuilding).Translate(pos);
	}

	public static void Cancel()
	{
		// Cancel runs only when something is selected and has a BuildingMoveable component. With
		// no selection it does nothing.
		if (GameManager.SelectedBuilding != null && GameManager.SelectedBuilding.GetComponent<BuildingMoveable>() != null)
		{
			((BuildingMoveable)GameManager.SelectedBuilding).Cancel();
		}
	}

	public static void Place()
	{
		if (GameManager.SelectedBuilding == null)
		{
			return;
		}

		BuildingMoveable moveable = (BuildingMoveable)GameManager.SelectedBuilding;
		// The move is committed only if the current coordinates and rotated footprint pass
		// IsValidPosition. Otherwise this method does nothing.
		if (BuildingMoveable.IsValidPosition(moveable.Data.Coords, moveable.Data.SizeWithRotation, moveable))
		{
			Instantiate(instance.particleBuildingMove, moveable.transform.position, Quaternion.identity);

			moveable.Place();
		}
	}

	public static void Rotate()
	{
		((BuildingMoveable)GameManager.SelectedBuilding).Rotate();
		// The new rotation is committed at once, but only if the rotated footprint fits where the
		// building stands.
		Place();
	}

	public static void Delete()
	{
		// Cancel runs first so an uncommitted move is dropped before the building is removed.
		Cancel();

		// Finds the decoration linked to this building by ID.
		DecorationManager.Decoration decoration = DecorationManager.Decorations.Find(obj => {
			return obj.BuildingID == GameManager.SelectedBuilding.Data.ID.GetValueOrDefault() && GameManager.SelectedBuilding.Data.ID != null; });

		// `is` is false for null, so a building without a decoration skips this. For a refillable
		// one, a cycle is taken off and the building goes back to the Production state.
		if (decoration is DecorationManager.RefillableDecoration)
		{
			((DecorationManager.RefillableDecoration)decoration).Cycles--;
			GameManager.SelectedBuilding.ChangeState(Building.BuildingActionState.Production);
		}

		AudioManager.PlaySound(instance.destructionSound);
		AudioManager.PlaySound(instance.sellBuildingSound);

		((BuildingMoveable)GameManager.SelectedBuilding).Delete();
		RemoveBuildingInDisplay(GameManager.SelectedBuilding);
	}

	public static void InitializeBuildings(List<BuildingData> buildingData)
	{
		// The parent object is created once. A DontDestroyOnLoad component keeps it across scene
		// loads, and it gets a kinematic Rigidbody without gravity.
		if (buildingParent == null)
		{
			GameObject buildingParentObj = new GameObject("Buildings");
			buildingParentObj.AddComponent(typeof(DontDestroyOnLoad));
			Rigidbody rigidbody = buildingParentObj.AddComponent(typeof(Rigidbody)) as Rigidbody;

			if (rigidbody != null)
			{
				rigidbody.isKinematic = true;
				rigidbody.useGravity = false;
			}

			buildingParent = buildingParentObj.transform;
		}

		if (Buildings == null)
		{
			Buildings = new List<Building>();
		}

		// Existing buildings become a pool of reusable objects, and the list is cleared so it can
		// be refilled in the order of buildingData.
		List<Building> reusableBuildingObjects = new List<Building>(Buildings);
		Buildings.Clear();

		foreach (BuildingData data in buildingData)
		{
			// Objects are matched by Type only; the first match is reused and taken out of the
			// pool. Example: existing types [2,2,5] and data types [2,7] reuse one type-2 object,
			// load type 7 from a prefab, and leave the other type 2 and the type 5 for
			// destruction.
			int buildingIndex = reusableBuildingObjects.FindIndex(obj => { return obj.Data.Type == data.Type; });

			if (buildingIndex >= 0)
			{
				InitializeBuilding(data, reusableBuildingObjects[buildingIndex]);
				reusableBuildingObjects.RemoveAt(buildingIndex);
			}
			else
			{
				InitializeBuilding(data);
			}
		}

		// Any pooled object left unmatched has its GameObject destroyed.
		foreach (Building building in reusableBuildingObjects)
		{
			Destroy(building.gameObject);
		}
	}

	public static void InitializeBuilding(BuildingData data, Building reusableBuilding = null)
	{
		// Type 1 is never loaded from a prefab. The single BuildingMain.Instance is initialized
		// with the data and appended, and any reusable object passed in is ignored.
		if ((data.Type != 1))
		{
			instance.InstantiateBuilding(data, reusableBuilding);
		}
		else
		{
			Building obj = BuildingMain.Instance;
			obj.Initialize(data);
			Buildings.Add(obj);
		}
	}

	public static bool PlaceBuildingFromShop(BuildingData data)
	{
		if (!data.isOutside)
		{
			Vector2? placePos = null;
			RaycastHit hitInfo;
			// Only the layer named "Floor" is hit. The hit point's x and z become grid
			// coordinates. If the ray misses, placePos stays null and the no-space popup is shown.
			int layerMask = 1 << LayerMask.NameToLayer("Floor");
			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hitInfo, Mathf.Infinity, layerMask))
			{
				placePos = instance.GetNearestFreePosition(new Vector2(hitInfo.point.x, hitInfo.point.z), data.SizeWithRotation);
			}

			if (placePos != null)
			{
				data.Coords = (Vector2)placePos;

				// override building name when placing a new building
				if (ShopManager.ActualShopEntry != null)
				{
					// A new building takes the name of the shop entry currently open.
					data.Name = ShopManager.ActualShopEntry.Name;
				}

				BuildingMoveable obj = (BuildingMoveable)instance.InstantiateBuilding(data);

				// The build menu opens first, the new building is selected, moved to the chosen
				// cell, placed, and then given its LateStart.
				GameManager.OpenBuildMenu();
				GameManager.BuildModeSelect(obj);
				((BuildingMoveable)GameManager.SelectedBuilding).Translate(data.Coords);
				((BuildingMoveable)GameManager.SelectedBuilding).Place();

				GameManager.SelectedBuilding.LateStart();

				NetworkRequests.GetFarmOverview();

				// The same sound plays three times: the second argument rises from 0 to 0.75–1.25
				// to 1.5–2.0, and the third is randomized between 0.9 and 1.0.
				AudioManager.PlaySound(instance.NewBuildingSound, 0.0f, 0.9f + UnityEngine.Random.value * 0.1f);
				AudioManager.PlaySound(instance.NewBuildingSound, 0.75f + UnityEngine.Random.value * 0.5f, 0.9f + UnityEngine.Random.value * 0.1f);
				AudioManager.PlaySound(instance.NewBuildingSound, 1.5f + UnityEngine.Random.value * 0.5f, 0.9f + UnityEngine.Random.value * 0.1f);

				CameraController.CenterOnPoint((Vector2)placePos, 1.0f);

				GameObject spawnedParticle = Instantiate(instance.particleBuildingBuy, GameManager.SelectedBuilding.transform.position, Quaternion.identity);
				// The purchase particle is parented to the building so it moves with it.
				spawnedParticle.transform.parent = GameManager.SelectedBuilding.transform;

				return true;
			}
			else
			{
				// No free cell, or a missed raycast, shows a popup, tells the server, and returns
				// false without creating a building.
				PopupManager.NewPopup(TranslationManager.GetTranslation("popup_noFreePosition"), TranslationManager.GetTranslation("Okay"));
				NetworkRequests.InformServerThatThereIsNoSpaceToPlace();

				return false;
			}
		}
		else
		{
			// Outside buildings skip the free-cell search and keep the Coords already in data.
			Building building = instance.InstantiateBuilding(data);

			GameManager.CloseOpenWindow(false);
			CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z), 1f);

			return true;
		}
	}

	public static void RemoveBuildingInDisplay(Building building, bool playAnimation = true)
	{
		// Each arrow is moved under the main building and hidden before the removed building goes,
		// so no arrow stays parented to it.
		foreach (GameObject arrow in BuildingArrows)
		{
			arrow.transform.SetParent(BuildingMain.Instance.transform);
			arrow.SetActive(false);
		}

		Buildings.Remove(building);

		if (playAnimation)
		{
			GameObject spawnedParticle = Instantiate(instance.animationBuildingDestroy, building.transform.position, Quaternion.identity);
			// With the animation, the building is re-parented under the first child of the
			// destroy-animation object.
			building.transform.parent = spawnedParticle.transform.GetChild(0);
		}

		Destroy(building);
	}

	public static void ChangeBuilding(int buildingID, int newType)
	{
		Building building = Buildings.Find(obj => { return obj.Data.ID.GetValueOrDefault() == buildingID && obj.Data.ID != null; });
		// The same BuildingData object is kept, so ID, coordinates, rotation and level carry over
		// to the new type. It is re-instantiated without a reusable object, so a fresh prefab is
		// loaded.
		BuildingData data = building.Data;
		RemoveBuildingInDisplay(building);
		data.Type = newType;

		InitializeBuilding(data);

		if (GameManager.ActualGameState != GameManager.GameState.Default)
		{
			GameManager.CloseOpenWindow(false);
		}
	}

	public static void ExecuteLateStart()
	{
		Buildings.ForEach(obj => { obj.LateStart(); });
	}

	public static bool IsProductionBuilding<T>(T building)
	{
		// True only for these four building types.
		if (building is BuildingProduction || building is BuildingOreMelting || building is BuildingOreMining || building is BuildingCharcoalPile)
		{
			return true;
		}

		return false;
	}

	public static bool IsBlockedForAnimals(Vector3 pos)
	{
		//Special case for spawning area for user
		if (pos.x > 2.1f && pos.x < 3.9f && pos.z > 3.1f && pos.z < 4.9f)
		{
			return true;
		}

		//Special case for quest animals
		for (int i = 0; i < WildlifeQuestManager.positions.Count; i++)
		{
			// Quest positions block only on exact float equality of x and z.
			if (WildlifeQuestManager.positions[i].x == pos.x)
			{
				if (WildlifeQuestManager.positions[i].z == pos.z)
				{
					return true;
				}
			}
		}

		return Buildings.Exists(obj =>
		{
			// Obstacles, decorations, trees and fields never block. Coords is the footprint's low
			// corner, and the tested area is inset by 0.25 on every side. Example: Coords (10,10)
			// and size (2,2) give centre (11,11) and half-extent 0.75, so x and z from 10.25 to
			// 11.75 are blocked.
			return !(obj is BuildingObstacle) && !(obj is BuildingDecoration) && !(obj is BuildingTree) && !(obj is BuildingField)
					&& Mathf.Abs(pos.x - obj.Data.Coords.x - (0.5f * obj.Data.SizeWithRotation.x)) <= (0.5f * obj.Data.SizeWithRotation.x - 0.25f)
					&& Mathf.Abs(pos.z - obj.Data.Coords.y - (0.5f * obj.Data.SizeWithRotation.y)) <= (0.5f * obj.Data.SizeWithRotation.y - 0.25f);
		});
	}

	public static bool IsBlockedForCharacters(Transform pos, int ID)
	{
		// True when a character with a different ID occupies the same Transform instance.
		return (TaskManager.Characters.Exists(obj => { return obj.ID != ID && obj.ActualOccupiedTransform == pos; }));
	}

	public static void GetDeleteRefundAmount()
	{
		// Buildings without an ID send no request. The server's answer arrives through
		// GetDeleteRefundAmountCallback, which fills GUIDeleteBuilding.
		if (GameManager.SelectedBuilding.Data.ID != null)
		{
			NetworkRequests.GetDestroyBuildingRefundAmount((int)GameManager.SelectedBuilding.Data.ID);
		}
	}

	public static void GetDeleteRefundAmountCallback(int refundMoney, int refundDiamonds)
	{
		((GUIDeleteBuilding)GameManager.GetGUIElement(typeof(GUIDeleteBuilding))).Initialize(refundMoney, refundDiamonds, GUIDeleteBuilding.DeleteType.Building, 0);
	}

	// MonoBehaviour functions
	void Awake()
	{
		instance = this;
	}

	// Private functions
	private Building InstantiateBuilding(BuildingData data, Building reusableBuilding = null)
	{
		// Either reuses the given object or loads the prefab "Buildings/Building_" + Type,
		// returning null if none loads. Only newly created objects are parented under
		// buildingParent. In both cases the building is initialized and appended to Buildings.
		Building building;

		if (reusableBuilding != null)
		{
			building = reusableBuilding;
		}
		else
		{
			GameObject buildingPrefab = (GameObject)Resources.Load("Buildings/Building_" + data.Type);

			if (buildingPrefab == null)
			{
				return null;
			}

			GameObject buildingObj = Instantiate(buildingPrefab);

			if (buildingObj == null)
			{
				return null;
			}

			buildingObj.transform.parent = buildingParent;
			building = buildingObj.GetComponent<Building>();
		}

		building.Initialize(data);
		Buildings.Add(building);

		return building;
	}

	/// <summary>
	/// Linear scan with a strict &lt;, so on ties the first cell found wins, which is the lowest x
	/// and then the lowest y. Example: near (3.4,7.9), free cell (3,8) at about 0.41 beats (4,8) at
	/// about 0.61.
	/// </summary>
	private Vector2? GetNearestFreePosition(Vector2 nearToPos, Vector2 buildingSize)
	{
		List<Vector2> freePositions = GetAllFreePositions(buildingSize);

		if (freePositions == null || freePositions.Count == 0)
		{
			return null;
		}

		Vector2 nearestPos = freePositions[0];

		foreach (Vector2 pos in freePositions)
		{
			if (Vector2.Distance(pos, nearToPos) < Vector2.Distance(nearestPos, nearToPos))
			{
				nearestPos = pos;
			}
		}

		return nearestPos;
	}

	/// <summary>
	/// Tests every integer cell from 0 to 49 on both axes, 2500 IsValidPosition calls in all. The
	/// returned list is never null.
	/// </summary>
	private List<Vector2> GetAllFreePositions(Vector2 buildingSize)
	{
		List<Vector2> positions = new List<Vector2>();

		for (int x = 0; x < AreaSize.x; x++)
		{
			for (int y = 0; y < AreaSize.y; y++)
			{
				Vector2 pos = new Vector2(x, y);

				if (BuildingMoveable.IsValidPosition(pos, buildingSize))
				{
					positions.Add(pos);
				}
			}
		}

		return positions;
	}
}
