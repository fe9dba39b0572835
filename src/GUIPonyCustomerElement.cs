/*
 * Renders one customer slot on the pony tour board and keeps it up to date. Initialize picks one
 * of four button layouts from the customer's state. A null customer shows the buy-a-slot button
 * with the next slot price, and a positive cooldown shows the inactive skip-cooldown button.
 * Otherwise the active button shows either an available tour or one already running, tinted
 * yellow. Update refreshes the countdown text every frame and calls Initialize again once a
 * running tour's return time reaches zero, while clicks go to the GUIPonyCustomer board, the
 * slot-purchase popup or a network request for the skip price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Alvario.Languages;

public class GUIPonyCustomerElement : MonoBehaviour
{
    public UIAtlas PonyAtlas;
    [SerializeField] private UIButton buttonDisplayActiveSlot;
    [SerializeField] private UIButton buttonDisplayFirstEmptySlot;
    [SerializeField] private UIButton buttonDisplayInactiveSlot;
    [SerializeField] private UISprite buttonDisplayEmptySlot;

    [SerializeField] private UILabel labelPointsReward;
    [SerializeField] private UILabel labelMoneyReward;
    [SerializeField] private UILabel labelBuyNewSlotCost;

    [SerializeField] private UISprite spriteShadow;
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UISprite spriteValid;
    [SerializeField] private UISprite spriteOnTour;

    [SerializeField] private UILabel labelTime;
    [SerializeField] private UILabel labelCooldownDesc;
    [SerializeField] private UILabel labelCooldownCost;

    [SerializeField] private List<UISprite> spriteQualityBadge;
    [SerializeField] private UIGrid gridQualityBadges;

    /// <summary>
    /// Set by Initialize; null means the slot is unused and can be bought. SetAsSelected and Update
    /// read it afterwards.
    /// </summary>
    public PonyManager.Customer Customer { get; private set; }
    public ProductionManager.Pony Pony { get; private set; }
    /// <summary>
    /// True when the last active-layout Initialize found a pony matching this customer's tour
    /// level; the cooldown and buy-slot layouts leave it unchanged.
    /// </summary>
    public bool HasPonyForTour { get; private set; }
    /// <summary>
    /// Slot number passed to Initialize, used only to ask the server for the skip-cooldown price.
    /// </summary>
    private int slotID { get; set; }

    public void Initialize(PonyManager.Customer customer, int slot)
    {
        // Started on every call; the coroutine below switches the active button's collider on, off
        // and on again over a few frames and at least 0.3 seconds.
        StartCoroutine(ReEnableBoxCollider());

        Customer = customer;
        slotID = slot;

        // Resets the tint to white first, since an earlier on-tour layout on the same element may
        // have left it yellow; the on-tour branch sets yellow again.
        buttonDisplayActiveSlot.gameObject.GetComponent<UISprite>().color = ColorConverter.HexToColor("FFFFFF");
        buttonDisplayActiveSlot.defaultColor = ColorConverter.HexToColor("FFFFFF");

        if (Customer != null)
        {
            // Cooldown takes precedence over tour state: while it is positive, the tour values are
            // ignored and only the skip price is shown.
            if (Customer.Cooldown > 0)
            {
                buttonDisplayActiveSlot.gameObject.SetActive(false);
                buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
                buttonDisplayEmptySlot.gameObject.SetActive(false);
                buttonDisplayInactiveSlot.gameObject.SetActive(true);
                labelCooldownCost.text = Customer.SkipCooldown.ToString();
            }
            else if (Customer.Ponytour.Return <= 0)
            {
                buttonDisplayActiveSlot.gameObject.SetActive(true);
                buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
                buttonDisplayEmptySlot.gameObject.SetActive(false);
                buttonDisplayInactiveSlot.gameObject.SetActive(false);

                // A pony qualifies when its PonyID is at least the tour level and it is not in
                // transit, not feeding and has non-negative energy; for tour level 2, ponies with
                // IDs 2, 3 and up can match.
                var pony = ProductionManager.Ponys.Find(obj => obj.PonyID >= customer.Ponytour.TourLevel && obj.TransitDuration <= 0 && obj.FeedEnd <= 0 && obj.Energy >= 0);
                HasPonyForTour = pony != null;

                spriteIcon.atlas = PonyAtlas;
                spriteIcon.spriteName = "Ponyride_" + Customer.Ponytour.TourLevel;
                labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)Customer.Ponytour.Duration, TimeAddon.TimeFormatOptions.HoursMinutes);
                // The valid check mark appears only when such a pony exists.
                spriteValid.gameObject.SetActive(HasPonyForTour);
                spriteOnTour.gameObject.SetActive(false);
                // Money uses N0 grouping for the device language, while points use plain ToString.
                labelMoneyReward.text = Customer.Ponytour.Money.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
                labelPointsReward.text = Customer.Ponytour.Points.ToString();
            }
            else if (Customer.Ponytour.Return > 0)
            {
                buttonDisplayActiveSlot.gameObject.SetActive(true);
                buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
                buttonDisplayEmptySlot.gameObject.SetActive(false);
                buttonDisplayInactiveSlot.gameObject.SetActive(false);

                // For a running tour, only ponies out of transit count; feeding and energy are not
                // checked here, and the check mark stays hidden anyway.
                var pony = ProductionManager.Ponys.Find(obj => obj.PonyID >= Customer.Ponytour.TourLevel && obj.TransitDuration <= 0);
                HasPonyForTour = pony != null;

                spriteIcon.atlas = PonyAtlas;
                spriteIcon.spriteName = "Ponyride_" + Customer.Ponytour.TourLevel;
                // Shows the remaining return time instead of the tour duration; Update overwrites
                // it with seconds precision.
                labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)Customer.Ponytour.Return, TimeAddon.TimeFormatOptions.HoursMinutes);
                spriteValid.gameObject.SetActive(false);
                spriteOnTour.gameObject.SetActive(true);
                // Yellow marks a tour in progress; SetAsSelected applies it again after a
                // selection change.
                buttonDisplayActiveSlot.gameObject.GetComponent<UISprite>().color = ColorConverter.HexToColor("FFF456");
                buttonDisplayActiveSlot.defaultColor = ColorConverter.HexToColor("FFF456");
                labelMoneyReward.text = Customer.Ponytour.Money.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
                labelPointsReward.text = Customer.Ponytour.Points.ToString();
            }
            else
            {
                buttonDisplayActiveSlot.gameObject.SetActive(false);
                buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
                buttonDisplayEmptySlot.gameObject.SetActive(false);
                buttonDisplayInactiveSlot.gameObject.SetActive(false);
            }

            //Set badge visibility
            for (int i = 1; i <= 3; i++)
            {
                // Badge i (1 to 3) is visible when the tour ID is at most i, so ID 1 shows all
                // three badges, ID 2 the last two and ID 3 only the third. The list needs at least
                // three entries.
                spriteQualityBadge[i - 1].gameObject.SetActive(Customer.Ponytour.ID <= i);
            }
            // Repositions the grid so the visible badges close up.
            gridQualityBadges.Reposition();
        }
        else
        {
            buttonDisplayActiveSlot.gameObject.SetActive(false);
            buttonDisplayFirstEmptySlot.gameObject.SetActive(true);
            buttonDisplayEmptySlot.gameObject.SetActive(false);
            buttonDisplayInactiveSlot.gameObject.SetActive(false);
            // In the buy-slot layout, the price comes from PonyManager.NextSlotCost rather than
            // from any customer.
            labelBuyNewSlotCost.text = (PonyManager.NextSlotCost).ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
    }

    /// <summary>
    /// Shows the plain empty placeholder; Customer and the other properties keep whatever a
    /// previous Initialize set.
    /// </summary>
    public void InitializeEmpty()
    {
        buttonDisplayActiveSlot.gameObject.SetActive(false);
        buttonDisplayFirstEmptySlot.gameObject.SetActive(false);
        buttonDisplayEmptySlot.gameObject.SetActive(true);
        buttonDisplayInactiveSlot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Selecting disables the active button's image button, tilts it 5 degrees, scales it up by 7.5
    /// percent and shows a shadow; deselecting restores rotation and scale. Requires a non-null
    /// Customer.
    /// </summary>
    public void SetAsSelected(bool selected)
    {
        buttonDisplayActiveSlot.GetComponent<UIImageButton>().isEnabled = !selected;
        buttonDisplayActiveSlot.transform.localEulerAngles = selected ? new Vector3(0, 0, 5f) : Vector3.zero;
        buttonDisplayActiveSlot.transform.localScale = selected ? new Vector3(1.075f, 1.075f, 1.075f) : Vector3.one;
        spriteShadow.gameObject.SetActive(selected);
        // Applies the on-tour yellow again after the selection change.
        if(Customer.Ponytour.Return > 0)
        {
            buttonDisplayActiveSlot.gameObject.GetComponent<UISprite>().color = ColorConverter.HexToColor("FFF456");
            buttonDisplayActiveSlot.defaultColor = ColorConverter.HexToColor("FFF456");
        }
    }
    /// <summary>
    /// Tells the board that this slot was chosen; the board decides what to do with it.
    /// </summary>
    public void OnClickActiveSlot()
    {
        ((GUIPonyCustomer)GameManager.GetGUIElement(typeof(GUIPonyCustomer))).SelectActiveCustomerElement(this);
    }

    public void OnClickEmptySlot()
    {
        ((GUIAddQuestSlot)GameManager.GetGUIElement(typeof(GUIAddQuestSlot))).Initialize();
    }

    /// <summary>
    /// Sends only the slot number; NetworkRequests handles the price reply.
    /// </summary>
    public void OnClickSkipCooldown()
    {
        NetworkRequests.GetPonySkipCooldownCost(slotID);
    }

    /// <summary>
    /// Before each change, waits for the end of the current frame plus 0.1 seconds; the collider
    /// ends up enabled.
    /// </summary>
    IEnumerator ReEnableBoxCollider()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);
        buttonDisplayActiveSlot.GetComponent<BoxCollider>().enabled = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);
        buttonDisplayActiveSlot.GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);
        buttonDisplayActiveSlot.GetComponent<BoxCollider>().enabled = true;
    }

    private void Update()
    {
        if (Customer != null)
        {
            // Cooldown text is rebuilt every frame from the translated template, with %%VARIABLE%%
            // replaced by minutes and seconds.
            if (Customer.Cooldown > 0)
                labelCooldownDesc.text = TranslationManager.GetTranslation("ponyBoard_skipCooldown").Replace("%%VARIABLE%%", TimeAddon.ConvertSecondsToTimeString((int)Customer.Cooldown, TimeAddon.TimeFormatOptions.MinutesSeconds));

            if (Customer.OnTour && Customer.Ponytour.Return > 0)
                labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)Customer.Ponytour.Return, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            // Once the return time has run out while the customer is still flagged on tour,
            // Initialize rebuilds the slot into the available layout; this repeats every frame for
            // as long as both conditions hold.
            if (Customer.OnTour && Customer.Ponytour.Return <= 0)
                Initialize(Customer, Customer.Slot);
        }
    }
}
