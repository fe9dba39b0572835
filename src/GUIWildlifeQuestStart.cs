/// <summary>
/// Offer to start the waiting deer quest.
/// </summary>
public class GUIWildlifeQuestStart : GUIBase
{
	public override void Open()
	{
		base.Open();

		// Shows the deer model in the 3D window, as the other deer popups do.
		ThreeDimensionalWindowManager.Initialize("InterfaceDeer");
	}

	public void OnClickStart()
	{
		WildlifeQuestManager.StartWildlifeQuestRequest();
		Close();
	}
}
