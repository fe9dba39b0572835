// Stands in for a device app launcher: it would check whether another app is installed on the
// device and start it. No other app is installed here.
using UnityEngine;

/// <summary>
/// Checks for and starts other apps on the device; none is installed.
/// </summary>
public class WhatsUpPlugin : MonoBehaviour
{
    /// <summary>Whether the app with this package name is installed: never.</summary>
    public bool IsAppInstalled(string packageName)
    {
        return false;
    }

    /// <summary>Starts the app with this package name: there is none, so nothing starts.</summary>
    public void LaunchApp(string packageName)
    {
    }
}
