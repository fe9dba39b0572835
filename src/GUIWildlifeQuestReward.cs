using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward of a finished wildlife quest: one row each for money, experience and diamonds, then one
/// per item. Rows are built anew on each Initialize and destroyed in Close.
/// </summary>
public class GUIWildlifeQuestReward : GUIBase
{
	[SerializeField]
	private GUIItemCount itemDisplayPrefab;

	[SerializeField]
	private UIGrid table;

	[SerializeField]
	private UIScrollView scrollView;

	private readonly List<GUIItemCount> itemDisplays = new List<GUIItemCount>();

	/// <summary>
	/// Amounts of zero and a null item list produce no row.
	/// </summary>
	public void Initialize(List<ProductionManager.Item> items, int money, int experience, int coins)
	{
		Open();

		if (money > 0)
		{
			AddRow("upcoin", money + " " + TranslationManager.GetTranslation("money"));
		}

		if (experience > 0)
		{
			AddRow("Level", experience + " " + TranslationManager.GetTranslation("experience"));
		}

		if (coins > 0)
		{
			AddRow("Diamant", coins + " " + TranslationManager.GetTranslation("diamonds"));
		}

		if (items != null)
		{
			foreach (ProductionManager.Item item in items)
			{
				AddRow("Icon_" + item.ItemID, item.Amount + " " + TranslationManager.GetTranslation(ProductionManager.GetItemName(item.ItemID)));
			}
		}

		// The grid repositions during its own update. The scroll view is reset a frame later so it
		// measures the laid-out rows.
		table.repositionNow = true;
		StartCoroutine(ResetScrollviewCoroutine());
	}

	public override void Close()
	{
		itemDisplays.ForEach(obj => Destroy(obj.gameObject));
		itemDisplays.Clear();

		base.Close();
	}

	private void AddRow(string iconName, string text)
	{
		GUIItemCount itemDisplay = Instantiate(itemDisplayPrefab.gameObject).GetComponent<GUIItemCount>();
		itemDisplay.Initialize(iconName, text);
		// Reparenting keeps world scale, so local scale is reset to one to match the grid.
		itemDisplay.transform.parent = table.transform;
		itemDisplay.transform.localScale = Vector3.one;
		itemDisplays.Add(itemDisplay);
	}

	private IEnumerator ResetScrollviewCoroutine()
	{
		yield return null;
		scrollView.ResetPosition();
	}
}
