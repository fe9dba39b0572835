/*
 * Keeps the current wholesale customer's order in static properties and moves a ship through
 * arriving, anchoring and leaving as that order's timers run down. Server data comes in through
 * Initialize. Each *Request method sends a network call, and the matching *Callback method handles
 * the reply with a sound, a ship move or a GUI window. Update counts StartTime and EndTime down
 * each frame. Awake sets both to -1 so neither timer runs until Initialize supplies values. The
 * static methods reach the scene object through instance, which Awake assigns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WholesaleCustomerManager : MonoBehaviour {
	private static WholesaleCustomerManager instance;

	public static List<ProductionManager.Item> RequestedItems { get; private set; }

	public static int RewardValue { get; private set; }

	public static float StartTime { get; private set; }

	public static float EndTime { get; private set; }

	public static float RewardValueExchangeRatio { get; private set; }

	public static int SkipCooldownDiamondPrice { get; private set; }

	[SerializeField]
	private Ship ship;

	[SerializeField]
	private AudioClip soundReward;

	[SerializeField]
	private AudioClip soundSkipCooldown;

	public static void Initialize( List<ProductionManager.Item> requestedItems, int rewardValue, float startTime, float endTime, float rewardValueExchangeRatio ) {
		RequestedItems = requestedItems;
		RewardValue = rewardValue;
		StartTime = startTime;
		EndTime = endTime;
		RewardValueExchangeRatio = rewardValueExchangeRatio;
		// A start time of zero or less means the customer is already due, so the ship is anchored
		// at once. Otherwise it waits at home until Update counts StartTime past zero and calls
		// Arrive.
		if ( startTime <= 0 ) {
			instance.ship.Anchor();
		} else {
			instance.ship.AtHome();
		}
		if ( GameManager.ActualGameState == GameManager.GameState.WholesaleCustomer ) {
			OpenOverviewWindow();
		}
	}

	public static void OpenOverviewWindow() {
		instance.StartCoroutine( OpenOverviewWindowCoroutine() );
	}

	/// <summary>
	/// The wait screen is shown only if a request is pending when the coroutine starts. It polls
	/// once per frame, yields one more frame after the last request ends, hides the screen and then
	/// opens the menu.
	/// </summary>
	private static IEnumerator OpenOverviewWindowCoroutine() {
		if ( NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress ) {
			GameManager.ShowWaitForNetworkScreen( true );
			while ( NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress ) {
				yield return null;
			}
			yield return null;
			GameManager.ShowWaitForNetworkScreen( false );
		}
		GameManager.OpenWholesaleCustomerMenu();
	}

	public static void ServeCustomerRequest( int experienceAmount ) {
		// If any requested item matches ProductionManager.IsLastAgricultureItem, the first match
		// is shown in the GUILastItem dialog and no serve request is sent.
		ProductionManager.Item lastAgricultureItem = RequestedItems.Find( ProductionManager.IsLastAgricultureItem );
		if ( lastAgricultureItem != null ) {
			( GameManager.GetGUIElement( typeof( GUILastItem ) ) as GUILastItem ).Initialize( lastAgricultureItem );
		} else {
			NetworkRequests.ServeWholesaleCustomer( experienceAmount );
		}
	}

	public static void ServeCustomerCallback() {
		AudioManager.PlaySound( instance.soundReward, 1 );
		instance.ship.Leave( true );
	}

	public static void DismissCustomerRequest() {
		NetworkRequests.DismissWholesaleCustomer();
	}

	public static void DismissCustomerCallback() {
		instance.ship.Leave( false );
	}

	public static void SkipCustomerCooldownRequest() {
		// The price compared against Coins is the one stored by
		// OpenSkipCustomerCooldownWindowCallback.
		if ( GameManager.Player.Coins >= SkipCooldownDiamondPrice ) {
			NetworkRequests.SkipWholesaleCustomerCooldown();
		} else {
			GameManager.GetGUIElement( typeof( GUINotEnoughCurrency ) ).Open();
		}
	}

	public static void SkipCustomerCooldownCallback() {
		AudioManager.PlaySound( instance.soundSkipCooldown, 1 );
		instance.ship.Arrive();
	}

	public static void OpenSkipCustomerCooldownWindowRequest() {
		NetworkRequests.GetSkipWholesaleCustomerCooldownPrice();
	}

	public static void OpenSkipCustomerCooldownWindowCallback( int diamondPrice ) {
		SkipCooldownDiamondPrice = diamondPrice;
		( GameManager.GetGUIElement( typeof( GUISkipWholesaleCustomerCooldown ) ) as GUISkipWholesaleCustomerCooldown ).Initialize();
	}

	private void Update() {
		// The countdown runs only while StartTime is positive, so Arrive fires once. For example,
		// 0.01 minus a 0.02 frame gives -0.01, which triggers Arrive and then stops the countdown.
		if ( StartTime > 0 ) {
			StartTime -= Time.deltaTime;
			if ( StartTime <= 0 ) {
				instance.ship.Arrive();
				if ( GameManager.ActualGameState == GameManager.GameState.WholesaleCustomer ) {
					OpenOverviewWindow();
				}
			}
		}
		// EndTime runs down to -1 rather than 0, so an EndTime of 0.5 makes the ship leave about
		// 1.5 seconds later. The next customer is then requested from the server.
		if ( EndTime > -1 ) {
			EndTime -= Time.deltaTime;
			if ( EndTime <= -1 ) {
				instance.ship.Leave( false );
				NetworkRequests.GetWholesaleCustomer();
			}
		}
	}

	private void Awake() {
		instance = this;
		StartTime = -1;
		EndTime = -1;
	}
}
