/*
 * Keeps the stable's pony GameObjects in step with the ProductionManager pony records whose
 * BuildingID matches this building. Each record's pony is placed by state: a riding pony starts or
 * continues its customer's ride, a feeding pony goes to its feeding point, and any other pony
 * rests at its spawn point as Idle or Exhausted. Ponies without an object are loaded from
 * Resources, registered in both Ponys and PonyManager.Ponys, and, outside game start and friend
 * visits, revealed with a camera animation. The stable also plays random pony sounds at intervals
 * that shrink as the herd grows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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

    /// <summary>
    /// Null until LateStart, and InstantiatePonys does nothing while it is null.
    /// </summary>
    public List<Pony> Ponys { get; set; }

    private bool isChangingState = true;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Destroys any ponies left from before and rebuilds from the records as a game start, so no
    /// bought-pony animations play.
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

    private void InstantiatePonys(bool gameStart)
    {
        if (Ponys == null)
        {
            return;
        }
        // Records for this building. Each record matched to an existing pony is removed from this
        // list, so the second loop only spawns records that have no object yet.
        List<ProductionManager.Pony> list = ProductionManager.Ponys.FindAll((ProductionManager.Pony obj) => obj.BuildingID == data.ID);
        if (gameStart && Ponys.Count > 0)
        {
            foreach (Pony pony in Ponys)
            {
                PonyManager.Ponys.Remove(pony);
                UnityEngine.Object.Destroy(pony.gameObject);
            }
            Ponys.Clear();
        }
        // Existing ponies are updated only when there are no more of them than records. Otherwise
        // the else branch trims the herd.
        if (list != null && Ponys != null && Ponys.Count <= list.Count)
        {
            // A pony's state is picked in order of precedence: transit first, then feeding, then
            // resting.
            for (int i = 0; i < Ponys.Count; i++)
            {
                ProductionManager.Pony ponyData = null;
                ponyData = list.Find((ProductionManager.Pony obj) => obj.ID == Ponys[i].ID);
                if (ponyData == null)
                {
                    continue;
                }
                SkinManager.SkinConfigElement skin = SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == ponyData.Skin);
                if (ponyData.TransitDuration > 0.0)
                {
                    Pony transitPony = Ponys.Find((Pony obj) => obj.ID == ponyData.ID);
                    // Skipped when the pony is already trotting, so an ongoing ride isn't started
                    // again on every state change.
                    if (transitPony.CurrentMovementState != Pony.MovementState.Trotting)
                    {
                        transitPony.SetIdleAnimation(false);
                        transitPony.SetSpeed(0.5f);
                        PonyManager.Customer customer = PonyManager.Customers.Find((PonyManager.Customer obj) => obj.ID == ponyData.CustomerID);
                        PonyManager.Instance.StartPonyRide(customer);
                        transitPony.gameObject.GetComponent<PonyDisplay>().Initialize(ponyData);
                        if (skin != null)
                        {
                            transitPony.SetSkin(skin.Name);
                        }
                    }
                    list.Remove(ponyData);
                    continue;
                }
                if (ponyData.FeedEnd > 0.0)
                {
                    Pony feedingPony = Ponys.Find((Pony obj) => obj.ID == ponyData.ID);
                    if (feedingPony != null && feedingPony.CurrentMovementState != Pony.MovementState.Eating)
                    {
                        feedingPony.SetAnimationState(Pony.MovementState.Eating);
                        feedingPony.gameObject.GetComponent<PonyDisplay>().StartTransition = false;
                        // SlotID is 1-based, indexing feeding and spawn points at SlotID - 1.
                        feedingPony.transform.parent = PonyStableFeedingPoint[ponyData.SlotID - 1];
                        feedingPony.transform.localPosition = Vector3.zero;
                        feedingPony.gameObject.GetComponent<PonyDisplay>().TurnPony(0f);
                        if (skin != null)
                        {
                            feedingPony.SetSkin(skin.Name);
                        }
                    }
                    list.Remove(ponyData);
                    continue;
                }
                Pony restingPony = Ponys.Find((Pony obj) => obj.ID == ponyData.ID);
                if (restingPony != null && (restingPony.CurrentMovementState != Pony.MovementState.Idle || restingPony.CurrentMovementState != Pony.MovementState.Exhausted))
                {
                    // A pony with negative Energy and no transit left rests as Exhausted,
                    // otherwise as Idle.
                    if (ponyData.Energy < 0 && ponyData.TransitDuration <= 0.0)
                    {
                        restingPony.SetAnimationState(Pony.MovementState.Exhausted);
                    }
                    else
                    {
                        restingPony.SetAnimationState(Pony.MovementState.Idle);
                    }
                    restingPony.gameObject.GetComponent<PonyDisplay>().StartTransition = false;
                    restingPony.gameObject.GetComponent<PonyDisplay>().ResetPonyLocalPosition();
                    restingPony.transform.parent = PonyStableSpawnPoints[ponyData.SlotID - 1];
                    restingPony.transform.localPosition = Vector3.zero;
                    // Resting ponies get a random facing between 0 and 360°.
                    restingPony.gameObject.GetComponent<PonyDisplay>().TurnPony(UnityEngine.Random.value * 360f);
                    if (skin != null)
                    {
                        restingPony.SetSkin(skin.Name);
                    }
                }
                list.Remove(ponyData);
            }
            int count = list.Count;
            for (int j = 0; j < count; j++)
            {
                SkinManager.SkinConfigElement skin = SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == list[j].Skin);
                // The prefab path is built from the record's PonyID. A missing prefab only logs a
                // warning, and that record gets no pony.
                GameObject original = (GameObject)Resources.Load("Animals/Pony" + list[j].PonyID);
                if (original != null)
                {
                    Pony newPony = UnityEngine.Object.Instantiate(original).GetComponent<Pony>();
                    newPony.ID = list[j].ID;
                    newPony.PonyData = list[j];
                    if (list[j].FeedEnd > 0.0)
                    {
                        newPony.SetAnimationState(Pony.MovementState.Eating);
                        // If the target feeding point already has a child, the new pony is
                        // destroyed and the method returns.
                        if (PonyStableFeedingPoint[list[j].SlotID - 1].childCount > 0)
                        {
                            UnityEngine.Object.Destroy(newPony.gameObject);
                            return;
                        }
                        newPony.transform.parent = PonyStableFeedingPoint[list[j].SlotID - 1];
                        newPony.gameObject.GetComponent<PonyDisplay>().TurnPony(0f);
                        newPony.transform.localPosition = Vector3.zero;
                    }
                    else if (list[j].TransitDuration <= 0.0)
                    {
                        // The same occupancy check applies to the resting spawn point.
                        if (PonyStableSpawnPoints[list[j].SlotID - 1].childCount > 0)
                        {
                            UnityEngine.Object.Destroy(newPony.gameObject);
                            return;
                        }
                        newPony.transform.parent = PonyStableSpawnPoints[list[j].SlotID - 1];
                        newPony.transform.localPosition = Vector3.zero;
                        if (list[j].Energy < 0)
                        {
                            newPony.SetAnimationState(Pony.MovementState.Exhausted);
                        }
                        else
                        {
                            newPony.SetAnimationState(Pony.MovementState.Idle);
                        }
                        newPony.gameObject.GetComponent<PonyDisplay>().TurnPony(UnityEngine.Random.value * 360f);
                        newPony.transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        PonyManager.Customer customer = PonyManager.Customers.Find((PonyManager.Customer obj) => obj.ID == list[j].CustomerID);
                        // Uses the customer's 1-based Slot as a waiting point index, falling back
                        // to index 0 when no customer matches.
                        int waitingPointIndex = ((customer != null) ? (customer.Slot - 1) : 0);
                        if (BuildingMain.Instance.PonyWaitingPoint[waitingPointIndex].childCount > 1)
                        {
                            UnityEngine.Object.Destroy(newPony.gameObject);
                            return;
                        }
                        newPony.transform.parent = BuildingMain.Instance.PonyStartRidePoint;
                        newPony.gameObject.GetComponent<PonyDisplay>().TurnPony(90f);
                        newPony.SetAnimationState(Pony.MovementState.Trotting);
                        newPony.gameObject.GetComponent<PonyDisplay>().StartTransition = true;
                        PonyManager.Instance.ContinuePonyRide(customer);
                        // A pony that is mid-transit at load starts trotting from the ride start,
                        // set slightly back on z, and its customer's ride is continued.
                        newPony.transform.localPosition = new Vector3(0f, 0f, -0.225f);
                    }
                    newPony.gameObject.GetComponent<PonyDisplay>().Initialize(list[j]);
                    if (skin != null)
                    {
                        newPony.SetSkin(skin.Name);
                    }
                    // Registered in both lists, so later removal has to update both, as the else
                    // branch below does.
                    Ponys.Add(newPony);
                    PonyManager.Ponys.Add(newPony);
                    if (!gameStart && !GameManager.ActualVisitedFriendID.HasValue)
                    {
                        StartCoroutine(ShowBoughtPonyAnimation(newPony));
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
            // Outside game start, when there are more ponies than records, only the last pony in
            // the list is removed per call.
            if (!gameStart && (list == null || Ponys.Count > list.Count))
            {
                Pony lastPony = Ponys[Ponys.Count - 1];
                Ponys.Remove(lastPony);
                PonyManager.Ponys.Remove(lastPony);
                UnityEngine.Object.Destroy(lastPony.gameObject);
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
    /// Hides the new pony while the camera centres on the stable, shows it with a spawn particle
    /// once the move time plus 0.25 s has passed, then after 2 s returns the camera to its stored
    /// position.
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

    /// <summary>
    /// Only when the last input position hits the Floor layer: the first pony is scaled to 1.5 and
    /// all others are reset to 1.
    /// </summary>
    public void HighlightPonyForProduction()
    {
        RaycastHit hitInfo;
        LayerMask layerMask = 1 << LayerMask.NameToLayer("Floor");
        if (Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.LastPosition), out hitInfo, float.PositiveInfinity, layerMask))
        {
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

    /// <summary>
    /// Each sound uses a random clip from the first pony's list, and playback is skipped at zero
    /// volume. The next delay is Range(5, 70 / count), e.g. 5–35 s for two ponies and 5–10 s for
    /// seven.
    /// </summary>
    public void PlayPonySound()
    {
        if (Ponys != null && Ponys != null && Ponys.Count > 0)
        {
            audioSource.clip = Ponys[0].Sounds[UnityEngine.Random.Range(0, Ponys[0].Sounds.Count)];
            if (AudioManager.GetSoundVolume() > 0f)
            {
                audioSource.Play();
            }
            ponySoundTimer = UnityEngine.Random.Range(5f, 70f / (float)Ponys.Count);
        }
    }

    private void Update()
    {
        // With no ponies the timer stays at or below zero, so PlayPonySound is retried every frame
        // until ponies exist.
        ponySoundTimer -= Time.deltaTime;
        if (ponySoundTimer <= 0f)
        {
            PlayPonySound();
        }
    }
}
