/*
 * Holds the running campaigns and, once per frame, counts down their time and the time until the
 * next campaign. Initialize with a list installs the server's campaigns only for players at level
 * 3 or higher, and starts the periodic customer request when any campaign brings a customer.
 * Update drops a campaign when its time runs out and refreshes the special offers display. The
 * lookups by item and by name read the same static list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignManager : MonoBehaviour
{
	public class ItemModifier
	{
		public int ItemID;

		public float ModifierTime;
		public float ModifierMoney;
		public float ModifierExperience;
		public float ModifierAmount;
	}

	public class Campaign
	{
		public bool WithCustomer;
		public double TimeRemaining;

		public List<ItemModifier> ItemModifiers;
	}

	public static List<Campaign> Campaigns { get; private set; }

	public static double? NextCampaignTime;

	/// <summary>
	/// Clears NextCampaignTime in every case; below level 3 the list stays as it was, which starts
	/// as Awake's empty list.
	/// </summary>
	public static void Initialize(List<Campaign> campaigns)
	{
		NextCampaignTime = null;
		if (GameManager.Player.Level >= 3)
		{
			Campaigns = campaigns;

			if (Campaigns != null)
				if (Campaigns.Exists(obj => obj.WithCustomer))
					PeriodicCustomerManager.InitializeRequest();
			GameManager.UpdateSpecialOffersDisplay();
		}
	}

	public static void Initialize(int nextCampaignTime)
	{
		NextCampaignTime = (double)nextCampaignTime;
	}

	private void Awake()
	{
		Campaigns = new List<Campaign>();
	}

	private void Update()
	{
		if (NextCampaignTime != null)
			NextCampaignTime -= Time.deltaTime;

		if (Campaigns == null)
			return;

		for (int i = 0; i < Campaigns.Count; i++)
		{
			// A campaign at zero or less time is never counted down or removed here.
			if (Campaigns[i].TimeRemaining > 0)
			{
				Campaigns[i].TimeRemaining -= Time.deltaTime;
				if (Campaigns[i].TimeRemaining <= 0)
				{
					Campaigns.Remove(Campaigns[i]);
					GameManager.UpdateSpecialOffersDisplay();
				}
			}
		}
	}

	public static void OpenCampaignInfo(Campaign campaign)
	{
		if (GameManager.ActualVisitedFriendID != null)
			return;

		if (campaign.ItemModifiers != null && campaign.ItemModifiers.Count > 0)
			((GUICampaignItemModifier)GameManager.GetGUIElement(typeof(GUICampaignItemModifier))).Initialize(campaign);
	}

	public static string GetCampaignName(Campaign campaign)
	{
		if (campaign.WithCustomer)
			return "PeriodicCustomer";
		if (campaign.ItemModifiers != null && campaign.ItemModifiers.Count > 0)
			return "ItemModifier";
		return string.Empty;
	}

	/// <summary>
	/// Returns the first campaign's modifier for itemID, in list order, or null when no campaign
	/// has one.
	/// </summary>
	public static ItemModifier GetItemModifierForItem(int itemID)
	{
		if (Campaigns != null && Campaigns.Count > 0)
		{
			foreach (var campaign in Campaigns)
			{
				if (campaign.ItemModifiers == null)
					continue;
				var modifier = campaign.ItemModifiers.Find(obj => obj.ItemID == itemID);
				if (modifier != null)
					return modifier;
			}
		}

		return null;
	}
}
