/*
 * Opens an info window for the selected building, filling the icon, title and description from the
 * shop entry that matches the building's type. Without a selected building or a matching entry,
 * base Open is skipped and the window stays closed.
 */
using System;
using UnityEngine;

public class GUIPetBoosterInfo : GUIBase
{
    [SerializeField]
    UILabel labelHead;
    [SerializeField]
    UISprite spriteIcon;
    [SerializeField]
    UILabel labelDescription;

    public override void Open()
    {
        if (GameManager.SelectedBuilding == null)
        {
            return;
        }

        var shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.Type);

        if (shopEntry == null)
        {
            return;
        }

        AtlasManager.SetIconAtlas("Icon_b_" + shopEntry.BuildingID, ref spriteIcon);
        labelHead.text = TranslationManager.GetTranslation(shopEntry.Name);
        labelDescription.text = TranslationManager.GetTranslation(shopEntry.Description);

        base.Open();

    }
}
