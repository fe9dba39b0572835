/*
 * Task detail window. Initialize stores the task and fills in the header, the character sprite,
 * the reward icon and amount, the progress bar and the buttons. It then branches on the task type
 * to set the icon, the description and where the jump button leads. Finish and Cancel each send
 * their request through TaskManager and then close the window through GameManager. Close itself
 * tells TaskManager the task window is closing before the base close runs.
 */
using UnityEngine;

public class GUITaskMenu : GUIBase
{

    [SerializeField]
    private UISprite spriteCharacter;
    [SerializeField]
    private UISprite spriteIcon;
    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UISprite spriteRewardIcon;
    [SerializeField]
    private UILabel labelReward;
    [SerializeField]
    private UIButton buttonFinishTask;
    [SerializeField]
    private UIButton buttonCancelTask;
    [SerializeField]
    private UILabel labelHelp;
    [SerializeField]
    private UISimpleBar barTaskProgress;

    [SerializeField]
    private GUIJumpToBuilding jumpToBuildingScript;

    [SerializeField]
    private UIAtlas atlasOther;

    private TaskManager.Task data;

    public void Initialize(TaskManager.Task task)
    {
        data = task;
        labelHead.text = TranslationManager.GetTranslation("task_" + task.Type);
        spriteCharacter.spriteName = "Character_" + data.CharacterID;

        // Negative reward IDs stand for currencies, each with its own icon: -3 uses "Diamant", -2
        // uses "upcoin" and -1 uses "Level". Any other value is an item ID and uses that item's
        // "Icon_" sprite.
        switch (data.RewardID)
        {
            case -3:
                AtlasManager.SetIconAtlas("Diamant", ref spriteRewardIcon);
                break;
            case -2:
                AtlasManager.SetIconAtlas("upcoin", ref spriteRewardIcon);
                break;
            case -1:
                AtlasManager.SetIconAtlas("Level", ref spriteRewardIcon);
                break;
            default:
                AtlasManager.SetIconAtlas("Icon_" + data.RewardID, ref spriteRewardIcon);
                break;
        }

        // The reward amount uses N0 grouping in the culture for the system language, so 12500 gets
        // the thousands separator for that culture.
        labelReward.text = data.RewardAmount.ToString("N0", Alvario.Languages.LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));

        // A task counts as finished once CurrentAmount reaches GoalAmount. The bar below is capped
        // at the goal in the same way.
        bool finished = task.CurrentAmount >= task.GoalAmount;

        barTaskProgress.MaxValue = task.GoalAmount;
        barTaskProgress.CurrentValue = finished ? task.GoalAmount : task.CurrentAmount;

        // Exactly one of these three shows. Finish shows when the task is done, Cancel when it is
        // unfinished and not a tutorial, and the help label when it is an unfinished tutorial.
        buttonFinishTask.gameObject.SetActive(finished);
        buttonCancelTask.gameObject.SetActive(!finished && !task.IsTutorial);
        labelHelp.gameObject.SetActive(!finished && task.IsTutorial);

        // The jump target is reset first because the Obstacles, Extensions and Renovate cases only
        // set one when a matching object is found. Without the reset, the target from a previously
        // shown task could remain.
        jumpToBuildingScript.Reset();

        switch (data.Type)
        {
            // All build-type tasks use the building icon and the shop-building jump for TargetID.
            // The name comes from the first shop entry with that BuildingID; when there is none,
            // the description is left empty.
            case TaskManager.TaskType.Build:
            case TaskManager.TaskType.BuildBuilding:
            case TaskManager.TaskType.BuildTree:
            case TaskManager.TaskType.BuildField:
            case TaskManager.TaskType.BuildStable:
                AtlasManager.SetIconAtlas("Icon_b_" + data.TargetID, ref spriteIcon);
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopBuilding, task.TargetID);

                var shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == data.TargetID);

                labelDescription.text = shopEntry != null ? TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(shopEntry.Name)) : string.Empty;
                break;
            case TaskManager.TaskType.Produce:
            case TaskManager.TaskType.Harvest:
                AtlasManager.SetIconAtlas("Icon_" + data.TargetID, ref spriteIcon);
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.Item, task.TargetID);

                string itemName = TranslationManager.GetTranslation(ProductionManager.GetItemName(data.TargetID));
                // The marker becomes the goal amount plus the item name. For example, GoalAmount 5
                // of an item gives "5x " followed by the translated item name.
                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount + "x " + itemName);
                break;
            case TaskManager.TaskType.Customer:
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "Icon_order";
                // Customer tasks jump to the trading post instance.
                jumpToBuildingScript.Initialize(BuildingTradingPost.Instance);
                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            case TaskManager.TaskType.Friends:
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "visit_friend";
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.FriendList);
                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            case TaskManager.TaskType.Obstacles:
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "remove_obstacles";
                // The jump goes to the first obstacle in the building list. When no obstacle
                // exists, the jump target stays reset.
                var obstacle = (BuildingObstacle)BuildingManager.Buildings.Find(obj => obj is BuildingObstacle);
                if (obstacle != null)
                {
                    jumpToBuildingScript.Initialize(obstacle);
                }
                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            case TaskManager.TaskType.DecorationBuild:
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "build_deko";
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopCategory, 2);
                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", task.GoalAmount.ToString());
                break;
            case TaskManager.TaskType.Extensions:
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "expand_farm";
                // The jump goes to the first extension that is not owned but borders an owned one.
                // When there is none, the target stays reset and the description is used without
                // any replacement.
                var neighbourExtension = ExtensionManager.Extensions.Find(obj => { return !obj.Data.Owned && obj.Data.HasOwnedNeighbour; });
                if (neighbourExtension != null) { jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.Extension, neighbourExtension.Data.ID); }

                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc");
                break;
            case TaskManager.TaskType.Renovate:
                AtlasManager.SetIconAtlas("Icon_b_" + data.TargetID, ref spriteIcon);

                // The jump goes to the first building whose data type equals the target ID. The
                // description uses that target's shop entry name, or is empty when no entry
                // exists.
                var ruin = (BuildingRuin)BuildingManager.Buildings.Find(obj => obj.Data.Type == data.TargetID);
                if (ruin != null) { jumpToBuildingScript.Initialize(ruin); }

                var renovateBuildingShopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == data.TargetID);

                labelDescription.text = renovateBuildingShopEntry != null ? TranslationManager.GetTranslation("task_" + task.Type + "_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(renovateBuildingShopEntry.Name)) : string.Empty;
                break;
            // Any other task type uses the friend-visit icon, jumps to the main building, and
            // shows its description without replacement.
            default:
                spriteIcon.atlas = atlasOther;
                spriteIcon.spriteName = "visit_friend";
                jumpToBuildingScript.Initialize(BuildingMain.Instance);
                labelDescription.text = TranslationManager.GetTranslation("task_" + task.Type + "_desc");
                break;
        }
    }

    public void OnClickFinish()
    {
        TaskManager.FinishTaskRequest(data);
        OnClickClose();
    }

    public void OnClickCancel()
    {
        TaskManager.CancelTaskRequest(data);
        OnClickClose();
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }

    public override void Close()
    {
        // TaskManager is told before the base close runs, so it learns of every close, whichever
        // button triggered it.
        TaskManager.CloseTaskWindow();
        base.Close();
    }
}
