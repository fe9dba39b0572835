/*
 * Shows the guild introduction once per player ID, remembered through a PlayerPrefs key, and
 * otherwise opens the main guild view in its place.
 */
using UnityEngine;

public class GUIGuildIntroduction : GUIBase
{
	public override void Open()
	{
		// Once the key exists, the intro never opens again for that player.
		if (PlayerPrefs.HasKey("guildIntroShown_" + GameManager.Player.ID)) {
			GameManager.GetGUIElement<GUIGuild>().Initialize(GUIGuild.GuildState.Main);
			return;
		}

		base.Open();
	}

	public void StartGuild()
	{
		PlayerPrefs.SetInt("guildIntroShown_" + GameManager.Player.ID, 1);
		GameManager.GetGUIElement<GUIGuild>().Initialize(GUIGuild.GuildState.Main);

		Close();
	}
}
