/*
 * Popup that offers to jump to a stored building and lets the player switch the automatic
 * field-change setting. Initialize stores the target building and opens the popup, and Open syncs
 * the toggle from the shared settings. JumpToNextBuilding closes this popup and any open window,
 * then calls the building's Action with false.
 */
using UnityEngine;


public class GUIJumpToNextBuilding : GUIBase
{
	#region Unity UI Members
	[SerializeField]
	private UIToggle toggleAutomaticChangeOfField;
	#endregion

	private Building buildingToJumpTo;

	public void Initialize(Building building)
	{
		this.buildingToJumpTo = building;
		this.Open();
	}

	public override void Open()
	{
		this.toggleAutomaticChangeOfField.value = GameManager.Settings.AllowAutomaticChangeOfField;
		base.Open();
	}

    public void JumpToNextBuilding()
    {
		this.Close();
        GameManager.CloseOpenWindow(true);

        if (buildingToJumpTo != null)
        {
            buildingToJumpTo.Action(false);
        }
    }

    public void UpdateInfo()
    {
        toggleAutomaticChangeOfField.value = GameManager.Settings.AllowAutomaticChangeOfField;
        toggleAutomaticChangeOfField.onChange.Add(new EventDelegate(this, "ToggleAllowAutomaticChangeOfField"));
    }

    public void ToggleAllowAutomaticChangeOfField()
    {
        // The local setting is changed before the options request is sent.
        GameManager.Settings.AllowAutomaticChangeOfField = toggleAutomaticChangeOfField.value;
        NetworkRequests.SetOptions();
    }
}
