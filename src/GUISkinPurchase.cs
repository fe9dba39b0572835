/*
 * Popup that shows one skin's icon, headline, description and price, and buys it on confirm.
 * Initialize picks icon and translation keys by the config's type, shows the price in coins or
 * diamonds, then opens itself. OnClickPurchase closes the popup and calls SkinManager.BuySkin with
 * the stored config's ID.
 */
using Alvario.Languages;
using UnityEngine;

public class GUISkinPurchase : GUIBase
{
    private SkinManager.SkinConfigElement config;
    private ProductionManager.Pony ponydata;

    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UILabel labelHeadline;
    [SerializeField]
    private UILabel labelPurchaseButton;
    [SerializeField]
    private UISprite spriteCurrency;
    [SerializeField]
    private UISprite spriteSkin;

    public void Initialize(SkinManager.SkinConfigElement config, ProductionManager.Pony ponydata = null)
    {
        this.config = config;
        this.ponydata = ponydata;

        // The Building case sets no icon or text; the default case uses the same keys as Animal.
        switch (config.ConfigType)
        {
            case SkinManager.SkinType.Animal:
                // ReferenceID 5 and Name "Gold" give icon "Icon_a_5_Gold" and keys "animal_5_Gold"
                // and "animal_5_Gold_description".
                AtlasManager.SetIconAtlas("Icon_a_" + config.ReferenceID + "_" + config.Name, ref this.spriteSkin);

                this.labelHeadline.text = TranslationManager.GetTranslation("animal_" + config.ReferenceID + "_" + config.Name);
                this.labelDescription.text = TranslationManager.GetTranslation("animal_" + config.ReferenceID + "_" + config.Name + "_description");
                break;
            case SkinManager.SkinType.Building:
                break;
            case SkinManager.SkinType.Pony:
                AtlasManager.SetIconAtlas("Icon_p_" + config.Name, ref this.spriteSkin);

                this.labelHeadline.text = TranslationManager.GetTranslation("pony_" + config.Name);
                this.labelDescription.text = TranslationManager.GetTranslation("pony_" + config.Name + "_description");
                break;
            default:
                AtlasManager.SetIconAtlas("Icon_a_" + config.ReferenceID + "_" + config.Name, ref this.spriteSkin);

                this.labelHeadline.text = TranslationManager.GetTranslation("animal_" + config.ReferenceID + "_" + config.Name);
                this.labelDescription.text = TranslationManager.GetTranslation("animal_" + config.ReferenceID + "_" + config.Name + "_description");
                break;
        }

        // The coin price is shown when PriceMoney is above 0, otherwise the diamond price. "N0"
        // adds group separators for the system language, e.g. 12500 becomes "12,500" in English.
        this.labelPurchaseButton.text = config.PriceMoney > 0 ? config.PriceMoney.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) : config.PricePremium.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        // The currency icon follows the same rule as the price text above.
        AtlasManager.SetIconAtlas(config.PriceMoney > 0 ? "upcoin" : "Diamant", ref this.spriteCurrency);

        this.Open();
    }

    public void OnClickClose()
    {
        Close();
    }

    public void OnClickPurchase()
    {
        // Closes first, then sends the purchase for the stored config's ID.
        this.Close();
        SkinManager.BuySkin(config.ID);
    }
}
