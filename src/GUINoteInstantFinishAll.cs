/*
 * Asks whether instant finish for all may be allowed and writes the answer to
 * GameManager.Settings. It refreshes the settings window if that window is open.
 */
using UnityEngine;
using Alvario.Languages;

public class GUINoteInstantFinishAll : GUIBase {
    
    [SerializeField]
    private UILabel labelDescription;
    
    public override void Open() {
        labelDescription.text = TranslationManager.GetTranslation("popup_noteInstantFinishAll");
		
        base.Open();
    }
    
    public void OnClickYes() {
        GameManager.Settings.AllowInstantFinishAll = true;
        NetworkRequests.SetOptions();
        
        if (GameManager.GetGUIElement<GUISettings>().IsOpen) {
            GameManager.GetGUIElement<GUISettings>().UpdateInfo();
        }
        
        Close();
    }
    
    public void OnClickNo() {
        // Unlike OnClickYes, this sends no SetOptions request.
        GameManager.Settings.AllowInstantFinishAll = false;

        if (GameManager.GetGUIElement<GUISettings>().IsOpen) {
            GameManager.GetGUIElement<GUISettings>().UpdateInfo();
        }
        
        Close();
    }
}
