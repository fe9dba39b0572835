// Part of the stand-in for the Unity engine: Transform, the hierarchy and the position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();

		private Transform parentValue;

		public Vector3 localPosition { get; set; } = Vector3.zero;

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform()
		{
		}

		#region Hierarchy

		public Transform parent
		{
			get { return this.parentValue; }
			set { this.SetParent(value, true); }
		}

		public Transform root
		{
			get { return ReferenceEquals(this.parentValue, null) ? this : this.parentValue.root; }
		}

		public int childCount
		{
			get { return this.children.Count; }
		}

		public Transform GetChild(int index)
		{
			return this.children[index];
		}

		public void SetParent(Transform parent)
		{
			this.SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, this.parentValue))
			{
				return;
			}
			this.SetParentInternal(parent, worldPositionStays);
			if (!ReferenceEquals(parent, null) && parent.gameObject.isAsset != this.gameObject.isAsset)
			{
				Engine.SetAsset(this.gameObject, parent.gameObject.isAsset);
			}
			Engine.RefreshHierarchy(this.gameObject);
		}

		/// <summary>Changes the parent only: no active state change is run.</summary>
		internal void SetParentInternal(Transform parent, bool worldPositionStays)
		{
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = this.lossyScale;
			this.parentValue?.children.Remove(this);
			this.parentValue = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				Vector3 parentScale = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
				this.localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
			}
		}

		/// <summary>Drops a destroyed transform from its parent's children.</summary>
		internal void Detach()
		{
			this.parentValue?.children.Remove(this);
			this.parentValue = null;
		}

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; !ReferenceEquals(t, null); t = t.parentValue)
			{
				if (ReferenceEquals(t, parent))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A root gives 0 here, while Unity gives its place among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex()
		{
			return ReferenceEquals(this.parentValue, null) ? 0 : this.parentValue.children.IndexOf(this);
		}

		/// <summary>
		/// A root is left where it is here, while Unity reorders it among the scene's roots.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (ReferenceEquals(this.parentValue, null))
			{
				return;
			}
			List<Transform> siblings = this.parentValue.children;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}

		public void SetAsFirstSibling()
		{
			this.SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			this.SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			return this.children.ToArray().GetEnumerator();
		}

		#endregion

		#region World space

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 position
		{
			get { return ReferenceEquals(this.parentValue, null) ? this.localPosition : this.parentValue.TransformPoint(this.localPosition); }
			set { this.localPosition = ReferenceEquals(this.parentValue, null) ? value : this.parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(this.parentValue, null) ? this.localRotation : this.parentValue.rotation * this.localRotation; }
			set { this.localRotation = ReferenceEquals(this.parentValue, null) ? value : Quaternion.Inverse(this.parentValue.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return ReferenceEquals(this.parentValue, null) ? this.localScale : Vector3.Scale(this.parentValue.lossyScale, this.localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return this.rotation.eulerAngles; }
			set { this.rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return this.localRotation.eulerAngles; }
			set { this.localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return this.rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return this.rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return this.rotation * Vector3.up; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 inParent = this.localPosition + this.localRotation * Vector3.Scale(this.localScale, position);
			return ReferenceEquals(this.parentValue, null) ? inParent : this.parentValue.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = ReferenceEquals(this.parentValue, null) ? position : this.parentValue.InverseTransformPoint(position);
			Vector3 unrotated = Quaternion.Inverse(this.localRotation) * (inParent - this.localPosition);
			return new Vector3(Divide(unrotated.x, this.localScale.x), Divide(unrotated.y, this.localScale.y), Divide(unrotated.z, this.localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return this.rotation * direction;
		}

		public void Translate(Vector3 translation)
		{
			this.Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			this.position += relativeTo == Space.World ? translation : this.TransformDirection(translation);
		}

		public void Translate(float x, float y, float z)
		{
			this.Translate(new Vector3(x, y, z), Space.Self);
		}

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			this.Translate(new Vector3(x, y, z), relativeTo);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion rotation = Quaternion.AngleAxis(angle, axis);
			this.position = point + rotation * (this.position - point);
			this.rotation = rotation * this.rotation;
		}

		#endregion
	}

	public enum Space
	{
		World,
		Self
	}
}
