/*
 * Keeps one scene-wide registry of info displays, which are UI widgets placed over world objects,
 * and offers static factories that build each kind from its own prefab through the shared
 * CreateDisplay path. Awake stores the instance and the UI camera transform, so every static
 * member needs Awake to have run first. Each created display is added to a list, which lets later
 * calls hide, show, reposition or destroy all of them together. The displaysActive flag makes each
 * new display match the current shown or hidden state. Flying displays work apart from this: they
 * are short-lived icons, parented to their own container and tweened toward a target, and they
 * never join the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectInfoDisplayManager : MonoBehaviour
{
    /// <summary>
    /// When set in the inspector, CreateDisplay anchors displays to an active child named
    /// "PINTransform" of the target object, where one exists.
    /// </summary>
    [SerializeField]
    private bool usePrecisePinPlacement;

    /// <summary>
    /// Set in Awake; every static member below dereferences it.
    /// </summary>
    private static ObjectInfoDisplayManager instance;

    /// <summary>
    /// Assigned in Awake from UICamera.mainCamera.
    /// </summary>
    public static Transform UIcameraTransform;

    /// <summary>
    /// Returns the manager's own list rather than a copy, so changes made through it affect later
    /// ActivateAllDisplays, UpdateAllDisplays and DestroyAllDisplays calls.
    /// </summary>
    public static List<UIObjectInfoDisplay> ObjectInfoDisplays
    {
        get { return instance.objectInfoDisplays; }
    }

    [SerializeField]
    private UIObjectInfoDisplay productionFinishedDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay decorationFinishedDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay taskFinishedDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay treeFinishedDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay obstacleFinishedDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay getMoneyDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay marketPlaceWishFulfilledDisplay;
    [SerializeField]
    private UIObjectInfoDisplay presentDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay soccerDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay sleepDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay timeDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay nameDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay newspaperNewContentDisplayPrefab;
    [SerializeField]
    private UIObjectInfoDisplay achievementDisplayPrefab;
    /// <summary>
    /// Template for each flying icon; its instances must carry a TweenTransform component, because
    /// CreateFlyingDisplay fetches it with GetComponent and sets its target.
    /// </summary>
    [SerializeField]
    private UIObjectInfoDisplay flyingDisplayPrefab;
    /// <summary>
    /// Target for Exp, GuildKudos and GuildXP icons, and the fallback for silo and shelter icons
    /// when that building or its marker is missing.
    /// </summary>
    [SerializeField]
    private Transform expFlyingTo;
    [SerializeField]
    private Transform moneyFlyingTo;
    [SerializeField]
    private Transform diamondFlyingTo;
    [SerializeField]
    private Transform transformFlyingDisplaysSpawnContainer;
    [SerializeField]
    private Transform transformObjectInfoDisplaySpawnContainer;

    /// <summary>
    /// Holds every display made by CreateDisplay; flying icons are never added.
    /// </summary>
    private readonly List<UIObjectInfoDisplay> objectInfoDisplays = new List<UIObjectInfoDisplay>();

    /// <summary>
    /// Applied to each new display in CreateDisplay, so a display created while all are hidden also
    /// starts hidden.
    /// </summary>
    private bool displaysActive = true;

    /// <summary>
    /// Like every Create*Display factory, forwards its prefab to CreateDisplay and passes prio
    /// through unchanged; the returned display is registered, and DestroyDisplay removes it from
    /// the list again.
    /// </summary>
    public static UIObjectInfoDisplay CreateProductionFinishedDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.productionFinishedDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateDecorationFinishedDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.decorationFinishedDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateTaskFinishedDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.taskFinishedDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateTreeFinishedDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.treeFinishedDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateObstacleFinishedDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.obstacleFinishedDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateGetMoneyDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.getMoneyDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateMarketplaceWishFulfilledDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.marketPlaceWishFulfilledDisplay, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreatePresentDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.presentDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateSoccerDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.soccerDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateSleepDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.sleepDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateTimeDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.timeDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateNameDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.nameDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateNewspaperNewContentDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.newspaperNewContentDisplayPrefab, transformObject, prio);
    }

    public static UIObjectInfoDisplay CreateAchievementDisplay(Transform transformObject, int prio = 0)
    {
        return instance.CreateDisplay(instance.achievementDisplayPrefab, transformObject, prio);
    }

    /// <summary>
    /// Spawns up to 60 copies of one icon at the start transform and tweens each toward a target
    /// picked by flyingDisplayType, with a random offset and duration for each copy.
    /// </summary>
    public static void CreateFlyingDisplay(Transform transformObjectStart, int amount, string iconName, FlyingDisplayType flyingDisplayType, Vector2 spriteSize)
    {
        // Caps the icon count: over 120 gives 60, 51 to 120 is halved (100 gives 50, 51 gives 25),
        // 26 to 50 gives 25, and 25 or fewer stay unchanged. Zero or a negative amount spawns
        // nothing.
        if (amount > 120)
        {
            amount = 60;
        }
        else if (amount > 50)
        {
            amount /= 2;
        }
        else if (amount > 25)
        {
            amount = 25;
        }

        Transform transformFlying;
        float moveTime;
        // Chooses the tween target and a base move time; each icon later adds a random 0 to 0.4
        // seconds on top.
        switch (flyingDisplayType)
        {
            case FlyingDisplayType.Exp:
                transformFlying = instance.expFlyingTo;
                moveTime = 0.05f;
                break;

            case FlyingDisplayType.Money:
                transformFlying = instance.moneyFlyingTo;
                moveTime = 0.25f;
                break;

            case FlyingDisplayType.GuildKudos:
                transformFlying = instance.expFlyingTo;
                moveTime = 0.05f;
                break;

            case FlyingDisplayType.GuildXP:
                transformFlying = instance.expFlyingTo;
                moveTime = 0.05f;
                break;

            case FlyingDisplayType.Diamonds:
                transformFlying = instance.diamondFlyingTo;
                moveTime = 1f;
                break;

            case FlyingDisplayType.SiloProduct:
                // Falls back to expFlyingTo when there is no silo or it has no
                // InterfacePositionInfoDisplay; the shelter case below works the same way.
                transformFlying = BuildingStorage.Silo != null && BuildingStorage.Silo.InterfacePositionInfoDisplay != null ? BuildingStorage.Silo.InterfacePositionInfoDisplay.transform : instance.expFlyingTo;
                moveTime = 0.5f;
                break;

            case FlyingDisplayType.ShelterProduct:
                transformFlying = BuildingStorage.Shelter != null && BuildingStorage.Shelter.InterfacePositionInfoDisplay != null ? BuildingStorage.Shelter.InterfacePositionInfoDisplay.transform : instance.expFlyingTo;
                moveTime = 0.5f;
                break;

            default:
                // A value not listed here throws before any icon is created.
                throw new ArgumentOutOfRangeException();
        }

        for (int i = 0; i < amount; i++)
        {
            // The atlas is looked up again for each icon; if the icon name has no atlas, that icon
            // is skipped, so an unknown name spawns nothing.
            UIAtlas atlas = AtlasManager.GetIconAtlas(iconName);
            if (atlas == null)
            {
                continue;
            }

            // Created with priority 0 and moved into the flying container, and never added to
            // objectInfoDisplays, so the bulk activate and destroy calls leave it alone.
            UIObjectInfoDisplay infoDisplay = UIObjectInfoDisplay.CreateNewInfoDisplay(instance.flyingDisplayPrefab, transformObjectStart, false, new Vector2(), 0);
            infoDisplay.transform.parent = instance.transformFlyingDisplaysSpawnContainer;
            infoDisplay.ChangeSprite(iconName, atlas);
            infoDisplay.InfoDisplaySprite.width = (int)spriteSize.x;
            infoDisplay.InfoDisplaySprite.height = (int)spriteSize.y;
            infoDisplay.InfoDisplaySprite.depth = -20;
            TweenTransform tween = infoDisplay.GetComponent<TweenTransform>();
            tween.to = transformFlying;
            // Offset x and z fall in -1.5 to 1.5 and y in -0.5 to 1.0. The duration is the base
            // plus 0 to 0.4, so a Money icon takes 0.25 to 0.65 seconds.
            infoDisplay.SetMoveAction(new Vector3(-1.5f + (UnityEngine.Random.value * 3), -0.5f + (UnityEngine.Random.value * 1.5f), -1.5f + (UnityEngine.Random.value * 3)), moveTime + (UnityEngine.Random.value * 0.4f), true);

            // Each storage icon registers its own finish callback, so the shelter's or silo's
            // PlayTween is called by name once for every icon that arrives.
            if (flyingDisplayType == FlyingDisplayType.ShelterProduct)
            {
                tween.AddOnFinished(new EventDelegate(BuildingStorage.Shelter, "PlayTween"));
            }
            else if (flyingDisplayType == FlyingDisplayType.SiloProduct)
            {
                tween.AddOnFinished(new EventDelegate(BuildingStorage.Silo, "PlayTween"));
            }
        }
    }

    /// <summary>
    /// Removes the display from the list before destroying it, so the registry never keeps a
    /// destroyed entry.
    /// </summary>
    public static void DestroyDisplay(UIObjectInfoDisplay display)
    {
        instance.objectInfoDisplays.Remove(display);
        display.Destroy();
    }

    /// <summary>
    /// The flag is set as well as each display hidden, so displays created afterwards also start
    /// hidden.
    /// </summary>
    public static void DeactivateAllDisplays()
    {
        instance.displaysActive = false;
        instance.objectInfoDisplays.ForEach(obj => obj.gameObject.SetActive(false));
    }

    public static void ActivateAllDisplays()
    {
        instance.displaysActive = true;
        instance.objectInfoDisplays.ForEach(obj => obj.gameObject.SetActive(true));
    }

    /// <summary>
    /// Calls PlaceInfoDisplay on each registered display, in creation order.
    /// </summary>
    public static void UpdateAllDisplays()
    {
        instance.objectInfoDisplays.ForEach(obj => obj.PlaceInfoDisplay());
    }

    /// <summary>
    /// Destroys each GameObject through Unity's Destroy rather than display.Destroy as
    /// DestroyDisplay does. The list is cleared only after the loop, because changing it during the
    /// foreach would throw.
    /// </summary>
    public static void DestroyAllDisplays()
    {
        foreach (UIObjectInfoDisplay objectInfoDisplay in instance.objectInfoDisplays)
        {
            Destroy(objectInfoDisplay.gameObject);
        }

        instance.objectInfoDisplays.Clear();
    }

    private void Awake()
    {
        instance = this;
        UIcameraTransform = UICamera.mainCamera.transform;
    }

    /// <summary>
    /// Takes the pinned route only when all of these hold: precise placement is on, the prefab
    /// doesn't set IgnorePinTransform, ignorePINTransform is false, and a "PINTransform" child
    /// exists and is active itself. Pinned displays get a bottom pivot and NailToTransformObject
    /// set. No factory in this class passes ignorePINTransform, so it stays false for them.
    /// </summary>
    private UIObjectInfoDisplay CreateDisplay(UIObjectInfoDisplay display, Transform transformObject, int prio, bool ignorePINTransform = false)
    {
        UIObjectInfoDisplay currentDisplay;
        if (usePrecisePinPlacement && !display.IgnorePinTransform && !ignorePINTransform && transformObject.Find("PINTransform") != null && transformObject.Find("PINTransform").gameObject.activeSelf)
        {
            currentDisplay = UIObjectInfoDisplay.CreateNewInfoDisplay(display, transformObject.Find("PINTransform"), false, new Vector2(), prio);
            currentDisplay.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Bottom;
            currentDisplay.NailToTransformObject = true;
        }
        else
        {
            currentDisplay = UIObjectInfoDisplay.CreateNewInfoDisplay(display, transformObject, false, new Vector2(), prio);
        }

        // Makes the new display follow the current shown or hidden state before it is registered.
        currentDisplay.gameObject.SetActive(displaysActive);

        objectInfoDisplays.Add(currentDisplay);
        return currentDisplay;
    }

    /// <summary>
    /// Each value maps to a target and base move time in CreateFlyingDisplay's switch; Exp,
    /// GuildKudos and GuildXP share one setup.
    /// </summary>
    public enum FlyingDisplayType
    {
        Exp,
        Money,
        Diamonds,
        SiloProduct,
        ShelterProduct,
        GuildKudos,
        GuildXP
    }
}
