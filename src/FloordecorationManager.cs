/*
 * Scatters random floor decorations over a rectangle and keeps the placed objects so the next call
 * can move them instead of making new ones. Awake must run before Initialize, because Initialize
 * reads its settings from the stored instance. Each call draws spawnCount positions. Positions
 * that ExtensionManager.IsInOwnArea accepts use the floor pool and the floor prefabs, and all
 * others use the outer pool and the outer prefabs. Pooled objects that are not reused are
 * destroyed, and the objects placed in this call become the pools for the next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloordecorationManager : MonoBehaviour
{
    [SerializeField]
    private Rect spawnRect;
    [SerializeField]
    private int spawnCount;
    [SerializeField]
    private List<GameObject> floorObjects;
    [SerializeField]
    private List<GameObject> outerObjects;

    /// <summary>
    /// These hold the objects placed by the previous Initialize call; entries are taken from the
    /// front for reuse.
    /// </summary>
    private static List<Transform> floorObjectPool = new List<Transform>();
    private static List<Transform> outerObjectPool = new List<Transform>();
    private static FloordecorationManager instance;
    private static Transform objectsParent;
    private static Vector3 pos;
    private static Quaternion rot;

    public static void Initialize()
    {
        // The shared parent is created only once and is then reused by every later call.
        if (objectsParent == null)
        {
            GameObject dynamicFloorDecoration = new GameObject("DynamicFloorDecoration");
            dynamicFloorDecoration.AddComponent(typeof(DontDestroyOnLoad));
            objectsParent = dynamicFloorDecoration.transform;
        }

        List<Transform> newFloorObjectPool = new List<Transform>();
        List<Transform> newOuterObjectPool = new List<Transform>();

        for (int i = 0; i < instance.spawnCount; i++)
        {
            // The rect's y range is used for world z, and the object sits just below zero height.
            pos = new Vector3(
                UnityEngine.Random.Range(instance.spawnRect.xMin, instance.spawnRect.xMax),
                -0.001f,
                UnityEngine.Random.Range(instance.spawnRect.yMin, instance.spawnRect.yMax));

            // The fixed 270° x tilt gives every object the same base orientation, and the random
            // yaw varies it.
            rot = Quaternion.Euler(270f, UnityEngine.Random.value * 360f, 0f);

            Transform transform;

            if (ExtensionManager.IsInOwnArea(pos))
            {
                // A reused object keeps the prefab it was first made from; only a newly made
                // object picks a random prefab.
                if (floorObjectPool.Count > 0)
                {
                    transform = floorObjectPool[0];
                    transform.position = pos;
                    transform.rotation = rot;
                    floorObjectPool.RemoveAt(0);
                }
                else
                {
                    transform = Instantiate(instance.floorObjects[UnityEngine.Random.Range(0, instance.floorObjects.Count)], pos, rot).transform;
                    transform.parent = objectsParent;
                }

                newFloorObjectPool.Add(transform);
            }
            else
            {
                // Outer objects are set lower than floor objects, at -0.04 instead of -0.001.
                pos = new Vector3(pos.x, -0.04f, pos.z);
                if (outerObjectPool.Count > 0)
                {
                    transform = outerObjectPool[0];
                    transform.position = pos;
                    transform.rotation = rot;
                    outerObjectPool.RemoveAt(0);
                }
                else
                {
                    transform = Instantiate(instance.outerObjects[UnityEngine.Random.Range(0, instance.outerObjects.Count)], pos, rot).transform;
                    transform.parent = objectsParent;
                }

                newOuterObjectPool.Add(transform);
            }
        }

        // These are the objects left over when the previous call placed more than this one needs;
        // for example, 10 old floor objects with 7 reused leaves 3 to destroy.
        foreach (Transform pooledObject in floorObjectPool)
            Destroy(pooledObject.gameObject);

        foreach (Transform pooledObject in outerObjectPool)
            Destroy(pooledObject.gameObject);

        floorObjectPool = newFloorObjectPool;
        outerObjectPool = newOuterObjectPool;
    }

    private void Awake()
    {
        instance = this;
    }
}
