/*
 * Collects a name and password for account migration and filters what can be typed into each
 * field. When both fields are non-empty, a tap stores them in GameManager's temporary fields and
 * sends them for a login data check; otherwise the tap does nothing.
 */
using UnityEngine;

public class GUIMigrateAccount : GUIBase {
    [SerializeField] private UILabel labelDevicePlayerName;
    [SerializeField] private UIInput inputName;
    [SerializeField] private UIInput inputPassword;        
    
    private void Awake() {
        inputName.onValidate += ValidateName;
        inputPassword.onValidate += ValidatePassword;
    }

    public override void Open() {
        base.Open();
    }

    /// <summary>
    /// Names allow letters, digits, underscore, hyphen and space. Any other character returns '\0'
    /// and is rejected.
    /// </summary>
    private char ValidateName(string text, int pos, char ch) {
        return char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == ' ' ? ch : '\0';
    }

    /// <summary>
    /// Passwords also allow symbols and punctuation, but not whitespace.
    /// </summary>
    private char ValidatePassword(string text, int pos, char ch) {
        return char.IsLetterOrDigit(ch) || char.IsSymbol(ch) || char.IsPunctuation(ch) ? ch : '\0';
    }

        public void OnClickMigrateAccount() {
        if (inputName.value.Length > 0 && inputPassword.value.Length > 0) {
            GameManager.TemporaryName = inputName.value;
            GameManager.TemporaryPassword = inputPassword.value;
            NetworkRequests.CheckLoginData(GameManager.TemporaryName, GameManager.TemporaryPassword);
        }
    }
}
