/*
 * Shows the guild storage as one element per slot. A static instance lets other popups call the
 * static methods. RefreshStorage removes the shown elements, shows a loading text and requests the
 * storage. UpdateStoreRoom takes the returned slots and builds unlocked slots first, then, for
 * roles up to 2, locked slots that can be bought. It places up to ten elements at fixed positions
 * and more in a two-per-line grid inside the scroll view. Both static methods do nothing until
 * Awake has set the instance, or while its object is inactive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Alvario.Languages;

/// <summary>
/// Handles the guildStorage scroll view UI.
/// </summary>
public class GUIGuildStorageRoom : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; the static methods use it to reach the scene object.
    /// </summary>
    private static GUIGuildStorageRoom instance;

    private List<GUIGuildStorageRoomElement> currentSlots;

    [SerializeField]
    private UIGrid gridStoreRoom = null;

    [SerializeField]
    private UILabel labelLoading = null;

    [SerializeField]
    private GameObject prefabStorageSlot = null;

    [SerializeField]
    private UIScrollView scrollViewStoreRoom = null;

    /// <summary>
    /// Refreshes the current guild storage.
    /// </summary>
    public static void RefreshStorage()
    {
        // With no active instance nothing is cleared and no request is sent.
        if(instance == null || !instance.gameObject.activeSelf)
        {
            return;
        }

        instance.labelLoading.gameObject.SetActive(true);
        instance.labelLoading.text = TranslationManager.GetTranslation("guildStorage_loading");

        foreach(GUIGuildStorageRoomElement slot in instance.currentSlots)
        {
            // DestroyImmediate removes the elements at once, before the list is cleared and new
            // ones are built.
            DestroyImmediate(slot.gameObject);
        }
        instance.currentSlots.Clear();


        NetworkRequests.GetGuildStorage();
    }

    /// <summary>
    /// Updates the store room.
    /// </summary>
    /// <param name="slots">Slots of guild storage.</param>
    public static void UpdateStoreRoom(List<GuildManager.StorageSlot> slots)
    {
        if(instance == null || !instance.gameObject.activeSelf)
        {
            return;
        }

        // When this equals -3, the loading label shows the no-permission text and no elements are
        // built.
        if(GuildManager.Me.ContestContribution == -3)
        {
            instance.labelLoading.text = TranslationManager.GetTranslation("guildStorage_noPermission");
            return;
        }

        instance.labelLoading.gameObject.SetActive(false);

        // This returns before the clearing below, so any elements still present stay on screen.
        if(slots.Count == 0)
        {
            instance.labelLoading.gameObject.SetActive(true);
            instance.labelLoading.text = TranslationManager.GetTranslation("guildStorage_nothingFound");
            return;
        }

        foreach(GUIGuildStorageRoomElement slot in instance.currentSlots)
        {
            DestroyImmediate(slot.gameObject);
        }
        instance.currentSlots.Clear();

        int index = 0;
        foreach(GuildManager.StorageSlot slot in slots.FindAll(obj => { return obj.Unlocked == true; }))
        {
            GUIGuildStorageRoomElement slotElement = Instantiate(instance.prefabStorageSlot).GetComponent<GUIGuildStorageRoomElement>();
            slotElement.gameObject.SetActive(true);
            slotElement.InitializeUnlockedSlot(slot);
            // Names count up across both loops; with 3 unlocked slots these are "0" to "2", and
            // locked slots continue from "3".
            slotElement.name = (index++).ToString();

            instance.currentSlots.Add(slotElement);
        }

        if(GuildManager.Me.Role <= 2)
        {
            foreach(GuildManager.StorageSlot slot in slots.FindAll(obj => { return obj.Unlocked == false; }))
            {
                GUIGuildStorageRoomElement slotElement = Instantiate(instance.prefabStorageSlot).GetComponent<GUIGuildStorageRoomElement>();
                slotElement.gameObject.SetActive(true);
                // A slot with a money cost is offered for money; every other locked slot is
                // offered for coins.
                if(slot.CostMoney > 0)
                    slotElement.InitializeUnlockableSlot(slot, "money");
                else
                    slotElement.InitializeUnlockableSlot(slot, "coins");

                slotElement.name = (index++).ToString();

                instance.currentSlots.Add(slotElement);
            }
        }

        // Up to ten elements use two fixed rows of five, 180 units apart across and 250 down. The
        // grid is moved out of the scroll view, so this layout does not scroll.
        if(instance.currentSlots.Count <= 10)
        {
            Vector2[] position = { new Vector2(0, 0), new Vector2(180, 0), new Vector2(360, 0), new Vector2(540, 0), new Vector2(720, 0),
                new Vector2(0, -250), new Vector2(180, -250), new Vector2(360, -250), new Vector2(540, -250), new Vector2(720, -250) };

            for(int i = 0; i < instance.currentSlots.Count; i++)
            {
                instance.currentSlots[i].transform.parent = instance.gridStoreRoom.transform;
                // For roles above 2, which see no locked slots, every element is moved down by 20.
                instance.currentSlots[i].gameObject.transform.localPosition = position[i] + (GuildManager.Me.Role > 2
                    ? new Vector2(0, -20) : Vector2.zero);
                instance.currentSlots[i].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            instance.gridStoreRoom.transform.parent = instance.scrollViewStoreRoom.transform.parent;
            instance.gridStoreRoom.transform.localPosition = new Vector3(-370, 120, 0);
        }
        else if(instance.currentSlots.Count > 10)
        {
            // Two lines are drawn.
            instance.gridStoreRoom.maxPerLine = 2;

            // Each pass parents element i and element maxRowCount + i. With 13 elements,
            // maxRowCount is 7, so passes 0 to 6 cover 0–6 and 7–12, and index 13 fails the bound
            // check.
            int maxRowCount = Mathf.CeilToInt((float)instance.currentSlots.Count / (float)instance.gridStoreRoom.maxPerLine);
            for(int i = 0; i < maxRowCount; i++)
            {
                int slotIndex = i;
                instance.currentSlots[slotIndex].transform.parent = instance.gridStoreRoom.transform;
                instance.currentSlots[slotIndex].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

                slotIndex = Mathf.CeilToInt((float)instance.currentSlots.Count / (float)instance.gridStoreRoom.maxPerLine) + i;
                if(slotIndex < instance.currentSlots.Count && instance.currentSlots[slotIndex] != null)
                {
                    instance.currentSlots[slotIndex].transform.parent = instance.gridStoreRoom.transform;
                    instance.currentSlots[slotIndex].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            // Puts the grid back inside the scroll view; Reposition then lays out the children and
            // ResetPosition scrolls to the start.
            instance.gridStoreRoom.transform.parent = instance.scrollViewStoreRoom.transform;
            instance.gridStoreRoom.transform.localPosition = new Vector3(-300, 150, 0);

            // Refresh scroll view.
            instance.gridStoreRoom.Reposition();
            instance.scrollViewStoreRoom.ResetPosition();
        }
    }

    public void Initialize()
    {
        RefreshStorage();
    }

    private void Awake()
    {
        // Static calls made before this point stop at the null check.
        instance = this;
        currentSlots = new List<GUIGuildStorageRoomElement>();
    }
}
