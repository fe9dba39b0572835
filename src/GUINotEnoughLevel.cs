/*
 * Explains why a shop item cannot be bought. Initialize closes the shop info window, opens this
 * popup with the click block on, and picks the first matching reason as the description.
 */
using System;
using UnityEngine;
using Alvario.Languages;

public class GUINotEnoughLevel : GUIBase {

	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelDescription;

	public void Initialize(ShopManager.ShopEntry data) {
		GameManager.GetGUIElement(typeof(GUIShopInfo)).Close();
		Open();
		labelHead.text = TranslationManager.GetTranslation(data.Name);
		
        // The checks run in order: animals, missing required building, next level, maximum count.
        // If none applies, or the required building has no shop entry, the description keeps its
        // earlier text.
        if (data.Category == ShopManager.ShopTab.Animals) {
			labelDescription.text = TranslationManager.GetTranslation("popup_noBuildingLevel");
        } else if (data.RequiredBuilding > 0 && !BuildingManager.Buildings.Exists(obj => obj.Data.Type == data.RequiredBuilding)) {
            ShopManager.ShopEntry requirement = ShopManager.ShopEntries.Find(obj => obj.BuildingID == data.RequiredBuilding);
            if (requirement != null) {
                labelDescription.text = TranslationManager.GetTranslation(requirement.Name) + " " + TranslationManager.GetTranslation("shop_buildingRequired");
            }
        }
        else if (data.NextLevel.Value > 0) {
			labelDescription.text = TranslationManager.GetTranslation("popup_noBuildingLevelBuilding").Replace("%%VARIABLE%%", data.NextLevel.Value.ToString());
		}
        else if (data.MaxCount != null && data.MaxCount <= data.CurrentCount) {
			labelDescription.text = TranslationManager.GetTranslation("shop_maximum");
		}

	}
    
    /// <summary>
    /// Open and Close switch the global click block on and off, so the two calls must stay paired.
    /// </summary>
    public override void Open() {
        GameManager.SetClickBlock(true);
        base.Open();
    }
    
    public override void Close() {
        GameManager.SetClickBlock(false);
        base.Close();
    }
}
