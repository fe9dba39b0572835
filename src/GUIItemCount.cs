/*
 * Sets an icon and a count label for an item, with overloads for an item record, an icon name with
 * an optional number, and an icon name with free text.
 */
using UnityEngine;
using Alvario.Languages;

public class GUIItemCount : MonoBehaviour
{
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UILabel labelCount;

    public void Initialize(ProductionManager.Item item)
    {
        // A null item hides the count and leaves the previous icon in place.
        if (item != null)
        {
            AtlasManager.SetIconAtlas("Icon_" + item.ItemID, ref spriteIcon);
            labelCount.gameObject.SetActive(true);
            labelCount.text = item.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
        else
        {
            labelCount.gameObject.SetActive(false);
        }
    }

    public void Initialize(string iconName, int? itemAmount = null)
    {
        // should be set -> only leave it as it was
        if (!string.IsNullOrEmpty(iconName))
        {
            AtlasManager.SetIconAtlas(iconName, ref spriteIcon);
        }

        // A null amount hides the label, while 0 still shows as 0.
        if (itemAmount != null)
        {
            labelCount.gameObject.SetActive(true);
            labelCount.text = itemAmount.Value.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
        else
        {
            labelCount.gameObject.SetActive(false);
        }
    }

    public void Initialize(string iconName, string text)
    {
        // should be set -> only leave it as it was
        if (!string.IsNullOrEmpty(iconName))
        {
            AtlasManager.SetIconAtlas(iconName, ref spriteIcon);
        }

        // Unlike the other overloads, this one never changes whether the label is active, so a
        // label hidden earlier stays hidden.
        labelCount.text = text;
    }

}
