using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The customer plane. It waits at home (the end of the leave route), flies the arrive route to
/// its parking place (the end of the arrive route), and flies the leave route home again. Without
/// waypoints it is simply put at the end of its route.
/// </summary>
public class PlaneDisplay : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	/// <summary>
	/// World units per second.
	/// </summary>
	[SerializeField]
	private float speed = 5f;

	[SerializeField]
	private List<Transform> arriveWaypoints;

	[SerializeField]
	private List<Transform> leaveWaypoints;

	/// <summary>
	/// The route being flown, or null while the plane stands still.
	/// </summary>
	private List<Transform> route;

	private int waypointIndex;

	private PlaneState state;

	public void Initialize(List<Transform> planeArriveWaypoints, List<Transform> planeLeaveWaypoints)
	{
		arriveWaypoints = planeArriveWaypoints;
		leaveWaypoints = planeLeaveWaypoints;
	}

	#region States

	/// <summary>
	/// Puts the plane at its parking place at once, unless it is already flying there.
	/// </summary>
	public void Anchor()
	{
		if (state != PlaneState.Arriving)
		{
			PlaceAtEnd(arriveWaypoints);
			SetState(PlaneState.Anchored);
		}
	}

	/// <summary>
	/// Puts the plane at home at once, unless it is already flying there.
	/// </summary>
	public void AtHome()
	{
		if (state != PlaneState.Leaving)
		{
			PlaceAtEnd(leaveWaypoints);
			SetState(PlaneState.Home);
		}
	}

	/// <summary>
	/// Flies from home along the arrive route. A plane already parked or on its way in stays as it
	/// is.
	/// </summary>
	public void Arrive()
	{
		if (state != PlaneState.Anchored && state != PlaneState.Arriving)
		{
			PlaceAtEnd(leaveWaypoints);
			StartRoute(arriveWaypoints, PlaneState.Arriving);
		}
	}

	/// <summary>
	/// Flies home along the leave route; served tells the animator whether the order was
	/// delivered. A plane already at home or on its way there stays as it is.
	/// </summary>
	public void Leave(bool served)
	{
		if (state != PlaneState.Home && state != PlaneState.Leaving)
		{
			animator.SetBool("Served", served);
			StartRoute(leaveWaypoints, PlaneState.Leaving);
		}
	}

	#endregion

	#region Movement

	private void PlaceAtEnd(List<Transform> waypoints)
	{
		route = null;
		if (waypoints.Count > 0)
		{
			transform.position = waypoints[waypoints.Count - 1].position;
		}
	}

	private void StartRoute(List<Transform> waypoints, PlaneState movingState)
	{
		route = waypoints;
		waypointIndex = 0;
		SetState(movingState);
		if (route.Count == 0)
		{
			FinishRoute();
		}
	}

	private void FinishRoute()
	{
		route = null;
		SetState(state == PlaneState.Arriving ? PlaneState.Anchored : PlaneState.Home);
	}

	/// <summary>
	/// The animator hears of changes only, since the manager repeats AtHome on every frame while
	/// it has no customer.
	/// </summary>
	private void SetState(PlaneState newState)
	{
		if (state != newState)
		{
			state = newState;
			animator.SetTrigger(newState.ToString());
		}
	}

	private void Update()
	{
		if (route == null)
		{
			return;
		}

		Vector3 target = route[waypointIndex].position;
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if (transform.position == target)
		{
			waypointIndex++;
			if (waypointIndex >= route.Count)
			{
				FinishRoute();
			}
		}
	}

	#endregion

	private enum PlaneState
	{
		Home,
		Arriving,
		Anchored,
		Leaving
	}
}
