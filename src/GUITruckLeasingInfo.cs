/*
 * Shows a truck's leasing time left. Initialize stores the truck index and opens the window.
 * Update redraws the time every frame, and closes the window once the index no longer fits the
 * truck list.
 */
using UnityEngine;

public class GUITruckLeasingInfo : GUIBase
{

    [SerializeField]
    private UILabel labelTime;

    private int truckIndex;

    public void Initialize(int truckIndex)
    {
        this.truckIndex = truckIndex;
        labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)TradingManager.Trucks[truckIndex].LeasingDuration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
        Open();
    }

    private void Update()
    {
        // When the truck list has shrunk below the stored index, the window closes instead of
        // reading past the end.
        if (truckIndex < TradingManager.Trucks.Count)
        {
            labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)TradingManager.Trucks[truckIndex].LeasingDuration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
        }
        else
        {
            Close();
        }
    }
}
