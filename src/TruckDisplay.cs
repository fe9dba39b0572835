using UnityEngine;

/// <summary>
/// The truck of the trading post. It stands where it was placed while it is at home, and on a
/// delivery drives out along its heading for the first half of the trip and back for the second.
/// </summary>
public class TruckDisplay : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	/// <summary>
	/// World units per second.
	/// </summary>
	[SerializeField]
	private float driveSpeed = 2f;

	private TradingManager.Truck data;

	private Vector3 parkingPosition;

	private Quaternion parkingRotation;

	private void Awake()
	{
		parkingPosition = transform.position;
		parkingRotation = transform.rotation;
	}

	/// <summary>
	/// Takes up the truck data that TradingManager has just linked to this display.
	/// </summary>
	public void Initialize()
	{
		data = TradingManager.Trucks.Find(obj => obj.Object == this);
	}

	private void Update()
	{
		// For example a 60 s trip with 20 s left is 20 s of driving from home, on the way back.
		float remaining = Mathf.Max(0f, data.TransitDuration);
		float elapsed = Mathf.Max(0f, data.FullTransitDuration - remaining);
		bool returning = remaining > 0f && remaining <= data.FullTransitDuration * 0.5f;
		transform.rotation = returning ? parkingRotation * Quaternion.Euler(0f, 180f, 0f) : parkingRotation;
		transform.position = parkingPosition + parkingRotation * Vector3.forward * (Mathf.Min(elapsed, remaining) * driveSpeed);
		animator.SetBool("Driving", remaining > 0f);
	}
}
