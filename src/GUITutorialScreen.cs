/*
 * Full tutorial screen. Initialize opens it and sets the character sprite and the three texts.
 * Continue hands control back to TutorialManager, which closes the popup.
 */
using UnityEngine;

public class GUITutorialScreen : GUIBase
{

    [SerializeField]
    private UISprite spriteTutorialCharacter;
    [SerializeField]
    private UILabel labelTutorialHeaderTop;
    [SerializeField]
    private UILabel labelTutorialHeader;
    [SerializeField]
    private UILabel labelTutorialDescription;

    /// <summary>
    /// The argument order differs from the label order on screen: the top header comes last.
    /// </summary>
    public void Initialize(string spriteTutorialCharacterName, string textTutorialHeader, string textTutorialDescription, string textTutorialHeaderTop)
    {
        Open();

        spriteTutorialCharacter.spriteName = spriteTutorialCharacterName;
        labelTutorialHeaderTop.text = textTutorialHeaderTop;
        labelTutorialHeader.text = textTutorialHeader;
        labelTutorialDescription.text = textTutorialDescription;
    }

    public void ClickContinue()
    {
        TutorialManager.ClosePopup();
    }
}
