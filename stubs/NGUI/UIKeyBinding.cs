// Stands in for the UI toolkit's UIKeyBinding: ties a keyboard key to the UI object it sits on. It
// keeps the key and what the key does.
using UnityEngine;

/// <summary>
/// A key (<see cref="keyCode"/> with <see cref="modifier"/>) that acts on this object as
/// <see cref="action"/> says.
/// </summary>
public class UIKeyBinding : MonoBehaviour
{
    /// <summary>What the key does to the object.</summary>
    public enum Action
    {
        PressAndClick,
    }

    /// <summary>Key that must be held with the bound key.</summary>
    public enum Modifier
    {
        None,
    }

    public KeyCode keyCode = KeyCode.None;
    public Modifier modifier = Modifier.None;
    public Action action = Action.PressAndClick;
}
