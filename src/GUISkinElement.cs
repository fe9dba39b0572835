/*
 * Shows one row of the skin picker: the skin icon, its translated name, and either an activate
 * toggle or a buy button. Initialize first sets the row up as the base skin with the default icon.
 * When a config is given, it then swaps in that skin's icon and name, and replaces the toggle with
 * the buy button if the skin ID is not in SkinManager.SkinsPurchased. Toggling a row on passes its
 * config, which is null for the base row, to GUISkins.SetSkin. Refresh later re-reads the animal's
 * slot to update which row is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUISkinElement : MonoBehaviour
{
    /// <summary>
    /// Row tints indexed by the scrollviewOffset argument; GUISkins passes 0 or 1 in turn, so the
    /// list needs at least two entries.
    /// </summary>
    [SerializeField]
    private List<Color> backgroundColors;
    private int buildingID;
    [SerializeField]
    private UIButton buttonBuy;
    /// <summary>
    /// Null for the base-skin row; the base skin is stored as skin ID 0 in the animal's slot list.
    /// </summary>
    private SkinManager.SkinConfigElement config;
    [SerializeField]
    private UILabel labelActive;
    [SerializeField]
    private UILabel labelName;
    /// <summary>
    /// Index into the animal's Skins list that Refresh reads to decide whether this row is active.
    /// </summary>
    private int productionSlotID;
    private int scrollviewOffset;
    private int skinReferenceID;
    private SkinManager.SkinType skinType;
    [SerializeField]
    private UISprite spriteBackground;
    [SerializeField]
    private UISprite spriteSkin;
    [SerializeField]
    private UIToggle toggleSetActive;

    public void Initialize(int buildingID, int skinReferenceID, int productionSlotID, SkinManager.SkinConfigElement skinConfig, SkinManager.SkinType skinType, bool isActive, int scrollviewOffset)
    {
        this.buildingID = buildingID;
        this.skinReferenceID = skinReferenceID;
        this.productionSlotID = productionSlotID;
        this.config = skinConfig;
        this.skinType = skinType;

        // spriteType is the translation-key prefix and canvasType the atlas icon name. For
        // example, Animal with reference 5 gives "animal_5" and "Icon_a_5", while Pony ignores the
        // reference and gives "pony" and "Icon_p_".
        string spriteType = string.Empty;
        string canvasType = string.Empty;
        switch (skinType)
        {
            case SkinManager.SkinType.Animal:
                spriteType = "animal_" + skinReferenceID;
                canvasType = "Icon_a_" + skinReferenceID;
                break;
            case SkinManager.SkinType.Building:
                spriteType = "building_" + skinReferenceID;
                canvasType = "Icon_b_" + skinReferenceID;
                break;
            case SkinManager.SkinType.Pony:
                spriteType = "pony";
                canvasType = "Icon_p_";
                break;
            default:
                break;
        }

        // set background color 
        this.spriteBackground.color = this.backgroundColors[scrollviewOffset];

        // Default skin is selected
        AtlasManager.SetIconAtlas(canvasType, ref this.spriteSkin);
        // Start in the owned state, with the toggle shown and the buy button hidden; the config
        // branch below may switch this back for unpurchased skins.
        this.buttonBuy.gameObject.SetActive(false);
        this.toggleSetActive.gameObject.SetActive(true);
        this.toggleSetActive.value = isActive == true;
        // Base-row name key, e.g. "animal_5_baseSkin".
        this.labelName.text = TranslationManager.GetTranslation(spriteType + "_" + "baseSkin");
        this.labelActive.text = isActive == true ? TranslationManager.GetTranslation("skin_active") : TranslationManager.GetTranslation("skin_activate");
        // The active row's collider is turned off so it cannot be clicked again; only inactive
        // rows accept a toggle.
        this.toggleSetActive.GetComponent<BoxCollider>().enabled = !isActive;

        // A config overrides the base icon and name set above.
        if (skinConfig != null)
        {
            switch (skinType)
            {
                case SkinManager.SkinType.Animal:
                    // Skin "Gold" on animal 5 gives icon "Icon_a_5_Gold" and name key
                    // "animal_5_Gold".
                    AtlasManager.SetIconAtlas(canvasType + "_" + this.config.Name, ref this.spriteSkin);
                    this.labelName.text = TranslationManager.GetTranslation(spriteType + "_" + this.config.Name);
                    break;
                case SkinManager.SkinType.Building:
                    AtlasManager.SetIconAtlas(canvasType + "_" + this.config.Name, ref this.spriteSkin);
                    this.labelName.text = TranslationManager.GetTranslation(spriteType + "_" + this.config.Name);
                    break;
                case SkinManager.SkinType.Pony:
                    // No underscore is added after "Icon_p_", so a pony skin "Gold" uses icon
                    // "Icon_p_Gold".
                    AtlasManager.SetIconAtlas(canvasType + this.config.Name, ref this.spriteSkin);
                    this.labelName.text = TranslationManager.GetTranslation(spriteType + "_" + this.config.Name);
                    break;
                default:
                    break;
            }

            // An unpurchased skin shows only the buy button; its toggle and active label are
            // hidden.
            if (SkinManager.SkinsPurchased.Contains(skinConfig.ID) == false)
            {
                this.buttonBuy.gameObject.SetActive(true);
                this.toggleSetActive.gameObject.SetActive(false);
                this.labelActive.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the purchase popup for this row's skin without pony data.
    /// </summary>
    public void OnClickPurchase()
    {
        GameManager.GetGUIElement<GUISkinPurchase>().Initialize(this.config, null);
    }

    public void OnClickToggle()
    {
        // Only switching the toggle on changes the skin; switching it off does nothing here.
        if (this.toggleSetActive.value == true)
        {
            GUISkins.SetSkin(this.config);
        }
    }

    /// <summary>
    /// The default of -1 keeps the stored slot; any value of 0 or more replaces it before the
    /// lookup below.
    /// </summary>
    public void Refresh(int currentProductionSlotID = -1)
    {
        if (currentProductionSlotID >= 0)
        {
            this.productionSlotID = currentProductionSlotID;
        }

        // Only animal rows recompute their active state; other skin types keep what Initialize
        // set.
        if (this.skinType == SkinManager.SkinType.Animal)
        {
            ProductionManager.Animal animal = ProductionManager.Animals.Find(obj => obj.BuildingID == this.buildingID);
            // Active when the slot holds 0 and this is the base row, or when the slot holds this
            // config's ID. For example, if the slot holds 7, the row with config ID 7 is active
            // and the base row is not.
            bool isActive = (animal.Skins[this.productionSlotID] == 0 && config == null) || (config != null && animal.Skins[this.productionSlotID] == config.ID); ;

            this.labelActive.text = isActive == true ? TranslationManager.GetTranslation("skin_active") : TranslationManager.GetTranslation("skin_activate");
            this.toggleSetActive.value = isActive;
            this.toggleSetActive.GetComponent<BoxCollider>().enabled = !isActive;
        }

        // Unlike Initialize, this also re-shows the toggle and label for owned or base rows, so a
        // skin bought while the window is open turns its buy button into a toggle.
        if (this.config != null && SkinManager.SkinsPurchased.Contains(this.config.ID) == false)
        {
            this.buttonBuy.gameObject.SetActive(true);
            this.toggleSetActive.gameObject.SetActive(false);
            this.labelActive.gameObject.SetActive(false);
        }
        else
        {
            this.buttonBuy.gameObject.SetActive(false);
            this.toggleSetActive.gameObject.SetActive(true);
            this.labelActive.gameObject.SetActive(true);
        }
    }
}
