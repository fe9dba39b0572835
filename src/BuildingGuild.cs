/*
 * Records the guild building as a static instance when it wakes.
 */
using UnityEngine;

public class BuildingGuild : BuildingMoveable
{
    public static BuildingGuild Instance { get; set; }

    private void Awake()
    {
        Instance = this;
    }
}
