/*
 * Drives one slot widget of a production ring menu, showing a pony or slot as eating, on tour,
 * tired, ready, upgradable or empty. Initialize hides every optional element, loads icons, turns
 * on the subset for the given state and calls UpdateInfo once. Update then refreshes countdowns
 * once per second while Eating or OnTour, and in Tired polls the chosen recipe each frame to show
 * a projected production time. When a countdown runs out, UpdateInfo calls
 * ProductionManager.InitializeRingMenu. The click handlers pass dataPony, slotID and the skin
 * fields set by SetSkinButton on to other GUI elements or network requests.
 */
using System;
using UnityEngine;

public class GUIRingMenuPonyProduction : MonoBehaviour
{
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UIWidget timeDisplay;
    [SerializeField]
    private UILabel timeText;
    [SerializeField]
    private UIProgressBar progressBar;
    [SerializeField]
    private UIButton buttonProgressBar;
    [SerializeField]
    private UIButton buttonInstantFinish;
    [SerializeField]
    private UISprite spritePlus;
    [SerializeField]
    private UISprite spriteOnTour;
    [SerializeField]
    private UISprite spriteEating;
    [SerializeField]
    private UISprite spriteSleeping;
    [SerializeField]
    private UISprite spriteQualityLevel;
    [SerializeField]
    private GameObject containerNextProduction;
    [SerializeField]
    private UILabel labelNextProductionTime;
    [SerializeField]
    private UIButton buttonAbortProduction;
    [SerializeField]
    private UIButton buttonSellAnimal;
    [SerializeField]
    private UIButton buttonSetSkin;
    [SerializeField]
    private UISprite spriteEmptySlotGraphic;
    /// <summary>
    /// Pony shown by this slot; it may be null, so Quality sprite and icon loading are skipped for
    /// empty slots.
    /// </summary>
    private ProductionManager.Pony dataPony;
    private GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState state;
    /// <summary>
    /// Seconds left until the next UpdateInfo refresh while Eating or OnTour; Initialize and Update
    /// reset it to 1.
    /// </summary>
    private float timer;
    /// <summary>
    /// Widget slot index, one lower than the pony data's SlotID: slotID 0 matches a pony with
    /// SlotID 1, hence the + 1 and - 1 in the lookups below.
    /// </summary>
    private int slotID;
    /// <summary>
    /// Skin type and both IDs are filled by SetSkinButton and only read by OnClickSetSkin, which is
    /// reachable only once SetSkinButton has shown the button.
    /// </summary>
    private SkinManager.SkinType skinType;
    private int skinReferenceID;
    private int skinBuildingID;
    /// <summary>
    /// Starts true; when false, Upgrade hides the whole widget and UpdateInfo disables every button
    /// in the Eating state.
    /// </summary>
    private bool isEnabled = true;

