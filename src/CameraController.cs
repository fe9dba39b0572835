/*
 * Moves one camera rig in response to drag, zoom and rotate input, and can animate it toward
 * target poses with coroutines. Awake publishes the component as the static Instance, and the
 * static members read it, so they depend on Awake having run. SetActive hooks or unhooks the
 * instance handlers on the InputManager events. Those handlers change the transform, clamp it to
 * MoveArea where they call CheckForMoveArea, and refresh ObjectInfoDisplayManager. Animated moves
 * switch input off while they run and back on when they finish, and isInAction is set whenever
 * input or animation changes the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CameraController : MonoBehaviour
{
	public static CameraController Instance;

	/// <summary>
	/// Caches Camera.main on first use, and again if the cached camera has been destroyed, because
	/// Unity's null check is true for destroyed objects.
	/// </summary>
	public static Camera TheCamera {
		get {
			if (Instance._camera == null)
				Instance._camera = Camera.main;
			return Instance._camera;
		}
	}

	public static Transform CameraTransform { get; private set; }
	public static bool IsInAction { get { return Instance.isInAction; } }

	public float MoveSensitivity;
	public float ZoomSensitivity;
	public float RotationSensitivity;
	public string RaycastMask;
	public float ZoomMin;
	public float ZoomMax;
	public Rect MoveArea;
	public string UIHitboxExceptionTag;

	private Vector3? lastPosition;
	private bool isActive;
	private bool isInAction;

	private Vector3? storedPosition;
	private Quaternion? storedRotation;

	private IEnumerator actualRotationCoroutine;
	private IEnumerator actualMoveCoroutine;

	private Camera _camera;

	private void Awake()
	{
		Instance = this;
		CameraTransform = this.transform;
	}

	private void OnDestroy()
	{
		SetActive(false);
	}

	public static void SetActive(bool state)
	{
		// Checking isActive means a repeated call with the same state neither subscribes twice nor
		// unsubscribes twice.
		if (state && !Instance.isActive)
		{
			InputManager.Move += Instance.Move;
			InputManager.Zoom += Instance.Zoom;
			InputManager.Rotate += Instance.Rotate;
			InputManager.Release += Instance.Release;
		}
		else if (!state && Instance.isActive)
		{
			// Releasing before unsubscribing clears the drag anchor and isInAction, so a later
			// activation does not translate from a stale pointer position.
			Instance.Release(new Vector3());
			InputManager.Move -= Instance.Move;
			InputManager.Zoom -= Instance.Zoom;
			InputManager.Rotate -= Instance.Rotate;
			InputManager.Release -= Instance.Release;
		}
		Instance.isActive = state;
	}

	private void Move(Vector3 pos)
	{
		if (!isActive)
			return;

		// The first Move after a release only records the anchor. Later calls translate by the
		// delta from the previous pointer, opposite to the pointer, with screen y mapped to local
		// z. Moves over UI objects are skipped unless the object carries UIHitboxExceptionTag, but
		// the anchor still updates.
		if (lastPosition != null)
		{
			if (UICamera.hoveredObject == null || UICamera.hoveredObject.tag == UIHitboxExceptionTag)
			{
				isInAction = true;
				transform.Translate((lastPosition.Value.x - pos.x) * GetMoveSpeed(), 0f, (lastPosition.Value.y - pos.y) * GetMoveSpeed());
				CheckForMoveArea();
				ObjectInfoDisplayManager.UpdateAllDisplays();
			}
		}

		lastPosition = pos;
	}

	private void Rotate(float factor)
	{
		if (!isActive)
			return;

		// With a mask, the rig pivots around the point where the view ray hits that layer, and
		// nothing happens if the ray misses. Without a mask, it spins in place and no area clamp
		// runs.
		if (!string.IsNullOrEmpty(RaycastMask))
		{
			RaycastHit raycastHit;
			var layerMask = 1 << LayerMask.NameToLayer(RaycastMask);

			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
			{
				isInAction = true;
				transform.RotateAround(raycastHit.point, new Vector3(0, 1, 0), factor * RotationSensitivity);
				CheckForMoveArea();
				ObjectInfoDisplayManager.UpdateAllDisplays();
			}
		}
		else
		{
			isInAction = true;
			transform.RotateAround(this.transform.position, new Vector3(0, 1, 0), factor * RotationSensitivity);
			ObjectInfoDisplayManager.UpdateAllDisplays();
		}
	}

	private void Zoom(float factor)
	{
		if (!isActive)
			return;

		// The step is clamped to ±10. Negative steps are refused once height reaches ZoomMax and
		// positive ones once height falls to ZoomMin. Only the current height is checked, so a
		// single step can overshoot either limit.
		var max = 10;
		if (factor > max)
			factor = max;
		if (factor < -max)
			factor = -max;
		if (!(transform.position.y >= ZoomMax && factor < 0))
		{
			if (!(transform.position.y <= ZoomMin && factor > 0))
			{
				isInAction = true;
				transform.position += Camera.main.transform.forward * factor * ZoomSensitivity;
				ObjectInfoDisplayManager.UpdateAllDisplays();
			}
		}
	}

	private void Release(Vector3 pos)
	{
		lastPosition = null;
		isInAction = false;
	}

	private float GetMoveSpeed()
	{
		// Speed grows with height. For example, with ZoomMin 10, ZoomMax 50 and y 30, the factor
		// is (30-10)/50+1 = 1.4, which is then multiplied by MoveSensitivity.
		var factor = (transform.position.y - ZoomMin) / ZoomMax + 1;
		factor *= MoveSensitivity;

		return factor;
	}

	private void CheckForMoveArea()
	{
		// An all-zero Rect disables clamping.
		if (MoveArea == new Rect())
			return;

		Vector3? targetPoint = null;
		if (!string.IsNullOrEmpty(RaycastMask))
		{
			RaycastHit raycastHit;
			var layerMask = 1 << LayerMask.NameToLayer(RaycastMask);

			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
				targetPoint = raycastHit.point;
		}
		else
		{
			targetPoint = transform.position;
		}

		// Shifts the rig by how far the target lies outside MoveArea, whose y range maps to world
		// z. For example, with xMax 100 and a target at x 104, the rig moves by -4 on x.
		if (targetPoint != null)
		{
			if (targetPoint.Value.x < MoveArea.xMin)
				transform.position += new Vector3(MoveArea.xMin - targetPoint.Value.x, 0, 0);
			if (targetPoint.Value.x > MoveArea.xMax)
				transform.position += new Vector3(MoveArea.xMax - targetPoint.Value.x, 0, 0);
			if (targetPoint.Value.z < MoveArea.yMin)
				transform.position += new Vector3(0, 0, MoveArea.yMin - targetPoint.Value.z);
			if (targetPoint.Value.z > MoveArea.yMax)
				transform.position += new Vector3(0, 0, MoveArea.yMax - targetPoint.Value.z);
		}
	}

	/* MOVE METHODS */
	
	public static void MoveToPoint(Vector3? position, Quaternion? rotation, float time)
	{
		// A positive time stops any running move and the last stored orbit before animating. Zero
		// or a negative time jumps straight to the target.
		if (time > 0)
		{
			if (Instance.actualMoveCoroutine != null)
				Instance.StopCoroutine(Instance.actualMoveCoroutine);
			if (Instance.actualRotationCoroutine != null)
				Instance.StopCoroutine(Instance.actualRotationCoroutine);

			Instance.actualMoveCoroutine = Instance.MoveToPositionCoroutine(position, rotation, time);
			Instance.StartCoroutine(Instance.actualMoveCoroutine);
		}
		else
		{
			if (position != null)
				Instance.transform.position = position.Value;
			if (rotation != null)
				Instance.transform.rotation = rotation.Value;
		}
	}

	public static void CenterOnPoint(Vector2 position, float time, float height, Quaternion? newRotation = null)
	{
		if (string.IsNullOrEmpty(Instance.RaycastMask))
			return;

		RaycastHit raycastHit;
		var layerMask = 1 << LayerMask.NameToLayer(Instance.RaycastMask);

		// Casts from the rig's x and z at the given height along the camera's forward direction.
		// The rig is then offset so the hit point lands on position.x and position.y (as world z),
		// and its height becomes the given height.
		if (Physics.Raycast(new Vector3(Instance.transform.position.x, height, Instance.transform.position.z), Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
		{
			var diff = new Vector3(position.x - raycastHit.point.x, height - Instance.transform.position.y, position.y - raycastHit.point.z);
			MoveToPoint(Instance.transform.position + diff, newRotation, time);
		}
	}

	public static void CenterOnPoint(Vector2 position, float time)
	{
		CenterOnPoint(position, time, Instance.transform.position.y);
	}

	public static void StorePosition()
	{
		Instance.storedPosition = Instance.transform.position;
		Instance.storedRotation = Instance.transform.rotation;
	}

	public static void MoveToStoredPosition(float time)
	{
		if (Instance.storedPosition != null)
		{
			MoveToPoint(Instance.storedPosition.Value, Instance.storedRotation, time);
			// When the stored pose matches GuildManager.StoredCameraPosition, the guild contests
			// window is initialized by name after the move time.
			if (GuildManager.StoredCameraPosition.Equals(Instance.storedPosition.Value))
			{
				GuildManager.Instance.Invoke("InitializeGuildContestsWindow", time);
			}
		}
	}

	public static void RotateAround(float speed, Vector3 position)
	{
		// A previous orbit is not stopped here, only replaced as the stored reference.
		Instance.actualRotationCoroutine = Instance.RotateAroundCoroutine(speed, position);
		Instance.StartCoroutine(Instance.actualRotationCoroutine);
	}

	private IEnumerator MoveToPositionCoroutine(Vector3? position, Quaternion? rotation, float time)
	{
		SetActive(false);
		float timer = 0f;
		// Degrees per second chosen so the whole angle is covered within time. SmoothDamp receives
		// the remaining time as its smoothing time.
		var rotationSpeed = Quaternion.Angle(transform.rotation, rotation == null ? transform.rotation : rotation.Value) / time;
		var velocity = Vector3.zero;

		while (timer <= time)
		{
			timer += Time.deltaTime;

			if (rotation != null)
			{
				isInAction = true;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation.Value, rotationSpeed * Time.deltaTime);
			}
			if (position != null)
			{
				isInAction = true;
				transform.position = Vector3.SmoothDamp(transform.position, position.Value, ref velocity, time - timer);
			}

			ObjectInfoDisplayManager.UpdateAllDisplays();
			yield return null;
		}

		// Input is always re-enabled here, even if it was off before the move.
		SetActive(true);
		isInAction = false;
	}

	private IEnumerator RotateAroundCoroutine(float speed, Vector3 position)
	{
		// Runs until stopped. It turns only while input is active, so an animated move pauses the
		// orbit, but displays still refresh every frame.
		while (true)
		{
			if (isActive)
			{
				isInAction = true;
				transform.RotateAround(position, new Vector3(0, 1, 0), speed * Time.deltaTime);
			}
			ObjectInfoDisplayManager.UpdateAllDisplays();
			yield return null;
		}
	}

	/// <summary>
	/// Returns false with a default hit when no mask is set or the ray misses.
	/// </summary>
	public static bool RayCastToGround(out RaycastHit raycastHit)
	{
		raycastHit = new RaycastHit();
		if (!string.IsNullOrEmpty(Instance.RaycastMask))
		{
			var layerMask = 1 << LayerMask.NameToLayer(Instance.RaycastMask);

			if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
				return true;
		}
		return false;
	}
}
