using UnityEngine;

/// <summary>
/// This class provides the logic for the GUI-Element "GUIEventGiftReward".
/// </summary>
public class GUIEventGiftReward : GUIBase
{

    #region UnityEditor Variables

    /// <summary>
    /// The sprite to display the current event character.
    /// </summary>
    [SerializeField] private UISprite spriteCharacter;

    /// <summary>
    /// The label to display the amount of hearts which get rewarded.
    /// </summary>
    [SerializeField] private UILabel labelHearts;

    #endregion

    /// <summary>
    /// The atlas of the event.
    /// </summary>
    private UIAtlas atlas;

    /// <summary>
    /// A single heart hides the x1 label, but its text is still set.
    /// </summary>
    public void Initialize(int hearts)
    {
        Open();

        labelHearts.text = "x" + hearts;
        labelHearts.gameObject.SetActive(hearts > 1);

        // Load the event atlas once to display the event character.
        if (atlas == null)
        {
            // The atlas loads once per instance. If the resource is missing, it is tried again on
            // the next call.
            GameObject atlasGameObject = (GameObject)Resources.Load("Interface/EventAtlas_Weihnachtsaktion 2018");
            if (atlasGameObject != null)
            {
                atlas = atlasGameObject.GetComponent<UIAtlas>();
                spriteCharacter.atlas = atlas;
                spriteCharacter.spriteName = "Eventpage_Left";
            }
        }
    }
}
