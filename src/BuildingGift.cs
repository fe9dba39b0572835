/*
 * Shows a gift on the map that pulses in a loop and, when the gift has a giver name, shows that
 * name above it. The name display is removed when the object is destroyed.
 */
using System;
using UnityEngine;

public class BuildingGift : Building
{
    public SpecialOfferManager.Gift Gift { get; set; }

    private UIObjectInfoDisplay displayGiverName;

    private void Start()
    {
        // A random start delay of up to 2 seconds keeps several gifts from pulsing in step.
        GetComponent<TweenScale>().delay = UnityEngine.Random.value * 2;
        PlayLoopTween();

        if (!string.IsNullOrEmpty(Gift.GiverName))
        {
            displayGiverName = ObjectInfoDisplayManager.CreateNameDisplay(transform);
            displayGiverName.SetMoveAction(new Vector3(0, 0.9f, 0), 1f, false);
            displayGiverName.ChangeText(Gift.GiverName);
        }
    }

    private void OnDestroy()
    {
        if (displayGiverName != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(displayGiverName);
        }
    }
}
