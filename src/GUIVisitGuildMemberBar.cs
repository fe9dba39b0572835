/*
 * Bar shown while visiting a guild member. It slides in or out with the tween, toggles its buttons
 * and only offers the way home.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIVisitGuildMemberBar : GUIBase
{
	[SerializeField]
	private List<UIButton> buttons;

	[SerializeField]
	private UITweener tween;



	public override void Close()
	{
		tween.PlayReverse();
		buttons.ForEach(obj => obj.enabled = false);
	}

	public void OnClickHome()
	{
		GameManager.GoBackToOwnFarm();
	}

	public override void Open()
	{
		tween.PlayForward();
		buttons.ForEach(obj => obj.enabled = true);
	}
}
