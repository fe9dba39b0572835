using UnityEngine;

/// <summary>
/// Keeps its object, e.g. a parent of built objects, alive when the next scene is loaded.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
