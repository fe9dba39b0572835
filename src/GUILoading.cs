/*
 * Runs the loading screen: Restart shows it with the logo and glow and rewinds both tweens, and
 * FinishLoading plays them forward, places the camera and hides the screen after a delay. On the
 * player's own farm the object info displays are turned off while the screen fades, turned on
 * again after one second and updated two frames later, just before the screen object is
 * deactivated.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the loading screen.
/// </summary>
public class GUILoading : GUIBase {
	#region Attributes

	[SerializeField]
	private UITexture spriteLogo;
	[SerializeField]
	private UITexture spriteLogoWebGL;
	[SerializeField]
	private UISprite spriteGlow;
	[SerializeField]
	private TweenAlpha tweenBackground;
	[SerializeField]
	private TweenScale tweenClouds;
	[SerializeField]
	private BoxCollider boxCollider;

	#endregion Attributes

	#region Methods

	/// <summary>
	/// Restarts this instance.
	/// </summary>
	public void Restart() {
		base.gameObject.SetActive(true);

		this.spriteLogoWebGL.gameObject.SetActive(false);
		this.spriteLogo.gameObject.SetActive(true);
		this.spriteGlow.gameObject.SetActive(true);
		this.tweenBackground.ResetToBeginning();
		this.tweenClouds.ResetToBeginning();
	}

	/// <summary>
	/// Finishes the loading.
	/// </summary>
	public void FinishLoading() {
		// Restart also activates the object, which StartCoroutine below needs, and rewinds the
		// tweens so they play from their start.
		Restart();

		this.spriteLogo.gameObject.SetActive(false);
		this.spriteLogoWebGL.gameObject.SetActive(false);
		this.spriteGlow.gameObject.SetActive(false);
		this.tweenBackground.PlayForward();
		this.tweenClouds.PlayForward();

		// Sets a fixed view; when a friend is visited, the camera position is then set to a
		// different fixed point.
		CameraController.MoveToPoint(new Vector3(-4f, 7f, -4f), Quaternion.Euler(0f, 45f, 0f), 0f);

		if(GameManager.ActualVisitedFriendID.HasValue) {
			CameraController.Instance.transform.position = new Vector3(-6.7f, 10.2f, -6.7f);
		}

		// Info displays are handled only on the player's own farm, here and in Deactivate.
		if(!GameManager.ActualVisitedFriendID.HasValue) {
			ObjectInfoDisplayManager.DeactivateAllDisplays();
		}

		StartCoroutine(Deactivate());
	}

	/// <summary>
	/// Deactivates this instance with a delay.
	/// </summary>
	private IEnumerator Deactivate() {
		yield return new WaitForSeconds(1f);

		if(!GameManager.ActualVisitedFriendID.HasValue) {
			ObjectInfoDisplayManager.ActivateAllDisplays();
		}

		// Two frames pass between turning the displays on and updating them.
		yield return null;
		yield return null;

		if(!GameManager.ActualVisitedFriendID.HasValue) {
			ObjectInfoDisplayManager.UpdateAllDisplays();
		}

		// Hiding the object comes last and also ends this coroutine.
		this.gameObject.SetActive(false);
	}

	#endregion Methods
}
