/*
 * Confirmation window for finishing a running job with diamonds, whether a production, a tavern
 * production or a tree decoration, with an optional finish-all. Each Initialize overload stores
 * one target and clears the other two. OnClickFinish then checks the tree decoration first, then
 * the tavern job, and otherwise uses the production, even when it is null. The window also mirrors
 * and edits the AllowInstantFinishAll setting and closes itself when the app resumes.
 */
using Newtonsoft.Json.Linq;
using Alvario;
using Alvario.Languages;
using UnityEngine;

public class GUIFinishImmediately : GUIBase
{
    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UISprite spriteProductIcon;
    [SerializeField]
    private UILabel labelDiamondAmount;
    [SerializeField]
    private UILabel labelDiamondFinishAll;
    [SerializeField]
    private GameObject finishAllButton;
    [SerializeField]
    private GameObject cancelButton;
    [SerializeField]
    private UIToggle toggleInstantFinishAll;

    /// <summary>
    /// Cost of finishing this single job, passed on to the finish request.
    /// </summary>
    private int diamondCost;
    /// <summary>
    /// Cost of finishing all. The tree decoration overload leaves it unchanged and hides the
    /// finish-all button.
    /// </summary>
    private int diamondFinishAllCost;
    private ProductionManager.Production production;
    private DecorationManager.TreeDecoration treeDecoration;
    private TavernManager.TavernProduction tavernProduction;
    
    // =========================================================================
    /// <summary> initialize layout </summary>
    // =========================================================================
    public void Initialize(int diamondCost, int finishAllCosts, ProductionManager.Production production = null)
    {       
        Open();

        this.diamondCost = diamondCost;
        diamondFinishAllCost = finishAllCosts;        
        this.production = production;
        // Clearing the other targets stops a target from an earlier call from taking over the
        // dispatch in OnClickFinish.
        treeDecoration = null;
        tavernProduction = null;
        
        if (production != null)
        {
            AtlasManager.SetIconAtlas("Icon_" + production.ItemID, ref spriteProductIcon);
        }
        else
        {
            // Without a production the icon shows no sprite.
            spriteProductIcon.spriteName = string.Empty;
        }

        labelDiamondAmount.text = diamondCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelDiamondFinishAll.text = finishAllCosts.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        // The toggle is set to the stored setting, so ToggleAllowInstantFinishAll finds no
        // difference for this value.
        toggleInstantFinishAll.value = GameManager.Settings.AllowInstantFinishAll;

        // A positive finish-all cost shows the finish-all button in place of cancel; zero shows
        // only cancel.
        if (finishAllCosts > 0)
        {
            finishAllButton.SetActive(true);
            cancelButton.SetActive(false);
        }
        else
        {
            finishAllButton.SetActive(false);
            cancelButton.SetActive(true);
        }
    }

    // =========================================================================
    /// <summary> initialize layout </summary>
    // =========================================================================
    public void Initialize(int diamondCost, int finishAllCosts, TavernManager.TavernProduction tavernProduction = null)
    {       
        Open();

        this.diamondCost = diamondCost;
        diamondFinishAllCost = finishAllCosts;
        this.tavernProduction = tavernProduction;
        // Clearing production makes OnClickFinishAll take the tavern path for this overload.
        production = null;
        treeDecoration = null;
        
        if (tavernProduction != null)
        {
            AtlasManager.SetIconAtlas("Icon_" + tavernProduction.ItemID, ref spriteProductIcon);
        }
        else
        {
            spriteProductIcon.spriteName = string.Empty;
        }

        labelDiamondAmount.text = diamondCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        labelDiamondFinishAll.text = finishAllCosts.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        toggleInstantFinishAll.value = GameManager.Settings.AllowInstantFinishAll;

        if (finishAllCosts > 0)
        {
            finishAllButton.SetActive(true);
            cancelButton.SetActive(false);
        }
        else
        {
            finishAllButton.SetActive(false);
            cancelButton.SetActive(true);
        }
    }


    // =========================================================================
    /// <summary> initialize layout </summary>
    // =========================================================================
    public void Initialize(int diamondCost, DecorationManager.TreeDecoration treeDecoration)
    {       
        Open();

        this.diamondCost = diamondCost;
        this.treeDecoration = treeDecoration;
        production = null;
        tavernProduction = null;
        
        if (treeDecoration != null)
        {
            AtlasManager.SetIconAtlas("Icon_" + treeDecoration.ItemID, ref spriteProductIcon);
        }
        else
        {
            spriteProductIcon.spriteName = string.Empty;
        }

        labelDiamondAmount.text = diamondCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        toggleInstantFinishAll.value = GameManager.Settings.AllowInstantFinishAll;
        // Tree decorations get no finish-all option, only cancel.
        finishAllButton.SetActive(false);
        cancelButton.SetActive(true);
    }
    // =========================================================================
    /// <summary> finish onClick </summary>
    // =========================================================================
    public void OnClickFinish()
    {
        // Dispatch order is tree decoration, then tavern job, then production.
        if (treeDecoration != null)
        {
            DecorationManager.InstantFinishProductionRequest(diamondCost, treeDecoration);
        }
        else if (tavernProduction != null)
        {
            TavernManager.InstantFinishTavernProduction(diamondCost, tavernProduction);
        }
        else
        {
            ProductionManager.InstantFinishProductionRequest(diamondCost, production);
        }
        
        Close();
    }

    // =========================================================================
    /// <summary> finish all onClick </summary>
    // =========================================================================
    public void OnClickFinishAll()
    {
        // Finish-all goes to the tavern when a tavern job is set. Otherwise it goes to productions
        // and passes the stored production, which is null after the tree decoration overload.
        if (tavernProduction != null)
        {
            TavernManager.InstantFinishAllTavernProductions(diamondFinishAllCost);
        }
        else
        {
            ProductionManager.InstantFinishAllProductionsRequest(diamondFinishAllCost, production);
        }

        Close();
    }

    /// <summary> on application pause </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // pause status is false if application is resumed
        if (!pauseStatus)
        {
            // Unity passes false when the app resumes, and the window then closes.
            Close();
        }
    }
   
    // toggle AllowInstantFinishAll Setting
    public void ToggleAllowInstantFinishAll()
    {
        // Toggle Button has changed
        if (GameManager.Settings.AllowInstantFinishAll != this.toggleInstantFinishAll.value)
        {
            // Turning the setting on stores it, closes all popups and opens the note window.
            // Turning it off stores it and sends the options with NetworkRequests.SetOptions.
            // Nothing happens when the toggle and the setting already agree.
            if (!GameManager.Settings.AllowInstantFinishAll && this.toggleInstantFinishAll.value)
            {
                GameManager.Settings.AllowInstantFinishAll = this.toggleInstantFinishAll.value;
                GameManager.ForceCloseAllPopups();
                GameManager.GetGUIElement<GUINoteInstantFinishAll>().Open();
            }
            else
            {
                GameManager.Settings.AllowInstantFinishAll = this.toggleInstantFinishAll.value;
                NetworkRequests.SetOptions();
            }
        }
    }
}
