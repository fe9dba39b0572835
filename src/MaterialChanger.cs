using UnityEngine;

/// <summary>
/// Gives every renderer of a 3D interface model the material it is shown with.
/// </summary>
public class MaterialChanger : MonoBehaviour
{
	public void Initialize(Material mat)
	{
		foreach (Renderer modelRenderer in GetComponentsInChildren<Renderer>(true))
		{
			modelRenderer.material = mat;
		}
	}
}
