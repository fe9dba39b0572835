/// <summary>
/// Moves a deer by the animator's own motion rather than by Speed. Update replaces the base loop:
/// every 3 to 6 s it hands the animator a random State from 0 to 99, and each frame it turns toward
/// TargetPosition by an amount scaled to how far the animator moved. When the deer is within 0.2 of
/// the target, SetNewAction steps one grid cell forward, right or left. It only accepts cells
/// inside the area but outside the own area.
/// </summary>
public class AmbientAnimalDeer : AmbientAnimalPet
{
    private UnityEngine.Quaternion rotation;

    private float delta;

    public void OverrideSpawnPosition(UnityEngine.Vector3 position)
    {
        this.TargetPosition = new UnityEngine.Vector3(
            UnityEngine.Mathf.Round(position.x),
            0f,
            UnityEngine.Mathf.Round(position.z));
    }

    protected override void Update()
    {
        this.Timer -= UnityEngine.Time.deltaTime;
        if (this.Timer <= 0f)
        {
            this.Timer = 3f + UnityEngine.Random.value * 3f;
            this.Animator.SetInteger("State", UnityEngine.Random.Range(0, 100)); // let the animator decide what to do
        }

        // This is the sum of the absolute parts of this frame's animator displacement. It is zero
        // while the deer stands still, so the deer does not turn in place.
        this.delta = UnityEngine.Mathf.Abs(this.Animator.deltaPosition.x) + UnityEngine.Mathf.Abs(this.Animator.deltaPosition.y) + UnityEngine.Mathf.Abs(this.Animator.deltaPosition.z);
        this.rotation = UnityEngine.Quaternion.LookRotation(this.TargetPosition - this.Trans.position);
        this.Trans.rotation = UnityEngine.Quaternion.Slerp(this.Trans.rotation, this.rotation, this.turnSpeed * this.delta);
         
        if (UnityEngine.Vector3.Distance(this.Trans.position, this.TargetPosition) < 0.2f)
        {
            this.SetNewAction();
        }
    }

    protected override void SetNewAction()
    {
        System.Collections.Generic.List<UnityEngine.Vector3> list = new System.Collections.Generic.List<UnityEngine.Vector3>
            {
                this.Trans.forward,
                this.Trans.right,
                this.Trans.right * -1f
            };

        bool foundValidTarget = false;
        while (!foundValidTarget)
        {
            // Once forward, right and left have all been rejected, the deer heads for a random
            // outer position instead. There is no backward step.
            if (list.Count <= 0)
            {
                this.TargetPosition = WildlifeQuestManager.Instance.GetRandomOuterPosition();
                break;
            }

            int index = UnityEngine.Random.Range(0, list.Count);
            if (this.IsBlocked(list[index]))
            {
                list.RemoveAt(index);
            }
            else
            {
                this.TargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(list[index]);
                foundValidTarget = true;
            }
        }
    }

    /// <summary>
    /// A cell is rejected when it lies outside ExtensionManager's area or inside the own area.
    /// </summary>
    private bool IsBlocked(UnityEngine.Vector3 offset)
    {
        UnityEngine.Vector3 pos = this.TargetPosition + AmbientAnimal.RoundVector(offset);
        return !ExtensionManager.IsInArea(pos) || ExtensionManager.IsInOwnArea(pos);
    }

    /// <summary>
    /// Ignores the requested status, so the deer never shows sleep. Any sleep display and finished
    /// display are removed.
    /// </summary>
    public override void ChangeSleepStatus(bool isAsleep)
    {
        isAsleep = false;
        if (this.DisplaySleep != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(this.DisplaySleep);
        }
        this.SetFinishedDisplay(false);
    }

    /// <summary>
    /// Empty, so clicking a deer does nothing and plays no sound.
    /// </summary>
    public override void Action()
    {
    }
}
