using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Info for a running campaign that changes items: one row per item with the time, experience,
/// amount and worth it changes, and the time the campaign has left.
/// </summary>
public class GUICampaignItemModifier : GUIBase
{
    [SerializeField]
    private UILabel labelTime;

    [SerializeField]
    private GUIItemCount modifierDisplayPrefab;

    [SerializeField]
    private UIGrid grid;

    private CampaignManager.Campaign campaign;

    private List<GUIItemCount> modifierDisplays = new List<GUIItemCount>();

    public void Initialize(CampaignManager.Campaign campaign)
    {
        this.campaign = campaign;

        Open();

        DestroyModifierDisplays();

        foreach (CampaignManager.ItemModifier modifier in campaign.ItemModifiers)
        {
            GUIItemCount modifierDisplay = Instantiate(modifierDisplayPrefab.gameObject).GetComponent<GUIItemCount>();
            modifierDisplay.Initialize("Icon_" + modifier.ItemID, GetModifierText(modifier));
            // Reparenting keeps world scale, so local scale is reset to one to match the grid.
            modifierDisplay.transform.parent = grid.transform;
            modifierDisplay.transform.localScale = Vector3.one;
            modifierDisplays.Add(modifierDisplay);
        }

        grid.repositionNow = true;
    }

    public override void Close()
    {
        DestroyModifierDisplays();

        base.Close();
    }

    /// <summary>
    /// CampaignManager counts TimeRemaining down; it is shown in whole seconds.
    /// </summary>
    private void Update()
    {
        if (campaign != null)
        {
            labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)campaign.TimeRemaining, TimeAddon.TimeFormatOptions.DaysHoursMinutesSeconds, true);
        }
    }

    /// <summary>
    /// The item's name, then one line per change that helps the player: time below 1, experience,
    /// amount and worth above 1. A time of 0.75 reads "-25% ...", an amount of 1.5 "+50% ...".
    /// </summary>
    private string GetModifierText(CampaignManager.ItemModifier modifier)
    {
        string text = TranslationManager.GetTranslation(ProductionManager.GetItemName(modifier.ItemID));

        if (modifier.ModifierTime < 1f)
        {
            text += "\n-" + Mathf.RoundToInt((1f - modifier.ModifierTime) * 100f) + "% " + TranslationManager.GetTranslation("campaign_itemModifier_time");
        }
        if (modifier.ModifierExperience > 1f)
        {
            text += "\n+" + Mathf.RoundToInt((modifier.ModifierExperience - 1f) * 100f) + "% " + TranslationManager.GetTranslation("campaign_itemModifier_experience");
        }
        if (modifier.ModifierAmount > 1f)
        {
            text += "\n+" + Mathf.RoundToInt((modifier.ModifierAmount - 1f) * 100f) + "% " + TranslationManager.GetTranslation("campaign_itemModifier_amount");
        }
        if (modifier.ModifierMoney > 1f)
        {
            text += "\n+" + Mathf.RoundToInt((modifier.ModifierMoney - 1f) * 100f) + "% " + TranslationManager.GetTranslation("campaign_itemModifier_money");
        }

        return text;
    }

    private void DestroyModifierDisplays()
    {
        modifierDisplays.ForEach(obj => Destroy(obj.gameObject));
        modifierDisplays.Clear();
    }
}
