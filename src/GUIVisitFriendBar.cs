/*
 * Bar shown while visiting another farm. Open and Close slide it with the tween and switch its
 * buttons on or off without calling the base methods, and the clicks hand off to navigation
 * managers.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIVisitFriendBar : GUIBase
{
	[SerializeField]
	private List<UIButton> buttons;

	[SerializeField]
	private UITweener tween;

	
	public override void Open()
	{
		tween.PlayForward();
		buttons.ForEach(obj => obj.enabled = true);
	}

	public override void Close()
	{
		tween.PlayReverse();
		buttons.ForEach(obj => obj.enabled = false);
	}

	public void OnClickHome()
	{
		GameManager.GoBackToOwnFarm();
	}

	public void OnClickRelations()
	{
		RelationsManager.Initialize();
	}

	public void OnClickChangeFarmBackwards()
	{
		RelationsManager.VisitPreviousFarm();
	}

	public void OnClickChangeFarmForward()
	{
		RelationsManager.VisitNextFarm();
	}
}
