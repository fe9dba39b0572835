using UnityEngine;

/// <summary>
/// Switches to another account by its name and password. The server checks the pair first; on
/// success GameManager changes to that account, otherwise a failure popup shows.
/// </summary>
public class GUIChangeAccount : GUIBase
{
	[SerializeField]
	private UIInput inputName;

	[SerializeField]
	private UIInput inputPassword;

	private void Awake()
	{
		inputName.onValidate += ValidateName;
		inputPassword.onValidate += ValidatePassword;
	}

	/// <summary>
	/// Both fields start empty.
	/// </summary>
	public override void Open()
	{
		base.Open();

		inputName.value = string.Empty;
		inputPassword.value = string.Empty;
	}

	public void OnClickChangeAccount()
	{
		// Both fields must be non-empty, or the click does nothing. The check reply reads the
		// name and password back from GameManager.
		if (inputName.value.Length > 0 && inputPassword.value.Length > 0)
		{
			GameManager.TemporaryName = inputName.value;
			GameManager.TemporaryPassword = inputPassword.value;
			NetworkRequests.CheckLoginData(GameManager.TemporaryName, GameManager.TemporaryPassword);
		}
	}

	private char ValidateName(string text, int pos, char ch)
	{
		// Names accept only letters, digits, underscore, hyphen and space.
		return char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == ' ' ? ch : '\0';
	}

	private char ValidatePassword(string text, int pos, char ch)
	{
		// Passwords accept no whitespace at all.
		return char.IsLetterOrDigit(ch) || char.IsSymbol(ch) || char.IsPunctuation(ch) ? ch : '\0';
	}
}
