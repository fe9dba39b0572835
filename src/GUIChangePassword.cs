using UnityEngine;

/// <summary>
/// Sets a new password for the current account. The reply goes to GameManager.ChangePasswordCallback.
/// </summary>
public class GUIChangePassword : GUIBase
{
	[SerializeField]
	private UIInput inputPassword;

	private void Awake()
	{
		inputPassword.onValidate += ValidatePassword;
	}

	public override void Open()
	{
		base.Open();

		inputPassword.value = string.Empty;
	}

	public void OnClickChangePassword()
	{
		// An empty field sends nothing and keeps the window open.
		if (inputPassword.value.Length > 0)
		{
			NetworkRequests.ChangePassword(inputPassword.value);
			Close();
		}
	}

	private char ValidatePassword(string text, int pos, char ch)
	{
		// Passwords accept no whitespace at all.
		return char.IsLetterOrDigit(ch) || char.IsSymbol(ch) || char.IsPunctuation(ch) ? ch : '\0';
	}
}
