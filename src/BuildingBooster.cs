/*
 * A moveable building that carries a wildlife quest type.
 */
using UnityEngine;

public class BuildingBooster : BuildingMoveable
{
    public WildlifeQuestManager.WildlifeQuestType type;
}
