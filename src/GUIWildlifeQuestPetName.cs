using UnityEngine;

/// <summary>
/// Name entry for a pet. Without a pet it names the animal of the current quest, which keeps it
/// and finishes the quest; with a pet it renames that owned pet.
/// </summary>
public class GUIWildlifeQuestPetName : GUIBase
{
	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UIInput inputName;

	private WildlifeQuestManager.Pet data;

	private void Awake()
	{
		inputName.onValidate += ValidateName;
	}

	public void Initialize(WildlifeQuestManager.Pet data = null)
	{
		Open();

		this.data = data;

		// The quest animal takes its type and look from the running quest.
		WildlifeQuestManager.WildlifeQuestType petType = data != null ? data.PetType : WildlifeQuestManager.ActualWildlifeQuest.Type;
		int lookType = data != null ? data.LookType : WildlifeQuestManager.ActualWildlifeQuest.PetLookType;

		labelHead.text = TranslationManager.GetTranslation(petType.ToString().ToLower());
		inputName.value = data != null ? data.Name : string.Empty;

		// Cat and dog get the material of their look, while pig and deer use a fixed model.
		switch (petType)
		{
			case WildlifeQuestManager.WildlifeQuestType.Cat:
				ThreeDimensionalWindowManager.Initialize("InterfaceCatPet", WildlifeQuestManager.ReturnAnimalMaterial(WildlifeQuestManager.WildlifeQuestType.Cat, lookType));
				break;
			case WildlifeQuestManager.WildlifeQuestType.Dog:
				ThreeDimensionalWindowManager.Initialize("InterfaceDogPet", WildlifeQuestManager.ReturnAnimalMaterial(WildlifeQuestManager.WildlifeQuestType.Dog, lookType));
				break;
			case WildlifeQuestManager.WildlifeQuestType.Pig:
				ThreeDimensionalWindowManager.Initialize("InterfacePigPet", null);
				break;
			case WildlifeQuestManager.WildlifeQuestType.Deer:
				ThreeDimensionalWindowManager.Initialize("InterfaceDeer");
				break;
		}
	}

	/// <summary>
	/// An empty name does nothing. The rename checks the coin cost in WildlifeQuestManager.
	/// </summary>
	public void OnClickConfirm()
	{
		if (inputName.value.Length <= 0)
		{
			return;
		}

		if (data != null)
		{
			WildlifeQuestManager.RenamePet(data.PetType, data.ID, inputName.value);
		}
		else
		{
			WildlifeQuestManager.FinishQuestRequest(true, inputName.value);
		}

		Close();
	}

	public override void Close()
	{
		// Clears the pet so the next opening without one names the quest animal.
		data = null;
		base.Close();
	}

	private char ValidateName(string text, int pos, char ch)
	{
		// Names accept only letters, digits, underscore, hyphen and space.
		return char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == ' ' ? ch : '\0';
	}
}
