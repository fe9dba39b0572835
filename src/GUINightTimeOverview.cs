/*
 * Switches a night-time building between day and night. Initialize reads NightTimeManager's
 * IsNightActive and CanTurnToNight and shows one of three buttons with a matching description. The
 * buttons are start night, start night for a diamond price fetched from the server, and end night.
 * The premium button stays disabled until InitializePremiumNightPrice supplies the price. Update
 * refreshes the countdown once per second, and each action sends its request for
 * NightTimeManager's building ID and closes the window.
 */
using UnityEngine;
using Alvario.Languages;

public class GUINightTimeOverview : GUIBase {

	[SerializeField]
	private UIButton buttonTurnNight;

	[SerializeField]
	private UIButton buttonTurnNightPremium;

	[SerializeField]
	private UIButton buttonEndNight;
    
    [SerializeField]
    private UILabel labelTurnNightPremiumPrice;

	[SerializeField]
	private UILabel labelDescription;
	
	[SerializeField]
	private UILabel labelTime;

    /// <summary>
    /// Diamond price from the last InitializePremiumNightPrice call; it is zero until a price
    /// arrives.
    /// </summary>
    private int switchToNightPremiumCost;

	private float updateTimer;
	
	public override void Open() {
		Initialize();
		base.Open();
	}

	public void Initialize() {
		int buildingId = NightTimeManager.GetNightTimeBuildingID();
        // A negative ID means there is no night-time building; the window then keeps whatever it
        // showed before.
        if (buildingId < 0) {
			return ;
        }
        
        buttonTurnNight.gameObject.SetActive(!NightTimeManager.IsNightActive && NightTimeManager.CanTurnToNight);
        buttonTurnNightPremium.gameObject.SetActive(!NightTimeManager.IsNightActive && !NightTimeManager.CanTurnToNight);
        buttonEndNight.gameObject.SetActive(NightTimeManager.IsNightActive);
		
		string specialDescription = string.Empty;

        if (!NightTimeManager.IsNightActive && NightTimeManager.CanTurnToNight) {
			specialDescription = TranslationManager.GetTranslation("nighttime_overview_descRegular");
			labelTime.gameObject.SetActive(false);
		}
		else if (!NightTimeManager.IsNightActive && !NightTimeManager.CanTurnToNight) {
            specialDescription = TranslationManager.GetTranslation("nighttime_overview_descNextNight");
            
            // The button stays disabled and its price blank until the requested price is passed to
            // InitializePremiumNightPrice.
            buttonTurnNightPremium.isEnabled = false;
            labelTurnNightPremiumPrice.text = string.Empty;

            labelTime.gameObject.SetActive(true);

            NetworkRequests.GetSwitchToNightPrice(buildingId);
        }
		else if (NightTimeManager.IsNightActive) {
			specialDescription = TranslationManager.GetTranslation("nighttime_overview_descNightEnd");
			labelTime.gameObject.SetActive(true);
		}
       
        // The general description comes first, then the state-specific text after a blank line.
        labelDescription.text = TranslationManager.GetTranslation("nighttime_overview_desc") + "\n\n" + specialDescription;
		
        SetTime();
    }

    public void InitializePremiumNightPrice(int diamondCost) {
        switchToNightPremiumCost = diamondCost;
        buttonTurnNightPremium.isEnabled = true;
        labelTurnNightPremiumPrice.text = diamondCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

	public void StartNight() {
		int buildingId = NightTimeManager.GetNightTimeBuildingID();
        if (buildingId >= 0) {
            NetworkRequests.SwitchToNight(buildingId);
            Close();
        }
	}

    public void StartNightForPremium() {
        int buildingId = NightTimeManager.GetNightTimeBuildingID();
        if (buildingId >= 0) {
            // Compares the player's Coins with the stored price; if they fall short, the
            // not-enough-currency window opens instead. The window closes in both cases.
            if (GameManager.Player.Coins >= switchToNightPremiumCost)
            {
                NetworkRequests.SwitchToNightForCoins(buildingId);
            }
            else
            {
                GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
            }

            Close();
        }
    }

	public void EndNight() {
		int buildingId = NightTimeManager.GetNightTimeBuildingID();
        if (buildingId >= 0) {
            NetworkRequests.EndNight(buildingId);
            Close();
        }
	}
	
	private void Update() {
		// Adds up frame time and refreshes once it reaches a second; resetting to zero drops any
		// overshoot.
		updateTimer += Time.deltaTime;
		if (updateTimer >= 1F) {
			updateTimer = 0F;
			SetTime();
		}
	}
	
	/// <summary>
	/// Shows the time until the next possible night while waiting, or the remaining night time
	/// while night is active, cut to whole seconds by the int cast. When a night can be started,
	/// the label is hidden and not updated.
	/// </summary>
	private void SetTime() {
        if (!NightTimeManager.IsNightActive && !NightTimeManager.CanTurnToNight) {
            labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)NightTimeManager.NextNightTimeRemaining, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, true);
        }
        else if (NightTimeManager.IsNightActive) {
            labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)NightTimeManager.NightTimeRemaining, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, true);
        }
	}
}
