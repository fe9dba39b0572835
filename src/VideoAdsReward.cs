using UnityEngine;

/// <summary>
/// One reward of the video ads window: the item's icon and amount, ticked once it was received.
/// </summary>
public class VideoAdsReward : MonoBehaviour
{
	[SerializeField]
	private UISprite spriteIcon;

	[SerializeField]
	private UILabel labelAmount;

	[SerializeField]
	private GameObject received;

	public void Initialize(int itemID, int amount, bool received)
	{
		AtlasManager.SetIconAtlas("Icon_" + itemID, ref spriteIcon);
		labelAmount.text = amount.ToString();
		this.received.SetActive(received);
	}
}
