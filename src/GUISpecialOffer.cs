/*
 * Fills a special-offer popup from one SpecialOfferManager.Offer and keeps its countdown label
 * current. Initialize stores the offer in Data, opens the window and sets the translated texts. It
 * then picks a layout by offer.Style: style 0 fills fixed item, building and money slots in
 * layout0, and any other style places up to three layout1 elements side by side and fills them in
 * the order items, buildings, money, skins, servants. Update reads Data each frame for the
 * remaining time. OnClickBuy hands Data to SpecialOfferManager.BuyOffer before Close clears it,
 * which stops the timer text from being rewritten.
 */
using UnityEngine;
using System.Collections.Generic;
using Alvario.Languages;

public class GUISpecialOffer : GUIBase
{
    #region UI VARIABLES

    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UILabel labelTime;
    [SerializeField]
    private UILabel labelCost;
    [SerializeField]
    private List<UILabel> labelDiscount;
    [SerializeField]
    private GameObject containerLayout0;

    /// <summary>
    /// Slots used only when the offer's Style is 0.
    /// </summary>
    [SerializeField]
    private Layout0 layout0;


    [SerializeField]
    private GameObject containerLayout1;

    /// <summary>
    /// Elements 0 to 2 are addressed directly by index for styles 1 to 3, so the list needs at
    /// least as many entries as the highest style used.
    /// </summary>
    [SerializeField]
    private List<GUISpecialOfferLayout1Element> layout1Element;
    #endregion

    #region GETTER & SETTER

    /// <summary>
    /// Set by Initialize and cleared by Close; Update and OnClickBuy both read it.
    /// </summary>
    public SpecialOfferManager.Offer Data { get; private set; }

    #endregion

    #region METHODS

