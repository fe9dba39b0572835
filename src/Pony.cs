using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pony in the scene, matched to its ProductionManager.Pony by ID. It remembers what it is doing
/// and hands that on to its animator; PonyDisplay places and turns it.
/// </summary>
public class Pony : MonoBehaviour
{
	#region Fields

	public int ID;

	public ProductionManager.Pony PonyData;

	/// <summary>
	/// Where a riding customer sits.
	/// </summary>
	public Transform ChildPosition;

	public List<AudioClip> Sounds = new List<AudioClip>();

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private List<Animal.SkinMaterials> skinList = new List<Animal.SkinMaterials>();

	[SerializeField]
	private List<SkinnedMeshRenderer> meshRenderer = new List<SkinnedMeshRenderer>();

	#endregion

	public MovementState CurrentMovementState { get; private set; }

	#region Animation

	public void SetAnimationState(MovementState state)
	{
		CurrentMovementState = state;
		animator.SetTrigger(state.ToString());
	}

	/// <summary>
	/// Switches the pony's random idle moves on or off.
	/// </summary>
	public void SetIdleAnimation(bool active)
	{
		animator.SetBool("IdleAnimation", active);
	}

	public void SetSpeed(float speed)
	{
		animator.SetFloat("MoveSpeed", speed);
	}

	/// <summary>
	/// Puts the materials of the named skin on every mesh. An unknown name keeps the current skin.
	/// </summary>
	public void SetSkin(string name)
	{
		Animal.SkinMaterials skin = skinList.Find(obj => obj.name == name);
		if (skin == null)
		{
			return;
		}

		foreach (SkinnedMeshRenderer mesh in meshRenderer)
		{
			mesh.materials = skin.materialList.ToArray();
		}
	}

	#endregion

	public enum MovementState
	{
		Trotting,
		Eating,
		Idle,
		Exhausted
	}
}
