/*
 * Shows the cost of removing an obstacle, both tool items and money, each against what the player
 * holds. It removes the obstacle when the player confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.Languages;

public class GUIObstacles : GUIBase {

	[SerializeField]
	private GUIItemCost itemCostMoney;

	[SerializeField]
	private List<GUIItemCost> itemCostTools;

	[SerializeField]
	private UIButton buttonRemove;
	
	public void Initialize(ObstacleManager.ObstacleType obstacleType) {
		Open();
		bool costOk = true;
		
        // Each required item gets one tool slot, in order, and slots beyond the obstacle's item
        // list are hidden. The player's amount comes from ProductionManager.Items, matched by
        // ItemID.
        for (int i = 0; i < itemCostTools.Count; ++i) {
            if (i < obstacleType.Items.Count) {
                itemCostTools[i].gameObject.SetActive(true);
                costOk &= itemCostTools[i].Initialize("Icon_" + obstacleType.Items[i].ItemID, ProductionManager.Items.Find(obj => obj.ItemID == obstacleType.Items[i].ItemID).Amount, obstacleType.Items[i].Amount);
            } else {
                itemCostTools[i].gameObject.SetActive(false);
            }
		}
		
		costOk &= itemCostMoney.Initialize("upcoin", GameManager.Player.Money, obstacleType.MoneyCost);
		buttonRemove.isEnabled = true;
	}
	
	public void OnClickRemove() {
        // Takes no argument, so ObstacleManager chooses which obstacle to destroy.
        ObstacleManager.DestroyObstacle();
        Close();
	}
}
