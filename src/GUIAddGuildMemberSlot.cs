using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Confirmation for unlocking one more guild member slot, paid from the guild's money or its
/// premium cash.
/// </summary>
public class GUIAddGuildMemberSlot : GUIBase
{
    [SerializeField]
    private UILabel labelPrice;

    [SerializeField]
    private UISprite spriteCurrency;

    private bool isPremiumSlot;

    public void Open(bool isPremiumSlot)
    {
        this.isPremiumSlot = isPremiumSlot;

        Open();

        if (isPremiumSlot)
        {
            labelPrice.text = GuildManager.MyGuild.NextSlotHCPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            spriteCurrency.spriteName = "Diamant";
        }
        else
        {
            labelPrice.text = GuildManager.MyGuild.NextSlotVCPrice.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            spriteCurrency.spriteName = "upcoin";
        }
    }

    public void OnClickBuy()
    {
        // GuildManager checks the guild's cash and shows its own popup when it is short.
        Close();
        GuildManager.BuyMemberSlot(isPremiumSlot);
    }
}
