/// <summary>
/// Follows the tutorial step the server sends. Step 0 means no tutorial is running. Every other
/// step opens its popup, where the tutorial character explains the step; after Continue a short
/// hint for the step stays on screen until the server, told the step is read, sends the next one.
/// </summary>
public static class TutorialManager
{
    private static int tutorialStep;

    /// <summary>
    /// News windows wait while this is true.
    /// </summary>
    public static bool TutorialActive
    {
        get { return tutorialStep > 0; }
    }

    /// <summary>
    /// Texts come from the keys tutorial_head (top header of every step) and
    /// tutorial_[step]_head, _desc and _info. Reaching step 0 from a running tutorial reports the
    /// finished tutorial to install tracking.
    /// </summary>
    public static void SetTutorial(int tutorial)
    {
        bool wasActive = TutorialActive;
        tutorialStep = tutorial;

        GameManager.GetGUIElement<GUITutorialInfo>().Close();

        if (TutorialActive)
        {
            GameManager.GetGUIElement<GUITutorialScreen>().Initialize("Character_tutorial",
                TranslationManager.GetTranslation("tutorial_" + tutorialStep + "_head"),
                TranslationManager.GetTranslation("tutorial_" + tutorialStep + "_desc"),
                TranslationManager.GetTranslation("tutorial_head"));
        }
        else
        {
            // A player without a tutorial (one switched to) sees no step's popup.
            GameManager.GetGUIElement<GUITutorialScreen>().Close();
            if (wasActive)
            {
                MobileAppTrackingManager.TriggerEventTutorialFinished();
            }
        }
    }

    /// <summary>
    /// Closes the step's popup, leaves its hint on screen and moves the tutorial on.
    /// </summary>
    public static void ClosePopup()
    {
        GameManager.GetGUIElement<GUITutorialScreen>().Close();
        GameManager.GetGUIElement<GUITutorialInfo>().Initialize(TranslationManager.GetTranslation("tutorial_" + tutorialStep + "_info"));
        NetworkRequests.FinishTutorialStep(tutorialStep);
    }
}
