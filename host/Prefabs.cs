using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the project's prefabs carry beyond art: the building class of each building type that
	/// BuildingManager loads as "Buildings/Building_{type}", and the parts the building's code
	/// counts on (the four plots of a field, the animals' places in a stable). Everything else is a
	/// blank placeholder.
	/// </summary>
	public static partial class Prefabs
	{
		private static readonly Dictionary<int, Type> buildings = new Dictionary<int, Type>
		{
			{ 2, typeof(BuildingStorage) },
			{ 3, typeof(BuildingStorage) },
			{ 4, typeof(BuildingObstacle) },
			{ 5, typeof(BuildingRuin) },
			{ 22, typeof(BuildingField) },
			{ 30, typeof(BuildingProduction) },
			{ 31, typeof(BuildingProduction) },
			{ 37, typeof(BuildingDecoration) },
			{ 38, typeof(BuildingTree) },
			{ 41, typeof(BuildingStable) },
			{ 60, typeof(BuildingDecoration) },
			{ 61, typeof(BuildingDecoration) },
			{ 186, typeof(BuildingNightTime) },
			{ 212, typeof(BuildingTavern) },
			{ 219, typeof(BuildingGuild) },
			{ 230, typeof(BuildingMarketplace) },
			{ 254, typeof(BuildingLibrary) },
			{ 262, typeof(BuildingPonyStable) },
		};

		/// <summary>The animal ids the stables hold.</summary>
		private static readonly int[] animals = { 201 };

		/// <summary>The kinds of pony the pony farms hold.</summary>
		private static readonly int[] ponies = { 1, 2 };

		public static void Register()
		{
			foreach (KeyValuePair<int, Type> building in buildings)
			{
				GameObject prefab = (GameObject)Resources.Load("Buildings/Building_" + building.Key);
				Building script = (Building)prefab.AddComponent(building.Value);
				Sounds(script);
				// The finished badge is made when a production ends; the prefab has none.
				UnityEngine.Object.DestroyImmediate(script.finishedDisplay.gameObject, true);
				script.finishedDisplay = null;
				if (script is BuildingStorage storage)
				{
					storage.IsSilo = building.Key == 2;
				}
				else if (script is BuildingField)
				{
					Fill(script, "fields", 4);
				}
				else if (script is BuildingStable)
				{
					Fill(script, "AnimalSpawnPoints", 5);
				}
				else if (script is BuildingLibrary)
				{
					// A sphere and the four stars for each of the three levels.
					foreach (string field in new[] { "Spheres", "WoodStars", "BronzeStars", "SilverStars", "GoldStars" })
					{
						Fill(script, field, 3);
					}
				}
				else if (script is BuildingPonyStable)
				{
					Fill(script, "PonyStableSpawnPoints", 4);
					Fill(script, "PonyStableFeedingPoint", 4);
				}
			}
			// A coin package row hides its bonus banner, the bonus label's parent, for a package without bonus.
			GUICoinConvertItem coinsRow = Prefab<GUICoinConvertItem>("Rows/GUICoinConvertItem");
			Transform bonusLabel = Part(coinsRow, "labelBonus");
			bonusLabel.SetParent(Part(coinsRow, "bonus"), false);
			Scenes.Set(coinsRow, "labelBonus", bonusLabel.GetComponent<UILabel>());
			// A pony: one sound. A pony board row shows up to three quality badges.
			foreach (int pony in ponies)
			{
				Sounds(Prefab<Pony>("Animals/Pony" + pony));
			}
			GUIPonyCustomerElement boardRow = Prefab<GUIPonyCustomerElement>("Rows/GUIPonyCustomerElement");
			Scenes.Set(boardRow, "spriteQualityBadge", Enumerable.Range(0, 3)
				.Select(badge => Part(boardRow, "spriteQualityBadge" + badge).gameObject.AddComponent<UISprite>()).ToList());
			// The pony board's customers: seven looks, a walking pace and blank cheer and sad animations.
			for (int look = 0; look < 7; look++)
			{
				BuildingPonyCustomer rider = Prefab<BuildingPonyCustomer>("Character/Pony_Customer_" + look);
				Scenes.Set(rider, "normalSpeed", 1.5f);
				Scenes.Set(rider, "sadSpeed", 1f);
				Scenes.Set(rider, "animationCheer", Resources.Load<AnimationClip>("Animations/Cheer"));
				Scenes.Set(rider, "animationSad", Resources.Load<AnimationClip>("Animations/Sad"));
			}
			QuestPrefabs();
			// A stable's animals: one look (skin) and one sound.
			foreach (int animal in animals)
			{
				Animal prefab = Prefab<Animal>("Animals/Animal" + animal);
				prefab.skinList.Add(new Animal.SkinMaterials());
				Sounds(prefab);
			}
		}

		/// <summary>
		/// The icon atlas, blank art: a sprite for each of AtlasManager's symbols and for the icon
		/// of each item, building type, kind of pony and animal and toolbox of the shop in the game data.
		/// </summary>
		public static UIAtlas IconAtlas(string dataFile)
		{
			UIAtlas atlas = ((GameObject)Resources.Load("Interface/IconAtlas")).AddComponent<UIAtlas>();
			foreach (FieldInfo symbol in typeof(AtlasManager).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				string name = (string)symbol.GetRawConstantValue();
				if (!name.EndsWith("_"))
				{
					atlas.spriteList.Add(new UISpriteData { name = name });
				}
			}
			// The avatars players and customers choose from (GUIProfileStats: 0 to 8).
			for (int avatar = 0; avatar <= 8; avatar++)
			{
				atlas.spriteList.Add(new UISpriteData { name = AtlasManager.CustomerSymbolName + avatar });
			}
			using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(dataFile)))
			{
				foreach (JsonElement item in data.RootElement.GetProperty("items").EnumerateArray())
				{
					atlas.spriteList.Add(new UISpriteData { name = AtlasManager.ItemSymbolName + item.GetProperty("id").GetInt32() });
				}
				foreach (JsonElement building in data.RootElement.GetProperty("buildings").EnumerateArray())
				{
					atlas.spriteList.Add(new UISpriteData { name = AtlasManager.BuildingSymbolName + building.GetProperty("type").GetInt32() });
				}
				foreach (JsonElement pony in data.RootElement.GetProperty("ponies").GetProperty("types").EnumerateArray())
				{
					atlas.spriteList.Add(new UISpriteData { name = AtlasManager.PonySymbolName + pony.GetProperty("ponyID").GetInt32() });
				}
				// A skin's icon; a pony skin's also on each kind of pony.
				foreach (JsonElement skin in data.RootElement.GetProperty("skinConfig").EnumerateArray())
				{
					string name = skin.GetProperty("name").GetString();
					if (skin.GetProperty("referenceTable").GetString() != "pony")
					{
						atlas.spriteList.Add(new UISpriteData { name = AtlasManager.AnimalSymbolName + skin.GetProperty("referenceId").GetInt32() + "_" + name });
						continue;
					}
					atlas.spriteList.Add(new UISpriteData { name = "Icon_p_" + name });
					foreach (JsonElement pony in data.RootElement.GetProperty("ponies").GetProperty("types").EnumerateArray())
					{
						atlas.spriteList.Add(new UISpriteData { name = "Icon_p_" + pony.GetProperty("ponyID").GetInt32() + "_" + name });
					}
				}
				foreach (JsonElement entry in data.RootElement.GetProperty("shop").EnumerateArray())
				{
					int category = entry.GetProperty("category").GetInt32();
					if (category == 5 || category == 6)
					{
						atlas.spriteList.Add(new UISpriteData { name = (category == 5 ? AtlasManager.AnimalSymbolName : AtlasManager.ToolboxSymbolName) + entry.GetProperty("typeID").GetInt32() });
					}
				}
			}
			return atlas;
		}

		/// <summary>
		/// The ambient animals' prefabs: one kind each of the farm's animals, the wild ones, the
		/// butterflies, the birds and the sea animals.
		/// </summary>
		public static void AmbientAnimals(AmbientAnimalManager manager)
		{
			Scenes.Set(manager, "farmAnimalPrefabs", new List<AmbientAnimal> { Prefab<AmbientAnimal>("Animals/Ambient_Farm") });
			Scenes.Set(manager, "wildAnimalPrefabs", new List<AmbientAnimal> { Prefab<AmbientAnimalRacoon>("Animals/Ambient_Racoon") });
			Scenes.Set(manager, "birdPrefabs", new List<AmbientAnimal> { Prefab<AmbientAnimalBird>("Animals/Ambient_Bird") });
			// Butterflies over flower beds are a particle effect.
			Scenes.Set(manager, "butterflyPrefabs", new List<ParticleSystem> { ((GameObject)Resources.Load("Animals/Butterflies")).AddComponent<ParticleSystem>() });
			Scenes.Set(manager, "seaAnimalPrefabs", new List<AmbientAnimal> { Prefab<AmbientAnimalFish>("Animals/Ambient_Fish") });
		}

		private static T Prefab<T>(string path) where T : Component
		{
			T prefab = ((GameObject)Resources.Load(path)).AddComponent<T>();
			if (prefab is AmbientAnimal animal)
			{
				AmbientAnimal(animal);
			}
			return prefab;
		}

		/// <summary>
		/// Sound is art: each sound field of the component gets a blank clip, and each list of sounds
		/// one.
		/// </summary>
		public static void Sounds(Component component)
		{
			for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					string path = "Sounds/" + type.Name + "/" + field.Name;
					if (field.FieldType == typeof(AudioClip) && field.GetValue(component) == null)
					{
						field.SetValue(component, Resources.Load<AudioClip>(path));
					}
					else if (field.GetValue(component) is List<AudioClip> clips && clips.Count == 0)
					{
						clips.Add(Resources.Load<AudioClip>(path));
					}
				}
			}
		}

		/// <summary>An ambient animal turns toward where it goes and has a sound for a tap.</summary>
		public static void AmbientAnimal(AmbientAnimal prefab)
		{
			Scenes.Set(prefab, "turnSpeed", 5f);
			Sounds(prefab);
		}

		/// <summary>
		/// The land plot that ExtensionManager copies for each plot: a wall, a buy button, an edge and
		/// a line on each of its four sides.
		/// </summary>
		public static Extension Extension()
		{
			Extension extension = ((GameObject)Resources.Load("Objects/Extension")).AddComponent<Extension>();
			foreach (string field in new[] { "WallObjects", "ExtensionButtons", "EdgeObjects", "LineObjects" })
			{
				Fill(extension, field, 4);
			}
			return extension;
		}

		/// <summary>
		/// A row of the skin list: its background in one of two colours by turns, its toggle
		/// calling the row's OnClickToggle when it changes.
		/// </summary>
		public static GameObject SkinElement()
		{
			GameObject row = (GameObject)Resources.Load("Rows/GUISkinElement");
			GUISkinElement element = row.GetComponent<GUISkinElement>();
			Scenes.Set(element, "backgroundColors", new List<Color> { Color.white, Color.grey });
			row.GetComponentInChildren<UIToggle>(true).onChange.Add(new EventDelegate(element, "OnClickToggle"));
			return row;
		}

		/// <summary>
		/// The demolition animation: a removed building goes under its first part, which has sunk
		/// out of sight.
		/// </summary>
		public static GameObject DestroyAnimation()
		{
			GameObject animation = (GameObject)Resources.Load("Particles/BuildingDestroy");
			Part(animation.transform, "Rubble").gameObject.SetActive(false);
			return animation;
		}

		/// <summary>
		/// The popups PopupManager copies, by the number the game picks (0 to 3): a background, the
		/// text and two buttons, each with its label.
		/// </summary>
		public static List<Popup> Popups()
		{
			List<Popup> popups = new List<Popup>();
			for (int number = 0; number < 4; number++)
			{
				Popup popup = ((GameObject)Resources.Load("Interface/Popup" + number)).AddComponent<Popup>();
				popup.BackgroundSprite = Part(popup, "Background").gameObject.AddComponent<UISprite>();
				popup.Label = Part(popup, "Label").gameObject.AddComponent<UILabel>();
				popup.Buttons = new List<Popup.ButtonScripts>();
				for (int i = 0; i < 2; i++)
				{
					Transform button = Part(popup, "Button" + i);
					Transform label = Part(popup, "Button" + i + "Text");
					label.SetParent(button, false);
					popup.Buttons.Add(new Popup.ButtonScripts
					{
						ButtonScript = button.gameObject.AddComponent<UIButton>(),
						SpriteScript = button.gameObject.AddComponent<UISprite>(),
						LabelScript = label.gameObject.AddComponent<UILabel>()
					});
				}
				popups.Add(popup);
			}
			return popups;
		}

		/// <summary>
		/// Gives a list field of the prefab that many entries: a child transform each, or an entry
		/// whose transforms are children.
		/// </summary>
		private static void Fill(Component prefab, string field, int count)
		{
			FieldInfo info = prefab.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			IList list = (IList)info.GetValue(prefab);
			Type entryType = info.FieldType.GetGenericArguments()[0];
			for (int i = 0; i < count; i++)
			{
				if (entryType == typeof(Transform) || entryType == typeof(GameObject))
				{
					Transform part = Part(prefab, field + i);
					list.Add(entryType == typeof(Transform) ? (object)part : part.gameObject);
					continue;
				}
				object entry = Activator.CreateInstance(entryType, true);
				foreach (FieldInfo part in entryType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (part.FieldType == typeof(Transform))
					{
						part.SetValue(entry, Part(prefab, part.Name + i));
					}
				}
				list.Add(entry);
			}
		}

		private static Transform Part(Component prefab, string name)
		{
			GameObject part = (GameObject)Resources.Load("Parts/" + prefab.name + "/" + name);
			part.transform.SetParent(prefab.transform, false);
			return part.transform;
		}
	}
}
