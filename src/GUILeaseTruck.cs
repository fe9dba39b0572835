/*
 * Truck-leasing window. Open chooses which display panels to show from the number of trucks and
 * the truck IDs present, then fills the lease buttons with the leasing types of the truck still on
 * offer. Update refreshes the remaining-time labels each frame. OnClickLease sends the ID that
 * ShowLeasingCost stored on the clicked button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GUILeaseTruck : GUIBase
{
    #region Unity UI Members
    [SerializeField]
    private List<LeaseButton> leaseButtons;

    [SerializeField]
    private List<GameObject> displays;

    [SerializeField]
    private List<UILabel> labelsTime;

    [SerializeField]
    private UISprite spriteTruck;

    #endregion

    #region Unity UI Classes

    [Serializable]
    private class LeaseButton
    {
        #region Serialized Members
        [SerializeField]
        public UIButton ButtonLease;
        [SerializeField]
        public UILabel LabelTime;
        [SerializeField]
        public UILabel LabelCost;
        [SerializeField]
        public UILabel LabelDiscount;
        #endregion

        public int ID { get; set; }
    }
    #endregion

    #region Unity methods

    public override void Open()
    {
        base.Open();

        // Every panel starts hidden, so each branch below only turns on its own set.
        displays.ForEach(delegate(GameObject obj) { obj.SetActive(false); });

        // With three or more trucks, panels 1 and 2 are stacked at y 270 and 80, panel 5 is shown,
        // and no lease costs are filled.
        if (TradingManager.Trucks.Count >= 3)
        {
            displays[1].SetActive(true);
            displays[1].transform.localPosition = new Vector3(0, 270, 0);
            displays[2].SetActive(true);
            displays[2].transform.localPosition = new Vector3(0, 80, 0);
            displays[5].SetActive(true);
        }
        else if (TradingManager.Trucks.Exists(obj => obj.ID == 2))
        {
            // Truck 2 is present, so its panel is centered and leases for truck 3 are offered with
            // the red sprite.
            displays[0].SetActive(true);
            displays[1].SetActive(true);
            displays[1].transform.localPosition = Vector3.zero;
            displays[4].SetActive(true);

            spriteTruck.spriteName = "truck_red";

            ShowLeasingCost(TradingManager.LeasingTypes.FindAll(obj => obj.TruckID == 3));
        }
        else if (TradingManager.Trucks.Exists(obj => obj.ID == 3))
        {
            // Mirror case: truck 3 is present, so leases for truck 2 are offered.
            displays[0].SetActive(true);
            displays[2].SetActive(true);
            displays[2].transform.localPosition = Vector3.zero;
            displays[4].SetActive(true);

            spriteTruck.spriteName = "truck_yellow";
            ShowLeasingCost(TradingManager.LeasingTypes.FindAll(obj => obj.TruckID == 2));
        }
        else
        {
            // Neither truck 2 nor truck 3 is present, so truck 2 is offered.
            displays[3].SetActive(true);
            displays[0].SetActive(true);

            spriteTruck.spriteName = "truck_yellow";
            ShowLeasingCost(TradingManager.LeasingTypes.FindAll(obj => obj.TruckID == 2));
        }
    }

    private void ShowLeasingCost(List<TradingManager.LeasingType> leasingTypes)
    {
        // Buttons and leasing types are paired by index, so leasingTypes needs at least as many
        // entries as leaseButtons.
        for (int i = 0; i < leaseButtons.Count; i++)
        {
            leaseButtons[i].LabelTime.text = TimeAddon.ConvertSecondsToTimeString(leasingTypes[i].Duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            leaseButtons[i].LabelCost.text = "" + leasingTypes[i].Cost;

            // A discount of 15 shows "15%"; zero or negative hides the label.
            if (leasingTypes[i].Discount > 0)
            {
                leaseButtons[i].LabelDiscount.gameObject.SetActive(true);
                leaseButtons[i].LabelDiscount.text = leasingTypes[i].Discount + "%";
            }
            else
            {
                leaseButtons[i].LabelDiscount.gameObject.SetActive(false);
            }

            leaseButtons[i].ID = leasingTypes[i].ID;
        }
    }

    private void Update()
    {
        // labelsTime[0] follows truck 2 and labelsTime[1] truck 3, with LeasingDuration cut to
        // whole seconds; other IDs are ignored.
        foreach(TradingManager.Truck truck in TradingManager.Trucks)
        {
            // yellow
            if (truck.ID == 2)
            {
                this.labelsTime[0].text = TimeAddon.ConvertSecondsToTimeString((int)truck.LeasingDuration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            }
            // red
           else if (truck.ID == 3)
            {
                this.labelsTime[1].text = TimeAddon.ConvertSecondsToTimeString((int)truck.LeasingDuration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            }
        }
    }

    private void ShowRemainingLeasingTime(int truckIndex)
    {

    }

    #endregion

    #region Unity UI Event Methods

    public void OnClickLease()
    {
        // UIButton.current tells which lease button raised this shared handler.
        LeaseButton button = leaseButtons.Find(obj => obj.ButtonLease == UIButton.current);
        TradingManager.LeaseTruckRequest(button.ID);
        Close();
    }
    #endregion
}
