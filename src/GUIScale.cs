using UnityEngine;

/// <summary>
/// Provides the GUI scale ratio relative to the reference height
/// </summary>
public class GUIScale : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Returns the scale ratio
    /// </summary>
    public static float ScaleRatio
    {
        // Ratio against an 800 high reference, read from the first UIRoot. Example: manualHeight
        // 1200 gives 1.5.
        get { return UIRoot.list[0].manualHeight / 800f; }
    }

    #endregion Properties

    #region Methods

    private void Awake()
    {
    }

    #endregion Methods
}