    public void Initialize(SpecialOfferManager.Offer offer)
    {
        Data = offer;

        Open();

        // Translation keys are built from the offer name, e.g. Name "starter" gives
        // "popup_specialOffer_starter_headTop" and "popup_specialOffer_starter_desc".
        labelHead.text = TranslationManager.GetTranslation("popup_specialOffer_" + Data.Name + "_headTop");
        labelDescription.text = TranslationManager.GetTranslation("popup_specialOffer_" + Data.Name + "_desc");
        // Offers without a time limit hide the timer label; Update then writes an empty string
        // into it.
        labelTime.gameObject.SetActive(offer.TimeRemaining.HasValue);

        // Reset pass for a reused popup: elements below index Style are shown and the rest hidden,
        // icons are re-enabled and every NPC object is hidden. The servant branch below hides
        // icons and shows NPC objects, so without this reset those states would carry over from
        // the previous offer.
        for (int i = 0; i < layout1Element.Count; i++)
        {
            layout1Element[i].gameObject.SetActive(i < offer.Style);

            layout1Element[i].SpriteIcon.gameObject.SetActive(true);

            for (int j = 0; j < layout1Element[i].NPCsElements.Count; j++)
            {
                layout1Element[i].NPCsElements[j].gameObject.SetActive(false);
            }
        }

        if (offer.Style == 0)
        {
            containerLayout0.gameObject.SetActive(true);
            containerLayout1.gameObject.SetActive(false);

            // Moves the timer label to x = 272 and keeps its current y and z.
            labelTime.gameObject.transform.localPosition = new Vector3(272f, labelTime.gameObject.transform.localPosition.y, labelTime.gameObject.transform.localPosition.z);

            // Item slots beyond offer.Items.Count are neither filled nor hidden here; they keep
            // whatever state they already had.
            for (int i = 0; i < layout0.guiItemElements.Count; i++)
            {
                if (i < offer.Items.Count)
                {
                    layout0.guiItemElements[i].Initialize("Icon_" + offer.Items[i].ItemID, "x " + offer.Items[i].Amount);
                }
            }

            // Each building ID is looked up in ShopManager.ShopEntries. A slot is hidden when
            // there is no ID for it or no shop entry matches.
            for (int i = 0; i < layout0.guiObjectElements.Count; i++)
            {
                if (offer.BuildingIDs != null && i < offer.BuildingIDs.Count)
                {
                    // Find returns the first entry with this BuildingID, or null when none
                    // matches.
                    var shopEntry = ShopManager.ShopEntries.Find(delegate(ShopManager.ShopEntry obj)
                    {
                        return obj.BuildingID == offer.BuildingIDs[i];
                    });

                    if (shopEntry != null)
                    {
                        layout0.guiObjectElements[i].Initialize("Icon_b_" + offer.BuildingIDs[i], TranslationManager.GetTranslation(shopEntry.Name));
                    }
                    else
                    {
                        layout0.guiObjectElements[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    layout0.guiObjectElements[i].gameObject.SetActive(false);
                }
            }

            // The money slot is shown only for a positive amount. "N0" gives group separators and
            // no decimals in the system-language culture, e.g. 12500 becomes "12,500" in an
            // English culture, followed by the translated word for money.
            layout0.guiMoneyElement.gameObject.SetActive(offer.Money > 0);

            if (offer.Money > 0)
            {
                layout0.guiMoneyElement.Initialize("upcoin", offer.Money.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " " + TranslationManager.GetTranslation("money"));
            }
        }
        else
        {
            containerLayout0.gameObject.SetActive(false);
            containerLayout1.gameObject.SetActive(true);

            // In the multi-element layout the timer label moves to the fixed position (114, -107).
            labelTime.gameObject.transform.localPosition = new Vector3(114f, -107f, labelTime.gameObject.transform.localPosition.z);

            // Horizontal placement by style: 3 puts elements 0, 1 and 2 at x -170, -2 and 168; 2
            // puts elements 0 and 1 at -85 and 83; 1 puts element 0 at -2. Every element takes its
            // y and z from element 0.
            if (offer.Style >= 3)
            {
                layout1Element[2].gameObject.SetActive(true);
                layout1Element[2].gameObject.transform.localPosition = new Vector3(168f, layout1Element[0].gameObject.transform.localPosition.y, layout1Element[0].gameObject.transform.localPosition.z);
            }

            if (offer.Style >= 2)
            {
                layout1Element[1].gameObject.SetActive(true);
                // Style 3 gives -2; any other style of 2 or more gives 83.
                var originX = offer.Style == 3 ? -2f : 83f;

                layout1Element[1].gameObject.transform.localPosition = new Vector3(originX, layout1Element[0].gameObject.transform.localPosition.y, layout1Element[0].gameObject.transform.localPosition.z);
            }

            if (offer.Style >= 1)
            {
                layout1Element[0].gameObject.SetActive(true);
                // Chosen in two steps: style 3 gives -170, otherwise -2, and then style 2
                // overrides this with -85. Style 1 therefore stays at -2.
                var originX = offer.Style == 3 ? -170f : -2f;
                originX = offer.Style == 2 ? -85f : originX;

                layout1Element[0].gameObject.transform.localPosition = new Vector3(originX, layout1Element[0].gameObject.transform.localPosition.y, layout1Element[0].gameObject.transform.localPosition.z);
            }

            // Each flag lets its category be placed at most once, in the fixed priority items,
            // buildings, money, skins, servants.
            var assignItems = true;
            var assignBuildings = true;
            var assignMoney = true;
            var assignSkins = true;
            var assignServants = true;

            // i is the next free element. A category's inner loop moves i forward once per element
            // it fills, and the trailing i-- cancels the outer loop's own increment. Example: two
            // items fill elements 0 and 1, i reaches 2 and drops back to 1, and the outer loop
            // moves it to 2, so buildings start at element 2.
            for (int i = 0; i < layout1Element.Count; i++)
            {
                if (offer.Items != null && assignItems)
                {
                    for (int j = 0; j < offer.Items.Count; j++)
                    {
                        layout1Element[i].Initialize("Icon_" + offer.Items[i].ItemID, "x " + offer.Items[i].Amount);
                        i++;
                    }
                    assignItems = false;
                    i--;
                }
                else if (offer.BuildingIDs != null && assignBuildings)
                {
                    for (int j = 0; j < offer.BuildingIDs.Count; j++)
                    {
                        var shopEntry = ShopManager.ShopEntries.Find(delegate(ShopManager.ShopEntry obj)
                        {
                            return obj.BuildingID == offer.BuildingIDs[j];
                        });

                        // A building without a matching shop entry is skipped and does not take up
                        // an element.
                        if (shopEntry != null)
                        {
                            layout1Element[i].Initialize("Icon_b_" + offer.BuildingIDs[j], TranslationManager.GetTranslation(shopEntry.Name));
                            i++;
                        }
                    }
                    assignBuildings = false;
                    i--;
                }
                else if (offer.Money > 0 && assignMoney)
                {
                    // Money fills a single element and does not move i itself; the outer loop
                    // advances past it.
                    layout1Element[i].Initialize("upcoin", offer.Money.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage)) + " " + TranslationManager.GetTranslation("money"));
                    assignMoney = false;
                }
                else if (offer.Skins != null && assignSkins)
                {
                    for (int j = 0; j < offer.Skins.Count; j++)
                    {
                        // Each skin is looked up by ID in SkinManager.Config. Its ReferenceID and
                        // Name build both the icon name and the translation key.
                        var skin = SkinManager.Config.Find(delegate (SkinManager.SkinConfigElement obj)
                        {
                            return obj.ID == offer.Skins[j];
                        });

                        var skinName = TranslationManager.GetTranslation("animal_" + skin.ReferenceID + "_" + skin.Name);
                        layout1Element[i].Initialize("Icon_a_" + skin.ReferenceID + "_" + skin.Name, skinName);
                        i++;
                    }
                    assignSkins = false;
                    i--;
                }
                else if (offer.Servants != null && assignServants)
                {
                    // Servants show an NPC object in place of the icon. ID 1 maps to index 0 with
                    // the "pig" label. IDs 2 to 5 map to indices 1 to 4 with keys "Servant1" to
                    // "Servant4"; for example, ID 3 gives "Servant2" and NPCsElements[2]. Any
                    // other ID does not advance to the next element.
                    for (int j = 0; j < offer.Servants.Count; j++)
                    {
                        layout1Element[i].SpriteIcon.gameObject.SetActive(false);
                        if (offer.Servants[j].ID-1 == 0)
                        {
                            layout1Element[i].Label.text = TranslationManager.GetTranslation("pig");
                            layout1Element[i].NPCsElements[offer.Servants[j].ID-1].gameObject.SetActive(true);
                            i++;
                        }
                        else if (offer.Servants[j].ID-1 > 0 && offer.Servants[j].ID-1 <= 4)
                        {
                            layout1Element[i].Label.text = TranslationManager.GetTranslation("Servant" + (offer.Servants[j].ID-1));
                            layout1Element[i].NPCsElements[offer.Servants[j].ID-1].gameObject.SetActive(true);
                            i++;
                        }
                    }
                    assignServants = false;
                    i--;
                }
            }
        }

        // Every discount label gets the same text, e.g. 25 becomes "25%".
        labelDiscount.ForEach(delegate(UILabel obj) { obj.text = offer.DiscountPercent + "%"; });

        // The price uses the same "N0" culture formatting as money, with no currency word added.
        labelCost.text = offer.Price.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
    }

