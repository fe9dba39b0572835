using UnityEngine;

/// <summary>
/// Confirms finishing early with diamonds: a pony's feeding when Pony is set, or a customer's ride
/// when Customer is set. The caller sets one and clears the other before the cost arrives.
/// </summary>
public class GUIPonyAccelerate : GUIBase
{
	[SerializeField]
	private UILabel labelDiamondAmount;

	public PonyManager.Customer Customer { get; set; }
	public ProductionManager.Pony Pony { get; set; }

	private int cost { get; set; }

	public void Initialize(int coinsCost)
	{
		Open();
		cost = coinsCost;
		labelDiamondAmount.text = cost.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
	}

	/// <summary>
	/// Compares coins against the cost given to Initialize. The window closes whether or not a
	/// request is sent.
	/// </summary>
	public void OnClickAccelerate()
	{
		if (GameManager.Player.Coins >= cost)
		{
			if (Customer != null)
			{
				PonyManager.AcceleratePonyRequest(Customer);
			}
			else if (Pony != null)
			{
				NetworkRequests.PonyAccelerateFeeding(Pony.BuildingID, Pony.SlotID);
			}
		}
		else
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}

		Close();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Runs on resume, closing the window whenever the app returns from the background.
		if (!pauseStatus)
		{
			Close();
		}
	}
}
