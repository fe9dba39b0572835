using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tavern guest. It takes a free path of the tavern, walks it in to the chair at its end, sits,
/// eats once served, and walks the same way back out when it leaves. Without a free path it sits
/// where it was spawned.
/// </summary>
public class TavernCharacter : MonoBehaviour
{
	#region Fields

	[SerializeField]
	private Animator animator;

	/// <summary>
	/// World units per second.
	/// </summary>
	[SerializeField]
	private float walkSpeed = 1.5f;

	private BuildingTavern.PathEntity path;

	/// <summary>
	/// The path's waypoints followed by its chair.
	/// </summary>
	private List<Transform> route;

	/// <summary>
	/// Index of the waypoint walked to next; walking out goes through the route backwards.
	/// </summary>
	private int waypointIndex;

	#endregion

	#region Properties

	/// <summary>
	/// "WalkIn", "Sit", "Eat" or "WalkOut".
	/// </summary>
	public string CurrentState { get; private set; }

	/// <summary>
	/// The chair the guest's path ends at, or null without a path.
	/// </summary>
	public Transform PathEndTransform { get; private set; }

	#endregion

	#region States

	/// <summary>
	/// Takes a random free path. Instantly puts the guest on its chair at once, for guests that are
	/// already there when the farm loads.
	/// </summary>
	public void GoToTavern(bool instantly)
	{
		List<BuildingTavern.PathEntity> freePaths = BuildingTavern.Paths.FindAll(obj => !obj.Occupied);
		if (freePaths.Count == 0)
		{
			SetState("Sit");
			return;
		}

		path = freePaths[Random.Range(0, freePaths.Count)];
		path.Occupied = true;
		route = new List<Transform>(path.Path);
		route.Add(path.Chair.transform);
		PathEndTransform = path.Chair.transform;

		if (instantly)
		{
			transform.position = PathEndTransform.position;
			SetState("Sit");
		}
		else
		{
			transform.position = route[0].position;
			waypointIndex = 0;
			SetState("WalkIn");
		}
	}

	/// <summary>
	/// Called on every tick while the guest is served; a seated guest starts eating.
	/// </summary>
	public void Eat()
	{
		if (CurrentState == "Sit")
		{
			SetState("Eat");
		}
	}

	/// <summary>
	/// Walks back out the way it came; at the path's start the guest is removed and the path is
	/// free again. A guest without a path is removed at once. TavernManager may send a guest away
	/// on several ticks, so a guest already on its way out keeps going.
	/// </summary>
	public void Leave()
	{
		if (CurrentState == "WalkOut")
		{
			return;
		}
		if (path == null)
		{
			Destroy(gameObject);
			return;
		}

		// A guest still on its way in turns round at the waypoint it last passed.
		waypointIndex = CurrentState == "WalkIn" ? Mathf.Max(0, waypointIndex - 1) : route.Count - 1;
		SetState("WalkOut");
	}

	private void SetState(string state)
	{
		CurrentState = state;
		animator.SetTrigger(state);
	}

	#endregion

	private void Update()
	{
		if (CurrentState != "WalkIn" && CurrentState != "WalkOut")
		{
			return;
		}

		Vector3 target = route[waypointIndex].position;
		transform.position = Vector3.MoveTowards(transform.position, target, walkSpeed * Time.deltaTime);
		if (transform.position != target)
		{
			return;
		}

		if (CurrentState == "WalkIn")
		{
			waypointIndex++;
			if (waypointIndex >= route.Count)
			{
				SetState("Sit");
			}
		}
		else
		{
			waypointIndex--;
			if (waypointIndex < 0)
			{
				path.Occupied = false;
				Destroy(gameObject);
			}
		}
	}
}
