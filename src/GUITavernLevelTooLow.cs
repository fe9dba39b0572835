/*
 * A tavern popup whose behaviour all comes from GUIBase.
 */
using UnityEngine;

public class GUITavernLevelTooLow : GUIBase
{
}
