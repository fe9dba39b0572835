using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out the grid on the same object and then shifts its active children so that the row sits
/// centred on the grid's origin, however many of them are switched on.
/// </summary>
public class UIGridCenter : MonoBehaviour
{
	/// <summary>
	/// Set to lay the children out again on the next frame.
	/// </summary>
	public bool repositionNow;

	private UIGrid grid;

	private void Awake()
	{
		grid = GetComponent<UIGrid>();
	}

	private void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	private void Reposition()
	{
		grid.Reposition();

		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		if (children.Count == 0)
		{
			return;
		}

		// The grid starts at its origin; for evenly spaced cells the mean position is the middle of
		// the row.
		Vector3 center = Vector3.zero;
		foreach (Transform child in children)
		{
			center += child.localPosition;
		}
		center /= children.Count;
		foreach (Transform child in children)
		{
			child.localPosition -= center;
		}
	}
}
