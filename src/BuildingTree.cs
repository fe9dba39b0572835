using UnityEngine;

/// <summary>
/// Special functionality for a tree building.
/// </summary>
public class BuildingTree : BuildingMoveable
{
    /// <summary>
    /// Reference to mesh renderer with displayed mesh of the building.
    /// </summary>
    [SerializeField]
    private MeshRenderer meshRenderer;

    /// <summary>
    /// Reference to material with fruits.
    /// </summary>
    [SerializeField]
    private Material materialFruit;

    /// <summary>
    /// Reference to material without fruits with blossoms.
    /// </summary>
    [SerializeField]
    private Material materialBlossom;

    /// <summary>
    /// Reference to particle which is displayed when decoration is finished.
    /// </summary>
    [SerializeField]
    private GameObject particleFinished;

    /// <summary>
    /// True, if the appearance is changed by switching between two models instead of materials.
    /// </summary>
    [SerializeField]
    private bool simpleModelSwitch;

    #region Unity methods

    /// <summary>
    /// Will be invoked after all buildings were loaded and the data is already provided.
    /// </summary>
    public override void LateStart()
    {
        this.ChangeAppearance();
    }

    /// <summary>
    /// Checks the state changing of the building.
    /// </summary>
    /// <param name="buildingState">The new building state which should be checked.</param>
    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            this.ChangeAppearance();
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Changes appearance depending on whether the decoration is finished.
    /// </summary>
    private void ChangeAppearance()
    {
        // No decoration for this building, or time still left on it, means the blossom look is
        // shown.
        DecorationManager.Decoration decoration = DecorationManager.Decorations.Find(obj => obj.BuildingID == data.ID);
        if (decoration != null && decoration.Duration <= 0d)
        {
            this.particleFinished.SetActive(true);
            // In model-switch mode, Models[0] is the blossom model and Models[1] the fruit model.
            // Otherwise one mesh swaps its shared material.
            if (this.simpleModelSwitch)
            {
                this.Models[0].gameObject.SetActive(false);
                this.Models[1].gameObject.SetActive(true);
            }
            else
            {
                this.meshRenderer.sharedMaterial = this.materialFruit;
            }

            // On a friend's farm the look changes, but the finished display is neither created nor
            // removed.
            if (GameManager.ActualVisitedFriendID == null)
            {
                this.SetFinishedDisplay(true);
            }
        }
        else
        {
            this.particleFinished.SetActive(false);
            if (this.simpleModelSwitch)
            {
                this.Models[0].gameObject.SetActive(true);
                this.Models[1].gameObject.SetActive(false);
            }
            else
            {
                this.meshRenderer.sharedMaterial = this.materialBlossom;
            }

            if (GameManager.ActualVisitedFriendID == null)
            {
                this.SetFinishedDisplay(false);
            }
        }
    }

    /// <summary>
    /// Sets the display, which shows that the decoration is finished.
    /// </summary>
    /// <param name="setActive">True, if display should be shown.</param>
    protected override void SetFinishedDisplay(bool setActive)
    {
        // A display is created only when none exists, so repeated true calls do nothing.
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateTreeFinishedDisplay(transform);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f, false);
                return;
            }
        }
        else if (finishedDisplay != null)
        {
            // The building tween plays when an existing display is removed.
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }

    #endregion
}
