using UnityEngine;

/// <summary>
/// Spinner that is visible while NetworkManager reports a request in progress.
/// </summary>
public class GUIInternetConnection : MonoBehaviour
{
    [SerializeField] private GameObject spriteRequestInProgress;

    private void Update()
    {
        if (NetworkManager.RequestInProgress)
        {
            // The activeSelf checks avoid calling SetActive every frame.
            if (!spriteRequestInProgress.activeSelf)
            {
                spriteRequestInProgress.SetActive(true);
            }

            // only animate icon when server request otherwise it may drain the battery on mobile devices
            if (NetworkManager.ServerInProgress)
            {
                // Turns 360 degrees per second whatever the frame rate.
                spriteRequestInProgress.transform.eulerAngles += new Vector3(0, 0, 360f * Time.deltaTime);
            }
        }
        else if (spriteRequestInProgress.activeSelf)
        {
            spriteRequestInProgress.SetActive(false);
        }
    }
}
