/// <summary>
/// Build mode's panel, opened by GameManager.OpenBuildMenu: it turns, demolishes, places or puts
/// back the building selected in build mode. Leaving build mode closes it.
/// </summary>
public class GUIBuildMenu : GUIBase
{
	#region unity events

	/// <summary>
	/// A quarter turn; the building stays where it is when the turned footprint fits.
	/// </summary>
	public void OnClickRotate()
	{
		if (GameManager.SelectedBuilding is BuildingMoveable)
		{
			BuildingManager.Rotate();
		}
	}

	/// <summary>
	/// Asks for the refund; GUIDeleteBuilding shows it and confirms.
	/// </summary>
	public void OnClickDemolish()
	{
		if (GameManager.SelectedBuilding is BuildingMoveable)
		{
			BuildingManager.GetDeleteRefundAmount();
		}
	}

	/// <summary>
	/// Places the building where it is, if the spot is free, and leaves build mode.
	/// </summary>
	public void OnClickDone()
	{
		if (GameManager.SelectedBuilding is BuildingMoveable)
		{
			BuildingManager.Place();
		}
		GameManager.CloseOpenWindow(false);
	}

	/// <summary>
	/// Leaves build mode; the selected building goes back to where it was last placed.
	/// </summary>
	public void OnClickCancel()
	{
		GameManager.CloseOpenWindow(false);
	}

	#endregion
}
