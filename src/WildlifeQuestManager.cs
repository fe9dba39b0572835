/*
 * Manages the current wildlife quest and the player's pets. It holds their server-supplied state
 * in static properties, spawns and destroys the matching animal objects in the scene, and counts
 * quest and pet timers down every frame. Each *Request method picks a per-type NetworkRequests
 * call, and each *Callback method stores the reply, refreshes the quest button and spawns an
 * animal or opens a GUI window. Spawned quest animals and the player's pets are tracked in two
 * lists, so they can be matched by type and ID, reused on refresh and destroyed when a level
 * loads. Static methods reach scene data through Instance, which Awake sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WildlifeQuestManager : MonoBehaviour {
	public static WildlifeQuestManager Instance;

	public static List<Vector3> positions = new List<Vector3>();

	[SerializeField]
	private List<GameObject> lastForestRowOnTheRightSide;

	[SerializeField]
	private GUIWildlifeQuestButton wildlifeQuestButton;

	[SerializeField]
	private AmbientAnimalCat catPrefab;

	[SerializeField]
	private AmbientAnimalDog dogPrefab;

	[SerializeField]
	private AmbientAnimalWildlifeDeer wildlifeDeerPrefab;

	[SerializeField]
	private AmbientAnimalDeer deerPrefab;

	[SerializeField]
	private AmbientAnimalWildlifePig wildlifePigPrefab;
	
	[SerializeField]
	private AmbientAnimalPig pigPrefab;

	public static WildlifeQuest ActualWildlifeQuest { get; private set; }

	public static List<Pet> ActualPets { get; private set; }

	public static List<PetTypeConfig> PetConfig { get; private set; }

	public static float BoosterMultiplier { get; private set; }

	/// <summary>
	/// Holds only the player's own pets. Pets spawned while visiting a friend are not added, so
	/// UpdatePet, RenamePetCallback and OnLoadLevel never see them.
	/// </summary>
	private readonly List<AmbientAnimalPet> instantiatedPets = new List<AmbientAnimalPet>();
	/// <summary>
	/// Holds at most one animal, because InstantiateQuestAnimal returns early while the list is not
	/// empty.
	/// </summary>
	private readonly List<AmbientAnimal> instantiatedQuestAnimals = new List<AmbientAnimal>();

	public static void InitializeWildlifeQuest( WildlifeQuest quest ) {
		ActualWildlifeQuest = quest;
		if ( ActualWildlifeQuest != null ) {
			// A quest that is still waiting (StartTime > 0) removes any leftover quest animals.
			// SetFinishedDisplay(false) is called on each one before it is destroyed.
			if ( ActualWildlifeQuest.StartTime > 0 && Instance.instantiatedQuestAnimals != null && Instance.instantiatedQuestAnimals.Count > 0 ) {
				foreach ( var instantiatedQuestAnimal in Instance.instantiatedQuestAnimals ) {
					if ( instantiatedQuestAnimal != null ) {
						instantiatedQuestAnimal.SetFinishedDisplay( false );
						Destroy( instantiatedQuestAnimal.gameObject );
					}
				}
				Instance.instantiatedQuestAnimals.Clear();
			}

			// Once the wait is over, a cat, dog or pig quest that is not yet running is started on
			// the server, and its animal is spawned later in StartWildlifeQuestCallback. A deer
			// quest spawns its animal straight away instead.
			if ( ActualWildlifeQuest.StartTime <= 0 && ( quest.Type == WildlifeQuestType.Cat || quest.Type == WildlifeQuestType.Dog || quest.Type == WildlifeQuestType.Pig ) && !ActualWildlifeQuest.IsRunning ) {
				StartWildlifeQuestRequest();
			}
			
		   if ( ActualWildlifeQuest.StartTime <= 0 && quest.Type == WildlifeQuestType.Deer ) {
				Instance.InstantiateQuestAnimal();
			}
		}
		Instance.wildlifeQuestButton.UpdateButton();
	}

	public static void StartWildlifeQuestRequest() {
		// Nothing is sent while StartTime is still positive. Raccoon and Mole send nothing, and
		// any other enum value throws.
		if ( ActualWildlifeQuest.StartTime <= 0 ) {
			switch ( ActualWildlifeQuest.Type ) {
				case WildlifeQuestType.Cat:
					NetworkRequests.StartCatWildlifeQuest();
					break;
				case WildlifeQuestType.Dog:
					NetworkRequests.StartDogWildlifeQuest();
					break;
				case WildlifeQuestType.Pig:
					NetworkRequests.StartPigWildlifeQuest();
					break;
				case WildlifeQuestType.Deer:
					NetworkRequests.StartDeerWildlifeQuest();
					break;
				case WildlifeQuestType.Raccoon:
					break;
				case WildlifeQuestType.Mole:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	/// <summary>
	/// This overload stores a single reward in either RewardMoney or RewardExp, depending on
	/// isMoneyReward. It then marks the quest running and spawns the quest animal.
	/// </summary>
	public static void StartWildlifeQuestCallback( bool isMoneyReward, int reward, int petLookType, int petKeepCost ) {
		if ( isMoneyReward ) {
			ActualWildlifeQuest.RewardMoney = reward;
		} else {
			ActualWildlifeQuest.RewardExp = reward;
		}
		ActualWildlifeQuest.PetLookType = petLookType;
		ActualWildlifeQuest.PetKeepCost = petKeepCost;
		ActualWildlifeQuest.IsRunning = true;
		Instance.wildlifeQuestButton.UpdateButton();
		Instance.InstantiateQuestAnimal();
	}

	/// <summary>
	/// This overload stores the feeding schedule and then refreshes every spawned wildlife deer. If
	/// feedings remain and start &lt;= 0 &lt; end, the feed window opens; with no feedings left,
	/// the naming window opens. For example, count 2 with start 0 and end 300 opens the feed
	/// window, count 0 opens the naming window, and count 2 with start 60 opens neither.
	/// </summary>
	public static void StartWildlifeQuestCallback( List<ProductionManager.Item> itemCosts, int timeFeedingStart, int timeFeedingEnd, int feedingCount, int expReward ) {
		ActualWildlifeQuest.ItemCosts = itemCosts;
		ActualWildlifeQuest.TimeFeedingStart = timeFeedingStart;
		ActualWildlifeQuest.TimeFeedingEnd = timeFeedingEnd;
		ActualWildlifeQuest.FeedingCount = feedingCount;
		ActualWildlifeQuest.RewardExp = expReward;
		ActualWildlifeQuest.IsRunning = true;
		Instance.wildlifeQuestButton.UpdateButton();
		
		foreach ( var animal in Instance.instantiatedQuestAnimals ) {
			if ( animal != null && animal is AmbientAnimalWildlifeDeer ) {
				( animal as AmbientAnimalWildlifeDeer ).UpdateDisplays( timeFeedingStart );
			}
		}
		
		if ( feedingCount > 0 && timeFeedingStart <= 0 && timeFeedingEnd > 0 ) {
			GameManager.GetGUIElement( typeof( GUIWildlifeQuestFeed ) ).Open();
		} else if ( feedingCount <= 0 ) {
			( GameManager.GetGUIElement( typeof( GUIWildlifeQuestPetName ) ) as GUIWildlifeQuestPetName ).Initialize();
		}
	}

	/// <summary>
	/// For cat, dog and pig, both keep and petName are sent. The deer call takes only the name.
	/// </summary>
	public static void FinishQuestRequest( bool keep = false, string petName = "" ) {
		switch ( ActualWildlifeQuest.Type ) {
			case WildlifeQuestType.Cat:
				NetworkRequests.FinishCatWildlifeQuest( keep, petName );
				break;
			case WildlifeQuestType.Dog:
				NetworkRequests.FinishDogWildlifeQuest( keep, petName );
				break;
			case WildlifeQuestType.Pig:
				NetworkRequests.FinishPigWildlifeQuest( keep, petName );
				break;
			case WildlifeQuestType.Deer:
				NetworkRequests.FinishDeerWildlifeQuest( petName );
				break;
			case WildlifeQuestType.Raccoon:
				break;
			case WildlifeQuestType.Mole:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// The gain is newExp minus the current Experience, read before GetUserStatusUpdate is sent.
	/// For example, 1250 - 1200 shows 50.
	/// </summary>
	public static void FinishQuestCallback( int newExp ) {
		( GameManager.GetGUIElement( typeof( GUIWildlifeQuestReward ) ) as GUIWildlifeQuestReward ).Initialize( null, 0, newExp - GameManager.Player.Experience, 0 );
		NetworkRequests.GetUserStatusUpdate( false );
	}

	/// <summary>
	/// Cat, dog and pig quests are ended through FinishQuestRequest with keep=false and an empty
	/// name. Only deer has its own abort call.
	/// </summary>
	public static void AbortQuestRequest() {
		switch ( ActualWildlifeQuest.Type ) {
			case WildlifeQuestType.Deer:
				NetworkRequests.AbortDeerWildlifeQuest();
				break;
			case WildlifeQuestType.Cat:
			case WildlifeQuestType.Dog:
			case WildlifeQuestType.Pig:
				FinishQuestRequest();
				break;
			case WildlifeQuestType.Raccoon:
				break;
			case WildlifeQuestType.Mole:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	public static void ClickedQuestAnimal() {
		switch ( ActualWildlifeQuest.Type ) {
			case WildlifeQuestType.Deer:
				// A deer that is not yet running offers the start window. A running deer opens the
				// feed window once TimeFeedingStart has reached zero, and the not-hungry window
				// before that.
				if ( !ActualWildlifeQuest.IsRunning ) {
					GameManager.GetGUIElement( typeof( GUIWildlifeQuestStart ) ).Open();
				} else if ( ActualWildlifeQuest.TimeFeedingStart <= 0 ) {
					GameManager.GetGUIElement( typeof( GUIWildlifeQuestFeed ) ).Open();
				} else {
					GameManager.GetGUIElement( typeof( GUIWildlifeQuestNotHungry ) ).Open();
				}
				break;
			case WildlifeQuestType.Cat:
			case WildlifeQuestType.Dog:
			case WildlifeQuestType.Pig:
				GameManager.GetGUIElement( typeof( GUIWildlifeQuestPetFinish ) ).Open();
				break;
			case WildlifeQuestType.Raccoon:
				break;
			case WildlifeQuestType.Mole:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	public static void FeedAnimalRequest( bool withPremium ) {
		// The request is sent only while a quest exists and its feeding deadline is still ahead.
		if ( ActualWildlifeQuest != null && ActualWildlifeQuest.TimeFeedingEnd > 0 ) {
			NetworkRequests.FeedDeer( withPremium );
		}
	}

	public static void InitializePetTypeConfig( List<PetTypeConfig> petConfig, float boosterMultiplier ) {
		PetConfig = petConfig;
		BoosterMultiplier = boosterMultiplier;
	}

	public static void InitializePets( List<Pet> pets ) {
		ActualPets = pets;
		var instantiatedPetsAmount = Instance.instantiatedPets.Count;
		// Walks backwards so that RemoveAt does not shift entries still to be visited. Entries
		// whose object is already destroyed are dropped, and objects whose type-and-ID pair is
		// missing from the new list are destroyed. UpdatePet then spawns any missing objects and
		// sets their sleep state.
		for ( int i = instantiatedPetsAmount - 1; i >= 0; i-- ) {
			var instantiatedPet = Instance.instantiatedPets[ i ];
			if ( instantiatedPet == null ) {
				Instance.instantiatedPets.RemoveAt( i );
			} else if ( !pets.Exists( obj => obj.PetType == instantiatedPet.PetType && obj.ID == instantiatedPet.PetID ) ) {
				Destroy( instantiatedPet.gameObject );
				Instance.instantiatedPets.RemoveAt( i );
			}
		}
		
		foreach ( var pet in ActualPets ) {
			UpdatePet( pet );
		}
	}

	public static void UpdatePet( Pet pet ) {
		var index = ActualPets.FindIndex( obj => obj.PetType == pet.PetType && obj.ID == pet.ID );
		if ( index >= 0 && index < ActualPets.Count ) {
			// The pet already in the list is not written again: the callers loop over ActualPets.
			if ( ActualPets[ index ] != pet ) {
				ActualPets[ index ] = pet;
			}
		} else {
			ActualPets.Add( pet );
		}
		
		// An existing object with the same type and ID is reused, otherwise one is spawned.
		// ChangeSleepStatus receives true once SleepTime is zero or less.
		var instantiatedPet = Instance.instantiatedPets.Find( obj => obj.PetType == pet.PetType && obj.PetID == pet.ID ) ?? Instance.InstantiatePet( pet );
		instantiatedPet.ChangeSleepStatus( pet.SleepTime <= 0 );
	}

	public static void InitializeFriendFarmPets( List<Pet> pets ) {
		foreach ( var pet in pets ) {
			Instance.InstantiatePet( pet );
		}
	}

	public static void WakeUpPet( WildlifeQuestType petType, int petID ) {
		// Pets not in ActualPets send nothing, and neither do Raccoon, Deer and Mole.
		var pet = ActualPets.Find( obj => obj.PetType == petType && obj.ID == petID );
		if ( pet != null ) {
			switch ( pet.PetType ) {
				case WildlifeQuestType.Cat:
					NetworkRequests.WakeUpPetCat( pet.ID );
					break;
				case WildlifeQuestType.Dog:
					NetworkRequests.WakeUpPetDog( pet.ID );
					break;
				case WildlifeQuestType.Pig:
					NetworkRequests.WakeUpPetPig( pet.ID );
					break;
				case WildlifeQuestType.Raccoon:
					break;
				case WildlifeQuestType.Deer:
					break;
				case WildlifeQuestType.Mole:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	public static void RenamePet( WildlifeQuestType petType, int petID, string newName ) {
		var config = PetConfig.Find( obj => obj.PetType == petType );
		if ( config != null ) {
			// Types without a PetTypeConfig do nothing. Cat and dog use the shared request with
			// the lower-cased enum name, such as "cat", while every other configured type goes to
			// the pig request.
			if ( GameManager.Player.Coins >= config.RenameCost ) {
				if ( petType == WildlifeQuestType.Cat || petType == WildlifeQuestType.Dog ) {
					NetworkRequests.RenamePet( petType.ToString().ToLower(), petID, newName );
				} else {
					NetworkRequests.RenamePetPig( petID, newName );
				}
			} else {
				GameManager.GetGUIElement( typeof( GUINotEnoughCurrency ) ).Open();
			}
		}
	}

	public static void RenamePetCallback( WildlifeQuestType petType, int petID, string newName ) {
		var pet = ActualPets.Find( obj => obj.PetType == petType && obj.ID == petID );
		if ( pet != null ) {
			pet.Name = newName;
			// Only objects whose nullable PetID is set and equal to petID can match.
			var instantiatedPet = Instance.instantiatedPets.Find( obj => obj.PetType == petType && ( obj.PetID.HasValue && obj.PetID.Value == petID ) );
			if ( instantiatedPet != null ) {
				instantiatedPet.ChangeName( newName );
			}
		}
	}

	private void Awake() {
		Instance = this;
		// The subscription lets level loads clear the pets and animals that this component
		// spawned.
		GameManager.OnLoadLevel += OnLoadLevel;
	}

	private void OnLoadLevel() {
		// ActualWildlifeQuest and PetConfig are left as they are. Only pets and spawned objects
		// are reset.
		ActualPets = new List<Pet>();
		instantiatedQuestAnimals.ForEach( obj => {
			Destroy( obj.gameObject );
		} );
		instantiatedPets.ForEach( obj => {
			Destroy( obj.gameObject );
		} );
		instantiatedQuestAnimals.Clear();
		instantiatedPets.Clear();
	}

	private void Update() {
		if ( ActualWildlifeQuest != null ) {
			// For a running deer with feedings left, both feeding timers count down. When the end
			// time passes, the quest is cleared locally before the abort is sent and the popup
			// shown, so this branch does not fire again on the next frame.
			if ( ActualWildlifeQuest.IsRunning && ActualWildlifeQuest.Type == WildlifeQuestType.Deer && ActualWildlifeQuest.FeedingCount > 0 ) {
				ActualWildlifeQuest.TimeFeedingStart -= Time.deltaTime;
				ActualWildlifeQuest.TimeFeedingEnd -= Time.deltaTime;
				if ( ActualWildlifeQuest.TimeFeedingEnd <= 0 ) {
					ActualWildlifeQuest = null;
					NetworkRequests.AbortDeerWildlifeQuest();
					PopupManager.NewPopup( TranslationManager.GetTranslation( "popup_wildlifeDeerDeath" ), TranslationManager.GetTranslation( "Okay" ) );
				}
			} else if ( ActualWildlifeQuest.StartTime > 0 ) {
				ActualWildlifeQuest.StartTime -= Time.deltaTime;
				if ( ActualWildlifeQuest.StartTime <= 0 ) {
					InitializeWildlifeQuest( ActualWildlifeQuest );
				}
			}
		}
		if ( ActualPets != null ) {
			foreach ( var pet in ActualPets ) {
				// A pet's sleep timer runs locally, and UpdatePet is called once, on the frame it
				// crosses zero, to change the displayed sleep status.
				if ( pet.SleepTime > 0 ) {
					pet.SleepTime -= Time.deltaTime;
					if ( pet.SleepTime <= 0 ) {
						UpdatePet( pet );
					}
				}
			}
		}
	}

	private void InstantiateQuestAnimal() {
		// A destroyed first entry compares equal to null in Unity, so the list is cleared and a
		// new animal can be spawned. A live entry prevents a second spawn.
		if ( instantiatedQuestAnimals.Count > 0 && instantiatedQuestAnimals[ 0 ] == null ) {
			instantiatedQuestAnimals.Clear();
		}
		if ( instantiatedQuestAnimals.Count > 0 ) {
			return;
		}

		// With isPet left false, deer and pig quests use their wildlife prefabs.
		var prefab = ReturnAnimalPrefab( ActualWildlifeQuest.Type );
		var position = GetRandomFreePosition();
		var animal = Instantiate( prefab, position, Quaternion.identity ).GetComponent<AmbientAnimal>();
		animal.transform.position = position;
		
		if ( ActualWildlifeQuest.Type == WildlifeQuestType.Cat || ActualWildlifeQuest.Type == WildlifeQuestType.Dog || ActualWildlifeQuest.Type == WildlifeQuestType.Pig || ActualWildlifeQuest.Type == WildlifeQuestType.Deer) {
			( animal as AmbientAnimalPet ).InitializeQuestAnimal( ActualWildlifeQuest.Type, ActualWildlifeQuest.PetLookType );
		}
		instantiatedQuestAnimals.Add( animal );
	}

	private AmbientAnimalPet InstantiatePet( Pet pet ) {
		var prefab = ReturnAnimalPrefab( pet.PetType, true );
		// Deer pets are placed on unowned land or the outer fallback, while other pets go inside
		// owned land.
		var position = pet.PetType == WildlifeQuestType.Deer ? GetRandomOuterPosition() : GetRandomFreePosition();
		var animal = Instantiate( prefab, position, Quaternion.identity ).GetComponent<AmbientAnimalPet>();
		animal.transform.position = position;
		if ( pet.PetType == WildlifeQuestType.Deer ) {
			animal.InitializeAmbientAnimal( position );
		}
		// While visiting a friend, pets are set up as friend animals and kept out of
		// instantiatedPets.
		if ( !GameManager.ActualVisitedFriendID.HasValue ) {
			animal.InitializePet( pet.PetType, pet.ID, pet.Name, pet.LookType );
			instantiatedPets.Add( animal );
		} else {
			animal.InitializeFriendAnimal( pet.PetType, pet.Name, pet.LookType );
		}
		return animal;
	}

	public static Material ReturnAnimalMaterial( WildlifeQuestType petType, int petLook ) {
		// petLook is one-based and material names are zero-based, so a Cat with look 1 loads
		// "Pets/Cat_0".
		var lookIndex = petLook - 1;
		return Resources.Load<Material>( "Pets/" + petType + "_" + lookIndex );
	}

	private GameObject ReturnAnimalPrefab( WildlifeQuestType questType, bool isPet = false ) {
		// isPet chooses between the tame and wildlife prefabs for deer and pig only. Raccoon, Mole
		// and any other value get the cat prefab.
		switch ( questType ) {
			case WildlifeQuestType.Cat:
				return catPrefab.gameObject;
			case WildlifeQuestType.Dog:
				return dogPrefab.gameObject;
			case WildlifeQuestType.Deer:
				return isPet ? deerPrefab.gameObject : wildlifeDeerPrefab.gameObject;
			case WildlifeQuestType.Pig:
				return isPet ? pigPrefab.gameObject : wildlifePigPrefab.gameObject;
			default:
				return catPrefab.gameObject;
		}
	}

	/// <summary>
	/// The owned extensions are listed again on every attempt, and the loop retries until
	/// BuildingManager does not block the spot. The integer Random.Range excludes its maximum, so
	/// each offset is -2, -1, 0 or 1.
	/// </summary>
	private Vector3 GetRandomFreePosition() {
		var position = Vector3.zero;
		do {
			var extensions = ExtensionManager.Extensions.FindAll( obj => obj.Data.Owned );
			var extensionIndex = UnityEngine.Random.Range( 0, extensions.Count );
			position = new Vector3( extensions[ extensionIndex ].transform.position.x + UnityEngine.Random.Range( -2, 2 ), 0, extensions[ extensionIndex ].transform.position.z + UnityEngine.Random.Range( -2, 2 ) );
		} while ( BuildingManager.IsBlockedForAnimals( position ) );
		return position;
	}

	public Vector3 GetRandomOuterPosition() {
		var extensions = ExtensionManager.Extensions.FindAll( obj => !obj.Data.Owned );
		if ( extensions.Count > 0 ) {
			var extensionIndex = UnityEngine.Random.Range( 0, extensions.Count );
			return extensions[ extensionIndex ].transform.position;
		}
		foreach (GameObject game in lastForestRowOnTheRightSide) {
			game.SetActive(false);
		}
		// The fallback x lies between 33 and 35.
		return new Vector3( UnityEngine.Random.Range( 33f, 35f ), 0, UnityEngine.Random.Range( 31f, 0f ) );
	}

	/// <summary>
	/// Numbered in declaration order from Cat = 0 to Pig = 5.
	/// </summary>
	public enum WildlifeQuestType {
		Cat = 0, Dog, Raccoon, Deer, Mole ,Pig
	}

	/// <summary>
	/// StartTime is the seconds left before the quest begins. The two feeding times are seconds
	/// counted down in Update while a deer quest runs.
	/// </summary>
	public class WildlifeQuest {
		public WildlifeQuestType Type;
		public float StartTime;
		public bool IsRunning;
		public int RewardExp, RewardMoney, PetLookType, PetKeepCost;
		public List<ProductionManager.Item> ItemCosts;
		public float TimeFeedingStart, TimeFeedingEnd;
		public int FeedingCount;
	}

	/// <summary>
	/// A pet is identified by PetType together with ID, since IDs are compared only within the same
	/// type.
	/// </summary>
	public class Pet {
		public int ID;
		public string Name;
		public WildlifeQuestType PetType;
		public int LookType;
		public float SleepTime;
	}

	/// <summary>
	/// RenameCost is compared against the player's Coins before a rename is sent.
	/// </summary>
	public class PetTypeConfig {
		public WildlifeQuestType PetType;
		public int MoneyInterval;
		public float MoneyAmount;
		public int RenameCost;
	}
}
