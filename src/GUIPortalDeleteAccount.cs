/*
 * Confirmation popup that sends the delete-account request on click and then closes.
 */
using UnityEngine;

public class GUIPortalDeleteAccount : GUIBase
{
    public void Initialize()
    {
        Open();
    }

    public void OnClickDelete()
    {
        NetworkRequests.PortalDeleteAccount();
        Close();
    }
}
