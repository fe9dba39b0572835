/*
 * Starts and ends the level-up presentation. Initialize stores the rewards in static properties,
 * spawns a firework where the camera ray meets the ground, plays the sound, shows the level-up
 * window, asks for items and reports the level. CloseWindow stops the firework from looping and
 * then starts the rating flow. Both go through the instance that Awake sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelupManager : MonoBehaviour
{
	public static List<LevelupManager.LevelupInfo> LevelupInfos { get; private set; }

	public static List<ProductionManager.Item> LevelupItems { get; private set; }

	public static int LevelupMoney { get; private set; }

	public static int LevelupDiamonds { get; private set; }

	private GameObject instantiatedParticleFirework { get; set; }

	public static void Initialize(List<LevelupManager.LevelupInfo> levelupInfos, List<ProductionManager.Item> levelupItems, int levelupMoney, int levelupDiamonds)
	{
		LevelupManager.LevelupInfos = levelupInfos;
		LevelupManager.LevelupItems = levelupItems;
		LevelupManager.LevelupMoney = levelupMoney;
		LevelupManager.LevelupDiamonds = levelupDiamonds;
		RaycastHit raycastHit;
		// Spawns only when no firework exists yet and the ground raycast hits; otherwise no effect
		// is shown, but everything else still runs.
		if (LevelupManager.instance.instantiatedParticleFirework == null && CameraController.RayCastToGround(out raycastHit))
		{
			LevelupManager.instance.instantiatedParticleFirework = UnityEngine.Object.Instantiate<GameObject>(LevelupManager.instance.particleFirework, raycastHit.point, Quaternion.identity);
		}
		AudioManager.PlaySound(LevelupManager.instance.levelupSound, 1f);
		((GUILevelupMenu)GameManager.GetGUIElement(typeof(GUILevelupMenu))).ShowWindow();
		NetworkRequests.GetItems();
		MobileAppTrackingManager.TriggerEventLevelUp(GameManager.Player.Level);
	}

	public static void CloseWindow()
	{
		// Turning off looping lets emitted particles finish instead of vanishing. The object is
		// then handed to a Destroyer initialized with 3f.
		if (LevelupManager.instance.instantiatedParticleFirework != null)
		{
			ParticleSystem.MainModule main = LevelupManager.instance.instantiatedParticleFirework.GetComponent<ParticleSystem>().main;
			main.loop = false;
			LevelupManager.instance.instantiatedParticleFirework.AddComponent<Destroyer>().Initialize(3f);
		}
		RatingManager.Initialize();
	}

	private void Awake()
	{
		LevelupManager.instance = this;
	}

	private static LevelupManager instance;

	[SerializeField]
	private AudioClip levelupSound;

	[SerializeField]
	private GameObject particleFirework;

	public class LevelupInfo
	{
		public string Name;

		public int ID;

		public int Type;
	}
}
