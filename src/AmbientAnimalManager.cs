/*
 * Fills the scene with decorative animals and removes some of them again when an area changes.
 * SpawnAnimals creates a shared "AmbientAnimals" parent once. It then places wild animals on
 * unowned extensions, butterflies near certain building types, ten birds and four sea animals over
 * fixed areas, and records each object in instantiatedAnimals. DeleteAnimalsInExtension searches
 * that list by position to destroy racoons and deer. Both methods go through instance, which Awake
 * sets, so Awake must have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmbientAnimalManager : MonoBehaviour 
{
    private static AmbientAnimalManager instance;
    /// <summary>
    /// Shared parent for every spawned object. It is recreated whenever it is missing, and Unity's
    /// null check also matches a destroyed object.
    /// </summary>
    private static Transform animalTransformParent;

    [SerializeField] private List<AmbientAnimal> farmAnimalPrefabs;
    [SerializeField] private List<AmbientAnimal> wildAnimalPrefabs;
    [SerializeField] private List<ParticleSystem> butterflyPrefabs;
    [SerializeField] private List<AmbientAnimal> birdPrefabs;
    [SerializeField] private List<AmbientAnimal> seaAnimalPrefabs;

    /// <summary>
    /// Records what SpawnAnimals created so DeleteAnimalsInExtension can find animals by position.
    /// </summary>
    private List<GameObject> instantiatedAnimals;

    public static void SpawnAnimals()
    {
        if (animalTransformParent == null)
        {
            GameObject gameObject = new GameObject("AmbientAnimals");
            animalTransformParent = gameObject.transform;
        }

        // A fresh list on each call means DeleteAnimalsInExtension only sees animals from the
        // latest spawn.
        instance.instantiatedAnimals = new List<GameObject>();

        List<Extension> unownedExtensions = ExtensionManager.Extensions.FindAll(obj => !obj.Data.Owned);
        // With no unowned extensions, no wild animals spawn; butterflies, birds and sea animals
        // still do.
        if (unownedExtensions.Count > 0)
        {
            // One wild animal per five unowned extensions, rounded: 7 gives 1.4 → 1, 8 gives 1.6 →
            // 2, 2 gives 0.4 → 0.
            int animalSpawns = Mathf.RoundToInt(unownedExtensions.Count * 0.2f);
            for(int i = 0; i < animalSpawns; i++)
            {
                // Integer Random.Range excludes its upper bound, so the index is always valid; the
                // same extension can be picked more than once.
                int extensionNumber = Random.Range(0, unownedExtensions.Count);

                GameObject animal = (GameObject)Instantiate(instance.wildAnimalPrefabs[Random.Range(0, instance.wildAnimalPrefabs.Count)].gameObject, unownedExtensions[extensionNumber].transform.position, Quaternion.identity);
                animal.transform.parent = animalTransformParent;
                animal.GetComponent<AmbientAnimal>().InitializeAmbientAnimal(unownedExtensions[extensionNumber].transform.position);
                instance.instantiatedAnimals.Add(animal);
            }
        }

        // Only buildings whose Type is in this fixed set can get butterflies.
        List<Building> buildings = BuildingManager.Buildings.FindAll(obj => (obj.Data.Type == 46 || obj.Data.Type == 47 || obj.Data.Type == 48 ||
            obj.Data.Type == 57 || obj.Data.Type == 58 || obj.Data.Type == 59 ||
            obj.Data.Type == 60 || obj.Data.Type == 89 || obj.Data.Type == 97 ||
            obj.Data.Type == 104 || obj.Data.Type == 107 || obj.Data.Type == 108 ||
            obj.Data.Type == 109 || obj.Data.Type == 112 || obj.Data.Type == 113 ||
            obj.Data.Type == 114 || obj.Data.Type == 133 || obj.Data.Type == 175 ||
            obj.Data.Type == 179 || obj.Data.Type == 189));
        foreach (Building building in buildings)
        {
            // Random.Range(0, 2) returns 0 or 1, so each such building has an even chance of
            // getting one butterfly, placed 0.75 above its position.
            if(Random.Range(0, 2) == 0)
            {
                GameObject butterfly = (GameObject)Instantiate(instance.butterflyPrefabs[Random.Range(0, instance.butterflyPrefabs.Count)].gameObject, building.transform.position + new Vector3(0f, 0.75f, 0f), Quaternion.identity);
                butterfly.transform.parent = animalTransformParent;
                instance.instantiatedAnimals.Add(butterfly);
            }
        }

        // Ten birds at random points, with x and z between -10 and 35 and a height between 2.8 and
        // 3.4.
        for (int i = 0; i < 10; i++)
        {
            GameObject bird = (GameObject)Instantiate(instance.birdPrefabs[Random.Range(0, instance.birdPrefabs.Count)].gameObject, new Vector3(-10.0f + (Random.value * 45.0f), 2.8f + (Random.value * 0.6f), -10.0f + (Random.value * 45.0f)), Quaternion.identity);
            bird.transform.parent = animalTransformParent;
            instance.instantiatedAnimals.Add(bird);
        }

        // Four sea animals at height -1, with x between -10 and 35 and z between -17 and -5.
        for (int i = 0; i < 4; i++)
        {
            GameObject bird = (GameObject)Instantiate(instance.seaAnimalPrefabs[Random.Range(0, instance.seaAnimalPrefabs.Count)].gameObject, new Vector3(-10.0f + (Random.value * 45.0f), -1f, -17f + (Random.value * 12.0f)), Quaternion.identity);
            bird.transform.parent = animalTransformParent;
            instance.instantiatedAnimals.Add(bird);
        }
    }

    /// <summary>
    /// Matches animals inside the extension's rectangle, widened by one unit on each side; the
    /// extension's y coordinates map to world z. Example: StartPos (10, 20) and EndPos (15, 25)
    /// match x 9..16 and z 19..26. Of those, only racoons and deer are destroyed; butterflies,
    /// birds and other matches stay.
    /// </summary>
    public static void DeleteAnimalsInExtension(ExtensionManager.ExtensionData extension)
    {
        List<GameObject> removableAnimals = instance.instantiatedAnimals.FindAll(obj => (obj.transform.position.x >= extension.StartPos.x - 1 && obj.transform.position.x <= extension.EndPos.x + 1 &&
            obj.transform.position.z >= extension.StartPos.y - 1 && obj.transform.position.z <= extension.EndPos.y + 1));
        foreach (GameObject gameObj in removableAnimals)
        {
            if(gameObj.GetComponent<AmbientAnimalRacoon>() != null || gameObj.GetComponent<AmbientAnimalDeer>() != null)
            {
                // Removing from instantiatedAnimals is allowed here because the loop runs over the
                // separate removableAnimals list.
                instance.instantiatedAnimals.Remove(gameObj);
                Destroy(gameObj);
            }
        }
    }

    void Awake()
    {
        instance = this;
    }
}
