/// <summary>
/// Adds ownership, a name label, a sleep badge and a custom material to an animal. One of three
/// initializers runs after spawn. An owned pet gets a PetID, while quest and friend animals get
/// none. Each initializer records the animal's position in WildlifeQuestManager.positions and
/// targets its current spot. Action branches on PetID and IsAsleep, and ChangeSleepStatus keeps the
/// sleep and finished displays in step with the pet's state.
/// </summary>
public class AmbientAnimalPet : AmbientAnimal
{
    /// <summary>
    /// Null for quest and friend animals, and Action uses this to tell them apart from owned pets.
    /// </summary>
    public System.Nullable<int> PetID
    {
        get;
        private set;
    }

    public WildlifeQuestManager.WildlifeQuestType PetType
    {
        get;
        private set;
    }

    protected UIObjectInfoDisplay DisplayPetName;

    protected UIObjectInfoDisplay DisplaySleep;

    protected UIObjectInfoDisplay DisplayWakeUpPin;

    protected bool IsAsleep;

    private string petName;

    [UnityEngine.SerializeField]
    private UnityEngine.Renderer petRenderer;

    public void InitializePet(WildlifeQuestManager.WildlifeQuestType petType, int petID, string petName, int petLook)
    {
        this.PetType = petType;
        this.PetID = new System.Nullable<int>(petID);
        this.petName = petName;
        this.ChangeName(petName);
        this.ChangeAppearance(petLook);
        this.TargetPosition = this.transform.position;
        WildlifeQuestManager.positions.Add(this.transform.position);
    }

    public void InitializeQuestAnimal(WildlifeQuestManager.WildlifeQuestType petType, int petLook)
    {
        this.PetType = petType;
        this.PetID = null;
        this.SetFinishedDisplay(true);
        this.ChangeAppearance(petLook);
        this.TargetPosition = this.transform.position;
        WildlifeQuestManager.positions.Add(this.transform.position);
    }

    public void InitializeFriendAnimal(WildlifeQuestManager.WildlifeQuestType petType, string petName, int petLook)
    {
        this.PetType = petType;
        this.PetID = null;
        this.ChangeName(petName);
        this.ChangeAppearance(petLook);
        this.TargetPosition = this.transform.position;
        WildlifeQuestManager.positions.Add(this.transform.position);
    }

    private void ChangeAppearance(int petLook)
    {
        // The material is swapped only when the look resolves to one; otherwise the renderer keeps
        // its current material.
        UnityEngine.Material material = WildlifeQuestManager.ReturnAnimalMaterial(this.PetType, petLook);
        if (material != null)
        {
            this.petRenderer.material = material;
        }
    }

    public virtual void ChangeSleepStatus(bool isAsleep)
    {
        this.IsAsleep = isAsleep;
        if (isAsleep && this.DisplaySleep == null)
        {
            this.DisplaySleep = ObjectInfoDisplayManager.CreateSleepDisplay(this.transform, 0);
        }
        else if (!isAsleep && this.DisplaySleep != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(this.DisplaySleep);
        }
        // The click marker shows while the pet is asleep, so it can be woken, or while the pet has
        // no name.
        this.SetFinishedDisplay(isAsleep || string.IsNullOrEmpty(this.petName));
    }

    public void ChangeName(string newName)
    {
        if (this.DisplayPetName == null)
        {
            this.DisplayPetName = ObjectInfoDisplayManager.CreateNameDisplay(this.transform, 0);
            this.DisplayPetName.SetMoveAction(new UnityEngine.Vector3(0f, 0.5f, 0f), 1f, false);
        }
        // Showing a name hides the click marker, which ChangeSleepStatus can later bring back.
        this.SetFinishedDisplay(false);
        this.DisplayPetName.ChangeText(newName);
    }

    public override void Action()
    {
        if (this.PetID != null)
        {
            if (this.IsAsleep)
            {
                // The transform is recorded before the wake-up request is sent.
                GameManager.LastSelectedTransform = this.transform;
                WildlifeQuestManager.WakeUpPet(this.PetType, this.PetID.Value);
            }
            else
            {
                ((GUIWildlifeQuestPetInfo)GameManager.GetGUIElement(typeof(GUIWildlifeQuestPetInfo))).Initialize(this.PetType, this.PetID.Value);
            }
        }
        else
        {
            WildlifeQuestManager.ClickedQuestAnimal();
        }
        base.Action();
    }
}
