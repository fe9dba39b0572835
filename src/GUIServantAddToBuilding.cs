using UnityEngine;

/// <summary>
/// Controls the window to add a servant to the selected building
/// </summary>
public class GUIServantAddToBuilding : GUIBase
{
    #region Inspector

    /// <summary>
    /// Label showing the head line
    /// </summary>
    [SerializeField]
    private UILabel labelHead;

    /// <summary>
    /// Label showing the description
    /// </summary>
    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// Characters one per servant type
    /// </summary>
    [SerializeField]
    private GameObject[] portraitCharacter;

    #endregion Inspector

    #region Members

    /// <summary>
    /// Servant to add to the building on click
    /// </summary>
    private ServantManager.Servant servant;

    #endregion Members

    #region Methods

    /// <summary>
    /// Initializes the description and model depending on the given servant type
    /// </summary>
    public void Initialize(ServantManager.Servant servant)
    {
        // break on empty servant
        if (servant == null) return;

        // break on empty servant config
        ServantManager.ServantConfig servantConfig = ServantManager.ServantTypes.Find(obj => obj.TypeID == servant.Type);
        // An unknown type returns without opening the popup and without storing the servant.
        if (servantConfig == null) return;

        // buffer actual servant
        this.servant = servant;

        // initialize headline
        labelHead.text = TranslationManager.GetTranslation("servant_add" + servantConfig.TypeID + "_head");

        // set description
        labelDescription.text = TranslationManager.GetTranslation("servant_add" + servantConfig.TypeID + "_desc").Replace("%%VARIABLE%%", servantConfig.ProductionReductionInPercent + "%");

        // initialize the right portrait
        for (int i = 0; i < portraitCharacter.Length; i++)
        {
            portraitCharacter[i].SetActive(false);
            // Portraits are matched one based: type 1 uses index 0. A type outside the array
            // leaves every portrait hidden.
            if ((i + 1) == servant.Type)
            {
                portraitCharacter[i].SetActive(true);
            }
        }

        // activate the popup
        Open();
    }

    /// <summary>
    /// Calls the assignment of the servant to the selected building
    /// </summary>
    public void OnClickAssign()
    {
        // Assign runs before Close, because Close clears the stored servant.
        ServantManager.AssignServantToBuilding(servant);
        Close();
    }

    /// <summary>
    /// Closes the popup and resets the actual servant
    /// </summary>
    public override void Close()
    {
        // reset current servant instance on close
        servant = null;
        // Cleared so that no servant stays stored after the popup is closed.
        base.Close();
    }

    #endregion Methods
}
