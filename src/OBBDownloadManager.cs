/*
 * Unity component holding an inspector-assigned UILabel reference named labelOutput.
 */
using UnityEngine;

public class OBBDownloadManager : MonoBehaviour
{
#pragma warning disable 0649
	[SerializeField]
	private UILabel labelOutput;
#pragma warning restore 0649

	private void Awake()
	{
	}
}
