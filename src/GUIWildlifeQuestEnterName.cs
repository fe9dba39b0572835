/// <summary>
/// Name entry window that also loads the deer 3D view.
/// </summary>
public class GUIWildlifeQuestEnterName : GUIBase
{
	public override void Open()
	{
		base.Open();

		ThreeDimensionalWindowManager.Initialize("InterfaceDeer");
	}
}
