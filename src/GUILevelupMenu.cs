/*
 * Level-up window. ShowWindow opens it, writes a description with the player's level, and starts a
 * coroutine. The coroutine reveals the unlock elements one at a time, then shows item, money and
 * diamond rewards from LevelupManager. An element's click calls back ShowLevelupInfoClickBlocker
 * to enlarge it behind a click blocker, and clicking the blocker resets it. Close notifies
 * LevelupManager only while the window is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUILevelupMenu : GUIBase
{
	#region Unity UI Members

	[SerializeField]
	private UICenterOnChild centerObject;
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private ParticleSystem particleButterflies;
	[SerializeField]
	private List<GUILevelupMenuElement> levelupElements = new List<GUILevelupMenuElement>();
	[SerializeField]
	private UILabel labelDesc;
	[SerializeField]
	private UISprite levelupInfoClickBlocker;
	[SerializeField]
	private List<GUIItemCount> itemRewardDisplays = new List<GUIItemCount>();
	[SerializeField]
	private GameObject levelupInfosObject;
	#endregion

	private GUILevelupMenuElement actualLevelupInfoElement;

	// Use this for initialization
	void Start()
	{
		centerObject.enabled = false;
	}

	public void ShowWindow()
	{
		this.Open();

		this.levelupInfoClickBlocker.gameObject.SetActive(false);

		if (LevelupManager.LevelupInfos.Count > 0)
		{
			// The %%VARIABLE%% placeholder in the translation is replaced with the current level;
			// the empty variant is used when nothing was unlocked.
			labelDesc.text = TranslationManager.GetTranslation("popup_levelup_desc").Replace("%%VARIABLE%%", GameManager.Player.Level.ToString());
		}
		else
		{
			labelDesc.text = TranslationManager.GetTranslation("popup_levelup_unlock_empty_desc").Replace("%%VARIABLE%%", GameManager.Player.Level.ToString());
		}

		this.StartCoroutine(PlaceLevelUpElementsCoroutine());
	}

	private System.Collections.IEnumerator PlaceLevelUpElementsCoroutine()
	{
		if (LevelupManager.LevelupInfos.Count > 0)
		{
			this.levelupInfosObject.SetActive(true);
			this.levelupElements.ForEach(obj => obj.Hide());
			this.itemRewardDisplays.ForEach(obj => obj.gameObject.SetActive(false));

			// Message about levelup
			yield return new WaitForSeconds(.25f);

			// Show levelup infos one by one
			for (int i = 0; i < levelupElements.Count; i++)
			{
				// Elements beyond the info count stay hidden from the Hide call above. With 3
				// infos the rewards appear after 0.25 + 3 × 0.75 + 1 = 3.5 seconds.
				if (i < LevelupManager.LevelupInfos.Count)
				{
					yield return new WaitForSeconds(.75f);

					var element = levelupElements[i];
					element.Initialize(LevelupManager.LevelupInfos[i]);
					this.centerObject.CenterOn(element.transform);
				}
			}

			yield return new WaitForSeconds(1f);
			this.scrollView.ResetPosition();
		}
		else
		{
			this.levelupInfosObject.SetActive(false);
			this.itemRewardDisplays.ForEach(obj => obj.gameObject.SetActive(false));
		}

		// Show levelup rewards
		var moneyDisplayed = false;
		var diamondsDisplayed = false;

		// Slots are filled with items first, then one money slot and one diamond slot if positive.
		// For example, 6 slots and 2 items put money in slot 2 and diamonds in slot 3, and the
		// unused slots stay hidden. With 5 slots and 5 items, money and diamonds get no slot.
		for (int i = 0; i < itemRewardDisplays.Count; i++)
		{
			if (i < LevelupManager.LevelupItems.Count)
			{
				this.itemRewardDisplays[i].gameObject.SetActive(true);

				// Restarting the scale tween from the beginning makes each reward pop in again
				// every time the window is shown.
				var tween = this.itemRewardDisplays[i].GetComponent<TweenScale>();
				tween.ResetToBeginning();
				tween.PlayForward();

				this.itemRewardDisplays[i].Initialize("Icon_" + LevelupManager.LevelupItems[i].ItemID, LevelupManager.LevelupItems[i].Amount);
			}
			else if (!moneyDisplayed && LevelupManager.LevelupMoney > 0)
			{
				this.itemRewardDisplays[i].gameObject.SetActive(true);

				var tween = this.itemRewardDisplays[i].GetComponent<TweenScale>();
				tween.ResetToBeginning();
				tween.PlayForward();
				this.itemRewardDisplays[i].Initialize("upcoin", LevelupManager.LevelupMoney);
				moneyDisplayed = true;
			}
			else if (!diamondsDisplayed && LevelupManager.LevelupDiamonds > 0)
			{
				this.itemRewardDisplays[i].gameObject.SetActive(true);

				var tween = this.itemRewardDisplays[i].GetComponent<TweenScale>();
				tween.ResetToBeginning();
				tween.PlayForward();
				this.itemRewardDisplays[i].Initialize("Diamant", LevelupManager.LevelupDiamonds);
				diamondsDisplayed = true;
			}
		}
	}

	public override void Close()
	{
		// The activeSelf check keeps LevelupManager.CloseWindow from running when the window is
		// already hidden.
		if (this.gameObject.activeSelf)
		{
			LevelupManager.CloseWindow();
			base.Close();
		}
	}

	public void ShowLevelupInfoClickBlocker(GUILevelupMenuElement levelupInfoElement)
	{
		// Every element is reset first, so only the clicked one stays enlarged.
		this.levelupElements.ForEach(obj => obj.Reset());

		this.actualLevelupInfoElement = levelupInfoElement;
		this.levelupInfoClickBlocker.gameObject.SetActive(true);
		this.centerObject.CenterOn(levelupInfoElement.transform);
	}

	public void OnClickLevelupInfoClickBlocker()
	{
		this.levelupInfoClickBlocker.gameObject.SetActive(false);
		// Resets the element stored by the last ShowLevelupInfoClickBlocker call.
		this.actualLevelupInfoElement.Reset();
	}
}
