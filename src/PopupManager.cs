using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows stacked NGUI popups. The newest popup is always the last entry in activePopups.
/// </summary>
public class PopupManager : MonoBehaviour {

    // Class for simple buttons with callback to functions in a script
    public class PopupButton
    {
        public string Text;
        public MonoBehaviour MethodTarget;
        public string MethodName;

        /// <summary>
        /// A button without a target gets the close action assigned when the popup is built.
        /// </summary>
        public PopupButton(string text, MonoBehaviour methodTarget = null, string methodName = "")
        {
            Text = text;
            MethodTarget = methodTarget;
            MethodName = methodName;
        }

        public EventDelegate GetEventDelegate()
        {
            return new EventDelegate(MethodTarget, MethodName);
        }
    }
    
    // The instance itself
    private static PopupManager instance = null;

    // List of prefabs for instantiating
    public List<Popup> PopupPrefabs;

    // Depth of the base-level of the popups
    public int Depth;

    // UIRoot of the scene
    private UIRoot uiRoot
    {
        get
        {
            // Always uses the first UIRoot in the scene.
            if (UIRoot.list[0] != null)
            {
                return UIRoot.list[0];
            }
            Debug.LogWarning("There is no NGUI-UIRoot script in the scene");
            return null;
        }
    }

    // List of all open popups
    private List<Popup> activePopups;

    // Actual screen resolution
    private Vector2 screenResolution;
    
    // Kind of popup
    private int popupNumber = 0;

	// controls whether the Popup closes after every click or just when you say so
	private bool closeAfterEveryClick = true;

    // Methods that will be executed on Open or Close
    private EventDelegate eventPopupOpen;
    private EventDelegate eventPopupClose;
    
    // Regular position of the popup when opened
    private Vector2 regularPosition = new Vector2();
    
    // Set instance and create list
    void Awake()
    {
        instance = this;
        
        // Create list
        activePopups = new List<Popup>();
    }
    
    // On Start
    void Start()
    {
        // Set the screen resolution 
        SetScreenResolution();

        // Resets to closing after every click whenever the manager starts, overriding any earlier
        // setting.
        closeAfterEveryClick = true;
    }
        
    // Function for creating a new popup 
    public static Popup NewPopup(string message, string buttonText)
    {
        List<PopupButton> list = new List<PopupButton>();
        list.Add(new PopupButton(buttonText));
        return NewPopup(message, list);
    }

    public static Popup NewPopup(string message, PopupButton firstButton, PopupButton secondButton)
    {
        List<PopupButton> list = new List<PopupButton>();
        list.Add(firstButton);
        list.Add(secondButton);
        return NewPopup(message, list);
    }

    public static Popup NewPopup(string message, List<PopupButton> buttonList)
    {
        // Uses the prefab index selected with ChangePopupNumber.
        return NewPopup(message, buttonList, instance.popupNumber);
    }

    /// <summary>
    /// popupNumber must be a valid index into PopupPrefabs. It is not range-checked here.
    /// </summary>
    public static Popup NewPopup(string message, List<PopupButton> buttonList, int popupNumber)
    {
        // Check if everything is valid for creating a popup
        if (instance.IsEverythingValid(instance.PopupPrefabs[popupNumber]))
        {
            // Instantiate new popup
            Popup newPopup = Instantiate(instance.PopupPrefabs[popupNumber]);
            
            // Add to list
            instance.activePopups.Add(newPopup);
            
            // Position the new popup
            instance.PositionPopup(newPopup);
            
            // Set text
            newPopup.Label.text = message;
            
            // Position and initialisation of the buttons
            for (int i = 0; i < newPopup.Buttons.Count; i++)
            {
                // Prefab buttons without a matching entry are destroyed. Entries beyond the
                // prefab's button count are ignored.
                if (i < buttonList.Count)
                {
                    // Writes the close action into the caller's PopupButton object.
                    if (buttonList[i].MethodTarget == null)
                    {
                        buttonList[i].MethodTarget = instance;
                        buttonList[i].MethodName = "ClosePopup";
                    }
                    else if(instance.closeAfterEveryClick)
                    {
                        // Add event
                        newPopup.Buttons[i].ButtonScript.onClick.Add(new EventDelegate(instance, "ClosePopup"));
                    }

                    // Add event
                    newPopup.Buttons[i].ButtonScript.onClick.Add(buttonList[i].GetEventDelegate());

                    // Set text
                    newPopup.Buttons[i].LabelScript.text = buttonList[i].Text;
                }
                else
                {
                    // Destroy Button if there isn't an eventmethod for it
                    Destroy(newPopup.Buttons[i].ButtonScript.gameObject);
                }
            }

            // Execute Method that is waiting on Opening of the popup
            if (instance.eventPopupOpen != null && instance.eventPopupOpen.isValid)
            {
                // Runs once the popup is fully built and positioned.
                instance.eventPopupOpen.Execute();
            }
            return newPopup;
        }
        return null;
    }

