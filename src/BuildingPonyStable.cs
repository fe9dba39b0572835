using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the pony objects in the scene in step with the ProductionManager ponies that belong to
/// this building.
/// </summary>
public class BuildingPonyStable : BuildingMoveable
{
    private static BuildingPonyStable instance;

    public float CameraMoveToBuildingSpeed;

    public ParticleSystem PonySpawnParticle;

    public List<Transform> PonyStableSpawnPoints = new List<Transform>();

    public List<Transform> PonyStableFeedingPoint = new List<Transform>();

    [SerializeField]
    private AudioSource audioSource;

    private UIObjectInfoDisplay sleepDisplay;

    private float ponySoundTimer;

    public static BuildingPonyStable Instance
    {
        get
        {
            return instance;
        }
    }

    public List<Pony> Ponys { get; set; }

    private bool isChangingState = true;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Throws away any existing pony objects and rebuilds them from data with gameStart set.
    /// </summary>
    public override void LateStart()
    {
        isChangingState = false;
        if (Ponys == null)
        {
            Ponys = new List<Pony>();
        }
        else
        {
            foreach (Pony pony in Ponys)
            {
                PonyManager.Ponys.Remove(pony);
                UnityEngine.Object.Destroy(pony.gameObject);
            }
            Ponys.Clear();
        }
        InstantiatePonys(true);
        AudioManager.AmbientAudioSources.Add(audioSource);
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production || buildingState == BuildingActionState.Shop || buildingState == BuildingActionState.Pony)
        {
            InstantiatePonys(false);
        }
    }

    /// <summary>
    /// The first loop updates ponies already in the scene and removes them from list. Whatever
    /// remains in list is spawned as new. Data state is checked in priority order: transit, then
    /// feeding, then resting or exhausted.
    /// </summary>
    private void InstantiatePonys(bool gameStart)
    {
        if (Ponys == null)
        {
            return;
        }
        List<ProductionManager.Pony> list = ProductionManager.Ponys.FindAll((ProductionManager.Pony obj) => obj.BuildingID == data.ID);
        // On game start, old objects are also removed from PonyManager before being destroyed.
        if (gameStart && Ponys.Count > 0)
        {
            foreach (Pony pony in Ponys)
            {
                PonyManager.Ponys.Remove(pony);
                UnityEngine.Object.Destroy(pony.gameObject);
            }
            Ponys.Clear();
        }
        // Syncing only runs when the scene holds no more ponies than the data does. Otherwise the
        // else branch removes one surplus pony.
        if (list != null && Ponys != null && Ponys.Count <= list.Count)
        {
            for (int i = 0; i < Ponys.Count; i++)
            {
                ProductionManager.Pony pony2 = null;
                pony2 = list.Find((ProductionManager.Pony obj) => obj.ID == Ponys[i].ID);
                if (pony2 == null)
                {
                    continue;
                }
                SkinManager.SkinConfigElement skin = SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == pony2.Skin);
                if (pony2.TransitDuration > 0.0)
                {
                    Pony pony3 = Ponys.Find((Pony obj) => obj.ID == pony2.ID);
                    if (pony3.CurrentMovementState != Pony.MovementState.Trotting)
                    {
                        pony3.SetIdleAnimation(false);
                        pony3.SetSpeed(0.5f);
                        PonyManager.Customer customer = PonyManager.Customers.Find((PonyManager.Customer obj) => obj.ID == pony2.CustomerID);
                        PonyManager.Instance.StartPonyRide(customer);
                        pony3.gameObject.GetComponent<PonyDisplay>().Initialize(pony2);
                        if (skin != null)
                        {
                            pony3.SetSkin(skin.Name);
                        }
                    }
                    list.Remove(pony2);
                    continue;
                }
                if (pony2.FeedEnd > 0.0)
                {
                    Pony pony4 = Ponys.Find((Pony obj) => obj.ID == pony2.ID);
                    if (pony4 != null && pony4.CurrentMovementState != Pony.MovementState.Eating)
                    {
                        pony4.SetAnimationState(Pony.MovementState.Eating);
                        pony4.gameObject.GetComponent<PonyDisplay>().StartTransition = false;
                        // SlotID is 1-based into both PonyStableFeedingPoint and
                        // PonyStableSpawnPoints.
                        pony4.transform.parent = PonyStableFeedingPoint[pony2.SlotID - 1];
                        pony4.transform.localPosition = Vector3.zero;
                        pony4.gameObject.GetComponent<PonyDisplay>().TurnPony(0f);
                        if (skin != null)
                        {
                            pony4.SetSkin(skin.Name);
                        }
                    }
                    list.Remove(pony2);
                    continue;
                }
                Pony pony5 = Ponys.Find((Pony obj) => obj.ID == pony2.ID);
                // Every existing resting pony is re-parented to its slot and given a new random
                // heading on each call.
                if (pony5 != null && (pony5.CurrentMovementState != Pony.MovementState.Idle || pony5.CurrentMovementState != Pony.MovementState.Exhausted))
                {
                    // A pony counts as exhausted only when its Energy is below zero. Zero energy
                    // still counts as idle.
                    if (pony2.Energy < 0 && pony2.TransitDuration <= 0.0)
                    {
                        pony5.SetAnimationState(Pony.MovementState.Exhausted);
                    }
                    else
                    {
                        pony5.SetAnimationState(Pony.MovementState.Idle);
                    }
                    pony5.gameObject.GetComponent<PonyDisplay>().StartTransition = false;
                    pony5.gameObject.GetComponent<PonyDisplay>().ResetPonyLocalPosition();
                    pony5.transform.parent = PonyStableSpawnPoints[pony2.SlotID - 1];
                    pony5.transform.localPosition = Vector3.zero;
                    pony5.gameObject.GetComponent<PonyDisplay>().TurnPony(UnityEngine.Random.value * 360f);
                    if (skin != null)
                    {
                        pony5.SetSkin(skin.Name);
                    }
                }
                list.Remove(pony2);
            }
            int count = list.Count;
            for (int j = 0; j < count; j++)
            {
                SkinManager.SkinConfigElement skin2 = SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == list[j].Skin);
                // The prefab path is built as "Animals/Pony" plus PonyID. If nothing loads, a
                // warning is logged and that entry is skipped.
                GameObject original = (GameObject)Resources.Load("Animals/Pony" + list[j].PonyID);
                if (original != null)
                {
                    Pony pony6 = UnityEngine.Object.Instantiate(original).GetComponent<Pony>();
                    pony6.ID = list[j].ID;
                    pony6.PonyData = list[j];
                    if (list[j].FeedEnd > 0.0)
                    {
                        pony6.SetAnimationState(Pony.MovementState.Eating);
                        // If the slot is already occupied, the new object is destroyed and the
                        // whole method returns. Any remaining list entries wait for a later call.
                        if (PonyStableFeedingPoint[list[j].SlotID - 1].childCount > 0)
                        {
                            UnityEngine.Object.Destroy(pony6.gameObject);
                            return;
                        }
                        pony6.transform.parent = PonyStableFeedingPoint[list[j].SlotID - 1];
                        pony6.gameObject.GetComponent<PonyDisplay>().TurnPony(0f);
                        pony6.transform.localPosition = Vector3.zero;
                    }
                    else if (list[j].TransitDuration <= 0.0)
                    {
                        if (PonyStableSpawnPoints[list[j].SlotID - 1].childCount > 0)
                        {
                            UnityEngine.Object.Destroy(pony6.gameObject);
                            return;
                        }
                        pony6.transform.parent = PonyStableSpawnPoints[list[j].SlotID - 1];
                        pony6.transform.localPosition = Vector3.zero;
                        if (list[j].Energy < 0)
                        {
                            pony6.SetAnimationState(Pony.MovementState.Exhausted);
                        }
                        else
                        {
                            pony6.SetAnimationState(Pony.MovementState.Idle);
                        }
                        pony6.gameObject.GetComponent<PonyDisplay>().TurnPony(UnityEngine.Random.value * 360f);
                        pony6.transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        PonyManager.Customer customer2 = PonyManager.Customers.Find((PonyManager.Customer obj) => obj.ID == list[j].CustomerID);
                        // Customer slots are 1-based. When no customer is found, waiting point 0
                        // is used.
                        int num = ((customer2 != null) ? (customer2.Slot - 1) : 0);
                        if (BuildingMain.Instance.PonyWaitingPoint[num].childCount > 1)
                        {
                            UnityEngine.Object.Destroy(pony6.gameObject);
                            return;
                        }
                        pony6.transform.parent = BuildingMain.Instance.PonyStartRidePoint;
                        pony6.gameObject.GetComponent<PonyDisplay>().TurnPony(90f);
                        pony6.SetAnimationState(Pony.MovementState.Trotting);
                        pony6.gameObject.GetComponent<PonyDisplay>().StartTransition = true;
                        PonyManager.Instance.ContinuePonyRide(customer2);
                        // A riding pony sits 0.225 units behind the start ride point along z.
                        pony6.transform.localPosition = new Vector3(0f, 0f, -0.225f);
                    }
                    pony6.gameObject.GetComponent<PonyDisplay>().Initialize(list[j]);
                    if (skin2 != null)
                    {
                        pony6.SetSkin(skin2.Name);
                    }
                    Ponys.Add(pony6);
                    PonyManager.Ponys.Add(pony6);
                    // The bought-pony camera show runs only outside game start and only when no
                    // friend's farm is being visited.
                    if (!gameStart && !GameManager.ActualVisitedFriendID.HasValue)
                    {
                        StartCoroutine(ShowBoughtPonyAnimation(pony6));
                    }
                }
                else
                {
                    Debug.LogWarning("No Resource available for Animals/Pony" + list[j].PonyID);
                }
            }
        }
        else
        {
            // Only the last pony is removed, so each call shrinks the list by at most one.
            if (!gameStart && (list == null || Ponys.Count > list.Count))
            {
                Pony pony7 = Ponys[Ponys.Count - 1];
                Ponys.Remove(pony7);
                PonyManager.Ponys.Remove(pony7);
                UnityEngine.Object.Destroy(pony7.gameObject);
            }
        }
    }

    private void SetSleepDisplay(bool setActive)
    {
        if (!GameManager.ActualVisitedFriendID.HasValue)
        {
            if (setActive && sleepDisplay == null)
            {
                sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(base.transform, 0);
            }
            else if (!setActive && sleepDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
            }
        }
    }

    /// <summary>
    /// Hides the new pony until the camera arrives, after the move time plus 0.25 s. It then
    /// reveals the pony with a particle, holds for 2 s, and returns the camera.
    /// </summary>
    private IEnumerator ShowBoughtPonyAnimation(Pony obj)
    {
        obj.gameObject.SetActive(false);
        CameraController.StorePosition();
        CameraController.CenterOnPoint(new Vector2(base.transform.position.x, base.transform.position.z), CameraMoveToBuildingSpeed, 4.5f);
        yield return new WaitForSeconds(CameraMoveToBuildingSpeed + 0.25f);
        obj.gameObject.SetActive(true);
        UnityEngine.Object.Instantiate(PonySpawnParticle, obj.transform.position, PonySpawnParticle.transform.rotation);
        yield return new WaitForSeconds(2f);
        CameraController.MoveToStoredPosition(CameraMoveToBuildingSpeed);
    }

    public void HighlightPonyForProduction()
    {
        RaycastHit hitInfo;
        LayerMask layerMask = 1 << LayerMask.NameToLayer("Floor");
        if (Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.LastPosition), out hitInfo, float.PositiveInfinity, layerMask))
        {
            // Only the first pony is enlarged to 1.5 times its size, and all the others are reset
            // to normal scale.
            Ponys[0].transform.localScale = Vector3.one * 1.5f;
            for (int i = 1; i < Ponys.Count; i++)
            {
                Ponys[i].transform.localScale = Vector3.one;
            }
        }
    }

    public void ResetHighlightForProduction()
    {
        foreach (Pony pony in Ponys)
        {
            pony.transform.localScale = Vector3.one;
        }
    }

    public void PlayPonySound()
    {
        if (Ponys != null && Ponys != null && Ponys.Count > 0)
        {
            audioSource.clip = Ponys[0].Sounds[UnityEngine.Random.Range(0, Ponys[0].Sounds.Count)];
            if (AudioManager.GetSoundVolume() > 0f)
            {
                audioSource.Play();
            }
            // The next sound plays after a random 5 to 70/count seconds. For example, 7 ponies
            // give 5 to 10 s.
            ponySoundTimer = UnityEngine.Random.Range(5f, 70f / (float)Ponys.Count);
        }
    }

    private void Update()
    {
        // The timer starts at zero, so the first frame tries to play. While there are no ponies
        // the timer is never reset, and the attempt repeats every frame.
        ponySoundTimer -= Time.deltaTime;
        if (ponySoundTimer <= 0f)
        {
            PlayPonySound();
        }
    }
}
