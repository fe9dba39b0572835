/*
 * Lets the player pick one bonus from a row of toggles. One Initialize overload fills the toggles
 * with building icons from a list of building IDs. The other fills them from payment packages
 * whose first item is a building or an NPC. Both overloads hide unused toggles and reset every
 * toggle to off. OnToggle enables the choose button once any toggle is on, and OnClickChoose sends
 * the picked entry to SpecialOfferManager.SelectPaymentBonus and closes the window, reading
 * whichever list the mode uses.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.Languages;

public class GUIPaymentSelectables : GUIBase 
{
    public class PaymentItem
    {
        public int ID { get; set; }
        public string Type { get; set; }
    }

    public class PaymentPackage
    {
        public int ID { get; set; }
        public List<PaymentItem> Paymentitems { get; set; }
        public int GroupID { get; set; }
    }

    /// <summary>
    /// Holds the NPC sprites for one toggle slot. paymentItemsNPCs is indexed in parallel with
    /// toggleSelectables, so it needs at least as many entries.
    /// </summary>
    [System.Serializable]
    public class PaymentItemsNPCs
    {
        [SerializeField]
        public List<GameObject> spriteNPCs;
    }

    [SerializeField]
    UILabel labelDescription;
    [SerializeField]
    List<UIToggle> toggleSelectables;
    [SerializeField]
    UIButton buttonChoose;
    [SerializeField]
    UIGrid grid;
    [SerializeField]
    List<PaymentItemsNPCs> paymentItemsNPCs;

    List<int> buildingIDs;
    List<PaymentPackage> paymentPackage;
    int selectableID;

    public bool isChoices;



    public void Initialize(int selectableID, List<int> buildingIDs, int diamonds)
    {
        this.Open();
        this.selectableID = selectableID;
        this.buildingIDs = buildingIDs;

        string desc = TranslationManager.GetTranslation("popup_paymentSelectBonus_desc");
        // The %%VARIABLE%% placeholder gets the diamond count with grouped digits. With zero or
        // negative diamonds the description is left empty.
        labelDescription.text = diamonds > 0 ? desc.Replace("%%VARIABLE%%", diamonds.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))) : string.Empty;

        for (int i = 0; i < toggleSelectables.Count; i++)
        {
            // NPC sprites are hidden first, so none from an earlier opening stay visible.
            for (int j = 0; j < paymentItemsNPCs[i].spriteNPCs.Count; j++)
            {
                paymentItemsNPCs[i].spriteNPCs[j].gameObject.SetActive(false);
            }

            if (i < buildingIDs.Count)
            {
                toggleSelectables[i].gameObject.SetActive(true);
                toggleSelectables[i].value = false;
                UISprite sprite = toggleSelectables[i].GetComponent<UISprite>();
                AtlasManager.SetIconAtlas("Icon_b_" + buildingIDs[i], ref sprite);
            }
            else
            {
                toggleSelectables[i].value = false;
                toggleSelectables[i].gameObject.SetActive(false);
            }
        }

        grid.repositionNow = true;
    }

    public void Initialize(List<PaymentPackage> paymentPackage, int diamonds)
    {
        this.Open();
        this.paymentPackage = paymentPackage;

        string desc = TranslationManager.GetTranslation("popup_paymentSelectBonus_desc");
        labelDescription.text = diamonds > 0 ? desc.Replace("%%VARIABLE%%", diamonds.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage))) : string.Empty;

        for (int i = 0; i < toggleSelectables.Count; i++)
        {
            for (int j = 0; j < paymentItemsNPCs[i].spriteNPCs.Count; j++)
            {
                paymentItemsNPCs[i].spriteNPCs[j].gameObject.SetActive(false);
            }

            if (i < paymentPackage.Count)
            {
                toggleSelectables[i].gameObject.SetActive(true);
                toggleSelectables[i].value = false;

                // Only the first item of each package decides the icon, so each package must
                // contain at least one item.
                switch (paymentPackage[i].Paymentitems[0].Type)
                {
                    case "buildings":
                        UISprite sprite = toggleSelectables[i].GetComponent<UISprite>();
                        AtlasManager.SetIconAtlas("Icon_b_" + paymentPackage[i].Paymentitems[0].ID, ref sprite);
                        break;
                    case "npcs":
                        // NPC ID 0 uses the slot's first sprite, and IDs 1 to 4 use the sprite at
                        // that index, so each slot needs five NPC sprites to cover these IDs.
                        // Other IDs show no picture.
                        if (paymentPackage[i].Paymentitems[0].ID == 0)
                        {
                            paymentItemsNPCs[i].spriteNPCs[0].gameObject.SetActive(true);
                        }
                        else if (paymentPackage[i].Paymentitems[0].ID > 0 && paymentPackage[i].Paymentitems[0].ID <= 4)
                        {
                            paymentItemsNPCs[i].spriteNPCs[paymentPackage[i].Paymentitems[0].ID].gameObject.SetActive(true);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                toggleSelectables[i].value = false;
                toggleSelectables[i].gameObject.SetActive(false);
            }
        }

        grid.repositionNow = true;
    }

    public void OnToggle()
    {
        // The choose button stays disabled while every toggle is off, which keeps OnClickChoose
        // from running without a selection.
        buttonChoose.isEnabled = !toggleSelectables.TrueForAll(obj => obj.value == false);
    }

    public void OnClickChoose()
    {
        // Takes the index of the first toggle that is on. It lines up with the list position used
        // in Initialize, because the toggles are filled in order.
        int index = toggleSelectables.FindIndex(obj => obj.value);
        // A set buildingIDs selects building-list mode. In package mode, the package ID is stored
        // as selectableID and is also passed as the chosen value.
        if (buildingIDs != null)
        {
            SpecialOfferManager.SelectPaymentBonus(selectableID, buildingIDs[index]);
        }
        else
        {
            selectableID = paymentPackage[index].ID;
            SpecialOfferManager.SelectPaymentBonus(selectableID, paymentPackage[index].ID);
        }
            

      
        Close();
    }

}
