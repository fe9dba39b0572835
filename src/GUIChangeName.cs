using UnityEngine;

/// <summary>
/// Lets the player enter a new name for the profile. StatsManager sends it and handles the reply.
/// </summary>
public class GUIChangeName : GUIBase
{
	[SerializeField]
	private UIInput inputName;

	private void Awake()
	{
		inputName.onValidate += ValidateName;
	}

	/// <summary>
	/// The field starts with the current name.
	/// </summary>
	public override void Open()
	{
		base.Open();

		inputName.value = GameManager.Player.Name;
	}

	public void OnClickSave()
	{
		// An empty or unchanged name sends nothing; StatsManager then just shows the stats tab again.
		StatsManager.ChangeUserNameRequest(inputName.value);
		Close();
	}

	private char ValidateName(string text, int pos, char ch)
	{
		// Names accept only letters, digits, underscore, hyphen and space.
		return char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == ' ' ? ch : '\0';
	}
}