    /// <summary>
    /// Clearing Data before closing stops Update from rewriting the timer label.
    /// </summary>
    public override void Close()
    {
        Data = null;
        base.Close();
    }

    #endregion

    #region EVENT HANDLING

    /// <summary>
    /// Buys the offer currently held in Data and then closes the popup, which clears Data.
    /// </summary>
    public void OnClickBuy()
    {
        SpecialOfferManager.BuyOffer(Data);
        Close();
    }

    /// <summary>
    /// Casting to int drops fractional seconds before formatting as hours, minutes and seconds.
    /// </summary>
    private void Update()
    {
        if (Data != null)
        {
            labelTime.text = Data.TimeRemaining.HasValue ? TimeAddon.ConvertSecondsToTimeString((int)Data.TimeRemaining.Value, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false) : string.Empty;
        }
    }

    #endregion

    #region SUB CLASSES

    /// <summary>
    /// Marked serializable so the three slot groups can be assigned together as one nested field.
    /// </summary>
    [System.Serializable]
    public class Layout0
    {
        [SerializeField]
        public List<GUIItemCount> guiItemElements;
        [SerializeField]
        public List<GUIItemCount> guiObjectElements;
        [SerializeField]
        public GUIItemCount guiMoneyElement;
    }

    #endregion
}
