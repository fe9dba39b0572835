// Stands in for the UI toolkit's UIButtonRotation: turns a button's target while the pointer hovers
// over it or presses it. No pointer hovers or presses here, so it keeps no state.
using UnityEngine;

/// <summary>
/// Hover and press rotation of a button; switched on and off through <c>enabled</c>.
/// </summary>
public class UIButtonRotation : MonoBehaviour
{
}