    public void Initialize(ProductionManager.Pony pony, GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState state, int slotID = 0)
    {
        this.dataPony = pony;
        this.state = state;
        this.slotID = slotID;
        // All optional parts are switched off first, so each state case below only has to enable
        // what it needs, whatever a previous Initialize left on.
        base.gameObject.SetActive(true);
        this.progressBar.gameObject.SetActive(false);
        this.timeDisplay.gameObject.SetActive(false);
        this.spritePlus.gameObject.SetActive(false);
        this.spriteOnTour.gameObject.SetActive(false);
        this.spriteEating.gameObject.SetActive(false);
        this.spriteSleeping.gameObject.SetActive(false);
        this.icon.gameObject.SetActive(false);
        this.containerNextProduction.SetActive(false);
        this.buttonAbortProduction.gameObject.SetActive(false);
        this.buttonSellAnimal.gameObject.SetActive(false);
        this.spriteEmptySlotGraphic.gameObject.SetActive(false);
        this.spriteQualityLevel.gameObject.SetActive(pony != null);
        if (pony != null)
        {
            // A positive Skin is a skin config ID; its Name is appended to the atlas key, so
            // PonyID 3 with a skin named Winter gives "Icon_p_3_Winter", while no skin gives
            // "Icon_p_3".
            if (pony.Skin > 0)
            {
                AtlasManager.SetIconAtlas(string.Concat(new object[]
                {
                    "Icon_p_",
                    pony.PonyID,
                    "_",
                    SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == pony.Skin).Name
                }), ref this.icon);
            }
            else
            {
                AtlasManager.SetIconAtlas("Icon_p_" + pony.PonyID, ref this.icon);
            }
            this.spriteQualityLevel.spriteName = "QualityLevel_" + pony.PonyID;
        }
        if (this.buttonSetSkin != null)
        {
            this.buttonSetSkin.gameObject.SetActive(false);
        }
        // Undoes the 1.4 enlargement CheckForChosenRecipe applies while a recipe is chosen.
        base.transform.localScale = Vector3.one;
        // The first refresh from Update comes one second from now; the UpdateInfo call at the end
        // fills the display immediately.
        this.timer = 1f;
        switch (state)
        {
            case GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Eating:
                {
                    this.progressBar.gameObject.SetActive(true);
                    this.timeDisplay.gameObject.SetActive(true);
                    this.icon.gameObject.SetActive(true);
                    this.spriteEating.gameObject.SetActive(true);
                    // FeedEnd is read as the remaining feeding seconds, so instant finish and the
                    // buttons are only offered while feeding is still running.
                    this.buttonInstantFinish.gameObject.SetActive(this.dataPony.FeedEnd > 0.0);
                    this.buttonProgressBar.isEnabled = (this.isEnabled && this.dataPony.FeedEnd > 0.0);
                    this.buttonInstantFinish.isEnabled = (this.isEnabled && this.dataPony.FeedEnd > 0.0);
                    this.buttonAbortProduction.isEnabled = (this.isEnabled && this.dataPony.FeedEnd > 0.0);
                    break;
                }
            // The progress bar stays hidden on tour; only the remaining travel time is shown.
            case GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.OnTour:
                this.timeDisplay.gameObject.SetActive(true);
                this.icon.gameObject.SetActive(true);
                this.spriteOnTour.gameObject.SetActive(true);
                this.buttonInstantFinish.gameObject.SetActive(true);
                this.buttonProgressBar.isEnabled = true;
                this.buttonInstantFinish.isEnabled = true;
                break;
            case GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Tired:
                this.buttonSellAnimal.gameObject.SetActive(true);
                this.spriteSleeping.gameObject.SetActive(true);
                this.SetGraphicForEmptySlot();
                this.SetSkinButton();
                break;
            case GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Ready:
                // Selling from the ready state is only offered in a pony stable that holds a pony
                // in this slot.
                this.buttonSellAnimal.gameObject.SetActive(
                    GameManager.SelectedBuilding is BuildingPonyStable &&
                    ProductionManager.Ponys.Exists((ProductionManager.Pony obj) => obj.BuildingID == GameManager.SelectedBuilding.Data.ID && obj.SlotID == this.slotID + 1 ));
                this.SetGraphicForEmptySlot();
                this.SetSkinButton();
                break;
            case GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Upgrade:
                // A disabled upgrade slot is not shown at all instead of being shown greyed out.
                if (this.isEnabled)
                    this.spritePlus.gameObject.SetActive(true);
                else
                    base.gameObject.SetActive(false);
                break;
            case GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.None:
                this.SetGraphicForEmptySlot();
                break;
        }
        // For states with no countdown this runs the final branch of UpdateInfo, which hides the
        // time display and instant-finish button and zeroes the progress bar.
        this.UpdateInfo();
    }

    /// <summary>
    /// The GUIPonyAccelerate element is given either a pony or a customer, with the other set to
    /// null, before the cost request is sent.
    /// </summary>
    public void OnClickFinishInstant()
    {
        if (this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Eating)
        {
            if (this.dataPony != null)
            {
                GameManager.GetGUIElement<GUIPonyAccelerate>().Customer = null;
                GameManager.GetGUIElement<GUIPonyAccelerate>().Pony = this.dataPony;
                // Feeding acceleration is priced by building ID and the pony's own SlotID, not by
                // this widget's slotID.
                NetworkRequests.GetPonyAccelerateFeedingMoney(this.dataPony.BuildingID, this.dataPony.SlotID);
            }
        }
        else if (this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.OnTour)
        {
            if (this.dataPony != null)
            {
                // Tour skipping is priced per customer; if no customer matches the pony's
                // CustomerID, the click does nothing.
                PonyManager.Customer customer = PonyManager.Customers.Find((PonyManager.Customer obj) => obj.ID == this.dataPony.CustomerID);
                if (customer != null)
                {
                    GameManager.GetGUIElement<GUIPonyAccelerate>().Customer = customer;
                    GameManager.GetGUIElement<GUIPonyAccelerate>().Pony = null;
                    NetworkRequests.SkipPonyTravelCost(customer.Slot);
                }
            }
        }
    }

    public void OnClickAbort()
    {
        if (this.dataPony != null)
        {
            // Only opens the cancel dialog for this pony; no change is made here.
            GameManager.GetGUIElement<GUICancelPonyFeeding>().Initialize(this.dataPony);
        }
    }

    public void OnClickSellAnimal()
    {
        if (GameManager.SelectedBuilding != null)
        {
            // BuildingStable is tested first; a plain stable sells without a slot number, while a
            // pony stable passes the one-based slot.
            if (GameManager.SelectedBuilding is BuildingStable)
            {
                ProductionManager.InitializeSellAnimalMenuRequest();
            }
            else if (GameManager.SelectedBuilding is BuildingPonyStable)
            {
                ProductionManager.InitializeSellPonyMenuRequest(this.slotID + 1);
            }
        }
    }

    public void OnClickUpgrade()
    {
        UpgradeManager.InitializeMenu();
    }

    public void OnClickSetSkin()
    {
        // Reads the skin fields stored by SetSkinButton, plus the one-based slot number.
        GameManager.GetGUIElement<GUISkins>().Initialize(this.skinBuildingID, this.skinReferenceID, this.slotID + 1, this, this.skinType);
    }

    private void Update()
    {
        if (this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Eating || this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.OnTour)
        {
            // Counts down real frame time so UpdateInfo runs about once per second rather than
            // every frame.
            this.timer -= Time.deltaTime;
            if (this.timer < 0f)
            {
                this.timer = 1f;
                this.UpdateInfo();
            }
        }
        else if (this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Tired)
        {
            // Polled every frame because the chosen recipe is a static value that changes
            // elsewhere with no notification to this widget.
            this.CheckForChosenRecipe();
        }
    }

    private void UpdateInfo()
    {
        if (this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Eating)
        {
            // The time display shows while any feeding time remains, but instant finish and abort
            // need more than 10 seconds left: at 8 seconds the time still shows and both buttons
            // are off.
            bool activeTimeDisplay = this.dataPony.FeedEnd > 0.0;
            bool active = this.dataPony.FeedEnd > 10.0;
            // Each state is compared before being set, so unchanged widgets are not touched on
            // every refresh.
            if (this.timeDisplay.gameObject.activeSelf != activeTimeDisplay)
            {
                this.timeDisplay.gameObject.SetActive(activeTimeDisplay);
            }
            if (this.buttonInstantFinish.isEnabled != active)
            {
                this.buttonInstantFinish.isEnabled = active;
            }
            if (activeTimeDisplay)
            {
                this.timeText.text = TimeAddon.ConvertSecondsToTimeString((int)this.dataPony.FeedEnd, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
            }
            // Fraction of feeding done: FeedDuration 600 and FeedEnd 150 give 1 - 0.25 = 0.75.
            this.progressBar.value = 1f - (float)this.dataPony.FeedEnd / (float)this.dataPony.FeedDuration;
            // The progress-bar button ends up enabled only when no feeding time remains, the
            // reverse of the time display.
            if (this.buttonProgressBar.isEnabled == activeTimeDisplay)
            {
                this.buttonProgressBar.isEnabled = !activeTimeDisplay;
            }
            this.buttonAbortProduction.gameObject.SetActive(active);
            // Applied last so a disabled widget overrides every enable decision above.
            if (!this.isEnabled)
            {
                this.buttonInstantFinish.isEnabled = false;
                this.buttonProgressBar.isEnabled = false;
                this.buttonAbortProduction.isEnabled = false;
            }
        }
        else if (this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.OnTour && this.dataPony != null && this.dataPony.TransitDuration > 0.0)
        {
            // TransitDuration is shown as remaining travel seconds; the display itself was turned
            // on by Initialize.
            this.timeText.text = TimeAddon.ConvertSecondsToTimeString((int)this.dataPony.TransitDuration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
        }
        else
        {
            // Reached by every state other than a running feed or tour, including OnTour once
            // TransitDuration is zero or less.
            this.timeDisplay.gameObject.SetActive(false);
            this.buttonInstantFinish.gameObject.SetActive(false);
            this.buttonProgressBar.isEnabled = false;
            this.buttonInstantFinish.isEnabled = false;
            this.buttonAbortProduction.isEnabled = false;
            this.progressBar.value = 0f;
        }
        // A finished feed or tour rebuilds the ring menu through ProductionManager; this happens
        // on every refresh that sees the time at or below zero.
        if ((this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.Eating && this.dataPony.FeedEnd <= 0.0) || (this.state == GUIRingMenuPonyProduction.GUIRingMenuPonyProductionState.OnTour && this.dataPony.TransitDuration <= 0.0))
        {
            ProductionManager.InitializeRingMenu();
        }
    }

    private void CheckForChosenRecipe()
    {
        if (GUIRingMenuRecipe.ActualChosenRecipe != null)
        {
            // The activeSelf guard makes the container switch and 1.4 scale happen once per
            // selection instead of every frame.
            if (!this.containerNextProduction.activeSelf)
            {
                this.containerNextProduction.SetActive(true);
                base.transform.localScale = (Vector3.one * 1.4f);
            }
            // This first text, derived from the pony's Energy and the recipe duration in minutes,
            // is replaced whenever one of the two reductions below applies.
            float duration = dataPony.Energy / ((float)GUIRingMenuRecipe.ActualChosenRecipe.Duration / 60) * -1;
            string text = TimeAddon.ConvertSecondsToTimeString((int)duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
            int time = GUIRingMenuRecipe.ActualChosenRecipe.Duration;
            // An active production-time guild buff cuts the recipe time by its percent: 600
            // seconds with a 25 percent buff gives 600 * 0.75 = 450, shown green with NGUI colour
            // tags.
            if (GuildManager.MyGuild != null && GuildManager.MyGuild.GuildBuffType == "productiontime" && GuildManager.MyGuild.GuildBuffEnd > 0.0)
            {
                time = (int)((double)time * (1.0 - (double)GuildManager.MyGuild.GuildBuffAmountInPercent * 0.01));
                string str = TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
                text = "[00ff00]" + str + "[-]";
            }
            CampaignManager.ItemModifier itemModifierForItem = CampaignManager.GetItemModifierForItem(GUIRingMenuRecipe.ActualChosenRecipe.Item.ItemID);
            // Only modifiers below 1 are applied, so this can only shorten the time; it multiplies
            // the possibly guild-reduced value, so 450 with 0.8 rounds to 360.
            if (itemModifierForItem != null && (double)itemModifierForItem.ModifierTime < 1.0)
            {
                time = Mathf.RoundToInt((float)time * itemModifierForItem.ModifierTime);
                string str = TimeAddon.ConvertSecondsToTimeString(time, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
                text = "[00ff00]" + str + "[-]";
            }
            this.labelNextProductionTime.text = text;
        }
        else if (this.containerNextProduction.activeSelf)
        {
            base.transform.localScale = Vector3.one;
            this.containerNextProduction.SetActive(false);
        }
    }

    public void SetGraphicForEmptySlot()
    {
        // Only pony stables get this picture; other buildings leave the sprite hidden as
        // Initialize set it.
        if (GameManager.SelectedBuilding != null && GameManager.SelectedBuilding is BuildingPonyStable)
        {
            // Finds the pony in this building whose one-based SlotID matches this widget.
            ProductionManager.Pony pony = ProductionManager.Ponys.Find((ProductionManager.Pony obj) => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value && this.slotID == obj.SlotID - 1);
            if (pony != null)
            {
                this.spriteEmptySlotGraphic.gameObject.SetActive(true);
                AtlasManager.SetIconAtlas("Icon_p_" + pony.PonyID, ref this.spriteEmptySlotGraphic);
                // The skin icon replaces the plain pony icon only when the skin ID is found in the
                // config.
                if (pony.Skin > 0 && SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == pony.Skin) != null)
                {
                    AtlasManager.SetIconAtlas(string.Concat(new object[]
                    {
                        "Icon_p_",
                        pony.PonyID,
                        "_",
                        SkinManager.Config.Find((SkinManager.SkinConfigElement obj) => obj.ID == pony.Skin).Name
                    }), ref this.spriteEmptySlotGraphic);
                }
            }
            else
            {
                this.spriteEmptySlotGraphic.gameObject.SetActive(true);
                // A stable slot with no pony shows the building type's icon instead.
                AtlasManager.SetIconAtlas("Icon_b_" + GameManager.SelectedBuilding.Data.Type, ref this.spriteEmptySlotGraphic);
            }
        }
    }

    private void SetSkinButton()
    {
        if (this.buttonSetSkin == null)
            return;
        // Hidden first, so the button only shows when a building below has a non-empty skin list.
        this.buttonSetSkin.gameObject.SetActive(false);
        if (GameManager.SelectedBuilding != null)
        {
            if (GameManager.SelectedBuilding is BuildingStable)
            {
                // In a plain stable the first animal of the selected building is used, whatever
                // this widget's slot is.
                ProductionManager.Animal animal = ProductionManager.Animals.Find((ProductionManager.Animal obj) => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
                if (animal != null && SkinManager.GetSkinConfigForAnimal(animal.ID) != null && SkinManager.GetSkinConfigForAnimal(animal.ID).Count > 0)
                {
                    this.skinType = SkinManager.SkinType.Animal;
                    this.skinReferenceID = animal.ID;
                    this.skinBuildingID = GameManager.SelectedBuilding.Data.ID.Value;
                    this.buttonSetSkin.gameObject.SetActive(true);
                }
            }
            else if (GameManager.SelectedBuilding is BuildingPonyStable)
            {
                ProductionManager.Pony pony = ProductionManager.Ponys.Find((ProductionManager.Pony obj) => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value && obj.SlotID == this.slotID + 1);
                if (pony != null && SkinManager.GetSkinConfigForPony() != null && SkinManager.GetSkinConfigForPony().Count > 0)
                {
                    this.skinType = SkinManager.SkinType.Pony;
                    // For ponies the reference is the pony's own ID, while animals use the animal
                    // ID; OnClickSetSkin tells them apart by skinType.
                    this.skinReferenceID = pony.ID;
                    this.skinBuildingID = GameManager.SelectedBuilding.Data.ID.Value;
                    this.buttonSetSkin.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Initialize picks the visible elements by these values; a value with no case there, such as
    /// Empty, leaves every optional element hidden.
    /// </summary>
    public enum GUIRingMenuPonyProductionState
    {
        Eating,
        OnTour,
        Tired,
        Ready,
        Empty,
        Upgrade,
        None
    }
}
