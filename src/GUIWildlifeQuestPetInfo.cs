/*
 * Info window for one owned pet, found by type and ID. Initialize fills the name, a type-specific
 * description, how many pets of the type are producing, an optional booster bonus, the hourly
 * production, the rename cost and the 3D model. The found pet is kept in data so OnClickRename can
 * hand it to the naming window; Close clears it.
 */
using Alvario.Languages;
using UnityEngine;

public class GUIWildlifeQuestPetInfo : GUIBase
{
	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelDesc;

	[SerializeField]
	private UILabel labelProductionDesc;

	[SerializeField]
	private UILabel labelProduction;

	[SerializeField]
	private UILabel labelRenameDesc;

	[SerializeField]
	private UILabel labelRenameCost;

	/// <summary>
	/// The pet on show; null while the window is closed or when Initialize found nothing.
	/// </summary>
	private WildlifeQuestManager.Pet data;


	public void Initialize(WildlifeQuestManager.WildlifeQuestType petType, int petID)
	{
		data = WildlifeQuestManager.ActualPets.Find(obj => obj.PetType == petType && obj.ID == petID);
		WildlifeQuestManager.PetTypeConfig config = WildlifeQuestManager.PetConfig.Find(obj => obj.PetType == petType);

		// If the pet or its type config is missing, the window is not opened and nothing is filled
		// in.
		if (data != null && config != null)
		{
			Open();

			//Data
			int petCount = WildlifeQuestManager.ActualPets.FindAll(obj => obj.PetType == petType).Count;
			// Only pets of this type with SleepTime above zero count as producing.
			int petSleep = WildlifeQuestManager.ActualPets.FindAll(obj => obj.PetType == petType && obj.SleepTime > 0).Count;
			// MoneyInterval is divided by 60 and rounded, so 1800 becomes 30.
			int intervalMinutes = Mathf.RoundToInt(config.MoneyInterval / 60.0f);
			string petTypeTranslation = TranslationManager.GetTranslation(petType.ToString().ToLower());
			string petTypePluralTranslation = TranslationManager.GetTranslation(petType.ToString().ToLower() + "_plural");

			//Head
			labelHead.text = petTypeTranslation + " " + data.Name;

			//Description
			string descText;
			switch (petType)
			{
				case WildlifeQuestManager.WildlifeQuestType.Cat:
					descText = TranslationManager.GetTranslation("popup_petInfo_desc_f");
					break;
				case WildlifeQuestManager.WildlifeQuestType.Dog:
					descText = TranslationManager.GetTranslation("popup_petInfo_desc_m");
					break;
				case WildlifeQuestManager.WildlifeQuestType.Pig:
					descText = TranslationManager.GetTranslation("popup_petInfo_desc_pig");
					break;
				// Types without their own text reuse the cat description.
				default:
					descText = TranslationManager.GetTranslation("popup_petInfo_desc_f");
					break;
			}

			// Placeholder numbers are shared across the texts: the description fills 1, 3 and 4,
			// and the production text fills 2, 5 and 6.
			descText = descText.Replace("%%VARIABLE1%%", petTypeTranslation);
			descText = descText.Replace("%%VARIABLE3%%", intervalMinutes.ToString());
			descText = descText.Replace("%%VARIABLE4%%", config.MoneyAmount.ToString());
			labelDesc.text = descText;

			//Production description
			string productionDescText = TranslationManager.GetTranslation("popup_petInfo_productionDesc");
			productionDescText = productionDescText.Replace("%%VARIABLE2%%", petTypePluralTranslation);
			productionDescText = productionDescText.Replace("%%VARIABLE5%%", petSleep.ToString());
			productionDescText = productionDescText.Replace("%%VARIABLE6%%", petCount.ToString());

			string bonusText = string.Empty;
			// The bonus line appears only when some booster building has the same type as this
			// pet.
			BuildingBooster currentBooster = BuildingManager.Buildings.Find(obj => obj is BuildingBooster && (obj as BuildingBooster).type == petType) as BuildingBooster;

			if (currentBooster != null)
			{
				bonusText = "\n" + TranslationManager.GetTranslation("popup_petInfo_productionBonusDesc");
				bonusText = bonusText.Replace("%%VARIABLE1%%", TranslationManager.GetTranslation(currentBooster.Data.Name));
				bonusText = bonusText.Replace("%%VARIABLE2%%", WildlifeQuestManager.BoosterMultiplier.ToString());
			}

			labelProductionDesc.text = productionDescText + bonusText;

			//Production
			if (petType == WildlifeQuestManager.WildlifeQuestType.Pig)
			{
				labelProduction.gameObject.SetActive(false);
			}
			else
			{
				labelProduction.gameObject.SetActive(true);
				// Producing pets times money per payout times payouts per hour: 2 pets, 5 per
				// payout and a 30-minute interval give 2 * 5 * 60 / 30 = 20.
				float amountPerHour = (petSleep * config.MoneyAmount * 60) / intervalMinutes;
				labelProduction.text = TranslationManager.GetTranslation("popup_petInfo_production").Replace("%%VARIABLE%%", amountPerHour.ToString());
			}

			//Rename
			string renameDescText = TranslationManager.GetTranslation("popup_petInfo_renameDesc").Replace("%%VARIABLE1%%", petTypeTranslation);
			renameDescText = renameDescText.Replace("%%VARIABLE2%%", data.Name);
			renameDescText = renameDescText.Replace("%%VARIABLE3%%", config.RenameCost.ToString());
			labelRenameDesc.text = renameDescText;

			labelRenameCost.text = config.RenameCost.ToString();

			//3D Model
			switch (petType)
			{
				// Pigs load their model without a material, and types other than cat, dog and pig
				// leave the 3D view as it was.
				case WildlifeQuestManager.WildlifeQuestType.Cat:
					ThreeDimensionalWindowManager.Initialize("InterfaceCatPet", WildlifeQuestManager.ReturnAnimalMaterial(WildlifeQuestManager.WildlifeQuestType.Cat, data.LookType));
					break;
				case WildlifeQuestManager.WildlifeQuestType.Dog:
					ThreeDimensionalWindowManager.Initialize("InterfaceDogPet", WildlifeQuestManager.ReturnAnimalMaterial(WildlifeQuestManager.WildlifeQuestType.Dog, data.LookType));
					break;
				case WildlifeQuestManager.WildlifeQuestType.Pig:
					ThreeDimensionalWindowManager.Initialize("InterfacePigPet", null);
					break;
			}
		}
	}

	public void OnClickRename()
	{
		(GameManager.GetGUIElement(typeof(GUIWildlifeQuestPetName)) as GUIWildlifeQuestPetName).Initialize(data);
		// Close clears data, so the pet must be handed to the naming window before this call.
		Close();
	}

	public override void Close()
	{
		data = null;
		base.Close();
	}
}
