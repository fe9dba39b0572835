using UnityEngine;

/// <summary>
/// Places the pony's model: its heading, and on a ride its way out along the ride path and back.
/// The ride takes the pony's transit time, half of it out and half back.
/// </summary>
public class PonyDisplay : MonoBehaviour
{
	/// <summary>
	/// The model under the pony object; the pony object itself stays on its slot or start point.
	/// </summary>
	[SerializeField]
	private Transform ponyModel;

	/// <summary>
	/// World units the pony covers per second of the ride.
	/// </summary>
	[SerializeField]
	private float rideSpeed = 1f;

	/// <summary>
	/// The data is looked up by this ID on each frame, because a farm refresh replaces the data
	/// objects while the pony rides.
	/// </summary>
	private int ponyID;

	/// <summary>
	/// While true the model moves along the ride; the stable clears it when the pony is back on a
	/// slot.
	/// </summary>
	public bool StartTransition { get; set; }

	public void Initialize(ProductionManager.Pony pony)
	{
		ponyID = pony.ID;
		pony.Object = this;
	}

	/// <summary>
	/// Heading around the vertical axis, in degrees.
	/// </summary>
	public void TurnPony(float angle)
	{
		ponyModel.localEulerAngles = new Vector3(0f, angle, 0f);
	}

	public void ResetPonyLocalPosition()
	{
		ponyModel.localPosition = Vector3.zero;
	}

	private void Update()
	{
		if (!StartTransition)
		{
			return;
		}

		ProductionManager.Pony data = ProductionManager.Ponys.Find(obj => obj.ID == ponyID);
		if (data == null)
		{
			return;
		}

		// Out along +x while more than half of the transit is left, then back. For example a
		// 20 s ride with 5 s left is 5 units from the start point, heading back.
		float remaining = Mathf.Max(0f, (float)data.TransitDuration);
		float elapsed = (float)data.FullTransitDuration - remaining;
		bool outward = remaining > data.FullTransitDuration * 0.5;
		TurnPony(outward ? 90f : -90f);
		ponyModel.localPosition = new Vector3(Mathf.Min(elapsed, remaining) * rideSpeed, 0f, 0f);
	}
}
