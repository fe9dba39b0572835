using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The calendar: its picture with one door per day. Today's door opens for free, earlier closed
/// doors for diamonds (GUICalendarPremiumOpen), later doors stay shut. The rewards of the door
/// opened last are listed below the picture.
/// </summary>
public class GUICalendar : GUIBase
{
    [SerializeField]
    private UITexture textureBackground;

    [SerializeField]
    private UITexture textureForeground;

    /// <summary>
    /// A door is a button whose label shows its day.
    /// </summary>
    [SerializeField]
    private UIButton doorPrefab;

    [SerializeField]
    private GUIItemCount rewardPrefab;

    [SerializeField]
    private UIGrid gridRewards;

    /// <summary>
    /// One button per door, in the order of CalendarManager.ActualCalendar.Doors.
    /// </summary>
    private List<UIButton> doorButtons = new List<UIButton>();

    private List<GUIItemCount> rewardDisplays = new List<GUIItemCount>();

    /// <summary>
    /// Builds the doors anew from the calendar CalendarManager holds. A picture that failed to
    /// load stays empty.
    /// </summary>
    public override void Open()
    {
        base.Open();

        DestroyDoors();
        DestroyRewards();

        textureBackground.mainTexture = CalendarManager.BackgroundPicture;
        textureForeground.mainTexture = CalendarManager.ForegroundPicture;

        foreach (CalendarManager.CalendarDoorData door in CalendarManager.ActualCalendar.Doors)
        {
            UIButton doorButton = Instantiate(doorPrefab.gameObject).GetComponent<UIButton>();
            // Positions are pixels from the picture's top left corner.
            doorButton.transform.parent = textureForeground.transform;
            doorButton.transform.localScale = Vector3.one;
            doorButton.transform.localPosition = new Vector3(door.Position.x, -door.Position.y, 0f);

            UILabel labelDay = doorButton.GetComponent<UILabel>();
            // The month is empty unless the calendar shows real dates.
            labelDay.text = string.IsNullOrEmpty(door.Month) ? door.Day.ToString() : door.Day + " " + door.Month;

            doorButton.onClick.Add(new EventDelegate(this, "OnClickDoor"));
            doorButtons.Add(doorButton);

            UpdateDoor(door);
        }
    }

    public override void Close()
    {
        DestroyDoors();
        DestroyRewards();

        base.Close();
    }

    /// <summary>
    /// UIButton.current is the door that fired the click.
    /// </summary>
    public void OnClickDoor()
    {
        int index = doorButtons.FindIndex(obj => obj == UIButton.current);
        if (index >= 0)
        {
            CalendarManager.GetReward(CalendarManager.ActualCalendar.Doors[index]);
        }
    }

    /// <summary>
    /// Marks the door open in the calendar data too, so it stays open when the window is opened
    /// again. The rewards shown before are cleared for the ones ShowReward adds next.
    /// </summary>
    public void OpenDoor(int doorID)
    {
        CalendarManager.CalendarDoorData door = CalendarManager.ActualCalendar.Doors.Find(obj => obj.ID == doorID);
        door.IsOpen = true;
        UpdateDoor(door);

        DestroyRewards();
    }

    /// <summary>
    /// type is the icon ("upcoin", "Diamant", "Level", "Icon_" + item or "chest"); each call adds
    /// one reward.
    /// </summary>
    public void ShowReward(string type, string amountStr)
    {
        GUIItemCount rewardDisplay = Instantiate(rewardPrefab.gameObject).GetComponent<GUIItemCount>();
        rewardDisplay.Initialize(type, amountStr);
        rewardDisplay.transform.parent = gridRewards.transform;
        rewardDisplay.transform.localScale = Vector3.one;
        rewardDisplays.Add(rewardDisplay);

        gridRewards.repositionNow = true;
    }

    /// <summary>
    /// Open doors and doors after today cannot be pressed; today's door and earlier closed doors
    /// can.
    /// </summary>
    private void UpdateDoor(CalendarManager.CalendarDoorData door)
    {
        int index = CalendarManager.ActualCalendar.Doors.IndexOf(door);
        if (index >= 0 && index < doorButtons.Count)
        {
            doorButtons[index].isEnabled = !door.IsOpen && door.ID <= CalendarManager.ActualCalendar.CurrentDoorID;
        }
    }

    private void DestroyDoors()
    {
        doorButtons.ForEach(obj => Destroy(obj.gameObject));
        doorButtons.Clear();
    }

    private void DestroyRewards()
    {
        rewardDisplays.ForEach(obj => Destroy(obj.gameObject));
        rewardDisplays.Clear();
    }
}
