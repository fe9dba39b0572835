using UnityEngine;

namespace Host
{
	/// <summary>
	/// The prefabs of the farm's visitors: the task characters, and the trading post's customer
	/// card, whose labels sit on the display they belong to.
	/// </summary>
	public static partial class Prefabs
	{
		/// <summary>The characters who bring tasks.</summary>
		private static readonly int[] characters = { 1, 2, 3 };

		/// <summary>The parts of each display of a customer card: a waiting customer, one on his way, a slot to buy.</summary>
		private static readonly string[][] customerDisplays =
		{
			new[] { "buttonDisplayActiveSlot", "displayItemCost", "jumpToBuildingLinker", "labelMoneyReward", "spriteShadow" },
			new[] { "buttonDisplayInactiveSlot", "labelSkipCustomerCost", "labelCustomerTime" },
			new[] { "buttonDisplayFirstEmptySlot", "labelBuyNewSlotCost" },
		};

		private static void QuestPrefabs()
		{
			// A task character walks at its speeds, has a blank sad animation and no badge until its
			// task is done.
			foreach (int character in characters)
			{
				BuildingCharacter prefab = Prefab<BuildingCharacter>("Character/Character_" + character);
				Scenes.Set(prefab, "normalSpeed", 2f);
				Scenes.Set(prefab, "sadSpeed", 1f);
				Scenes.Set(prefab, "animationSad", Resources.Load<AnimationClip>("Animations/Sad"));
				Object.DestroyImmediate(prefab.finishedDisplay.gameObject, true);
				prefab.finishedDisplay = null;
				Sounds(prefab);
			}
			GUICustomerElement customerRow = Prefab<GUICustomerElement>("Rows/GUICustomerElement");
			foreach (string[] display in customerDisplays)
			{
				for (int i = 1; i < display.Length; i++)
				{
					Scenes.Get<Component>(customerRow, display[i]).transform.SetParent(Scenes.Get<Component>(customerRow, display[0]).transform, false);
				}
			}
		}
	}
}
