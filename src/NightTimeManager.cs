/*
 * Tracks two countdowns passed to Initialize: the night still remaining and the time until night
 * can be started again. Update decrements both each frame. This component subscribes to the static
 * OnChangeNight event in Awake. The event fires from Initialize with the current state, and from
 * Update when the night timer runs out; the handler swaps the ambient clip and reopens the
 * production or tavern ring menu.
 */
using UnityEngine;

public class NightTimeManager : MonoBehaviour
{
	[SerializeField]
	private AudioSource nightBackgroundAudioSource;

	[SerializeField]
	private AudioClip dayClip;

	[SerializeField]
	private AudioClip nightClip;

	public delegate void ChangeNightAction(bool nightActive);
	public static event ChangeNightAction OnChangeNight;

	/// <summary>
	/// Building type used to find the lighthouse in BuildingManager.Buildings.
	/// </summary>
	public static int NightTimeTypeID { get { return 186; } }
	public static float NightTimeRemaining { get; private set; }
	public static float NextNightTimeRemaining { get; private set; }
	public static bool IsNightActive { get { return NightTimeRemaining > 0; } }
	public static bool CanTurnToNight { get { return NextNightTimeRemaining <= 0; } }

	public static void Initialize(float nightTimeRemaining, float nextNightTimeRemaining)
	{
		NightTimeRemaining = nightTimeRemaining;
		NextNightTimeRemaining = nextNightTimeRemaining;

		if (IsNightActive)
			OnChangeNight(true);
		else
			OnChangeNight(false);
	}

	public static void OpenLighthousePopup()
	{
		// A result of -1 means no such building exists, so the purchase window opens instead of
		// the overview.
		if (GetNightTimeBuildingID() < 0)
		{
			GameManager.GetGUIElement(typeof(GUINightTimeBuy)).Open();
		}
		else
		{
			GameManager.GetGUIElement(typeof(GUINightTimeOverview)).Open();
		}
	}

	public static void InitializeSwitchToNightPrice(int diamondCost)
	{
		((GUINightTimeOverview)GameManager.GetGUIElement(typeof(GUINightTimeOverview))).InitializePremiumNightPrice(diamondCost);
	}

	public static int GetNightTimeBuildingID()
	{
		Building lighthouse = BuildingManager.Buildings.Find(obj => obj.Data.Type == NightTimeTypeID);

		if (lighthouse == null)
		{
			return -1;
		}

		return lighthouse.Data.ID.Value;
	}

	private void NightChange(bool isNight)
	{
		nightBackgroundAudioSource.clip = isNight ? nightClip : dayClip;

		// The clip is swapped in any case but only played when sound volume is above zero.
		if (AudioManager.GetSoundVolume() > 0)
		{
			nightBackgroundAudioSource.Play();
		}

		if (GameManager.ActualGameState == GameManager.GameState.Production)
		{
			ProductionManager.InitializeRingMenu();
		}
		else if (GameManager.ActualGameState == GameManager.GameState.Tavern)
		{
			GameManager.GetGUIElement(typeof(GUIRingMenuTavern)).Open();
		}
	}

	private void Awake()
	{
		OnChangeNight += NightChange;
	}

	private void Update()
	{
		// The > 0 guard stops the countdown once it crosses zero, so night ends only once. For
		// example, 0.01 s left and a 0.02 s frame drop the value to -0.01 and fire the event.
		if (NightTimeRemaining > 0)
		{
			NightTimeRemaining -= Time.deltaTime;

			if (NightTimeRemaining <= 0)
			{
				OnChangeNight(false);
				UpdateOverviewWindow();
			}
		}

		if (NextNightTimeRemaining > 0)
		{
			NextNightTimeRemaining -= Time.deltaTime;

			if (NextNightTimeRemaining <= 0)
			{
				UpdateOverviewWindow();
			}
		}
	}

	private void UpdateOverviewWindow()
	{
		if (GameManager.GetGUIElement(typeof(GUINightTimeOverview)).gameObject.activeSelf)
		{
			((GUINightTimeOverview)GameManager.GetGUIElement(typeof(GUINightTimeOverview))).Initialize();
		}
	}
}
