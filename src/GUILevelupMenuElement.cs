/*
 * One unlock entry in the level-up menu. Initialize shows it with the "new" label, picks an icon
 * by Type and replays its tween. OnClick asks the GUILevelupMenu to show its click blocker, then
 * swaps to the name label and scales the element to 1.5. Reset undoes that.
 */
using UnityEngine;

public class GUILevelupMenuElement : MonoBehaviour
{
	#region Unity UI References
	[SerializeField]
	private UISprite spriteIcon;
	[SerializeField]
	private UILabel labelNew;
	[SerializeField]
	private UILabel labelName;
	[SerializeField]
	private UITweener tween;
	#endregion

	public void Initialize(LevelupManager.LevelupInfo levelupInfo)
	{
		this.labelName.text = TranslationManager.GetTranslation(levelupInfo.Name);
		this.gameObject.SetActive(true);
		this.labelName.gameObject.SetActive(false);
		this.labelNew.gameObject.SetActive(true);

		// The ID gets the prefix "Icon_" for type 0, "Icon_b_" for 1 and "Icon_a_" for 2; any
		// other type leaves the icon unchanged.
		switch (levelupInfo.Type)
		{
			case 0: // Building
				AtlasManager.SetIconAtlas("Icon_" + levelupInfo.ID, ref this.spriteIcon);
				break;
			case 1: // Part
				AtlasManager.SetIconAtlas("Icon_b_" + levelupInfo.ID, ref this.spriteIcon);
				break;
			case 2: // Item
				AtlasManager.SetIconAtlas("Icon_a_" + levelupInfo.ID, ref this.spriteIcon);
				break;
		}

		this.tween.ResetToBeginning();
		this.tween.PlayForward();
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void OnClick()
	{
		((GUILevelupMenu)GameManager.GetGUIElement(typeof(GUILevelupMenu))).ShowLevelupInfoClickBlocker(this);
		// The menu call resets every element, so this element's enlargement has to come after it.
		this.labelName.gameObject.SetActive(true);
		this.labelNew.gameObject.SetActive(false);
		this.transform.localScale = Vector3.one * 1.5f;
	}

	public void Reset()
	{
		this.labelName.gameObject.SetActive(false);
		this.labelNew.gameObject.SetActive(true);
		this.transform.localScale = Vector3.one;
	}
}
