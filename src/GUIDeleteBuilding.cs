/*
 * Confirms demolishing a building or selling an animal or a pony, and shows the refund. Initialize
 * works on GameManager.SelectedBuilding, stores the delete type and slot, and fills the icon and
 * texts for that type. OnClickDelete later uses the same type and slot to send the matching
 * request. A building carrying a refillable decoration gets a second confirmation popup whose yes
 * button calls RefundBuilding.
 */
using System;
using Alvario.Languages;

public class GUIDeleteBuilding : GUIBase
{
    public enum DeleteType
    {
        Building,
        Animal,
        Pony
    }

    [UnityEngine.SerializeField]
    private UISprite spriteIcon;

    [UnityEngine.SerializeField]
    private UISprite spriteRefundAmountIcon;

    [UnityEngine.SerializeField]
    private UILabel labelHead;

    [UnityEngine.SerializeField]
    private UILabel labelDescription;

    [UnityEngine.SerializeField]
    private UILabel labelButton;

    [UnityEngine.SerializeField]
    private UILabel labelRefundAmount;

    private DeleteType type;

	/// <summary>
	/// Only used for ponies, to pick the pony within the selected building; defaults to 0.
	/// </summary>
	private int slotID = 0;

    public void Initialize(int refundMoney, int refundDiamonds, DeleteType deleteType, int slotID = 0)
    {
        // Without a selected building nothing opens, since every branch reads that building's
        // data.
        if (GameManager.SelectedBuilding == null)
        {
            return;
        }

        type = deleteType;
		this.slotID = slotID;

        Open();

        if (type == DeleteType.Building)
        {
            AtlasManager.SetIconAtlas("Icon_b_" + GameManager.SelectedBuilding.Data.Type, ref spriteIcon);
            labelHead.text = TranslationManager.GetTranslation("popup_demolish_head");
            labelDescription.text = TranslationManager.GetTranslation("popup_demolish_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(GameManager.SelectedBuilding.Data.Name));
            labelButton.text = TranslationManager.GetTranslation("popup_demolish_btn");
        }
        else if (type == DeleteType.Animal)
        {
            // The animal is matched by the selected building's ID.
            ProductionManager.Animal animal = ProductionManager.Animals.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
            AtlasManager.SetIconAtlas("Icon_a_" + animal.ID, ref spriteIcon);
            labelHead.text = TranslationManager.GetTranslation("popup_sellAnimal_head");
            labelDescription.text = TranslationManager.GetTranslation("popup_sellAnimal_desc");
            labelButton.text = TranslationManager.GetTranslation("popup_sellAnimal_btn");
        }
        else if (type == DeleteType.Pony)
        {
			// A pony must match both the building and the slot; with no match the method returns
			// before the refund is shown.
			ProductionManager.Pony pony = ProductionManager.Ponys.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value && obj.SlotID == this.slotID);
			if (pony == null)
	            return;

            AtlasManager.SetIconAtlas("Icon_p_" + pony.PonyID, ref spriteIcon);
            labelHead.text = TranslationManager.GetTranslation("popup_sellPony_head");
            labelDescription.text = TranslationManager.GetTranslation("popup_sellPony_desc");
            labelButton.text = TranslationManager.GetTranslation("popup_sellPony_btn");
        }

        // Any positive money refund shows coins; otherwise the diamond amount is shown, even when
        // it is 0.
        if (refundMoney > 0)
        {
            AtlasManager.SetIconAtlas("upcoin", ref spriteRefundAmountIcon);
            labelRefundAmount.text = refundMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(UnityEngine.Application.systemLanguage));
        }
        else
        {
            AtlasManager.SetIconAtlas("Diamant", ref spriteRefundAmountIcon);
            labelRefundAmount.text = refundDiamonds.ToString("N0", LanguageHelper.GetDefaultCultureInfo(UnityEngine.Application.systemLanguage));
        }
    }

    public void OnClickDelete()
    {
        // Close runs first, so the follow-up popup or request comes after this popup is closed.
        Close();

        if (type == DeleteType.Building)
        {
            DecorationManager.Decoration decoration = DecorationManager.Decorations.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID);
            if (decoration is DecorationManager.RefillableDecoration)
            {
                PopupManager.ChangePopupNumber(1);
                // The yes button names RefundBuilding by string on this object, so renaming that
                // method breaks the confirmation.
                PopupManager.NewPopup(TranslationManager.GetTranslation("popup_destroyEventBuilding"), new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_yes"), this, "RefundBuilding"), new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein"), null, string.Empty));
                PopupManager.ChangePopupNumber(0);
            }
            else
            {
                this.RefundBuilding();
            }
        }
        else if (type == DeleteType.Animal)
        {
            ProductionManager.SellAnimalRequest();
        }
        else if (type == DeleteType.Pony)
        {
			// The pony sale is only sent when the building has an ID.
			if (GameManager.SelectedBuilding.Data.ID != null) {
				NetworkRequests.SellPony(GameManager.SelectedBuilding.Data.ID.Value, this.slotID);
			}
        }
    }

    public void RefundBuilding()
    {
        GameManager.BuildModeDestroy();
    }
}
