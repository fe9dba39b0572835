/*
 * Opens only when CrossPromotionManager has both a background texture and promotion data, then
 * tints the background sprite and sizes the texture to the sprite's height. The close button goes
 * through the manager, and Close drops the texture reference before closing.
 */
using UnityEngine;

public class GUICrossPromotion : GUIBase
{
	#region unity fields
	
	[SerializeField]
	private UISprite 						spriteColorableBackground;
	[SerializeField]
	private UITexture 						textureBackground;
	[SerializeField]
	private GUIOpenJavascriptWindowButton	javascriptButton;
	
	#endregion
	
	#region public methods
	
	public override void Open()
	{
		if(CrossPromotionManager.BackgroundTexture != null && CrossPromotionManager.ActualCrossPromotionData != null)
		{			
			base.Open();
			spriteColorableBackground.color	= CrossPromotionManager.ActualCrossPromotionData.BackgroundColor;
			textureBackground.height 		= spriteColorableBackground.height;
			textureBackground.mainTexture	= CrossPromotionManager.BackgroundTexture;
		}
	}
	
	public void OnClickClose()
	{
		CrossPromotionManager.Close();
	}
	
	public override void Close()
	{
		this.textureBackground.mainTexture = null;
		base.Close();
	}
	
	public void OnClickAd()
	{
		CrossPromotionManager.Link();
	}
	#endregion
}
