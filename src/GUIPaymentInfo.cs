/*
 * Fills a payment info popup with a building's icon and a description holding a diamond count and
 * the building's translated name.
 */
using System;
using UnityEngine;
using Alvario.Languages;

public class GUIPaymentInfo : GUIBase {
    
    [SerializeField]
    private UILabel labelDescription;
    
    [SerializeField]
    private UISprite spriteIcon;

    public void Initialize(int diamondCount, ShopManager.ShopEntry building) {
        Open();
        
        // The icon name is built from the building ID, so building 12 uses Icon_b_12.
        AtlasManager.SetIconAtlas("Icon_b_" + building.BuildingID, ref spriteIcon);
        
        string description = TranslationManager.GetTranslation("popup_paymentInfo_desc");
        // Both placeholders are replaced in the translated text, and the building name is
        // translated before insertion.
        description = description.Replace("%%VARIABLE1%%", diamondCount.ToString());
        labelDescription.text = description.Replace("%%VARIABLE2%%", TranslationManager.GetTranslation(building.Name));
    }
}
