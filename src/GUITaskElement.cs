/*
 * One task slot in a task list. The slot stays hidden until Initialize gets a non-null task. A
 * task with StartTime at or below zero shows a progress bar and opens the task menu on click. A
 * task with a positive StartTime shows a countdown, refreshed every frame, and opens the
 * skip-cooldown menu instead. ChangeState marks the slot as selected.
 */
using UnityEngine;

public class GUITaskElement : MonoBehaviour
{

    public TaskManager.Task Data { get; private set; }

    [SerializeField]
    private UIImageButton button;
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private UISimpleBar progressBar;
    [SerializeField]
    private UISprite spriteIcon;

    private void Awake()
    {
        // The slot starts hidden so an empty slot does not show before Initialize runs.
        gameObject.SetActive(false);
    }

    public void Initialize(TaskManager.Task task)
    {
        // A null task hides the slot and clears Data, and the Update refresh then does nothing.
        gameObject.SetActive(task != null);

        Data = task;

        if (task != null)
        {

            if (Data.StartTime <= 0)
            {
                progressBar.enabled = true;
                progressBar.MaxValue = task.GoalAmount;
                // Progress is clamped to the goal. With CurrentAmount 12 and GoalAmount 10, the
                // bar shows 10 of 10.
                progressBar.CurrentValue = task.CurrentAmount > task.GoalAmount ? task.GoalAmount : task.CurrentAmount;
            }
            else
            {
                // While the cooldown runs, the bar is zeroed and disabled, and the label shows the
                // remaining StartTime as hours, minutes and seconds.
                progressBar.MaxValue = 0;
                progressBar.CurrentValue = 0;
                progressBar.enabled = false;
                labelDesc.text = TimeAddon.ConvertSecondsToTimeString((int)Data.StartTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            }

            spriteIcon.spriteName = "Character_small_" + task.CharacterID;
        }
    }

    public void OnClickOpen()
    {
        // The same StartTime test as in Initialize chooses between the normal task menu and the
        // skip-cooldown menu.
        if (Data.StartTime <= 0)
        {
            TaskManager.InitializeMenuRequest(Data);
        }
        else
        {
            TaskManager.InitializeSkipCooldownMenuRequest(Data);
        }
    }

    public void ChangeState(bool select)
    {
        // A selected slot has its button disabled, its particle effect on, and is scaled to 1.25
        // times its normal size. Deselecting undoes all three.
        button.isEnabled = !select;
        particle.gameObject.SetActive(select);
        if (select)
        {
            transform.localScale = Vector3.one * 1.25f;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    private void Update()
    {

        // The label is only refreshed while a cooldown is running, so the text tracks the changing
        // StartTime each frame.
        if (Data != null && Data.StartTime > 0)
        {
            labelDesc.text = TimeAddon.ConvertSecondsToTimeString((int)Data.StartTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
        }
    }
}
