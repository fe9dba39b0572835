/*
 * Skin selection window for one animal production slot or for one pony. Each Initialize overload
 * makes itself the static instance, stores the target, sends the current skin data to the server,
 * builds one GUISkinElement row per skin (base skin first), schedules grid layout and opens. Rows
 * call the static SetSkin, which updates the preview icon, writes the chosen skin ID into the
 * animal slot or pony, sends it to the server, redraws the production slot graphic, and then
 * either arms or closes the window through the initialized flag. The static Refresh forwards to
 * every row. All static members act on whichever instance last ran Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUISkins : GUIBase
{
    /// <summary>
    /// Assigned by each Initialize; SetSkin and Refresh read every value through it.
    /// </summary>
    private static GUISkins instance;

    private ProductionManager.Animal animal;
    private ProductionManager.Pony pony;

    [SerializeField]
    private UIGrid gridSkinElements;

    /// <summary>
    /// Flipped by SetSkin. When false, SetSkin only sets it to true; when true, SetSkin closes the
    /// window, destroys the rows and sets it back to false.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Null while no rows exist; both closing paths destroy the rows and reset this to null.
    /// </summary>
    private List<GUISkinElement> listSkinElements;

    [SerializeField]
    private GameObject prefabSkinElement;

    private GUIRingMenuProduction productionSlot;

    private GUIRingMenuPonyProduction ponyProductionSlot;

    [SerializeField]
    private UIScrollBar scrollbarSkinElements;

    [SerializeField]
    private UIScrollView scrollviewSkinElements;

    /// <summary>
    /// Building ID that animal skin data is sent under.
    /// </summary>
    private int skinBuildingID;
    private int skinReferenceID;

    [SerializeField]
    private UISprite spriteCurrentSkin;

    /// <summary>
    /// Index into animal.Skins that SetSkin writes.
    /// </summary>
    private int currentProductionSlotID;

    private SkinManager.SkinType skinType;

    public static GUISkins Instance
    {
        get { return instance; }
    }

    public int SkinReferenceID
    {
        get { return skinReferenceID; }
    }

    /// <summary>
    /// Calls each row's Refresh without a slot, so every row keeps its stored slot index.
    /// </summary>
    public static void Refresh()
    {
        foreach (GUISkinElement skin in instance.listSkinElements)
        {
            skin.Refresh();
        }
    }

    /// <summary>
    /// A null config means the base skin, which is stored as 0.
    /// </summary>
    public static void SetSkin(SkinManager.SkinConfigElement skinConfig)
    {
        if (skinConfig == null)
        {
            switch (instance.skinType)
            {
                case SkinManager.SkinType.Animal:
                    AtlasManager.SetIconAtlas("Icon_a_" + instance.skinReferenceID, ref instance.spriteCurrentSkin);
                    // A stored 0 is what GUISkinElement.Refresh reads as "base skin active".
                    instance.animal.Skins[instance.currentProductionSlotID] = 0;
                    break;
                case SkinManager.SkinType.Building:
                    // Building skins only change the preview icon; no skin data is stored.
                    AtlasManager.SetIconAtlas("Icon_b_" + instance.skinReferenceID, ref instance.spriteCurrentSkin);
                    break;
                case SkinManager.SkinType.Pony:
                    AtlasManager.SetIconAtlas("Icon_p_", ref instance.spriteCurrentSkin);
                    instance.pony.Skin = 0;
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (instance.skinType)
            {
                case SkinManager.SkinType.Animal:
                    AtlasManager.SetIconAtlas("Icon_a_" + instance.skinReferenceID + "_" + skinConfig.Name, ref instance.spriteCurrentSkin);
                    instance.animal.Skins[instance.currentProductionSlotID] = skinConfig.ID;
                    break;
                case SkinManager.SkinType.Building:
                    AtlasManager.SetIconAtlas("Icon_b_" + instance.skinReferenceID + "_" + skinConfig.Name, ref instance.spriteCurrentSkin);
                    break;
                case SkinManager.SkinType.Pony:
                    AtlasManager.SetIconAtlas("Icon_p_" + skinConfig.Name, ref instance.spriteCurrentSkin);
                    instance.pony.Skin = skinConfig.ID;
                    break;
                default:
                    break;
            }
        }

        // Animal skins are sent as all slot IDs joined by "|" in slot order, e.g. [0, 7, 3]
        // becomes "0|7|3".
        switch (instance.skinType)
        {
            case SkinManager.SkinType.Animal:
                string dataToSend = string.Empty;
                for (int i = 0; i < instance.animal.Skins.Count; i++)
                {
                    dataToSend += (i == 0 ? string.Empty : "|") + instance.animal.Skins[i];
                }
                if ( instance.productionSlot != null)
                {
                    instance.productionSlot.SetGraphicForEmptySlot();
                }
                else
                {
                    instance.productionSlot.SetGraphicForEmptySlot();
                }
                // The whole slot list is sent under the building ID, not only the slot that
                // changed.
                NetworkRequests.UpdateAnimalSkinData(instance.skinBuildingID, dataToSend);
                break;
            case SkinManager.SkinType.Building:
                break;
            case SkinManager.SkinType.Pony:
                // A pony has one skin, so only its ID and the new skin ID are sent.
                NetworkRequests.UpdatePonySkinData(instance.pony.ID, instance.pony.Skin);
                if (instance.productionSlot != null)
                {
                    instance.ponyProductionSlot.SetGraphicForEmptySlot();
                }
                else
                {
                    instance.ponyProductionSlot.SetGraphicForEmptySlot();
                }
                break;
            default:
                break;
        }

        // Closing the elements if initialized === true
        if (instance.initialized == true)
        {
            // Closes before destroying the rows it owns.
            instance.Close();
            foreach (GUISkinElement skin in instance.listSkinElements)
            {
                Destroy(skin.gameObject);
            }

            // A null list makes the next Initialize take its branch that builds a fresh list.
            instance.listSkinElements = null;
            instance.initialized = false;
        }
        else
        {
            instance.initialized = true;
        }
    }

    /// <summary>
    /// Animal overload: finds the animal record by building ID, sends its current slot skins, and
    /// lists the animal's skins for the given slot.
    /// </summary>
    public void Initialize(int buildingID, int referenceID, int productionSlotID, GUIRingMenuProduction productionSlot, SkinManager.SkinType skinType)
    {
        instance = this;

        this.skinBuildingID = buildingID;
        this.skinReferenceID = referenceID;
        this.currentProductionSlotID = productionSlotID;
        this.skinType = skinType;
        this.productionSlot = productionSlot;

        if (skinType == SkinManager.SkinType.Animal)
        {
            this.animal = ProductionManager.Animals.Find(obj => obj.BuildingID == buildingID);
        }

        // Sending current skin data to back-end so it can be updated
        string dataToSend = string.Empty;
        // Same "|"-joined serialization as in SetSkin.
        for (int i = 0; i < instance.animal.Skins.Count; i++)
        {
            dataToSend += (i == 0 ? string.Empty : "|") + instance.animal.Skins[i];
        }
        instance.productionSlot.SetGraphicForEmptySlot();
        NetworkRequests.UpdateAnimalSkinData(instance.skinBuildingID, dataToSend);

        // Skin configs come from the animal reference ID; other skin types get null.
        List<SkinManager.SkinConfigElement> skins = skinType == SkinManager.SkinType.Animal ? SkinManager.GetSkinConfigForAnimal(skinReferenceID) : null;
        // Returns without opening when there are no configs, no animal, or the slot index is past
        // the end of the animal's Skins list. For example, with 3 slots, indexes 0 to 2 pass and 3
        // returns.
        if ((this.animal.Skins != null && skins == null) || ((skinType == SkinManager.SkinType.Animal && this.animal == null) || (skinType == SkinManager.SkinType.Animal && this.animal.Skins.Count - 1 < productionSlotID)))
        {
            return;
        }

        // When building a new list, limited skins are listed only if already purchased.
        if (this.listSkinElements == null)
        {
            this.listSkinElements = new List<GUISkinElement>();
            // siblingIndex % 2 alternates 0, 1, 0 and so on, and picks each row's background
            // color.
            int siblingIndex = 0;

            // Add the base skin first!
            GUISkinElement tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
            tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
            tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The base row is active when the slot holds 0.
            tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, null, skinType, this.animal.Skins[productionSlotID] == 0, siblingIndex++ % 2);
            this.listSkinElements.Add(tempSkinElement);
            tempSkinElement.gameObject.SetActive(true);

            // Add all the purchaseable skins to the list
            foreach (SkinManager.SkinConfigElement skinConfig in skins)
            {
                // Non-limited skins are always listed; the row itself shows a buy button if the
                // skin is not owned.
                if (skinConfig.IsLimited == false)
                {
                    tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
                    tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
                    tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, skinConfig, skinType, this.animal.Skins[productionSlotID] == skinConfig.ID, siblingIndex++ % 2);
                    this.listSkinElements.Add(tempSkinElement);
                    tempSkinElement.gameObject.SetActive(true);
                }
                else if (SkinManager.SkinsPurchased.Contains(skinConfig.ID) == true)
                {
                    tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
                    tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
                    tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    tempSkinElement.Initialize(buildingID, skinReferenceID, productionSlotID, skinConfig, skinType, this.animal.Skins[productionSlotID] == skinConfig.ID, siblingIndex++ % 2);
                    this.listSkinElements.Add(tempSkinElement);
                    tempSkinElement.gameObject.SetActive(true);
                }
            }

            // Invoke finds the method by its name string, so SortGrid must keep that name; layout
            // runs 0.1 s later.
            Invoke("SortGrid", 0.1f);
        }
        else
        {
            // When a list already exists, new rows are appended to it without removing old ones,
            // and limited skins are not filtered.
            int siblingIndex = 0;
            // Add the base skin first!
            GUISkinElement tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
            tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
            tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, null, skinType, this.animal.Skins[productionSlotID] == 0, siblingIndex++ % 2);
            this.listSkinElements.Add(tempSkinElement);
            tempSkinElement.gameObject.SetActive(true);

            // Add all the purchaseable skins to the list
            foreach (SkinManager.SkinConfigElement skinConfig in skins)
            {
                tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
                tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
                tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, skinConfig, skinType, this.animal.Skins[productionSlotID] == skinConfig.ID, siblingIndex++ % 2);
                this.listSkinElements.Add(tempSkinElement);
                tempSkinElement.gameObject.SetActive(true);
            }

            Invoke("SortGrid", 0.1f);

            // Set default skin to true in list
            foreach (GUISkinElement skin in this.listSkinElements)
            {
                // Passing the slot ID updates each row's stored slot and, for animals, its active
                // state.
                skin.Refresh(productionSlotID);
            }
        }

        // Scroll back to the start of the list.
        this.scrollbarSkinElements.value = 0f;

        this.Open();
    }

    /// <summary>
    /// Pony overload: referenceID is the pony ID. skinReferenceID is not assigned here, so it keeps
    /// its previous value.
    /// </summary>
    public void Initialize(int buildingID, int referenceID, int productionSlotID, GUIRingMenuPonyProduction ponyProductionSlot, SkinManager.SkinType skinType)
    {
        instance = this;

        this.skinBuildingID = buildingID;
        this.currentProductionSlotID = productionSlotID;
        this.skinType = skinType;
        this.ponyProductionSlot = ponyProductionSlot;

        if (skinType == SkinManager.SkinType.Pony)
        {
            this.pony = ProductionManager.Ponys.Find(obj => obj.ID == referenceID);
        }

        instance.ponyProductionSlot.SetGraphicForEmptySlot();
        // Sends the pony's current skin before the list is built.
        NetworkRequests.UpdatePonySkinData(instance.pony.ID, Instance.pony.Skin);

        List<SkinManager.SkinConfigElement> skins = skinType == SkinManager.SkinType.Pony ? SkinManager.GetSkinConfigForPony() : null;
        // Returns without opening when there are no configs or the pony is not found.
        if (skins == null || (skinType == SkinManager.SkinType.Pony && this.pony == null))
        {
            return;
        }

        if (this.listSkinElements == null)
        {
            this.listSkinElements = new List<GUISkinElement>();
            int siblingIndex = 0;

            // Add the base skin first!
            GUISkinElement tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
            tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
            tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // The base row is active when the pony's skin is 0.
            tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, null, skinType, this.pony.Skin == 0, siblingIndex++ % 2);
            this.listSkinElements.Add(tempSkinElement);
            tempSkinElement.gameObject.SetActive(true);

            // Add all the purchaseable skins to the list
            foreach (SkinManager.SkinConfigElement skinConfig in skins)
            {
                tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
                tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
                tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, skinConfig, skinType, this.pony.Skin == skinConfig.ID, siblingIndex++ % 2);
                this.listSkinElements.Add(tempSkinElement);
                tempSkinElement.gameObject.SetActive(true);
            }

            Invoke("SortGrid", 0.1f);
        }
        else
        {
            int siblingIndex = 0;
            // Add the base skin first!
            GUISkinElement tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
            tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
            tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, null, skinType, this.pony.Skin == 0, siblingIndex++ % 2);
            this.listSkinElements.Add(tempSkinElement);
            tempSkinElement.gameObject.SetActive(true);

            // Add all the purchaseable skins to the list
            foreach (SkinManager.SkinConfigElement skinConfig in skins)
            {
                tempSkinElement = GameObject.Instantiate(this.prefabSkinElement).GetComponent<GUISkinElement>();
                tempSkinElement.gameObject.transform.parent = this.gridSkinElements.transform;
                tempSkinElement.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                tempSkinElement.Initialize(buildingID, this.skinReferenceID, productionSlotID, skinConfig, skinType, this.pony.Skin == skinConfig.ID, siblingIndex++ % 2);
                this.listSkinElements.Add(tempSkinElement);
                tempSkinElement.gameObject.SetActive(true);
            }

            Invoke("SortGrid", 0.1f);

            // Set default skin to true in list
            foreach (GUISkinElement skin in this.listSkinElements)
            {
                skin.Refresh(productionSlotID);
            }
        }

        this.scrollbarSkinElements.value = 0f;

        this.Open();
    }

    /// <summary>
    /// Lays out the grid's child rows, then resets the scroll view to match.
    /// </summary>
    public void SortGrid()
    {
        this.gridSkinElements.Reposition();
        this.scrollviewSkinElements.ResetPosition();
    }

    /// <summary>
    /// Closes, destroys every row and resets state, so the next Initialize builds a fresh list.
    /// </summary>
    public void OnClickClose()
    {
        this.Close();

        foreach (GUISkinElement skin in this.listSkinElements)
        {
            Destroy(skin.gameObject);
        }
        this.listSkinElements = null;
        this.initialized = false;
    }
}
