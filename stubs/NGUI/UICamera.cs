// Stands in for the UI toolkit's UICamera: the camera that draws the UI and sends it the pointer's
// events. No pointer is over the UI here, so nothing is hovered.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's camera. <see cref="mainCamera"/> is the camera of the first active UICamera.
/// </summary>
public class UICamera : MonoBehaviour
{
    private static readonly List<UICamera> list = new List<UICamera>();

    /// <summary>UI object under the pointer, or null.</summary>
    public static GameObject hoveredObject;

    /// <summary>The camera that draws the UI.</summary>
    public static Camera mainCamera
    {
        get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; }
    }

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }
}
