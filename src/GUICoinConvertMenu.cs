/*
 * Opening the window initializes each listed item with its list position as the package index.
 * Closing first reopens the info for a stored shop entry, if there is one, and then clears it so
 * it reopens only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUICoinConvertMenu : GUIBase
{		
	#region unity fields
	
	[SerializeField]
	private List<GUICoinConvertItem>		coinsConvertItemList = new List<GUICoinConvertItem>();
	
	#endregion
	
	#region public methods
	
	public override void Open()
	{
		base.Open();
		
		for(int i = 0; i < coinsConvertItemList.Count; ++i)
		{
			coinsConvertItemList[i].Initialize(i);
		}
	}
	
	public override void Close()
	{
		if (CoinConvertManager.ShopEntryToReopen != null)
		{
			ShopManager.Initialize(CoinConvertManager.ShopEntryToReopen);
			ShopManager.ShowInfo(CoinConvertManager.ShopEntryToReopen);
			CoinConvertManager.ShopEntryToReopen = null;
		}
		
		base.Close();
	}
	
	#endregion
	
	#region unity events
	
	public void OnClickClose()
	{
		Close();
	}
	
	#endregion
}
