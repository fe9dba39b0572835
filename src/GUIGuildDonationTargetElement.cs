/*
 * Drives one entry in a scrolling list of donation targets, styling it by how close it sits
 * vertically to a centre marker in GUIGuildMain. Initialize stores the target and sets its amount
 * label and currency icon. Each frame, Update scales, tints and fades the entry by that distance
 * and plays a glow tween once the entry reaches the centre.
 */
using UnityEngine;

public class GUIGuildDonationTargetElement : MonoBehaviour
{	
	[SerializeField]
	private UILabel labelValue;
	[SerializeField]
	private UISprite spriteBackground;
	[SerializeField]
	private UISprite spriteBorderBottom;
	[SerializeField]
	private UISprite spriteBorderTop;
	[SerializeField]
	private UISprite spriteCurrency;
	[SerializeField]
	private TweenAlpha tweenGlow;

	private GuildManager.DonationTarget currentTarget;
	/// <summary>
	/// Set once the glow has started, so the tween plays once per visit to the centre and does not
	/// restart every frame.
	/// </summary>
	private bool glowTriggered;

	public GuildManager.DonationTarget CurrentTarget
	{
		get { return currentTarget; }
	}

	public void Glow()
	{
		tweenGlow.gameObject.SetActive(true);
		tweenGlow.enabled = true;
		tweenGlow.ResetToBeginning();
		tweenGlow.PlayForward();
	}
	public void Initialize(GuildManager.DonationTarget target)
	{
		currentTarget = target;
		labelValue.text = target.TargetAmount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
		// Any type other than "money" gets the diamond icon.
		spriteCurrency.spriteName = target.TargetType.Equals("money") ? "upcoin" : "Diamant";

		// Only an element created while GUIGuildMain.ListDonationTargetElements is still empty
		// keeps its top border.
		if (GUIGuildMain.ListDonationTargetElements.Count > 0) {
			spriteBorderTop.gameObject.SetActive(false);
		}
	}
	private void Update()
	{
		// Only the y positions are compared, so horizontal offset has no effect.
		float distance = Vector2.Distance(new Vector2(0, transform.position.y), new Vector2(0, GUIGuildMain.DonationTargetScrollViewCenterHelper.transform.position.y));

		// Glow starts when distance is below 0.02 and resets above it; at exactly 0.02 neither
		// branch runs and the current state holds.
		if (distance * 10 < 0.2f && !glowTriggered) {
			Glow();
			glowTriggered = true;
		} else if (distance * 10 > 0.2f) {
			glowTriggered = false;
			tweenGlow.gameObject.SetActive(false);
		}

		// Shrinks the label by 1.25 per unit of distance, for example to 0.875 at distance 0.1.
		labelValue.transform.localScale = new Vector3(1 - (distance * 1.25f), 1 - (distance * 1.25f), 1);
		labelValue.transform.localScale = new Vector3(labelValue.transform.localScale.x > 1 ? 1 : labelValue.transform.localScale.x, labelValue.transform.localScale.y > 1 ? 1 : labelValue.transform.localScale.y, 1);

		Color32 from = new Color32(250, 234, 198, 150);
		Color32 to = Color.white;
		// Color.Lerp clamps t to 0..1, so from distance 0.1 onward the background stays fully at
		// the cream colour.
		spriteBackground.color = Color.Lerp(from, to, 1 - (distance * 10));

		// Fades out linearly and reaches zero alpha at distance 0.2.
		GetComponent<UIWidget>().alpha = 1 - (distance * 5);
	}
}
