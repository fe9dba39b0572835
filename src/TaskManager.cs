/*
 * Mirrors the server's task list, spawns a character in the farm for each task whose start timer
 * has run out, and binds each task to the interfaceTaskElements slot with the same list index.
 * Server lists arrive only through SetNewTasks. The finish, cancel and skip callbacks all route
 * through it with different flags. It clears everything when the list is null or a friend's farm
 * is being visited. Update counts StartTime down each frame and spawns a character when it reaches
 * zero. Opening a task menu stores the task in ActualChosenTask, which the skip-cooldown callback
 * and the slot highlighting read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    [SerializeField] private List<GUITaskElement> interfaceTaskElements;

    [SerializeField] private AudioClip skipCooldownSound;
    [SerializeField] private AudioClip taskCanceledSound;
    [SerializeField] private AudioClip taskFinishedSound;

    public static List<Task> Tasks { get; private set; }
    public static List<BuildingCharacter> Characters { get; private set; }

    public static Task ActualChosenTask { get; private set; }

    private static TaskManager instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Task i is shown in slot i, so there must be at least as many slots as tasks. A StartTime of
    /// 0.5 crosses zero after about half a second of frames. That spawns the character and
    /// reinitializes its slot once, because the counter then stops.
    /// </summary>
    void Update()
    {
        if (Tasks == null)
            return;
        for (int i = 0; i < Tasks.Count; i++)
            if (Tasks[i].StartTime > 0)
            {
                Tasks[i].StartTime -= Time.deltaTime;
                if (Tasks[i].StartTime <= 0)
                {
                    InstantiateTaskCharacter(Tasks[i], false);
                    interfaceTaskElements[i].Initialize(Tasks[i]);
                }
            }
    }

    /// <summary>
    /// For each incoming task, this initializes its slot, removes the same ID from the old list,
    /// and spawns a character if the task is ready and has none. Afterwards the old list holds only
    /// tasks missing from the new one. For example, old [1,2] and new [2,3] leave [1]. Those tasks
    /// get the finish or cancel sound and their characters walk away, and then the new list takes
    /// over.
    /// </summary>
    public static void SetNewTasks(List<Task> tasks, bool alreadyInFarm, bool canceledTask, bool skippedTask)
    {
        if (tasks != null && GameManager.ActualVisitedFriendID == null)
        {
            if (Tasks == null)
                Tasks = new List<Task>();
            if (Characters == null)
                Characters = new List<BuildingCharacter>();
            for (int i = 0; i < tasks.Count; i++)
            {
                Task task = tasks[i];
                instance.interfaceTaskElements[i].Initialize(task);
                Tasks.RemoveAll(obj => obj.ID == task.ID);
                // obj != null skips characters whose GameObjects have been destroyed, because
                // Unity's overloaded equality reports those as null.
                if (task.StartTime <= 0 && !Characters.Exists(obj => obj != null && obj.ID == task.ID))
                {
                    InstantiateTaskCharacter(task, alreadyInFarm);
                    if (skippedTask)
                    {
                        InitializeMenuRequest(task);
                        AudioManager.PlaySound(instance.skipCooldownSound);
                    }
                }
            }
            // Iterates over a copy because RemoveTaskCharacter removes entries from Tasks.
            new List<Task>(Tasks).ForEach(obj => RemoveTaskCharacter(obj.ID, canceledTask));
            Tasks = tasks;
            Characters.ForEach(obj => obj.ChangeState(Building.BuildingActionState.Task));
        }
        else
        {
            // Visiting or no data: the task list is dropped, every character object is destroyed,
            // and all slots are reset to empty.
            Tasks = null;
            Characters?.ForEach(obj => { if (obj != null) Destroy(obj.gameObject); });
            Characters = null;
            instance.interfaceTaskElements.ForEach(obj => obj.Initialize(null));
        }
    }

    /// <summary>
    /// An unknown ID gives null, and the overload below returns early on null.
    /// </summary>
    public static void InitializeMenuRequest(int taskID)
    {
        Task task = Tasks.Find(obj => obj.ID == taskID);
        InitializeMenuRequest(task);
    }

    public static void InitializeMenuRequest(Task task)
    {
        if (task == null) return;

        if (GameManager.ActualGameState != GameManager.GameState.Task)
            GameManager.OpenTaskMenu();

        ActualChosenTask = task;
        ((GUITaskMenu)GameManager.GetGUIElement(typeof(GUITaskMenu))).Initialize(task);

        UpdateInterfaceTaskElements();
    }

    /// <summary>
    /// ActualChosenTask is set before the cost request, so the callback knows which task the cost
    /// belongs to.
    /// </summary>
    public static void InitializeSkipCooldownMenuRequest(Task task)
    {
        ActualChosenTask = task;
        NetworkRequests.GetTaskTimerCost(task.ID);
    }

    public static void InitializeSkipCooldownMenuCallback(int cost)
    {
        GameManager.OpenSkipTaskCooldownMenu();
        ((GUISkipTaskCooldown)GameManager.GetGUIElement(typeof(GUISkipTaskCooldown))).Initialize(ActualChosenTask, cost);

        UpdateInterfaceTaskElements();
    }

    public static void FinishTaskRequest(Task task)
    {
        NetworkRequests.FinishTask(task.ID);
    }

    public static void FinishTaskCallback(List<Task> tasks)
    {
        SetNewTasks(tasks, false, false, false);
    }


    public static void CancelTaskRequest(Task task)
    {
        NetworkRequests.CancelTaskRequest(task.ID);
    }

    public static void CancelTaskCallback(List<Task> tasks)
    {
        SetNewTasks(tasks, false, true, false);
    }

    public static void SkipTaskCooldownRequest(Task task)
    {
        NetworkRequests.SkipTaskTimer(task.ID);
    }

    public static void SkipTaskCooldownCallback(List<Task> tasks)
    {
        SetNewTasks(tasks, false, false, true);
    }

    public static void CloseTaskWindow()
    {
        instance.interfaceTaskElements.ForEach(obj => obj.ChangeState(false));
    }

    public static void UpdateInterfaceTaskElements()
    {
        foreach (var interfaceTaskElement in instance.interfaceTaskElements)
            interfaceTaskElement.ChangeState(ActualChosenTask != null && interfaceTaskElement.Data.ID == ActualChosenTask.ID);
    }

    /// <summary>
    /// The sound plays even when no character is found. WalkAway gets true for a finished task and
    /// false for a canceled one.
    /// </summary>
    private static void RemoveTaskCharacter(int taskID, bool canceledTask)
    {
        AudioManager.PlaySound(canceledTask ? instance.taskCanceledSound : instance.taskFinishedSound);
        BuildingCharacter character = Characters.Find(obj => obj.ID == taskID);
        if (character != null)
            character.WalkAway(!canceledTask);
        Tasks.RemoveAll(obj => obj.ID == taskID);
    }

    private static void InstantiateTaskCharacter(Task task, bool alreadyInFarm)
    {
        // The prefab path is built from CharacterID, so 4 loads "Character/Character_4". It is
        // spawned at BuildingMain's PathStart, turned 180 degrees about Y.
        GameObject characterObject = (GameObject)Instantiate(Resources.Load("Character/Character_" + task.CharacterID), BuildingMain.Instance.PathStart.position, Quaternion.Euler(0, 180, 0));

        BuildingCharacter character = characterObject.GetComponent<BuildingCharacter>();
        character.Initialize(task.ID, alreadyInFarm);
        Characters.Add(character);
    }

    #region Task

    public class Task
    {
        public int CharacterID;
        public int CurrentAmount;
        public int GoalAmount;
        public int ID;
        public bool IsTutorial;
        public int RewardAmount;
        public int RewardID;
        /// <summary>
        /// Seconds until the character appears. Zero or below means it is ready at once.
        /// </summary>
        public float StartTime;
        public int TargetID;
        public TaskType Type;
    }

    public enum TaskType
    {
        Produce,
        DecorationWork,
        DecorationBuild,
        Build,
        BuildBuilding,
        BuildTree,
        BuildField,
        BuildStable,
        Obstacles,
        Extensions,
        Upgrades,
        Customer,
        Friends,
        Harvest,
        ChangeName,
        Renovate
    }

    #endregion
}
