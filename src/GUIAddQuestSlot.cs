using UnityEngine;
using Alvario.Languages;

/// <summary>
/// Confirmation for buying one more customer slot, at the trading post or on the pony board.
/// Which one follows the game state, as in GUIDeleteQuest.
/// </summary>
public class GUIAddQuestSlot : GUIBase
{
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UILabel labelDiamondAmount;
    [SerializeField]
    private UISprite spriteTrading;
    [SerializeField]
    private UISprite spritePony;

    public void Initialize()
    {
        bool isTrading = GameManager.ActualGameState == GameManager.GameState.Trading;

        this.spriteTrading.gameObject.SetActive(isTrading);
        this.spritePony.gameObject.SetActive(!isTrading);

        this.Open();

        if (isTrading)
        {
            this.labelDescription.text = TranslationManager.GetTranslation("popup_addQuestSlot_desc");
            this.labelDiamondAmount.text = TradingManager.SlotCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
        else
        {
            this.labelDescription.text = TranslationManager.GetTranslation("popup_addPonyQuestSlot_desc");
            this.labelDiamondAmount.text = PonyManager.NextSlotCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
    }

    public void OnClickAddQuestSlot()
    {
        // Both managers check the coins and open the not-enough-currency window themselves.
        if (GameManager.ActualGameState == GameManager.GameState.Trading)
        {
            TradingManager.AddQuestSlotRequest();
        }
        else
        {
            PonyManager.AddQuestSlotRequest();
        }

        this.Close();
    }
}
