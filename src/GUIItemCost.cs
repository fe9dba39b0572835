/*
 * Shows one cost entry as held/needed with an icon, switches between the valid and invalid mark
 * and label colour, and returns whether the held amount covers the cost.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIItemCost : MonoBehaviour
{
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UISprite spriteValid;
    [SerializeField] private UISprite spriteInvalid;
    [SerializeField] private UILabel labelCost;
    [SerializeField] private Color colorValid;
    [SerializeField] private Color colorInvalid;

    public bool Initialize(string iconName, int amount, int cost)
    {
        AtlasManager.SetIconAtlas(iconName, ref spriteIcon);
        // Holding exactly the cost counts as enough: 5 held against a cost of 5 returns true. Both
        // branches write the same text, e.g. 3/5, and differ only in the mark, the colour and the
        // result.
        if (amount >= cost)
        {
            spriteValid.gameObject.SetActive(true);
            spriteInvalid.gameObject.SetActive(false);
            labelCost.color = colorValid;
            labelCost.text = amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + cost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            return true;
        }
        else
        {
            spriteValid.gameObject.SetActive(false);
            spriteInvalid.gameObject.SetActive(true);
            labelCost.color = colorInvalid;
            labelCost.text = amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + "/" + cost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            return false;
        }
    }

}
