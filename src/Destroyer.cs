using UnityEngine;

/// <summary>
/// Removes its object after a given time, e.g. fireworks that are left to burn out.
/// </summary>
public class Destroyer : MonoBehaviour
{
	public void Initialize(float seconds)
	{
		Destroy(gameObject, seconds);
	}
}
