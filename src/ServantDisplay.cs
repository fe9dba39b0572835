using UnityEngine;

/// <summary>
/// A servant in the scene. ServantManager places it at an idle point or at the building it works
/// for; the servant shows whether it is working.
/// </summary>
public class ServantDisplay : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	public ServantManager.Servant Data { get; private set; }

	public void Initialize(ServantManager.Servant servant)
	{
		Data = servant;
		animator.SetBool("Working", !servant.IsIdle);
	}
}
