/*
 * Popup for a full silo or shelter. The jump action closes it and any open window, triggers the
 * first storage building of the matching kind and opens the upgrade menu.
 */
using System;
using UnityEngine;

public class GUIFullStorage : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;

    [SerializeField]
    private UIButton buttonJump;

    [SerializeField]
    private UILabel labelButtonJump;

    private bool isSilo;

    public void Initialize(bool isSilo)
    {
        Open();
        this.isSilo = isSilo;
        // Selects the key pair, for example popup_fullSilo_desc and popup_fullSilo_btn.
        string storageType = isSilo ? "Silo" : "Shelter";
        this.labelDescription.text = TranslationManager.GetTranslation("popup_full" + storageType + "_desc");
        // The jump button is disabled while a friend's farm is being visited.
        this.buttonJump.isEnabled = !GameManager.ActualVisitedFriendID.HasValue;
        this.labelButtonJump.text = TranslationManager.GetTranslation("popup_full" + storageType + "_btn");
    }

    public void JumpToStorage()
    {
        Close();
        GameManager.CloseOpenWindow(false);
        BuildingManager.Buildings.Find(obj => obj is BuildingStorage && ((BuildingStorage)obj).IsSilo == this.isSilo).Action();
        UpgradeManager.InitializeMenu();
    }
}
