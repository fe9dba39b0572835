/*
 * Displays the player's spent kudos and a list of kudos reward entries built from a prefab.
 * Initialize shows a loading label, clears the old entries and sends the guild info and rewards
 * requests. The static UpdateKudos and UpdateRewards refresh the labels and entries through the
 * instance set in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIGuildKudosRewards : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static methods do nothing while it is null.
	/// </summary>
	private static GUIGuildKudosRewards instance;

	[SerializeField]
	private UIGrid gridRewards;
	[SerializeField]
	private UILabel labelKudos;
	[SerializeField]
	private UILabel labelLoadingRewards;
	[SerializeField]
	private GameObject prefabRewardElement;
	[SerializeField]
	private UIScrollView scrollviewRewards;

	private List<GUIGuildKudosRewardsElement> currentRewards;

	public static void UpdateKudos()
	{
		// Skipped while the panel is inactive; Initialize sets the same label when the panel is
		// shown.
		if (instance != null && instance.gameObject.activeSelf) {
			instance.labelKudos.text = GuildManager.Me.KudosSpent.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		}
	}
	public static void UpdateRewards(List<GuildManager.KudosReward> rewards)
	{
		if (instance == null) {
			return;
		}

		instance.labelLoadingRewards.gameObject.SetActive(false);

		// An empty list shows the "nothing found" text and returns before any existing entries are
		// touched.
		if (rewards.Count == 0) {
			instance.labelLoadingRewards.gameObject.SetActive(true);
			instance.labelLoadingRewards.text = TranslationManager.GetTranslation("guildRewards_nothingFound");
			return;
		}

		foreach (GUIGuildKudosRewardsElement rewardElement in instance.currentRewards) {
			DestroyImmediate(rewardElement.gameObject);
		}
		instance.currentRewards.Clear();

		int index = 0;
		foreach (GuildManager.KudosReward reward in rewards) {
			GUIGuildKudosRewardsElement rewardElement = Instantiate(instance.prefabRewardElement).GetComponent<GUIGuildKudosRewardsElement>();
			rewardElement.gameObject.SetActive(true);
			// The last entry is told it is last, so it hides its arrow; each entry is named after
			// its index.
			rewardElement.Initialize(reward, index == rewards.Count - 1);
			rewardElement.name = index++.ToString();
			instance.currentRewards.Add(rewardElement);
		}

		// Parents the entries by interleaving the first and second halves; for 5 entries the half
		// is 3 and the order is 0, 3, 1, 4, 2.
		for (int i = 0; i < Mathf.CeilToInt(instance.currentRewards.Count / 2f); i++)
		{
			index = i;
			instance.currentRewards[index].transform.parent = instance.gridRewards.transform;
			instance.currentRewards[index].gameObject.transform.localScale = new Vector3(1, 1, 1);

			index = Mathf.CeilToInt(instance.currentRewards.Count / 2f) + i;
			if (index < instance.currentRewards.Count && instance.currentRewards[index] != null) {
				instance.currentRewards[index].transform.parent = instance.gridRewards.transform;
				instance.currentRewards[index].gameObject.transform.localScale = new Vector3(1, 1, 1);
			}
		}

		// Runs once every entry is parented, so the grid lays out the full set and the scroll view
		// starts from the top.
		instance.gridRewards.Reposition();
		instance.scrollviewRewards.ResetPosition();
	}

	public void Initialize()
	{
		labelLoadingRewards.gameObject.SetActive(true);
		labelLoadingRewards.text = TranslationManager.GetTranslation("guildRewards_loading");

		labelKudos.text = GuildManager.Me.KudosSpent.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

		// Uses the static instance and the list created in Awake, so Awake has to run before this
		// call.
		foreach (GUIGuildKudosRewardsElement rewardElement in instance.currentRewards) {
			DestroyImmediate(rewardElement.gameObject);
		}
		instance.currentRewards.Clear();

		// Only sends the requests; their results are not handled here.
		NetworkRequests.GetGuildInfo(true);
		NetworkRequests.GetGuildKudosRewards();
	}
	public void OnClickInfo()
	{
		// Unlike the labels, this kudos value is plain ToString without culture formatting.
		PopupManager.NewPopup(TranslationManager.GetTranslation("guildRewards_infoKudos").Replace("%%KUDOS%%", GuildManager.Me.KudosSpent.ToString()), TranslationManager.GetTranslation("Okay"));
	}

	private void Awake()
	{
		instance = this;
		currentRewards = new List<GUIGuildKudosRewardsElement>();
	}
}
