using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component on popup prefabs. PopupManager requires BackgroundSprite, Label and at least one entry
/// in Buttons.
/// </summary>
public class Popup : MonoBehaviour
{
    // An object that contains all the values for one button
    [Serializable]
    public class ButtonScripts
    {
        public UIButton ButtonScript;
        
		public UILabel LabelScript;
        public UISprite SpriteScript;
    }
    
	public UISprite BackgroundSprite;
	public UILabel Label;
    
    // List of all Buttons
    public List<ButtonScripts> Buttons;

    // List of Elements that needs Depthchanges
    public List<UIWidget> AdditionalElements;
}
