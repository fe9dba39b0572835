/*
 * Header showing whose farm is being visited, plus the remaining pin count, which Update rewrites
 * every frame.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIVisitFriendHUD : GUIBase
{
	[SerializeField]
	private UISprite spriteAvatar;

	[SerializeField]
	private UILabel labelLevel;

	[SerializeField]
	private UILabel labelName;

	[SerializeField]
	private UILabel labelMoleAmount;



	public void Initialize(RelationsManager.RelatedPlayer player)
	{
		Open();

		// A visited guild member takes precedence over the passed player. With neither, the labels
		// and avatar keep their old values.
		if (GameManager.ActualVisitedGuildMember != null)
		{
			labelLevel.text = GameManager.ActualVisitedGuildMember.Level.ToString();
			labelName.text = GameManager.ActualVisitedGuildMember.Name;
			AtlasManager.SetIconAtlas("Kunde_" + GameManager.ActualVisitedGuildMember.AvatarID, ref spriteAvatar);
		}
		else if(player != null)
		{
			labelLevel.text = player.Level.ToString();
			labelName.text = player.Name;
			AtlasManager.SetIconAtlas("Kunde_" + player.Avatar, ref spriteAvatar);
		}
	}

	private void Update()
	{
		labelMoleAmount.text = VisitFriendManager.PinsRemaining.ToString();
	}
}
