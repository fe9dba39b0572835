/*
 * Info window for the current wildlife quest, with a heading and description chosen by quest type
 * and a matching 3D model.
 */
using UnityEngine;

public class GUIWildlifeQuestInfo : GUIBase
{
	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelDesc;

	public override void Open()
	{
		base.Open();

		// Keys are built from the lowercased type name, so Cat gives wildlifeQuestInfo_head_cat.
		labelHead.text = TranslationManager.GetTranslation("wildlifeQuestInfo_head_" + WildlifeQuestManager.ActualWildlifeQuest.Type.ToString().ToLower());
		labelDesc.text = TranslationManager.GetTranslation("wildlifeQuestInfo_desc_" + WildlifeQuestManager.ActualWildlifeQuest.Type.ToString().ToLower());

		// Cat and dog models get a material for the quest's look type, and pig and deer use the
		// model alone. Any other type leaves the 3D view unchanged.
		switch (WildlifeQuestManager.ActualWildlifeQuest.Type)
		{
			case WildlifeQuestManager.WildlifeQuestType.Cat:
				ThreeDimensionalWindowManager.Initialize("InterfaceCatPet", WildlifeQuestManager.ReturnAnimalMaterial(WildlifeQuestManager.WildlifeQuestType.Cat, WildlifeQuestManager.ActualWildlifeQuest.PetLookType));

				break;
			case WildlifeQuestManager.WildlifeQuestType.Dog:
				ThreeDimensionalWindowManager.Initialize("InterfaceDogPet", WildlifeQuestManager.ReturnAnimalMaterial(WildlifeQuestManager.WildlifeQuestType.Dog, WildlifeQuestManager.ActualWildlifeQuest.PetLookType));

				break;
			case WildlifeQuestManager.WildlifeQuestType.Pig:
				ThreeDimensionalWindowManager.Initialize("InterfaceWildlifePig");

				break;
			case WildlifeQuestManager.WildlifeQuestType.Deer:
				ThreeDimensionalWindowManager.Initialize("InterfaceDeer");

				break;
		}
	}
}
