/*
 * Collects a money amount and a premium amount from two digit-only inputs, shows a live kudos
 * preview while they change, and passes both amounts to GuildManager.Donate on confirm. Open
 * resets the fields and installs the validator and preview callbacks, so it has to run before the
 * player types.
 */
using UnityEngine;

public class GUIGuildDonate : GUIBase
{
	[SerializeField]
	private UIInput inputMoney;
	[SerializeField]
	private UIInput inputPremium;
	[SerializeField]
	private UILabel labelKudos;

	public void OnClickDonate()
	{
		Close();

		// An empty or zero field leaves its amount at 0; for example money "150" with premium ""
		// sends Donate(150, 0).
		int moneyAmount = 0;
		int coinsAmount = 0;

		if (inputMoney.value.Length > 0 && int.Parse(inputMoney.value) > 0) {
			moneyAmount = int.Parse(inputMoney.value);
		}
		if (inputPremium.value.Length > 0 && int.Parse(inputPremium.value) > 0) {
			coinsAmount = int.Parse(inputPremium.value);
		}
		GuildManager.Donate(moneyAmount, coinsAmount);
	}

	public override void Open()
	{
		base.Open();

		// Callbacks are cleared before the fields are reset to "0", so the reset does not trigger
		// UpdateKudos, and are re-added afterwards, so repeated opens keep a single callback each.
		inputPremium.onChange.Clear();
		inputMoney.onChange.Clear();
		inputMoney.value = "0";
		inputPremium.value = "0";
		labelKudos.text = "0";

		// Removing before adding keeps exactly one Validate subscription per input, however often
		// Open is called.
		inputMoney.onValidate -= Validate;
		inputMoney.onValidate += Validate;
		inputPremium.onValidate -= Validate;
		inputPremium.onValidate += Validate;

		inputMoney.onChange.Add(new EventDelegate(UpdateKudos));
		inputPremium.onChange.Add(new EventDelegate(UpdateKudos));
	}

	private void UpdateKudos()
	{
		float kudosCount = 0;
		// An empty field counts as 0; the money and premium parts are each multiplied by their
		// GuildManager rate, and N0 shows the sum rounded to a whole number with group separators.
		kudosCount += inputMoney.value.Length > 0 ? int.Parse(inputMoney.value) * GuildManager.MoneyToKudosValue : 0;
		kudosCount += inputPremium.value.Length > 0 ? int.Parse(inputPremium.value) * GuildManager.PremiumToKudosValue : 0;
		labelKudos.text = kudosCount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
	}

	private char Validate(string text, int pos, char ch)
	{
        // Returning '\0' makes the NGUI input discard the typed character, so only digits are
        // accepted.
        if (!char.IsDigit(ch)) {
            return '\0';
        }
		return ch;
	}
}
