using UnityEngine;

/// <summary>
/// A piece of the NGUI interface that the game looks up under the UI root. Every window derives
/// from it through GUIBase.
/// </summary>
public class GUIElement : MonoBehaviour
{
}
