using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Special functionality for stables handling multiple animals.
/// </summary>
public class BuildingStable : BuildingMoveable
{
    /// <summary>
    /// Speed of camera moving towards selected building.
    /// </summary>
    public float CameraMoveToBuildingSpeed;

    /// <summary>
    /// Reference to displayed particle object.
    /// </summary>
    public ParticleSystem AnimalSpawnParticle;

    /// <summary>
    /// Reference to audio source which is played when any animal sound is triggered
    /// </summary>
    [SerializeField]
    private AudioSource audioSource;

    /// <summary>
    /// Reference from inspector to spawn points of animals.
    /// </summary>
    public List<Transform> AnimalSpawnPoints = new List<Transform>();

    /// <summary>
    /// Reference to particle which is displayed when production is finished.
    /// </summary>
    [SerializeField]
    private GameObject particleFinished;

    /// <summary>
    /// Reference to transform where an animation of the stable should be played.
    /// </summary>
    [SerializeField]
    private Transform servantTransformParent;

    /// <summary>
    /// Display showing that no animal is producing.
    /// </summary>
    private UIObjectInfoDisplay sleepDisplay;

    /// <summary>
    /// True, if the change of state to set all animals to fat or normal, was done.
    /// </summary>
    private bool isChangingState = true;

    /// <summary>
    /// Timer to check when an animal sound should be played
    /// </summary>
    float animalSoundTimer;

    /// <summary>
    /// List of existing animals.
    /// </summary>
    private readonly List<Animal> animals = new List<Animal>();

    #region Properties

    /// <summary>
    /// Property to acess the transform for the servant.
    /// </summary>
    public Transform ServantTransformParent { get { return servantTransformParent; } }

    #endregion

    /// <summary>
    /// Will be invoked after all buildings were loaded and the data is already provided.
    /// </summary>
    public override void LateStart()
    {
        // Cleared so that the first SetFatAnimals below can start; a running SetFatAnimals sets it
        // again.
        isChangingState = false;
        InstantiateAnimals(true);
        if (!isChangingState)
        {
            StartCoroutine(SetFatAnimals());
        }
        AudioManager.AmbientAudioSources.Add(audioSource);
    }

