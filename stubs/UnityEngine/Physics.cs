// Part of the stand-in for the Unity engine: Physics raycasts, colliders, Rigidbody and layers.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// While a tap lasts, a raycast whose layer mask takes the tapped object's layer hits it, unless
	/// its collider is off. Any other raycast is tested against the active box colliders (a ground
	/// or floor the scene has).
	/// </summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			direction = direction.normalized;
			Collider tapped = TappedCollider();
			// The tapped collider is hit whatever maxDistance is, at its transform's position.
			// Unity would hit its surface, and only within range.
			if (tapped != null && tapped.enabled && (layerMask & (1 << tapped.gameObject.layer)) != 0)
			{
				Vector3 point = tapped.transform.position;
				// The normal is the reversed ray direction, not the surface normal that Unity
				// reports.
				hitInfo = new RaycastHit { point = point, collider = tapped, distance = Vector3.Distance(origin, point), normal = -direction };
				return true;
			}
			bool found = false;
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				foreach (Component component in go.components)
				{
					if (component is BoxCollider box && box.enabled && !box.destroyed
						&& box.Intersect(origin, direction, out float distance, out Vector3 point)
						&& distance <= maxDistance && (!found || distance < hitInfo.distance))
					{
						found = true;
						hitInfo = new RaycastHit { point = point, collider = box, distance = distance, normal = -direction };
					}
				}
			}
			return found;
		}

		/// <summary>The tapped object's collider: its own, else one in its children, else a new BoxCollider.</summary>
		private static Collider TappedCollider()
		{
			GameObject target = Input.TappedObject;
			if (target == null || !target.activeInHierarchy)
			{
				return null;
			}
			Collider collider = (Collider)target.FindComponent(typeof(Collider));
			if (collider == null)
			{
				Collider[] inChildren = target.GetComponentsInChildren<Collider>();
				collider = inChildren.Length > 0 ? inChildren[0] : target.AddComponent<BoxCollider>();
			}
			return collider;
		}
	}

	public struct Ray
	{
		private Vector3 directionValue;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.directionValue = direction.normalized;
		}

		public Vector3 origin { get; set; }

		public Vector3 direction
		{
			get { return this.directionValue; }
			set { this.directionValue = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return this.origin + this.directionValue * distance;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		public Vector3 normal { get; set; }

		public float distance { get; set; }

		public Collider collider { get; set; }

		public Transform transform
		{
			get { return this.collider != null ? this.collider.transform : null; }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;

		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>Ray against the box in its own space (slab test); distance and point in world space.</summary>
		internal bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 point)
		{
			distance = 0f;
			point = Vector3.zero;
			Vector3 localOrigin = this.transform.InverseTransformPoint(origin);
			Vector3 localDirection = this.transform.InverseTransformPoint(origin + direction) - localOrigin;
			Vector3 min = this.center - this.size * 0.5f;
			Vector3 max = this.center + this.size * 0.5f;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Mathf.Abs(localDirection[axis]) < 1E-09f)
				{
					if (localOrigin[axis] < min[axis] || localOrigin[axis] > max[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (min[axis] - localOrigin[axis]) / localDirection[axis];
				float t2 = (max[axis] - localOrigin[axis]) / localDirection[axis];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || far < 0f)
			{
				return false;
			}
			float t = Mathf.Max(near, 0f);
			point = this.transform.TransformPoint(localOrigin + localDirection * t);
			distance = Vector3.Distance(origin, point);
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		public bool useGravity { get; set; } = true;
	}

	public struct LayerMask
	{
		private static readonly List<string> names = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
		};

		public int value { get; set; }

		/// <summary>The built-in layers keep their numbers; each project layer gets the next free one from 8 on first use.</summary>
		public static int NameToLayer(string layerName)
		{
			int index = names.IndexOf(layerName);
			if (index >= 0)
			{
				return index;
			}
			if (string.IsNullOrEmpty(layerName) || names.Count >= 32)
			{
				return -1;
			}
			names.Add(layerName);
			return names.Count - 1;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Count ? names[layer] ?? string.Empty : string.Empty;
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { value = intVal };
		}
	}
}
