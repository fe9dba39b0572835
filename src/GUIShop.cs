using UnityEngine;

/// <summary>
/// Shop window: one tab button per ShopManager.ShopTab, each with an active overlay and a badge
/// counting the tab's new entries. ShopManager fills GUIBottom's table with the rows of the open
/// tab.
/// </summary>
public class GUIShop : GUIBase
{
	#region unity fields

	[SerializeField]
	private UISprite spriteTabFieldsActive;
	[SerializeField]
	private UISprite spriteTabBuildingsActive;
	[SerializeField]
	private UISprite spriteTabDecorationActive;
	[SerializeField]
	private UISprite spriteTabAnimalsActive;
	[SerializeField]
	private UISprite spriteTabToolsActive;
	[SerializeField]
	private UISprite spriteTabEventActive;
	[SerializeField]
	private UISprite spriteTabOutsideActive;

	[SerializeField]
	private UILabel labelNewFields;
	[SerializeField]
	private UILabel labelNewBuildings;
	[SerializeField]
	private UILabel labelNewDecoration;
	[SerializeField]
	private UILabel labelNewAnimals;
	[SerializeField]
	private UILabel labelNewTools;
	[SerializeField]
	private UILabel labelNewEvent;
	[SerializeField]
	private UILabel labelNewOutside;

	#endregion

	#region public methods

	/// <summary>
	/// Marks the open tab, names it in GUIBottom's header and lets ShopManager settle the freshly
	/// filled rows.
	/// </summary>
	public void UpdateTabs()
	{
		// Both arrays follow the order of ShopManager.ShopTab.
		UISprite[] tabOverlays = { spriteTabFieldsActive, spriteTabBuildingsActive, spriteTabDecorationActive, spriteTabAnimalsActive, spriteTabToolsActive, spriteTabEventActive, spriteTabOutsideActive };

		for (int i = 0; i < tabOverlays.Length; i++)
		{
			tabOverlays[i].gameObject.SetActive(i == (int)ShopManager.ActualShopTab);
		}

		((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).ChangeHeader(TranslationManager.GetTranslation("shop_tab_" + ShopManager.ActualShopTab.ToString().ToLower()));

		ShopManager.ForceShopElementsReposition();
	}

	/// <summary>
	/// Each tab's badge shows how many new entries it holds and hides at zero.
	/// </summary>
	public void UpdateNewItemsCount()
	{
		UILabel[] newLabels = { labelNewFields, labelNewBuildings, labelNewDecoration, labelNewAnimals, labelNewTools, labelNewEvent, labelNewOutside };

		for (int i = 0; i < newLabels.Length; i++)
		{
			int newItems = ShopManager.NewShopEntries.FindAll(obj => (int)obj.Type == i).Count;
			newLabels[i].text = newItems.ToString();
			newLabels[i].gameObject.SetActive(newItems > 0);
		}
	}

	#endregion

	#region unity events

	public void OnClickTabFields()
	{
		ShopManager.ChangeShopTab(ShopManager.ShopTab.Fields);
	}

	public void OnClickTabBuildings()
	{
		ShopManager.ChangeShopTab(ShopManager.ShopTab.Buildings);
	}

	public void OnClickTabDecoration()
	{
		ShopManager.ChangeShopTab(ShopManager.ShopTab.Decoration);
	}

	public void OnClickTabAnimals()
	{
		ShopManager.ChangeShopTab(ShopManager.ShopTab.Animals);
	}

	public void OnClickTabTools()
	{
		ShopManager.ChangeShopTab(ShopManager.ShopTab.Tools);
	}

	public void OnClickTabEvent()
	{
		ShopManager.ChangeShopTab(ShopManager.ShopTab.Event);
	}

	public void OnClickTabOutside()
	{
		ShopManager.ChangeShopTab(ShopManager.ShopTab.Outside);
	}

	#endregion
}
