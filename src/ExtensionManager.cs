/*
 * Builds the farm's grid of 4 by 4 plots from server data and answers whether a world position
 * lies inside them. SetArea reuses or recreates one Extension object per data entry, links each
 * entry to its adjacent plots, and refreshes every plot's appearance. Buying takes two steps:
 * InitializeExtensionMenuRequest stores the chosen plot and asks for the price, and BuyAreaRequest
 * sends the purchase for that stored plot. NewArea then reveals the bought plot and updates the
 * buildings around it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtensionManager : MonoBehaviour
{
	public class ExtensionData
	{
		/// <summary>
		/// SetArea fills this with the left, lower, right and upper plots, in that order. A side
		/// with no plot holds null, which HasOwnedNeighbour skips.
		/// </summary>
		public List<ExtensionData> Neighbours = new List<ExtensionData>();

		public int ID;

		public bool Owned;

		/// <summary>
		/// The area checks compare StartPos.y against world z.
		/// </summary>
		public Vector2 StartPos;

		public bool Purchasable;

		/// <summary>
		/// When above zero, this is the building type of a ruin that NewArea removes once the plot
		/// is bought.
		/// </summary>
		public int RuinIndex;

		public bool HasOwnedNeighbour => Neighbours.Exists((ExtensionData obj) => obj != null && obj.Owned);

		/// <summary>
		/// Size is fixed at 4 by 4, so StartPos (8,12) gives EndPos (12,16).
		/// </summary>
		public Vector2 EndPos => new Vector2(StartPos.x + Size.x, StartPos.y + Size.y);

		public Vector2 Size => new Vector2(4f, 4f);
	}

	private static Transform floorParent;

	private static ExtensionManager instance;

	[SerializeField]
	private Extension extensionPrefab;

	[SerializeField]
	private AudioClip buyExtensionSound;

	private Extension selectedExtension;

	public static List<Extension> Extensions { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	public static void SetArea(List<ExtensionData> extensionData)
	{
		if (floorParent == null)
		{
			GameObject extensionsRoot = new GameObject("Extensions");
			extensionsRoot.AddComponent(typeof(DontDestroyOnLoad));
			floorParent = extensionsRoot.transform;
		}
		// Existing objects are reused when the count matches. Otherwise all of them are destroyed
		// and a fresh set is made.
		if (Extensions == null || Extensions.Count != extensionData.Count)
		{
			if (Extensions != null)
			{
				Extensions.ForEach(delegate(Extension obj)
				{
					if (obj != null)
					{
						UnityEngine.Object.Destroy(obj.gameObject);
					}
				});
			}
			Extensions = InstantiateNewExtensions(extensionData.Count);
		}
		for (int i = 0; i < extensionData.Count; i++)
		{
			ExtensionData plotData = extensionData[i];
			// Data entries and plot objects are paired by index.
			Extensions[i].Initialize(plotData);
			// Neighbours are found by an exact StartPos match at a 4-unit offset. Each call adds
			// four more entries to this data's list.
			plotData.Neighbours.Add(extensionData.Find((ExtensionData obj) => obj.StartPos == plotData.StartPos - new Vector2(4f, 0f)));
			plotData.Neighbours.Add(extensionData.Find((ExtensionData obj) => obj.StartPos == plotData.StartPos - new Vector2(0f, 4f)));
			plotData.Neighbours.Add(extensionData.Find((ExtensionData obj) => obj.StartPos == plotData.StartPos + new Vector2(4f, 0f)));
			plotData.Neighbours.Add(extensionData.Find((ExtensionData obj) => obj.StartPos == plotData.StartPos + new Vector2(0f, 4f)));
		}
		// Runs after the loop, so every entry's neighbours are linked before any appearance is
		// set.
		Extensions.ForEach(delegate(Extension obj)
		{
			obj.SetAppearance();
		});
	}

	public static void NewArea(int extensionID)
	{
		Extension extension = Extensions.Find((Extension obj) => obj.Data.ID == extensionID);
		extension.Show();
		AmbientAnimalManager.DeleteAnimalsInExtension(extension.Data);
		// Every building of type 4 switches to its Extend state.
		BuildingManager.Buildings.FindAll((Building obj) => obj.Data.Type == 4).ForEach(delegate(Building obj)
		{
			obj.ChangeState(Building.BuildingActionState.Extend);
		});
		Extensions.ForEach(delegate(Extension obj)
		{
			obj.SetAppearance();
		});
		if (extension.Data.RuinIndex > 0)
		{
			// Removes the building whose type equals RuinIndex from both the list and the scene.
			Building building = BuildingManager.Buildings.Find((Building obj) => obj.Data.Type == extension.Data.RuinIndex);
			BuildingManager.Buildings.Remove(building);
			UnityEngine.Object.Destroy(building.gameObject);
		}
		AudioManager.PlaySound(instance.buyExtensionSound, 1f);
	}

	public static void InitializeExtensionMenuRequest(Extension extension)
	{
		instance.selectedExtension = extension;
		NetworkRequests.GetExtensionPrice();
	}

	/// <summary>
	/// The menu's Initialize takes the items first, then money, then coins, unlike this method's
	/// parameter order.
	/// </summary>
	public static void InitializeExtensionMenu(int moneyCost, List<ProductionManager.Item> itemCost, int coinCost)
	{
		GameManager.OpenExtensionMenu();
		((GUIExtensionMenu)GameManager.GetGUIElement(typeof(GUIExtensionMenu))).Initialize(itemCost, moneyCost, coinCost);
	}

	public static void SetBuildMode(bool buildModeActive)
	{
		Extensions.ForEach(delegate(Extension obj)
		{
			obj.SetBuildMode(buildModeActive);
		});
	}

	public static void BuyAreaRequest()
	{
		// Looks up the stored plot again by ID, so the checks read the entry in the current list.
		Extension extension = Extensions.Find((Extension obj) => obj.Data.ID == instance.selectedExtension.Data.ID);
		if (extension.Data.Purchasable && !extension.Data.Owned)
		{
			NetworkRequests.BuyExtension(instance.selectedExtension.Data.ID);
		}
	}

	public static bool IsInOwnArea(Vector3 pos)
	{
		// Positions are rounded and the edges are inclusive, so an edge shared by two plots counts
		// for both. For example, pos (11.6, 0, 16.4) rounds to (12, 16), which lies inside a plot
		// running from (8,12) to (12,16).
		return Extensions.Exists((Extension obj) => obj.Data.Owned && Mathf.Round(pos.x) >= obj.Data.StartPos.x && Mathf.Round(pos.x) <= obj.Data.EndPos.x && Mathf.Round(pos.z) >= obj.Data.StartPos.y && Mathf.Round(pos.z) <= obj.Data.EndPos.y);
	}

	public static bool IsInArea(Vector3 pos)
	{
		// Uses the same bounds test as IsInOwnArea, without the ownership condition.
		return Extensions.Exists((Extension obj) => Mathf.Round(pos.x) >= obj.Data.StartPos.x && Mathf.Round(pos.x) <= obj.Data.EndPos.x && Mathf.Round(pos.z) >= obj.Data.StartPos.y && Mathf.Round(pos.z) <= obj.Data.EndPos.y);
	}

	private static List<Extension> InstantiateNewExtensions(int amount)
	{
		List<Extension> extensions = new List<Extension>();
		for (int i = 0; i < amount; i++)
		{
			// Each instance is parented under the shared root created in SetArea.
			GameObject extensionObject = UnityEngine.Object.Instantiate(instance.extensionPrefab.gameObject);
			if (extensionObject != null)
			{
				extensionObject.transform.parent = floorParent;
				extensions.Add(extensionObject.GetComponent<Extension>());
			}
		}
		return extensions;
	}
}
