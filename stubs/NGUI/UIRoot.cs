// Stands in for the UI toolkit's UIRoot: the top of a UI hierarchy, sized for a fixed screen
// height. Every active root is in UIRoot.list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of the UI, laid out for <see cref="manualHeight"/> pixels of screen height.
/// </summary>
public class UIRoot : MonoBehaviour
{
    /// <summary>The active UI roots.</summary>
    public static List<UIRoot> list = new List<UIRoot>();

    /// <summary>Screen height the UI is laid out for.</summary>
    public int manualHeight = 720;

    /// <summary>Height the UI is laid out for: the fixed <see cref="manualHeight"/>.</summary>
    public int activeHeight
    {
        get { return manualHeight; }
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
