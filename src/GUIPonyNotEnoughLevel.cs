/*
 * Opens a popup showing either the pony teaser text or the not-enough-level text, chosen by
 * isTeaser.
 */
using UnityEngine;

public class GUIPonyNotEnoughLevel : GUIBase
{
    [SerializeField] private UILabel labelDescription;
    public void Initialize(bool isTeaser)
    {
        Open();
        labelDescription.text = isTeaser ? TranslationManager.GetTranslation("popup_pony_teaser") : TranslationManager.GetTranslation("popup_pony_notEnoughlevel");
    }
}
