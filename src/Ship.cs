using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wholesale customer's ship. It waits at home (the end of the leave route), sails the arrive
/// route to its anchorage (the end of the arrive route), and sails the leave route home again.
/// Without waypoints it is simply put at the end of its route.
/// </summary>
public class Ship : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	/// <summary>
	/// World units per second.
	/// </summary>
	[SerializeField]
	private float speed = 5f;

	[SerializeField]
	private List<Transform> arriveWaypoints = new List<Transform>();

	[SerializeField]
	private List<Transform> leaveWaypoints = new List<Transform>();

	/// <summary>
	/// The route being sailed, or null while the ship lies still.
	/// </summary>
	private List<Transform> route;

	private int waypointIndex;

	private ShipState state;

	#region States

	/// <summary>
	/// Puts the ship at its anchorage at once, unless it is already sailing there.
	/// </summary>
	public void Anchor()
	{
		if (state != ShipState.Arriving)
		{
			PlaceAtEnd(arriveWaypoints);
			SetState(ShipState.Anchored);
		}
	}

	/// <summary>
	/// Puts the ship at home at once, unless it is already sailing there.
	/// </summary>
	public void AtHome()
	{
		if (state != ShipState.Leaving)
		{
			PlaceAtEnd(leaveWaypoints);
			SetState(ShipState.Home);
		}
	}

	/// <summary>
	/// Sails from home along the arrive route. A ship already anchored or on its way in stays as it
	/// is.
	/// </summary>
	public void Arrive()
	{
		if (state != ShipState.Anchored && state != ShipState.Arriving)
		{
			PlaceAtEnd(leaveWaypoints);
			StartRoute(arriveWaypoints, ShipState.Arriving);
		}
	}

	/// <summary>
	/// Sails home along the leave route; served tells the animator whether the order was
	/// delivered. A ship already at home or on its way there stays as it is.
	/// </summary>
	public void Leave(bool served)
	{
		if (state != ShipState.Home && state != ShipState.Leaving)
		{
			animator.SetBool("Served", served);
			StartRoute(leaveWaypoints, ShipState.Leaving);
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

	private void StartRoute(List<Transform> waypoints, ShipState movingState)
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
		SetState(state == ShipState.Arriving ? ShipState.Anchored : ShipState.Home);
	}

	/// <summary>
	/// The animator hears of changes only.
	/// </summary>
	private void SetState(ShipState newState)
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

	private enum ShipState
	{
		Home,
		Arriving,
		Anchored,
		Leaving
	}
}
