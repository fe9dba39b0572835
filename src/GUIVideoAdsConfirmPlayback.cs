/// <summary>
/// Confirmation popup that closes all popups and then shows a video ad.
/// </summary>
public class GUIVideoAdsConfirmPlayback : GUIBase
{
	public void Initialize()
	{
		Open();
	}

	public void OnClickClose()
	{
		Close();
	}

	public void OnclickShowAd()
	{
		GameManager.ForceCloseAllPopups();
		VideoAdsManager.ShowAd();
	}
}
