/// <summary>
/// Places a mole at a random free spot on a friend's farm and switches it between hidden and
/// visible on a timer. The mole never moves. Update only counts Timer down, and SetNewAction flips
/// the Hide animator bool and shows the click display only while the mole is visible.
/// </summary>
public class AmbientAnimalMole : AmbientAnimal
{
    private bool isHidden;

    public void InitializeOnFriendFarm(System.Collections.Generic.List<Extension> extensions)
    {
        do
        {
            ExtensionManager.ExtensionData extensionData = extensions[UnityEngine.Random.Range(0, extensions.Count)].Data;
            this.Trans.position = new UnityEngine.Vector3(
                UnityEngine.Random.Range(extensionData.StartPos.x, extensionData.EndPos.x),
                0f,
                UnityEngine.Random.Range(extensionData.StartPos.y, extensionData.EndPos.y));

            // One coordinate is snapped to a whole number, chosen at random, which puts the mole
            // on a grid line. Spots that are blocked for animals are drawn again.
            this.Trans.position = UnityEngine.Random.Range(0, 2) == 0 ? new UnityEngine.Vector3(
                UnityEngine.Mathf.Round(this.Trans.position.x),
                this.Trans.position.y,
                this.Trans.position.z) : new UnityEngine.Vector3(
                this.Trans.position.x,
                this.Trans.position.y,
                UnityEngine.Mathf.Round(this.Trans.position.z));
        }
        while (BuildingManager.IsBlockedForAnimals(this.Trans.position));

        this.Trans.localEulerAngles = new UnityEngine.Vector3(0f, UnityEngine.Random.value * 360f, 0f);
        this.isHidden = (UnityEngine.Random.Range(0, 2) == 0);
        this.SetFinishedDisplay(true);
    }

    protected override void Update()
    {
        this.Timer -= UnityEngine.Time.deltaTime;
        if (this.Timer <= 0f)
        {
            this.SetNewAction();
        }
    }

    public override void Action()
    {
        // Hidden moles ignore clicks. Visible ones report the click and play a sound.
        if (!this.isHidden)
        {
            VisitFriendManager.ClickAnimalRequest(this);
            base.Action();
        }
    }

    protected override void SetNewAction()
    {
        this.isHidden = !this.isHidden;
        this.Animator.SetBool("Hide", this.isHidden);
        // A mole stays hidden for 2 to 10 s and visible for 0.5 to 4 s.
        this.Timer = (this.isHidden ? UnityEngine.Random.Range(2f, 10f) : UnityEngine.Random.Range(0.5f, 4f));
        if (isHidden)
        {
            FinishedDisplay.Deactivate();
        }
        else
        {
            FinishedDisplay.Activate();
            FinishedDisplay.PlaceInfoDisplay();
        }

    }
}
