using UnityEngine;

/// <summary>
/// One of the fifteen diamond shards of the video ads window, lit once collected.
/// </summary>
public class VideoAdsDiamondShard : MonoBehaviour
{
	[SerializeField]
	private GameObject collected;

	public void Initialize(bool isCollected)
	{
		collected.SetActive(isCollected);
	}
}
