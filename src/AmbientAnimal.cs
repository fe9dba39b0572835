/// <summary>
/// Gives scene animals a timer-driven wander loop. Each frame, Update counts Timer down and calls
/// the overridable SetNewAction when it runs out, then turns toward TargetPosition and moves
/// forward along the current facing at Speed. Subclasses set Speed, TargetPosition and Timer in
/// SetNewAction. Awake or InitializeAmbientAnimal must run first so that Trans and Animator are
/// set. Clicks arrive through Action, which the floating display from SetFinishedDisplay calls by
/// name, and Action plays a random click sound.
/// </summary>
public class AmbientAnimal : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    protected float turnSpeed;

    [UnityEngine.SerializeField]
    protected System.Collections.Generic.List<UnityEngine.AudioClip> ClickSounds;

    protected UnityEngine.Animator Animator
    {
        get;
        set;
    }

    protected float Speed
    {
        get;
        set;
    }

    protected float Timer
    {
        get;
        set;
    }

    protected UnityEngine.Vector3 TargetPosition
    {
        get;
        set;
    }

    protected UnityEngine.Transform Trans
    {
        get;
        set;
    }

    protected UIObjectInfoDisplay FinishedDisplay
    {
        get;
        set;
    }

    /// <summary>
    /// Moves the start point to the spawn position with x and z snapped to whole numbers and y set
    /// to 0, so (3.4, 1, -2.6) becomes (3, 0, -3). Timer is zeroed so the first Update picks an
    /// action at once.
    /// </summary>
    internal virtual void InitializeAmbientAnimal(UnityEngine.Vector3 spawnPosition)
    {
        this.Trans = base.transform;
        this.Animator = base.GetComponent<UnityEngine.Animator>();
        this.TargetPosition = new UnityEngine.Vector3(
            UnityEngine.Mathf.Round(spawnPosition.x), 
            0f, 
            UnityEngine.Mathf.Round(spawnPosition.z));
        this.Timer = 0f;
    }

    protected virtual void Awake()
    {
        this.Trans = base.transform;
        this.Animator = base.GetComponent<UnityEngine.Animator>();
        this.TargetPosition = new UnityEngine.Vector3(
            UnityEngine.Mathf.Round(this.Trans.position.x), 
            0f, 
            UnityEngine.Mathf.Round(this.Trans.position.z));
        this.Timer = 0f;
    }

    protected virtual void Update()
    {
        this.Timer -= UnityEngine.Time.deltaTime;
        if (this.Timer <= 0f)
        {
            this.SetNewAction();
        }

        // The animal turns only while it is more than 0.1 away from the target. Movement below
        // always follows the facing, so the animal reaches its target by turning into it and
        // stepping forward.
        if (UnityEngine.Vector3.Distance(this.Trans.position, this.TargetPosition) > 0.1f)
        {
            UnityEngine.Quaternion rotation = UnityEngine.Quaternion.LookRotation(this.TargetPosition - this.Trans.position);
            if (UnityEngine.Quaternion.Angle(this.Trans.rotation, rotation) > 0.1f)
            {
                this.Trans.rotation = UnityEngine.Quaternion.Slerp(this.Trans.rotation, rotation, UnityEngine.Time.deltaTime * this.turnSpeed);
            }
        }

        this.Trans.Translate(UnityEngine.Vector3.forward * this.Speed * UnityEngine.Time.deltaTime);

        if (this.Animator != null)
        {
            this.Animator.SetFloat("MoveSpeed", this.Speed);
        }
    }

    protected virtual void SetNewAction()
    {
    }

    /// <summary>
    /// Keeps only the larger of the x and z parts, rounded, which gives a one-cell step along a
    /// single grid axis. The y part is dropped and ties go to z. A facing of (0.8, 0, 0.6) gives
    /// (1, 0, 0), and (0.3, 0, -0.95) gives (0, 0, -1).
    /// </summary>
    protected static UnityEngine.Vector3 RoundVector(UnityEngine.Vector3 eulers)
    {
        return (UnityEngine.Mathf.Abs(eulers.x) > UnityEngine.Mathf.Abs(eulers.z)) ?
            new UnityEngine.Vector3(UnityEngine.Mathf.Round(eulers.x), 0f, 0f) :
            new UnityEngine.Vector3(0f, 0f, UnityEngine.Mathf.Round(eulers.z));
    }

    public virtual void Action()
    {
        // A sound plays only when the volume is above zero, there is at least one clip and an
        // AudioSource exists. The integer Random.Range excludes its upper bound, so every picked
        // index is valid.
        if (AudioManager.GetSoundVolume() > 0.0f && this.ClickSounds != null && this.ClickSounds.Count > 0 && 
            this.GetComponent<UnityEngine.AudioSource>() != null)
        {
            this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(
                this.ClickSounds[UnityEngine.Random.Range(0, this.ClickSounds.Count)], 
                1f);
        }

        return;
    }

    public void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            // The display is created only once. Its button calls Action by name, so renaming
            // Action would silently break clicking.
            if (this.FinishedDisplay == null)
            {
                this.FinishedDisplay = ObjectInfoDisplayManager.CreateTaskFinishedDisplay(this.transform, 0);
                this.FinishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                this.FinishedDisplay.SetMoveAction(new UnityEngine.Vector3(0f, 1.25f, 0f), 1f, false);
            }
        }
        else if (this.FinishedDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(this.FinishedDisplay);
        }
    }
}
