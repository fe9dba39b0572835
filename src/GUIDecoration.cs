/*
 * Shows details for one decoration building and lets the player collect its items or refill it.
 * Initialize fills labels from the decoration, its type and the building. It picks whether collect
 * or refill is shown and adds one drop-chance entry per item to a table. Update refreshes the
 * remaining time once a second, and the collect button is enabled only when the duration has run
 * out. Close destroys the entries so the next Initialize starts with an empty table.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Alvario.Languages;
using Object = UnityEngine.Object;

public class GUIDecoration : GUIBase
{
    [SerializeField]
    private UILabel labelName;

    [SerializeField]
    private UILabel labelDescription;

    [SerializeField]
    private UILabel labelTime;

    [SerializeField]
    private UILabel labelItemCount;

    [SerializeField]
    private UILabel labelExp;

    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UITable table;

    [SerializeField]
    private UIButton buttonCollect;

    [SerializeField]
    private UILabel labelRefillableUsage;

    [SerializeField]
    private UIButton buttonRefill;

    [SerializeField]
    private UILabel labelRefillCost;

    [SerializeField]
    private GUIItemCount decorationItemPercentagePrefab;

    private float timer;

    private readonly List<GUIItemCount> scrollViewElements = new List<GUIItemCount>();
    
    /// <summary>
    /// Also gates Update: nothing refreshes until Initialize has set it.
    /// </summary>
    private DecorationManager.Decoration data { get; set; }

    public void Initialize(DecorationManager.Decoration decoration, DecorationManager.DecorationType decorationType, Building building)
    {
        // Any null argument logs an error and returns before the popup opens.
        if (decoration == null)
        {
            Debug.LogError("Decoration is null");

            return;
        }

        if (decorationType == null)
        {
            Debug.LogError("DecorationType is null");

            return;
        }
        
        if (building == null)
        {
            Debug.LogError("Building is null");

            return;
        }

        this.data = decoration;
        
        this.Open();
        
        this.labelName.text = TranslationManager.GetTranslation(building.Data.Name);
        AtlasManager.SetIconAtlas("Icon_b_" + building.Data.Type, ref this.spriteIcon);
        // The duration is truncated to whole seconds, e.g. 59.9 shows as 59.
        this.labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)decoration.Duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
        this.labelExp.text = decorationType.Exp.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        this.labelItemCount.text = decorationType.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        if (decoration is DecorationManager.RefillableDecoration)
        {
            DecorationManager.RefillableDecoration refillableDecoration = decoration as DecorationManager.RefillableDecoration;

            this.labelDescription.text = TranslationManager.GetTranslation("popup_decoration_descRefillable");

            this.labelRefillableUsage.gameObject.SetActive(true);
            this.labelRefillableUsage.text = TranslationManager.GetTranslation("popup_decoration_refillCycles").Replace("%%VARIABLE%%", refillableDecoration.Cycles + "/" + refillableDecoration.CyclesMax);

            // Refill replaces collect only when every cycle is used. E.g. "3/3" shows the refill
            // button with its money cost, while "2/3" shows collect.
            if (refillableDecoration.Cycles < refillableDecoration.CyclesMax)
            {
                this.buttonRefill.gameObject.SetActive(false);
                this.buttonCollect.gameObject.SetActive(true);
            }
            else
            {
                this.buttonRefill.gameObject.SetActive(true);
                this.buttonCollect.gameObject.SetActive(false);

                this.labelRefillCost.text = decorationType.RefillMoneyCost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
            }
        }
        else
        {
            this.labelDescription.text = TranslationManager.GetTranslation("popup_decoration_desc");
            this.labelRefillableUsage.gameObject.SetActive(false);
            this.buttonRefill.gameObject.SetActive(false);
            this.buttonCollect.gameObject.SetActive(true);
        }

        foreach (DecorationManager.DropChance dropChance in decorationType.DropChances)
        {
            GUIItemCount itemCount = Object.Instantiate(this.decorationItemPercentagePrefab.gameObject).GetComponent<GUIItemCount>();
            itemCount.transform.parent = this.table.transform;
            itemCount.transform.localScale = Vector3.one;
            // The chance gets a percent sign appended, e.g. 25 becomes "25%".
            itemCount.Initialize("Icon_" + dropChance.ItemID, dropChance.Chance + "%");
            scrollViewElements.Add(itemCount);
        }

        // Asks the table to lay out the newly added entries.
        this.table.repositionNow = true;

        // Runs once now so time and button state are right before the first one-second tick.
        this.UpdateDisplay();
    }

    public void OnClickRefill()
    {
        DecorationManager.RefillDecorationRequest(this.data);

        this.Close();
    }

    public void OnClickCollect()
    {
        DecorationManager.CollectDecorationItemRequest(this.data);

        this.Close();
    }

    public override void Close()
    {
        this.scrollViewElements.ForEach(obj => Object.Destroy(obj.gameObject));
        this.scrollViewElements.Clear();

        base.Close();
    }

    private void Update()
    {
        if (this.data == null)
        {
            return;
        }

        this.timer += Time.deltaTime;
        if (this.timer >= 1)
        {
            // Resetting to 0 drops the fraction over one second, so ticks run slightly later than
            // exact seconds.
            this.timer = 0;
            this.UpdateDisplay();
        }
    }

    private void UpdateDisplay()
    {
        this.labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)this.data.Duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);

        // A hidden collect button, as in refill mode, is left unchanged.
        if (this.buttonCollect.gameObject.activeSelf)
        {
            bool isEnabled = this.data.Duration <= 0;
            // Only writes when the state actually changes.
            if (this.buttonCollect.isEnabled != isEnabled)
            {
                this.buttonCollect.isEnabled = isEnabled;
            }
        }
    }
}