    public static void CloseNewestPopup()
    {
        instance.ClosePopup();
    }
    public static bool CloseAllPopups()
    {
        bool any = false;
        // Closes at most 99 popups, newest first. The close event fires once per popup.
        for (int i = 1; i < 100; i++)
        {
            if (instance.activePopups.Count > 0)
            {
                instance.ClosePopup(instance.activePopups.Count - 1);
                any = true;
            }
            else
            {
                break;
            }
        }

        return any;
    }

    // Closing for NGUI-Events
    public void ClosePopup()
    {
        // Always closes the newest popup. At least one popup must be open.
        ClosePopup(instance.activePopups.Count - 1);
    }

    // closing with number as parameter
    public void ClosePopup(int index)
    {
        // Get Object
        Popup closedPopup = instance.activePopups[index];

        // Remove from list
        instance.activePopups.Remove(closedPopup);

        // Destroy
        Destroy(closedPopup.gameObject);
        

        // Execute Method that is waiting on Closing of the Popup
        if (instance.eventPopupClose != null && instance.eventPopupClose.isValid)
        {
            instance.eventPopupClose.Execute();
        }
    }

    public static void ChangePopupNumber(int number)
    {
        // An invalid index keeps the previously selected prefab.
        if(instance.PopupPrefabs.Count > number && instance.PopupPrefabs[number] != null)
        {
            instance.popupNumber = number;
        }
        else
        {
            Debug.Log("There is no Popup Prefab at this index");
        }
    }
    
    // Clearing the method in Event-Open
    public static void ChangeEventPopupOpen()
    {
        if (instance.eventPopupOpen != null)
        {
            instance.eventPopupOpen.Clear();
            instance.eventPopupOpen = null;
        }
    }
    public static void ChangeEventPopupOpen(EventDelegate eventPopupOpen)
    {
        // The old delegate is cleared before the new one is stored.
        ChangeEventPopupOpen();
        instance.eventPopupOpen = eventPopupOpen;
    }

    // Clearing the method in Event-Close
    public static void ChangeEventPopupClose()
    {
        if (instance.eventPopupClose != null)
        {
            instance.eventPopupClose.Clear();
            instance.eventPopupClose = null;
        }
    }
    public static void ChangeEventPopupClose(EventDelegate eventPopupClose)
    {
        ChangeEventPopupClose();
        instance.eventPopupClose = eventPopupClose;
    }

    public static void ChangeRegularPosition(float xPos, float yPos)
    {
        // The arguments are fractions of half the screen. With a resolution of 1280x720, (0.5, -1)
        // gives (320, -360).
        instance.regularPosition = new Vector2(instance.screenResolution.x * .5f * xPos, instance.screenResolution.y * .5f * yPos);
    }

    public static void ChangeClosingPopupAfterEveryButtonClick(bool closeAfterEveryClick)
    {
        instance.closeAfterEveryClick = closeAfterEveryClick;
    }

    public static int GetPopupsOpenCount()
    {
        return instance.activePopups.Count;
    }
    
    // Loads UIRoot and sets the screen resolution
    private void SetScreenResolution()
    {
        // Converts to NGUI virtual units. With activeHeight 720 on a 1920x1080 screen, the scale
        // is 0.667, giving 1280x720. This is computed only once, in Start.
        float scale = (float)uiRoot.activeHeight / (float)Screen.height;
        screenResolution.x = Mathf.Ceil(Screen.width * scale);
        screenResolution.y = Mathf.Ceil(Screen.height * scale);
    }
    
    // Positions the newly opened popup
    private void PositionPopup(Popup popup)
    {
        // Change position and parent of popup
        popup.transform.parent = transform;
        popup.transform.localScale = new Vector3(1, 1, 1);
        // The popup is already in the list here, so the first popup has no offset. The third is
        // shifted 20 units left and 20 units down.
        popup.transform.localPosition = new Vector3(regularPosition.x - 10 * (activePopups.Count-1), regularPosition.y - 10 * (activePopups.Count - 1), 0);
        
        // Change the depth values to match the position within all other popups
        int depth = Depth + activePopups.Count * 3;
        popup.BackgroundSprite.depth = depth;
        popup.Label.depth = depth + 1;
        
        // Position elements
        for (int j = 0; j < popup.Buttons.Count; j++)
        {
            popup.Buttons[j].LabelScript.depth = depth + 2;
            popup.Buttons[j].SpriteScript.depth = depth + 1;
        }

        if (popup.AdditionalElements != null)
        {
            foreach (UIWidget element in popup.AdditionalElements)
            {
                element.depth = depth + 1;
            }
        }
    }
    
    private bool IsEverythingValid(Popup popupPrefab)
    {
        // Rejecting the popup if there is no Sprite as Background or there is no UILabel
        if (uiRoot != null)
        {
            // Only the prefab is checked. Button entries must still have ButtonScript, LabelScript
            // and SpriteScript set.
            if (popupPrefab.BackgroundSprite != null && popupPrefab.Label != null)
            {
                if (popupPrefab.Buttons != null && popupPrefab.Buttons.Count > 0)
                {
                    return true;
                }
                else
                {
                    Debug.LogWarning("You need at least one button in your Popup-Script");
                }
            }
            else
            {
                Debug.LogWarning("You need a Background Sprite and a Label in your Popup-Script");
            }
        }
        return false;
    }
}