    /// <summary>
    /// Checks the state changing of the building.
    /// </summary>
    /// <param name="buildingState">The new building state which should be checked.</param>
    public override void ChangeState(Building.BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            if (!isChangingState)
            {
                StartCoroutine(SetFatAnimals());
            }
        }
        else if (buildingState == BuildingActionState.Shop)
        {
            InstantiateAnimals(false);
            if (!isChangingState)
            {
                StartCoroutine(SetFatAnimals());
            }
        }
    }

    /// <summary>
    /// Instantiates animals.
    /// </summary>
    /// <param name="gameStart">Indicates, if there are animals, they should be deleted because of loading data or if a
    /// new animal should be placed.</param>
    private void InstantiateAnimals(bool gameStart)
    {
        // Null when no animal has been bought for this building. Amount is how many animals should
        // stand in the stable.
        ProductionManager.Animal boughtAnimal = ProductionManager.Animals.Find(obj => obj.BuildingID == this.data.ID);

        // On load, every existing animal is destroyed and rebuilt from the data. In shop mode, the
        // existing ones are kept and only the difference is added.
        if (gameStart && animals.Count > 0)
        {
            foreach (Animal animal in animals)
            {
                Destroy(animal.gameObject);
            }
            animals.Clear();
        }
        
        if (boughtAnimal != null && animals.Count < boughtAnimal.Amount)
        {
            // Example: data Amount 3 with 1 animal present gives 2 new animals.
            int amountToInstantiate = boughtAnimal.Amount - animals.Count;

            for (int i = 0; i < amountToInstantiate; i++)
            {
                GameObject animalPrefab = (GameObject)Resources.Load("Animals/Animal" + boughtAnimal.ID);
                if (animalPrefab != null)
                {
                    // The loop below retries until it draws a spawn point that no animal is
                    // parented to yet. AnimalSpawnPoints therefore needs at least as many entries
                    // as the bought Amount.
                    int randomSpawnPointNumber;

                    Animal animal = Instantiate(animalPrefab).GetComponent<Animal>();
                    animal.ID = boughtAnimal.ID;
                    animal.animalData = boughtAnimal;
                    animal.OffsetID = i;

                    // Adds new animal to an unused spawn point.
                    do
                    {
                        randomSpawnPointNumber = UnityEngine.Random.Range(0, AnimalSpawnPoints.Count);
                    } while (animals.Exists(obj => obj.transform.parent == AnimalSpawnPoints[randomSpawnPointNumber]));

                    animal.transform.parent = AnimalSpawnPoints[randomSpawnPointNumber];

                    animal.transform.localPosition = Vector3.zero;
                    // Each animal gets a random rotation around the vertical axis only.
                    animal.transform.localEulerAngles = new Vector3(0f, UnityEngine.Random.value * 360f, 0f);

                    animals.Add(animal);

                    // A bought animal is indexed by its place in the list instead of by the loop
                    // counter. It stays hidden until the camera has reached the stable.
                    if (!gameStart)
                    {
                        animal.OffsetID = animals.Count - 1;
                        StartCoroutine(ShowBoughtAnimalAnimation(animal));
                    }
                }
                else
                {
                    Debug.LogWarning("No Resource available for Animals/Animal" + boughtAnimal.ID);
                }
            }
        }
        else if (!gameStart)
        {
            // Removes at most one animal per call. The last animal in the list is the one removed.
            if (boughtAnimal == null || animals.Count > boughtAnimal.Amount)
            {
                Animal animalToRemove = animals[animals.Count - 1];
                animals.Remove(animalToRemove);
                Destroy(animalToRemove.gameObject);
            }
        }
    }

    /// <summary>
    /// Sets the state of the animals (normal and fat).
    /// </summary>
    private IEnumerator SetFatAnimals()
    {
        // Stays true for one frame, so that further state changes in the same frame start no
        // second coroutine. The counts are read a frame later.
        isChangingState = true;
        yield return null;
        isChangingState = false;

        int productionCount = ProductionManager.Productions.FindAll(obj => obj.BuildingID == this.data.ID).Count;
        int fatCount = animals.FindAll(obj => obj.IsFat).Count;

        if (productionCount != fatCount)
        {
            // Example: 3 productions and 1 fat animal give 2 normal animals turned fat. 1
            // production and 3 fat animals give 2 fat animals turned normal.
            int amountOfFatAnimalsToChange = Mathf.Abs(productionCount - fatCount);
            for (int i = 0; i < amountOfFatAnimalsToChange; i++)
            {
                // When there are fewer productions than fat animals, a fat animal is picked and
                // slimmed. Otherwise a normal one is picked and fattened.
                Animal animalToChangeState = animals.Find(obj => obj.IsFat == productionCount < fatCount);
                if (animalToChangeState != null)
                {
                    animalToChangeState.SetState(productionCount > fatCount);
                }
            }
        }

        // A production with no duration left means there is something to collect.
        bool isFinished = ProductionManager.Productions.Exists(obj => obj.BuildingID == data.ID.Value && obj.Duration <= 0f);
        particleFinished.SetActive(isFinished);
        SetFinishedDisplay(isFinished);
        SetSleepDisplay(productionCount == 0);
    }

    /// <summary>
    /// Sets the display, which shows that no animal is producing.
    /// </summary>
    /// <param name="setActive">True, if display should be shown.</param>
    private void SetSleepDisplay(bool setActive)
    {
        // No sleep display is created or removed while visiting a friend's farm.
        if (GameManager.ActualVisitedFriendID != null)
        {
            return;
        }

        if (setActive && sleepDisplay == null)
        {
            sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(transform);
        }
        else if (!setActive && sleepDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
        }
    }

    /// <summary>
    /// Shows a camera animation and a spawning effect for the new bought animal.
    /// </summary>
    /// <param name="animal">The new animal.</param>
    private IEnumerator ShowBoughtAnimalAnimation(Animal animal)
    {
        // The new animal stays hidden until the camera has arrived, and then appears with the
        // spawn particle.
        animal.gameObject.SetActive(false);

        CameraController.StorePosition();
        CameraController.CenterOnPoint(new Vector2(transform.position.x, transform.position.z), CameraMoveToBuildingSpeed, 4.5f);
        // CameraMoveToBuildingSpeed is used as the move duration here. The extra 0.25 s lets the
        // move finish before the animal appears.
        yield return new WaitForSeconds(CameraMoveToBuildingSpeed + 0.25f);

        animal.gameObject.SetActive(true);

        Instantiate(AnimalSpawnParticle, animal.transform.position, AnimalSpawnParticle.transform.rotation);
        yield return new WaitForSeconds(2f);
        CameraController.MoveToStoredPosition(CameraMoveToBuildingSpeed);
    }

    /// <summary>
    /// Highlights the animal for feeding which is near the taping position.
    /// </summary>
    public void HighlightAnimalForProduction()
    {
        RaycastHit hit;
        // The ray hits only colliders on the "Floor" layer.
        int layerMask = 1 << LayerMask.NameToLayer("Floor");

        // Cast a ray from the touch position and save any touched colliders into the hit variable
        if (Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.LastPosition), out hit, Mathf.Infinity, layerMask))
        {
            // Sorts normal animals before fat ones, with the normal ones ordered nearest-first to
            // the hit point. The normal animal nearest to the touch ends up at index 0 and gets
            // the highlight.
            animals.Sort(delegate (Animal x, Animal y)
            {
                if ((x.IsFat && y.IsFat) || x == y)
                {
                    return 0;
                }
                if (x.IsFat)
                {
                    return 1;
                }
                if (y.IsFat)
                {
                    return -1;
                }
                return Vector3.Distance(hit.point, x.transform.position) < Vector3.Distance(hit.point, y.transform.position) ? -1 : 1;
            });
            animals[0].transform.localScale = Vector3.one * 1.5f;
            for (int i = 1; i < animals.Count; i++)
            {
                animals[i].transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Resets the highlight for the OnHold interaction type.
    /// </summary>
    public void ResetHighlightForProduction()
    {
        foreach (Animal animal in animals)
        {
            animal.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Plays the sound of an animal.
    /// </summary>
    public void PlayAnimalSound()
    {
        if (animals != null && animals.Count > 0)
        {
            // The clip is always drawn from the first animal's sounds.
            this.audioSource.clip = animals[0].Sounds[UnityEngine.Random.Range(0, animals[0].Sounds.Count)];
            // play sound only if sound volume is loud enough
            if (AudioManager.GetSoundVolume() > 0)
            {
                this.audioSource.Play();
            }
            // Prepare next call
            this.animalSoundTimer = UnityEngine.Random.Range(5f, 70f / animals.Count);
        }
    }

    /// <summary>
    /// Unity method counting down the timer for the next animal sound.
    /// </summary>
    void Update()
    {
        this.animalSoundTimer -= Time.deltaTime;
        
        // With no animals the timer stays at or below zero, and PlayAnimalSound is called every
        // frame without effect.
        if(this.animalSoundTimer <= 0)
        {
            PlayAnimalSound();
        }
    }
}
