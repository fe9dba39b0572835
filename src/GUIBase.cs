using UnityEngine;

/// <summary>
/// Base of every window. A window is open while its object is active.
/// </summary>
public class GUIBase : GUIElement
{
	public virtual void Open()
	{
		base.gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		base.gameObject.SetActive(false);
	}
}
