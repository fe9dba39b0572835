/*
 * Popup that shows an item icon, which uses its GUIJumpToBuilding component to lead to the item's
 * building, plus a premium button. The one-argument Initialize leaves that button disabled. The
 * recipe overload also stores a recipe and enables the button, so OnClickPremium can request
 * production in the selected building.
 */
using UnityEngine;

public class GUILastItem : GUIBase
{
	#region Unity UI Members
	[SerializeField]
	private UISprite spriteIcon;
	[SerializeField]
	private UIButton buttonPremium;
	#endregion


	private ProductionManager.Recipe recipe;

	public void Initialize(ProductionManager.Item item)
	{
		this.Open();
		AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref this.spriteIcon);
		var guiJumpToBuilding = this.spriteIcon.GetComponent<GUIJumpToBuilding>();
		guiJumpToBuilding.PopupToClose = this;
		guiJumpToBuilding.Initialize(item);
		this.buttonPremium.isEnabled = false;
	}

	public void Initialize(ProductionManager.Item item, ProductionManager.Recipe recipe)
	{
		this.Initialize(item);

		this.recipe = recipe;
		this.buttonPremium.isEnabled = true;
	}

	public void OnClickPremium()
	{
		if (recipe != null)
		{
			NetworkRequests.ProduceItem(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, false);
			this.Close();
		}
	}
}
